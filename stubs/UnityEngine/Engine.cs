// Stand-in for the Unity player loop: activation messages, cloning, deferred destruction,
// coroutines, frames and scene loading. Not a Unity type; the host drives the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int building;
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Scene builders by build index; LoadScene runs one to make the scene.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        /// <summary>Starts the player anew, as a new process would: no objects, time 0, the saved
        /// PlayerPrefs read again.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Scenes.Clear();
            Time.Reset();
            PlayerPrefs.Load();
            Physics2D.Reset();
            SceneManager.Reset();
            Resources.Reset();
        }

        internal static IEnumerable<GameObject> World() => objects.Where(g => g.activeInHierarchy).ToList();

        static IEnumerable<MonoBehaviour> Behaviours() =>
            World().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();

        /// <summary>Makes objects with their messages held back, then wakes the active ones, as a scene load does.</summary>
        public static void Build(Action make)
        {
            int first = objects.Count;
            building++;
            try { make(); }
            finally { building--; }
            if (building > 0) return;
            foreach (var go in objects.Skip(first).ToList())
                if (go.transform.parent == null && go.activeInHierarchy) Wake(go);
        }

        /// <summary>Marks an object tree as a prefab: outside the world, only cloned.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.prefab = true;
            return root;
        }

        internal static void Wake(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
                else if (c is Animator a && !a.live)
                {
                    a.live = true;
                    a.Rebind();
                }
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Wake(child.gameObject);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.live && mb.isActiveAndEnabled)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.live) return;
            mb.live = false;
            Send(mb, "OnDisable");
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
                if (c is Behaviour b) b.live = false;
                if (c is SpriteRenderer r) r.visible = false;
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        /// <summary>Calls a message by name on one behaviour, private and base-class methods included;
        /// an IEnumerator result runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var type = mb.GetType();
            if (!methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                methods[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                var result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator runs as a coroutine here, while Unity
                // lets only some messages, such as Start, be coroutines and rejects others, such
                // as Update.
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Sends a message to every behaviour of an active object, as SendMessage does.</summary>
        public static void SendMessage(GameObject go, string message, object arg = null)
        {
            // A message that no behaviour handles is dropped silently here, while Unity's
            // GameObject.SendMessage, with its default RequireReceiver option, logs an error.
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Send(mb, message, arg);
        }

        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root;
            building++;
            try
            {
                root = CloneTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, (Component)pair.Value, map);
            }
            finally { building--; }
            if (building == 0 && root.activeInHierarchy) Wake(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent);
            // When the source has a parent, the root clone takes the source's local position as
            // its world position, while Unity's Instantiate keeps the original's world position.
            go.transform.localPosition = source.transform.localPosition;
            go.transform.rotation = source.transform.rotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children.ToList())
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Copies serialized fields (public or [SerializeField]); references into the cloned
        /// tree point at the clones, others are shared.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            object Map(object v)
            {
                switch (v)
                {
                    case Object o: return map.TryGetValue(o, out var m) ? m : o;
                    case Array a:
                        var array = (Array)a.Clone();
                        for (int i = 0; i < array.Length; i++) array.SetValue(Map(a.GetValue(i)), i);
                        return array;
                    case IList list when v.GetType().IsGenericType:
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var item in list) copy.Add(Map(item));
                        return copy;
                    // Values other than Unity objects, arrays and generic lists, such as plain
                    // class instances or dictionaries, are shared with the original here; Unity
                    // deep-copies [Serializable] classes and leaves fields it cannot serialize at
                    // their defaults.
                    default: return v;
                }
            }
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Map(f.GetValue(from)));
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is MonoBehaviour mb)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                if (mb.awoken) Send(mb, "OnDestroy");
                mb.gameObject.components.Remove(mb);
                mb.destroyed = true;
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.awoken)
                {
                    mb.StopAllCoroutines();
                    Send(mb, "OnDestroy");
                }
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        /// <summary>One frame of realSeconds: triggers, Start and Update, coroutines, animators,
        /// LateUpdate, visibility, then the frame's deferred destruction and scene load.</summary>
        public static void Frame(float realSeconds)
        {
            Time.Advance(realSeconds);
            // Physics steps once per frame whenever time passes, while Unity runs fixed steps at
            // their own rate, so it may run none or several of them in a frame.
            if (Time.deltaTime > 0) Physics2D.Step();
            foreach (var mb in Behaviours())
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (var mb in Behaviours())
                if (mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (var c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var a in World().SelectMany(g => g.components.OfType<Animator>()).ToList())
                if (a.isActiveAndEnabled) a.Tick(Time.deltaTime);
            foreach (var mb in Behaviours())
                if (mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            SpriteRenderer.UpdateVisibility();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            SceneManager.Step();
        }

        internal static void LoadScene(int index)
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.kept && !g.prefab).ToList())
                DestroyNow(go);
            Build(Scenes[index]);
            foreach (var mb in Behaviours())
                if (mb.isActiveAndEnabled) Send(mb, "OnLevelWasLoaded", index);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A running coroutine: a stack of iterators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        static readonly object Ready = new object();
        internal bool done;
        object waitingFor = Ready;
        double wakeTime;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Step()
        {
            while (!done)
            {
                switch (waitingFor)
                {
                    case null when frame == Time.frameCount: return;
                    case WaitForSeconds _ when Time.timeAsDouble < wakeTime: return;
                    case Coroutine c when !c.done: return;
                    case AsyncOperation a when !a.isDone: return;
                }
                waitingFor = Ready;
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    stack.Clear();
                }
                if (done) return;
                if (!moved)
                {
                    if (stack.Count > 0) stack.Pop();
                    if (stack.Count == 0) Finish();
                    continue;
                }
                waitingFor = top.Current;
                switch (waitingFor)
                {
                    case null: frame = Time.frameCount; return;
                    case WaitForSeconds w: wakeTime = Time.timeAsDouble + w.seconds; return;
                    case IEnumerator nested: stack.Push(nested); waitingFor = Ready; break;
                    case Coroutine _: case AsyncOperation _: break;
                    default: waitingFor = null; frame = Time.frameCount; return;
                }
            }
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}
