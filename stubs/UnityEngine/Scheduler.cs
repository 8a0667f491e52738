// Part of the Unity engine stand-in: the frame loop behind EngineHost.Step, the object registry, message
// dispatch (Awake, OnEnable, Start, Update, ...), coroutines, Invoke and pending Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        internal const double FixedStep = 0.02;
        const double Epsilon = 1e-5;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Every GameObject not yet destroyed, scene objects and prefabs alike, in creation order.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timed> invokes = new List<Timed>();
        static readonly List<Timed> destroys = new List<Timed>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        static readonly Dictionary<(Type, string), MethodInfo> noArgMethods = new Dictionary<(Type, string), MethodInfo>();

        internal static double time;
        internal static float deltaTime;
        internal static long fixedSteps;
        internal static int frameCount;
        internal static bool inFixedStep;
        // While a scene's builder runs, Awake and OnEnable wait until the whole scene is made.
        internal static bool buildingScene;

        // An Invoke or a delayed Destroy.
        sealed class Timed
        {
            internal Object target;
            internal string name;
            internal double due;
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            time = 0;
            deltaTime = 0f;
            fixedSteps = 0;
            frameCount = 0;
            inFixedStep = false;
            buildingScene = false;
        }

        // ---- errors ----

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            EngineHost.Exceptions.Add(e);
            EngineHost.Log.Add(e.GetType().FullName + ": " + e.Message);
            Console.WriteLine(e.ToString());
        }

        internal static void Error(string message)
        {
            EngineHost.Log.Add(message);
            Console.WriteLine(message);
        }

        // ---- methods found by name, of any access, declared on the script or its base classes ----

        static MethodInfo[] Candidates(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                methods[type] = byName;
            }
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                byName[name] = found;
            }
            return found;
        }

        // The method without parameters of that name, or null.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (!noArgMethods.TryGetValue((type, name), out found))
            {
                foreach (MethodInfo m in Candidates(type, name))
                {
                    if (m.GetParameters().Length == 0)
                    {
                        found = m;
                        break;
                    }
                }
                noArgMethods[(type, name)] = found;
            }
            return found;
        }

        // Calls a method of a script; a returned IEnumerator runs as a coroutine; an exception ends only this call.
        static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null)
            {
                Call(mb, m, null);
            }
        }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            if (go.IsLive && go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null)
                    {
                        continue;
                    }
                    MethodInfo withArg = null;
                    MethodInfo noArg = null;
                    foreach (MethodInfo m in Candidates(mb.GetType(), name))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0)
                        {
                            noArg = noArg ?? m;
                        }
                        else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))
                        {
                            withArg = withArg ?? m;
                        }
                    }
                    if (withArg != null && (value != null || noArg == null))
                    {
                        received = true;
                        Call(mb, withArg, new object[] { value });
                    }
                    else if (noArg != null)
                    {
                        received = true;
                        Call(mb, noArg, null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Error("SendMessage " + name + " has no receiver!");
            }
        }

        // ---- lifecycle ----

        // A component joins its object; on an active scene object a script gets Awake and OnEnable at once.
        internal static void ComponentAdded(Component c)
        {
            Register(c);
            if (c.gameObject.IsLive && c.gameObject.activeInHierarchy && !buildingScene)
            {
                Wake(c);
            }
        }

        internal static void Register(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                behaviours.Add(mb);
            }
        }

        static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            if (!mb.enableSent && mb.enabledField && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                Message(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Message(mb, "OnDisable");
            }
        }

        // Awake and OnEnable on every script of an active subtree (a new copy, or a scene just built).
        internal static void WakeTree(GameObject root)
        {
            if (buildingScene || !root.IsLive)
            {
                return;
            }
            foreach (GameObject go in Subtree(root))
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        Wake(c);
                    }
                }
            }
        }

        static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root.transform, list);
            return list;
        }

        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.children)
            {
                AddSubtree(child, list);
            }
        }

        // The subtree of go became active or inactive in the hierarchy.
        internal static void ActivationChanged(GameObject root, bool active)
        {
            if (buildingScene && active)
            {
                return;
            }
            foreach (GameObject go in Subtree(root))
            {
                if (go.destroyed || go.activeInHierarchy != active)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null)
                    {
                        continue;
                    }
                    if (active)
                    {
                        Wake(mb);
                    }
                    else
                    {
                        Disable(mb);
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.awoken || !mb.gameObject.IsLive || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabledField)
            {
                Wake(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        static bool Ready(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabledField && mb.gameObject.activeInHierarchy;
        }

        static void CallStart(MonoBehaviour mb)
        {
            mb.started = true;
            Message(mb, "Start");
        }

        static void StartPhase()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && Ready(mb))
                    {
                        CallStart(mb);
                        again = true;
                    }
                }
            }
        }

        // Sends a per-frame message; with startFirst a script not yet started gets Start just before it.
        static void CallAll(string name, bool startFirst)
        {
            // Scripts are called in the order they were registered, and no Script Execution Order
            // setting is applied, unlike Unity.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!Ready(mb))
                {
                    continue;
                }
                if (!mb.started)
                {
                    if (!startFirst)
                    {
                        continue;
                    }
                    CallStart(mb);
                    if (!Ready(mb))
                    {
                        continue;
                    }
                }
                Message(mb, name);
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frameCount++;
            deltaTime = EngineHost.FrameTime;
            time += deltaTime;
            StartPhase();
            // Fixed steps catch up with the clock with no limit per frame, so a long
            // EngineHost.FrameTime runs every missed FixedUpdate, unlike Unity, where
            // Time.maximumDeltaTime caps how far one frame can advance.
            while ((fixedSteps + 1) * FixedStep <= time + Epsilon)
            {
                fixedSteps++;
                inFixedStep = true;
                try
                {
                    CallAll("FixedUpdate", true);
                }
                finally
                {
                    inFixedStep = false;
                }
            }
            CallAll("Update", true);
            ResumeCoroutines(false);
            RunInvokes();
            CallAll("LateUpdate", false);
            // OnGUI is called once per frame here, unlike Unity, which calls it at least once for
            // layout and once for repaint, and again for input events.
            CallAll("OnGUI", false);
            ResumeCoroutines(true);
            RunDestroys();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.IsLive || !owner.gameObject.activeInHierarchy)
            {
                Error("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine to its next wait or its end.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                IEnumerator inner = y as IEnumerator;
                if (inner != null)
                {
                    c.stack.Push(inner);
                    continue;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.done)
                    {
                        continue;
                    }
                    c.wait = other;
                    other.waiters.Add(c);
                    return;
                }
                c.wait = y;
                c.yieldFrame = frameCount;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null)
                {
                    c.resumeTime = time + w.seconds;
                }
                return;
            }
        }

        // The coroutine ended; those that yielded it go on at once.
        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (Coroutine waiter in c.waiters.ToArray())
            {
                if (!waiter.done && ReferenceEquals(waiter.wait, c))
                {
                    waiter.wait = null;
                    Advance(waiter);
                }
            }
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, mb))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        static bool Due(Coroutine c)
        {
            object w = c.wait;
            if (w is Coroutine || w is WaitForEndOfFrame)
            {
                return false;
            }
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            WWW www = w as WWW;
            if (www != null)
            {
                return www.isDone;
            }
            return frameCount > c.yieldFrame && (!(w is WaitForSeconds) || time + Epsilon >= c.resumeTime);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (endOfFrame ? c.wait is WaitForEndOfFrame : Due(c))
                {
                    Advance(c);
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay)
        {
            if (FindMethod(mb.GetType(), name) == null)
            {
                Error("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new Timed { target = mb, name = name, due = time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.target, mb) && (name == null || i.name == name));
        }

        static List<Timed> TakeDue(List<Timed> list)
        {
            List<Timed> due = list.FindAll(t => time + Epsilon >= t.due);
            // Stable: the earliest first, and in the order they were asked for at equal times.
            List<Timed> sorted = new List<Timed>();
            foreach (Timed t in due)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].due > t.due)
                {
                    i--;
                }
                sorted.Insert(i, t);
            }
            return sorted;
        }

        static void RunInvokes()
        {
            foreach (Timed t in TakeDue(invokes))
            {
                if (!invokes.Remove(t))
                {
                    continue;
                }
                MonoBehaviour mb = (MonoBehaviour)t.target;
                if (!mb.destroyed)
                {
                    Call(mb, FindMethod(mb.GetType(), t.name), null);
                }
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroys.Add(new Timed { target = obj, due = time + delay });
        }

        static void RunDestroys()
        {
            List<Timed> due = TakeDue(destroys);
            while (due.Count > 0)
            {
                foreach (Timed t in due)
                {
                    destroys.Remove(t);
                    DestroyNow(t.target, true);
                }
                due = TakeDue(destroys);
            }
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                DestroyTree(go, callbacks);
            }
            else if (comp is Transform)
            {
                Error("Can't destroy Transform component of '" + comp.name + "'. Destroy the game object instead.");
            }
            else if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && callbacks && comp.gameObject.IsLive)
                {
                    Disable(mb);
                    if (mb.awoken)
                    {
                        Message(mb, "OnDestroy");
                    }
                }
                Forget(comp);
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject root, bool callbacks)
        {
            List<GameObject> nodes = Subtree(root);
            if (callbacks && root.IsLive)
            {
                foreach (GameObject go in nodes)
                {
                    Component[] comps = go.components.ToArray();
                    foreach (Component c in comps)
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.destroyed)
                        {
                            Disable(mb);
                        }
                    }
                    foreach (Component c in comps)
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && !mb.destroyed && mb.awoken)
                        {
                            Message(mb, "OnDestroy");
                        }
                    }
                }
            }
            if (root.destroyed)
            {
                return;
            }
            foreach (GameObject go in nodes)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    Forget(c);
                }
                objects.Remove(go);
            }
            Transform parent = root.transform.parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Remove(root.transform);
            }
        }

        // Marks a component destroyed and drops its coroutines and invokes.
        static void Forget(Component c)
        {
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                behaviours.Remove(mb);
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        // ---- lookup and scenes ----

        internal static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string path = fromRoot ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in objects)
            {
                if (go.name != first || !go.IsLive || (fromRoot && !ReferenceEquals(go.transform.parent, null)))
                {
                    continue;
                }
                Transform t = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // Destroys the scene's objects (with OnDisable and OnDestroy), then builds the new scene and wakes it.
        internal static void LoadScene(Action build)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.IsLive && ReferenceEquals(go.transform.parent, null) && !go.dontDestroyOnLoad)
                {
                    DestroyNow(go, true);
                }
            }
            buildingScene = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                buildingScene = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.IsLive && ReferenceEquals(go.transform.parent, null))
                {
                    WakeTree(go);
                }
            }
        }
    }
}
