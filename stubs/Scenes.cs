// Plain stand-in for the game engine's scene management: scenes named by the host, loads and unloads
// at the end of the frame, DontDestroyOnLoad, sceneLoaded and AsyncOperation. The content of a scene
// comes from whoever handles sceneLoaded (the example or a test), since there are no scene files.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unlike the engine's AsyncOperation, this one has no progress, priority or
    /// allowSceneActivation; it is done only when RunPending reaches its request.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// A handler added after Complete never runs here, whereas the engine calls a handler
        /// registered on an already finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    internal sealed class SceneData
    {
        internal string name;
        internal int buildIndex;
        internal bool loaded = true;
    }

    internal static class Scenes
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly List<(string name, LoadSceneMode mode, bool unload, AsyncOperation op)> pending = new List<(string, LoadSceneMode, bool, AsyncOperation)>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active, dontDestroy, target;

        internal static void Reset()
        {
            all.Clear();
            buildOrder.Clear();
            pending.Clear();
            loaded.Clear();
            dontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
            active = Make("SampleScene");
            target = null;
        }

        static SceneData Make(string name)
        {
            if (!buildOrder.Contains(name)) buildOrder.Add(name);
            // The build index is the order in which names were first loaded (SampleScene from
            // Reset is 0), not a place in the build settings as in the engine.
            var s = new SceneData { name = name, buildIndex = buildOrder.IndexOf(name) };
            loaded.Add(s);
            return s;
        }

        internal static void Register(GameObject go)
        {
            go.sceneData = Runtime.prefabMode ? null : target ?? active;
            all.Add(go);
        }

        internal static void Unregister(GameObject go) => all.Remove(go);

        internal static void SetScene(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            foreach (var child in go.transform.children) SetScene(child.gameObject, scene);
        }

        internal static IEnumerable<GameObject> Objects(bool includeInactive) =>
            all.Where(g => !g.destroyed && !g.IsPrefab && (includeInactive || g.activeInHierarchy)).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive) =>
            type == typeof(GameObject) ? Objects(includeInactive) : FindComponents(type, includeInactive);

        internal static IEnumerable<Component> FindComponents(Type type, bool includeInactive) =>
            Runtime.components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && !c.gameObject.IsPrefab
                                          && (includeInactive || c.gameObject.activeInHierarchy)).ToArray();

        internal static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Objects(false).FirstOrDefault(g => g.name == name);
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var root in Objects(false).Where(g => g.transform.parent == null && g.name == parts[0]))
            {
                var t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static void MoveToDontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            SetScene(go.transform.root.gameObject, dontDestroy);
        }

        internal static void Queue(string name, LoadSceneMode mode, bool unload, AsyncOperation op) => pending.Add((name, mode, unload, op));

        // Carries out the loads and unloads asked for during the frame.
        internal static void RunPending()
        {
            while (pending.Count > 0)
            {
                var p = pending[0];
                pending.RemoveAt(0);
                if (p.unload) Unload(loaded.FirstOrDefault(s => s.name == p.name));
                else Load(p.name, p.mode);
                try { p.op?.Complete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Unload(SceneData scene)
        {
            if (scene == null) return;
            foreach (var go in all.Where(g => g.sceneData == scene && g.transform.parent == null).ToArray()) Runtime.DestroyNow(go);
            scene.loaded = false;
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToArray()) Unload(s);
            // Any name loads here, as an empty scene that only sceneLoaded handlers fill; the
            // engine refuses a scene that is not in the build.
            var scene = Make(name);
            if (mode == LoadSceneMode.Single) active = scene;
            var before = target;
            target = scene;
            Runtime.building++;
            try { SceneManager.RaiseLoaded(new Scene(scene), mode); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                target = before;
                Runtime.EndBuild();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object obj) => obj is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() => sceneLoaded = null;
        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        public static void LoadScene(string sceneName) => Scenes.Queue(sceneName, LoadSceneMode.Single, false, null);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Scenes.Queue(sceneName, mode, false, op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Scenes.Queue(sceneName, LoadSceneMode.Additive, true, op);
            return op;
        }
        public static Scene GetActiveScene() => new Scene(Scenes.active);
        public static Scene GetSceneByName(string name) => new Scene(Scenes.loaded.FirstOrDefault(s => s.name == name));
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scenes.active = scene.data;
            return true;
        }
    }
}
