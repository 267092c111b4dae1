// Stand-in for Unity's UnityEngine.Resources: prefabs from plain data files, art as blank placeholders.
//
// A prefab is src/Resources/<path>.json (copied beside the game's assembly), the plainest form of the object:
//   { "name": "Building_3", "layer": "Building", "components": ["BuildingField", "BoxCollider"],
//     "position": [0, 0, 0], "children": [ { "name": "Field_0_0", "position": [1, 0, 1], "components": [...] } ] }
// Every key is optional; a component is a type name (the game's, or UnityEngine's). "fields" sets the fields
// the editor would have set on the object's components, by name: { "IsSilo": true, "Models": ["Model_0"],
// "fields": [{ "FieldTrans": "Field_0_0" }], "finishedDisplay": null }; a text stands for the object of that name
// in the prefab (or its component of the field's type; "A/B" is the child B of the root's child A) or an asset
// (a blank one of that name), a list for a list or array, a JSON object for a plain serializable class, null for
// a reference the editor left empty. Load turns the file into a template
// GameObject outside the scene (Instantiate makes live copies); the references still null, other than those
// given as null, are filled with placeholders. Anything else (audio clips, materials, textures, atlases, or a path with no file) loads as a
// blank placeholder of the requested type; an untyped Load of a path with no file gives a placeholder GameObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static string folder;

        /// <summary>"Resources" beside the app, else src/Resources found upward from the working folder.</summary>
        private static string Folder
        {
            get
            {
                if (folder == null)
                {
                    folder = Path.Combine(AppContext.BaseDirectory, "Resources");
                    for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(folder) && dir != null; dir = dir.Parent)
                        folder = Path.Combine(dir.FullName, "src", "Resources");
                }
                return folder;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        internal static void Forget()
        {
            loaded.Clear();
        }

        /// <summary>Nothing is held beyond what Load caches, so there is nothing to free.</summary>
        public static void UnloadUnusedAssets()
        {
        }

        private static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset)
                return asset;
            string name = Path.GetFileName(path);
            string file = Path.Combine(Folder, path + ".json");
            bool isObject = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (isObject)
            {
                GameObject template = File.Exists(file) ? Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement, name, null) : Blank(name);
                asset = type == typeof(GameObject) ? template : template.GetComponent(type);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
            }
            loaded[key] = asset;
            return asset;
        }

        private static GameObject Blank(string name)
        {
            GameObject template = new GameObject(name, true);
            template.isPlaceholder = true;
            return template;
        }

        private static GameObject Build(JsonElement data, string name, Transform parent)
        {
            JsonElement value;
            GameObject go = new GameObject(data.TryGetProperty("name", out value) ? value.GetString() : name, true);
            if (parent != null)
                go.transform.SetParent(parent);
            if (data.TryGetProperty("layer", out value))
                go.layer = LayerMask.NameToLayer(value.GetString());
            if (data.TryGetProperty("position", out value))
                go.transform.localPosition = new Vector3(value[0].GetSingle(), value[1].GetSingle(), value[2].GetSingle());
            if (data.TryGetProperty("components", out value))
                foreach (JsonElement component in value.EnumerateArray())
                    go.AddComponent(FindType(component.GetString()));
            if (data.TryGetProperty("children", out value))
                foreach (JsonElement child in value.EnumerateArray())
                    Build(child, "Child", go.transform);
            if (parent == null)
            {
                SetFields(data, go, go);
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                    Placeholders.Fill(c);
                SetFields(data, go, go);
            }
            return go;
        }

        /// <summary>Sets the "fields" of each object in the prefab on its components; names are looked up in the whole prefab.</summary>
        private static void SetFields(JsonElement data, GameObject go, GameObject root)
        {
            JsonElement value;
            if (data.TryGetProperty("fields", out value))
                foreach (JsonProperty property in value.EnumerateObject())
                    foreach (Component c in go.components)
                    {
                        // A base class's private field too (the editor shows those of the whole hierarchy).
                        System.Reflection.FieldInfo field = null;
                        for (Type type = c.GetType(); field == null && type != null; type = type.BaseType)
                            field = type.GetField(property.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                        if (field != null)
                            field.SetValue(c, Convert(property.Value, field.FieldType, root));
                    }
            if (data.TryGetProperty("children", out value))
            {
                int i = 0;
                foreach (JsonElement child in value.EnumerateArray())
                    SetFields(child, go.transform.children[i++].gameObject, root);
            }
        }

        private static object Convert(JsonElement value, Type type, GameObject root)
        {
            if (value.ValueKind == JsonValueKind.Null)
                return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject named = FindNamed(root, value.GetString());
                return type == typeof(GameObject) ? named : (object)named.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
                return Load(value.GetString(), type);
            if (value.ValueKind == JsonValueKind.Array)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in value.EnumerateArray())
                    list.Add(Convert(item, element, root));
                if (!type.IsArray)
                    return list;
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                object instance = Activator.CreateInstance(type, true);
                foreach (JsonProperty property in value.EnumerateObject())
                {
                    System.Reflection.FieldInfo field = type.GetField(property.Name);
                    field.SetValue(instance, Convert(property.Value, field.FieldType, root));
                }
                return instance;
            }
            if (type.IsEnum)
                return Enum.Parse(type, value.ToString());
            return System.Convert.ChangeType(value.ValueKind == JsonValueKind.String ? value.GetString() : (object)(value.ValueKind == JsonValueKind.Number ? value.GetDouble() : value.GetBoolean()), type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The object of that name in the prefab, or at that path ("Plot0/Sign") below the prefab's root.</summary>
        private static GameObject FindNamed(GameObject go, string name)
        {
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                foreach (Transform child in go.transform.children)
                    if (child.name == name.Substring(0, slash))
                        return FindNamed(child.gameObject, name.Substring(slash + 1));
                return null;
            }
            if (go.name == name)
                return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = FindNamed(child.gameObject, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static Type FindType(string typeName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName) ?? assembly.GetType("UnityEngine." + typeName);
                if (type != null)
                    return type;
            }
            throw new InvalidDataException("Resources: no component type " + typeName);
        }
    }
}
