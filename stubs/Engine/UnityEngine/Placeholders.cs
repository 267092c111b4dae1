// Stand-in for Unity's scene data and prefab cloning: placeholders for serialized references the editor would have set, and Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The editor's serialized data can't be had. Each still-null serialized field of a game component (public or
    /// [SerializeField], inherited private ones too) is filled as Unity's loading would leave it:
    /// - a Component or GameObject reference gets a placeholder: a blank child object carrying a component of the
    ///   declared type (itself filled the same way), or, for a field named *prefab*, a placeholder prefab outside
    ///   the scene; if a real scene object (the start's managers, windows, cameras) carries the type, it points there;
    /// - an asset reference (clip, material, texture) gets a blank asset;
    /// - as in Unity, a list or array is never null (empty), a text is "" and a [Serializable] class gets an
    ///   instance (its fields filled alike).
    /// An abstract stand-in type (UITweener) gets its first concrete kind by name; the game's abstract types are
    /// left alone, and so are the stand-ins' own fields.
    /// </summary>
    internal static class Placeholders
    {
        private static readonly Assembly engineAssembly = typeof(Placeholders).Assembly;
        private static readonly List<Component> filling = new List<Component>();

        internal static GameObject Create(string name, Transform parent)
        {
            GameObject go = new GameObject(name, parent.gameObject.isTemplate);
            go.isPlaceholder = true;
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = parent.gameObject.layer;
            return go;
        }

        /// <summary>A placeholder prefab: outside the scene, never live itself; Instantiate makes live copies.</summary>
        private static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name, true);
            go.isPlaceholder = true;
            return go;
        }

        internal static void Fill(Component component)
        {
            if (component.GetType().Assembly == engineAssembly || filling.Contains(component))
                return;
            filling.Add(component);
            try
            {
                for (Type t = component.GetType(); t != null && t.Assembly != engineAssembly; t = t.BaseType)
                    FillFields(component, t, component, 0);
            }
            finally
            {
                filling.Remove(component);
            }
        }

        private static void FillFields(object target, Type type, Component holder, int depth)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (IsSerialized(field) && ReferenceEquals(field.GetValue(target), null))
                    field.SetValue(target, Resolve(field, holder, depth));
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsInitOnly || (field.Attributes & FieldAttributes.NotSerialized) != 0 || (field.FieldType.IsAbstract && field.FieldType.Assembly != engineAssembly))
                return false;
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        private static object Resolve(FieldInfo field, Component holder, int depth)
        {
            Type type = field.FieldType;
            if (type == typeof(string))
                return "";
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                if (typeof(Object).IsAssignableFrom(type))
                {
                    Object asset = (Object)Activator.CreateInstance(type, true);
                    asset.name = field.Name;
                    return asset;
                }
                // Unity stops nesting plain classes at a depth of 7.
                if (!type.IsClass || !type.IsDefined(typeof(SerializableAttribute), false) || depth >= 7 || type.GetConstructor(Type.EmptyTypes) == null)
                    return null;
                object plain = Activator.CreateInstance(type);
                FillFields(plain, type, holder, depth + 1);
                return plain;
            }
            // A component being filled further up the chain stands for itself (a child pointing at its window).
            for (int i = filling.Count - 1; i >= 0; i--)
                if (type.IsInstanceOfType(filling[i]) && filling[i] != holder)
                    return filling[i];
            Component real = FindReal(type);
            if (real != null)
                return real;
            GameObject go = field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 ? CreatePrefab(field.Name) : Create(field.Name, holder.transform);
            if (type == typeof(GameObject))
                return go;
            return go.GetComponent(type.IsAbstract ? StandIn(type) : type);
        }

        /// <summary>For an abstract stand-in type (a tweener), its first concrete kind by name.</summary>
        private static Type StandIn(Type type)
        {
            Type found = null;
            foreach (Type t in engineAssembly.GetTypes())
                if (type.IsAssignableFrom(t) && !t.IsAbstract && (found == null || string.CompareOrdinal(t.Name, found.Name) < 0))
                    found = t;
            return found;
        }

        /// <summary>The one real scene object (the start's managers, windows, cameras) carrying that component type.</summary>
        private static Component FindReal(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Transform) || typeof(Collider).IsAssignableFrom(type))
                return null;
            Component found = null;
            foreach (GameObject go in Engine.Objects)
                if (go.isSceneObject)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c))
                        {
                            if (found != null)
                                return null;
                            found = c;
                        }
            return found;
        }
    }

    /// <summary>Instantiate: a copy of the object with its children and components, fields copied shallowly.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
                copy.transform.position = position.Value;
            if (rotation.HasValue)
                copy.transform.rotation = rotation.Value;
            Engine.HierarchyActivationChanged(copy, false);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.activeSelfValue = false;
            copy.isPlaceholder = source.isPlaceholder;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            Transform from = source.transform;
            Transform to = copy.transform;
            map[from] = to;
            if (parent != null)
                to.SetParent(parent);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                    map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in from.children)
                CloneTree(child.gameObject, to, map);
            copy.activeSelfValue = source.activeSelfValue;
            return copy;
        }

        /// <summary>
        /// Unity copies serialized fields: for the game's types the public and [SerializeField] ones, for the stand-ins'
        /// own types their whole state (a button's onClick list too), collections as new collections. References into
        /// the copied hierarchy are pointed at the copies.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool ownType = t.Assembly == typeof(Cloner).Assembly;
                    if (!ownType && ((field.Attributes & FieldAttributes.NotSerialized) != 0 || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))))
                        continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map, true));
                }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, bool copyCollections)
        {
            Object reference = value as Object;
            Object mapped;
            if (!ReferenceEquals(reference, null) && map.TryGetValue(reference, out mapped))
                return mapped;
            if (copyCollections && value is Array)
            {
                Array array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++)
                    array.SetValue(CopyValue(array.GetValue(i), map, false), i);
                return array;
            }
            if (copyCollections && value is System.Collections.IList && value.GetType().IsGenericType)
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (System.Collections.IList)value)
                    list.Add(CopyValue(item, map, false));
                return list;
            }
            // An instance of a [Serializable] class of the game is copied too, its references pointed at the copies.
            if (value != null && value.GetType().IsClass && value.GetType().IsSerializable && value.GetType().Assembly != typeof(object).Assembly && !(value is Object) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    field.SetValue(copy, CopyValue(field.GetValue(value), map, true));
                return copy;
            }
            return value;
        }
    }
}
