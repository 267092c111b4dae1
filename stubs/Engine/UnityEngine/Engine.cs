// Stand-in for Unity's player loop: the frame driver the start calls (not a Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Plays Unity's part for the stand-in engine. The start and the tests use:
    /// <list type="bullet">
    /// <item><see cref="SceneBuilder"/>: builds the named scene's objects (called by <see cref="LoadScene"/> and Application.LoadLevel).</item>
    /// <item><see cref="LoadScene"/>: ends the scene's objects (not DontDestroyOnLoad ones), builds the scene with Awake held back,
    /// then wakes the objects (Awake, OnEnable). The builder calls <see cref="FillSerializedFields"/> once its objects stand.</item>
    /// <item><see cref="RunFrame"/> / <see cref="Run"/>: one frame / frames for that many simulated seconds.</item>
    /// <item><see cref="Touch"/>, <see cref="PressKey"/>, <see cref="PointAt"/>: the player's input for the next frame.</item>
    /// <item><see cref="Objects"/>, <see cref="Exceptions"/>, <see cref="QuitRequested"/>, <see cref="Reset"/>.</item>
    /// </list>
    /// A frame: waits for the WWW requests in flight, advances Time.time by Time.deltaTime, runs Start (before a
    /// behaviour's first Update), Update, the coroutines, LateUpdate, then the destructions queued by Object.Destroy
    /// and a level load queued by Application.LoadLevel. Exceptions thrown by the game's message methods are logged
    /// (as Unity does) and kept in <see cref="Exceptions"/>.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static string pendingLevel;
        private static int wakeHeld;

        /// <summary>Builds the objects of the scene of that name (set by the start).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Exceptions thrown by the game's message methods and coroutines, in order.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The live GameObjects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        #region Input for the next frame

        /// <summary>A touch that Input reports during the next frame.</summary>
        public static void Touch(Vector2 position, TouchPhase phase)
        {
            Input.touches.Add(new UnityEngine.Touch { position = position, phase = phase });
        }

        /// <summary>A key that Input.GetKeyDown reports during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        /// <summary>What the player points at: Physics.Raycast hits this object (when its layer is in the mask) at that point; null for nothing.</summary>
        public static void PointAt(GameObject target, Vector3 point)
        {
            Physics.pointed = target;
            Physics.pointedPoint = point;
        }

        #endregion

        #region Frames and scenes

        public static void RunFrame()
        {
            WWW.WaitForRequests();
            Time.Advance();

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.engineStarted && b.engineAwoken && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.engineStarted = true;
                    object result = Call(b, "Start", new object[0]);
                    if (result is IEnumerator)
                        StartCoroutine(b, (IEnumerator)result);
                }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.engineStarted && !b.destroyed && b.isActiveAndEnabled)
                    Call(b, "Update", new object[0]);
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && IsReady(c))
                    Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.engineStarted && !b.destroyed && b.isActiveAndEnabled)
                    Call(b, "LateUpdate", new object[0]);

            Input.touches.Clear();
            Input.keysDown.Clear();
            ProcessDestroys();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        /// <summary>Runs frames until the simulated clock has moved on by that many (unscaled) seconds.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - Time.fixedStep / 2f;
            while (Time.realtimeSinceStartup < end)
                RunFrame();
        }

        /// <summary>Ends the scene's objects (keeping DontDestroyOnLoad ones), builds the scene anew (Awake held back) and wakes it.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (ReferenceEquals(go.transform.parent, null) && !go.keepOnLoad)
                    DestroyNow(go);
            Application.loadedLevelName = name;
            // Loaded prefabs may point at the old scene's managers, so they are loaded afresh.
            Resources.Forget();
            wakeHeld++;
            try
            {
                SceneBuilder(name);
            }
            finally
            {
                wakeHeld--;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    Activate(go, false);
            // Objects destroyed while waking never get to their first frame.
            ProcessDestroys();
        }

        /// <summary>
        /// Fills the still-null serialized fields of the scene's components (see Placeholders): the scene builder calls
        /// it once its objects stand, then sets what the editor would have set differently.
        /// </summary>
        public static void FillSerializedFields()
        {
            foreach (GameObject go in objects)
                go.isSceneObject = !go.isPlaceholder;
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    Placeholders.Fill(c);
        }

        /// <summary>Ends every object (DontDestroyOnLoad ones too) and resets time and input: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (ReferenceEquals(go.transform.parent, null))
                    DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            pendingLevel = null;
            QuitRequested = false;
            Input.touches.Clear();
            Input.keysDown.Clear();
            Physics.pointed = null;
            Time.Reset();
        }

        internal static void QueueLevel(string name)
        {
            pendingLevel = name;
        }

        #endregion

        #region Object life

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void ComponentAdded(Component component)
        {
            MonoBehaviour b = component as MonoBehaviour;
            if (b == null)
                return;
            if (!component.gameObject.isTemplate)
                behaviours.Add(b);
            if (wakeHeld == 0 && component.gameObject.activeInHierarchy)
                Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b.engineAwoken)
            {
                b.engineAwoken = true;
                Call(b, "Awake", new object[0]);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                Call(b, "OnEnable", new object[0]);
        }

        /// <summary>Awake/OnEnable on the behaviours of an object that became active, then on its active children.</summary>
        private static void Activate(GameObject go, bool recurse)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy)
                    Wake((MonoBehaviour)c);
            if (recurse)
                foreach (Transform child in go.transform.children.ToArray())
                    if (child.gameObject.activeSelf)
                        Activate(child.gameObject, true);
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.engineAwoken && b.enabled)
                {
                    StopCoroutines(b);
                    Call(b, "OnDisable", new object[0]);
                }
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wakeHeld > 0 || wasActive == isActive)
                return;
            if (isActive)
                Activate(go, true);
            else
                Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || wakeHeld > 0 || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Wake(b);
            else if (b.engineAwoken)
            {
                StopCoroutines(b);
                Call(b, "OnDisable", new object[0]);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (!obj)
                    continue;
                if (obj is GameObject)
                    DestroyNow((GameObject)obj);
                else if (obj is Component)
                    DestroyComponent((Component)obj);
                else
                    obj.destroyed = true;
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy)
                Deactivate(go);
            DestroyTree(go);
            if (!ReferenceEquals(go.transform.parent, null))
                go.transform.parent.children.Remove(go.transform);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.engineAwoken)
                    Call(b, "OnDestroy", new object[0]);
                Forget(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.engineAwoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, "OnDisable", new object[0]);
                Call(b, "OnDestroy", new object[0]);
            }
            Forget(c);
            c.gameObject.components.Remove(c);
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                StopCoroutines(b);
                behaviours.Remove(b);
            }
        }

        #endregion

        #region Messages

        /// <summary>
        /// Calls a Unity message method by name (public or not, declared or inherited) when the component has one
        /// taking these arguments; returns its result. An exception is logged, as Unity does, and kept.
        /// </summary>
        internal static object Call(Component target, string methodName, object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, args.Length);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls the message on every awake behaviour.</summary>
        internal static void Broadcast(string methodName, object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.engineAwoken && !b.destroyed)
                    Call(b, methodName, args);
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            string trace = e.StackTrace ?? "";
            string where = trace.Split('\n').Select(line => line.Trim()).FirstOrDefault(line => !line.StartsWith("at System.", StringComparison.Ordinal)) ?? "";
            Debug.Emit(e.GetType().Name + ": " + e.Message + " (" + where + ")", trace, LogType.Exception);
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && c.routine == routine)
                    c.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
        }

        private static bool IsReady(Coroutine c)
        {
            if (c.yieldFrame >= Time.frameCount)
                return false;
            if (c.waitingOn is WaitForSeconds)
                return Time.time >= c.resumeTime - 1e-4f;
            if (c.waitingOn is WWW)
                return ((WWW)c.waitingOn).isDone;
            if (c.waitingOn is Coroutine)
                return ((Coroutine)c.waitingOn).done;
            return true;
        }

        /// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested, in place.</summary>
        private static void Step(Coroutine c)
        {
            while (c.stack.Count > 0 && !c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    c.stack.Push((IEnumerator)yielded);
                    continue;
                }
                c.waitingOn = yielded;
                c.yieldFrame = Time.frameCount;
                if (yielded is WaitForSeconds)
                    c.resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
                return;
            }
            c.done = true;
        }

        #endregion
    }
}
