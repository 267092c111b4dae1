// Stand-in for Unity's UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), layer, tag, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;

        /// <summary>Stands for scene content the engine has no data for: GetComponent answers with a blank component.</summary>
        internal bool isPlaceholder;

        /// <summary>A prefab loaded by Resources: outside the scene, never active; Instantiate makes live copies.</summary>
        internal bool isTemplate;

        /// <summary>Made by the scene builder (managers, windows, cameras): what placeholder filling may point at.</summary>
        internal bool isSceneObject;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Engine.Register(this);
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            isTemplate = template;
            AddComponent(typeof(Transform));
            if (!template)
                Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)components[0]; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (isTemplate || destroyed || !activeSelfValue)
                    return false;
                Transform parent = transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Activates or deactivates the object; its hierarchy gets Awake/OnEnable or OnDisable as its state changes.</summary>
        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
                return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            Engine.HierarchyActivationChanged(this, before);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>The first component of the type; a placeholder makes a blank one on demand.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                Component blank = AddComponent(type);
                Placeholders.Fill(blank);
                return blank;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed)
                    found.Add((T)(object)c);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>Components of the type on this object and its descendants, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
                CollectInChildren(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component; Awake (and OnEnable) run now when the object is active.</summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            Engine.ComponentAdded(component);
            return component;
        }

        /// <summary>Calls the method of that name on every component that has one.</summary>
        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            object[] args = value == null ? new object[0] : new object[] { value };
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Engine.Call(c, methodName, args);
        }
    }
}
