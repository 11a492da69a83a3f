// Plain stand-in for the game engine's player loop: lifecycle messages found by name, frames, fixed
// steps, coroutines, Invoke, deferred Destroy, Time, Debug and Application's log event. Written from
// how this project's scripts call the engine; no rendering and no native code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Reset() => logMessageReceived = null;
        internal static void Raise(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);
    }

    public static class Debug
    {
        internal static bool echo = true;

        static void Write(object message, LogType type, string stack = "")
        {
            string text = message?.ToString() ?? "Null";
            if (echo) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, stack, type);
        }

        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace ?? "");
        /// <summary>
        /// Empty body: nothing is drawn, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Time
    {
        internal static double now, fixedNow;
        internal static bool inFixedStep;
        internal static float frameDelta = 1f / 60f;
        internal static int frame;

        /// <summary>
        /// The setter has no counterpart in Unity, where deltaTime is read-only; here it sets the
        /// frame length that Frame adds to Time.now.
        /// </summary>
        public static float deltaTime { get => inFixedStep ? fixedDeltaTime : frameDelta; set => frameDelta = value; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)(inFixedStep ? fixedNow : now);

        internal static void Reset()
        {
            now = fixedNow = 0;
            frame = 0;
            frameDelta = 1f / 60f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
        internal object waitingOn;

        internal void Stop() => done = true;

        internal bool Ready()
        {
            if (waitingOn is Coroutine c) return c.done;
            if (waitingOn is AsyncOperation op) return op.isDone;
            return Time.frame >= resumeFrame && Time.now >= resumeTime - 1e-6;
        }

        // Runs the routine up to its next yield and records what it waits for.
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object current = top.Current;
                waitingOn = null;
                resumeFrame = Time.frame + 1;
                resumeTime = 0;
                switch (current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeTime = Time.now + w.seconds; return;
                    case Coroutine c when !c.done: waitingOn = c; return;
                    case AsyncOperation op: waitingOn = op; return;
                    default: return;
                }
            }
        }
    }

    internal static class Runtime
    {
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly List<Behaviour> pendingAwake = new List<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int building;
        internal static bool prefabMode;

        internal static void Reset()
        {
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingAwake.Clear();
            building = 0;
            prefabMode = false;
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        // Calls a message by name, public or private; an exception is logged and the frame goes on.
        internal static object Call(Component target, string name, object arg = null, bool throwErrors = false)
        {
            var m = Find(target.GetType(), name);
            if (m == null)
            {
                if (throwErrors) Debug.LogError("Method " + name + " not found on " + target);
                return null;
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb && !throwErrors) StartCoroutine(mb, routine, name);
                return result;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- lifecycle ----

        internal static bool NeedsRectTransform(Type type) =>
            (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) && !typeof(EventSystems.EventSystem).IsAssignableFrom(type))
            || typeof(UI.Canvas).IsAssignableFrom(type);

        internal static void Added(Component c)
        {
            SerializedDefaults(c);
            components.Add(c);
            if (c is Behaviour b && !c.gameObject.IsPrefab)
            {
                if (building > 0) pendingAwake.Add(b);
                else if (c.gameObject.activeInHierarchy) Awake(b);
            }
        }

        // Null arrays, lists and strings of serialized fields start empty, as the serializer leaves them.
        internal static void SerializedDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                // Only strings, arrays and List fields are filled; a null field of a
                // [Serializable] class type stays null here, whereas Unity's serializer gives it a
                // new instance.
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static void Awake(Behaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabledField && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        // Awake now, or once the scene being built is done.
        static void Wake(Behaviour b)
        {
            if (building == 0) Awake(b);
            else if (!pendingAwake.Contains(b)) pendingAwake.Add(b);
        }

        static void Enable(Behaviour b)
        {
            b.onEnableCalled = true;
            Call(b, "OnEnable");
        }

        static void Disable(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void EndBuild()
        {
            if (--building > 0) return;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (var b in list)
                if (!b.destroyed && !b.gameObject.IsPrefab && b.gameObject.activeInHierarchy) Awake(b);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go.IsPrefab) return;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (active)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabledField && !b.onEnableCalled) Enable(b);
                }
                else
                {
                    Disable(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb, null);
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && !child.gameObject.destroyed) ActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.IsPrefab || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { Wake(b); return; }
            if (b.enabledField) Enable(b); else Disable(b);
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var c in coroutines)
                if (c.owner == (object)owner && (name == null || c.methodName == name)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.now + time));

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready()) c.Advance();
            }
            // A routine waiting on one that has just ended goes on in the same frame.
            Coroutine next;
            while ((next = coroutines.FirstOrDefault(c => !c.done && c.waitingOn is Coroutine w && w.done && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy)) != null)
                next.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.due <= Time.now + 1e-6).ToArray())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Call(inv.owner, inv.method, throwErrors: true);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroys.Add((obj, Time.now + t));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.Where(d => d.due <= Time.now + 1e-6).ToArray())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parentField?.children.Remove(go.transform);
                Scenes.Unregister(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                Disable(b);
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        // ---- the frame ----

        static IEnumerable<MonoBehaviour> Running() =>
            components.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.enabledField && b.awoken && b.gameObject.activeInHierarchy).ToArray();

        internal static void Frame()
        {
            Time.frame++;
            Time.now += Time.frameDelta;
            Input.BeginFrame();
            foreach (var b in Running())
                if (!b.started && !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    foreach (var b in Running())
                        if (b.started && !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy) Call(b, "FixedUpdate");
                    Physics.Step();
                }
                finally { Time.inFixedStep = false; }
            }
            foreach (var b in Running())
                if (b.started && !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy) Call(b, "Update");
            // LateUpdate is never sent: Unity calls it after Update and after the coroutines that
            // yielded null resume, and no step of this frame does.
            RunCoroutines();
            RunInvokes();
            RunDestroys();
            Scenes.RunPending();
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent; Unity then destroys the loaded objects on quit, so
            // their OnDisable and OnDestroy also run, which this stub skips.
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => b.awoken && !b.destroyed).ToArray()) Call(b, "OnApplicationQuit");
        }
    }
}
