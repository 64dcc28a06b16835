// Stand-in for the UnityEngine engine (scenes); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    // What the engine knows about one loaded (or once loaded) scene. Scenes are not stored on
    // disk here: a load makes an empty scene of that name, which EngineLoop.SceneBuilder may fill.
    internal sealed class SceneData
    {
        internal int handle;
        internal string name;
        internal string path;
        internal bool isLoaded;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal Scene Handle { get { return new Scene { handleValue = handle }; } }
    }

    public struct Scene
    {
        internal int handleValue;

        internal SceneData Data
        {
            get
            {
                SceneData d;
                return SceneManager.all.TryGetValue(handleValue, out d) ? d : null;
            }
        }

        public string name { get { return Data?.name; } }
        public string path { get { return Data?.path; } }
        public bool isLoaded { get { SceneData d = Data; return d != null && d.isLoaded; } }
        public bool IsValid() { return isLoaded; }
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = Data;
            // An unknown or unloaded scene gives an empty array here (an unloaded scene's roots
            // were cleared), unlike Unity, which throws an ArgumentException for a scene that is
            // not loaded.
            return d == null ? new GameObject[0] : d.roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.handleValue == b.handleValue; }
        public static bool operator !=(Scene a, Scene b) { return a.handleValue != b.handleValue; }
        public override bool Equals(object other) { return other is Scene s && s.handleValue == handleValue; }
        public override int GetHashCode() { return handleValue; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static readonly Dictionary<int, SceneData> all = new Dictionary<int, SceneData>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Pending> pending = new List<Pending>();
        static SceneData active;
        static SceneData dontDestroy;
        static SceneData building;
        static int nextHandle = 1;

        sealed class Pending
        {
            internal string nameOrPath;
            internal LoadSceneMode mode;
            internal AsyncOperation op;
            internal SceneData unload;
        }

        // Where new GameObjects go: the scene being built, else the active one.
        internal static SceneData TargetScene
        {
            get
            {
                if (building == null) EnsureStarted();
                return building ?? active;
            }
        }

        internal static SceneData DontDestroyScene
        {
            get
            {
                if (dontDestroy == null)
                {
                    dontDestroy = NewScene("DontDestroyOnLoad");
                    dontDestroy.path = "";
                }
                return dontDestroy;
            }
        }

        // ---- loading ----

        // The load happens at the start of the next frame, as in the engine.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Any name is accepted and later loads as a new empty scene, unlike Unity, which logs
            // an error and loads nothing for a scene that is not in the build settings.
            pending.Add(new Pending { nameOrPath = sceneName, mode = mode });
        }

        // progress reaches 0.9 on the next frame; the scene comes in the frame after, once
        // allowSceneActivation is true; then isDone.
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add(new Pending { nameOrPath = sceneName, mode = mode, op = op });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = scene.Data;
            if (d == null || !d.isLoaded || d == dontDestroy)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            if (loaded.Count <= 1)
            {
                Debug.LogError("Unloading the last loaded scene " + d.name + " is not supported.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(new Pending { unload = d, op = op });
            return op;
        }

        // ---- queries ----

        public static Scene GetActiveScene() { return active == null ? default(Scene) : active.Handle; }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in loaded)
            {
                if (Matches(d, name)) return d.Handle;
            }
            return default(Scene);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            SceneData d = scene.Data;
            if (go == null || d == null || !d.isLoaded) throw new ArgumentException("Invalid GameObject or scene.");
            if (go.transform.parent != null) throw new ArgumentException("Only root GameObjects can be moved between scenes.");
            MoveToScene(go, d);
        }

        // ---- internal ----

        static bool Matches(SceneData d, string nameOrPath)
        {
            if (nameOrPath == null) return false;
            return d.name == nameOrPath || d.path == nameOrPath || d.path == nameOrPath + ".unity";
        }

        static SceneData NewScene(string name)
        {
            var d = new SceneData { handle = nextHandle++, name = name, path = name, isLoaded = true };
            all[d.handle] = d;
            return d;
        }

        // Makes the object a root of that scene (null: where new objects go).
        internal static void MoveToScene(GameObject go, SceneData scene)
        {
            if (scene == null) scene = TargetScene;
            if (go.sceneData != null) go.sceneData.roots.Remove(go);
            go.sceneData = scene;
            if (scene != null && !scene.roots.Contains(go)) scene.roots.Add(go);
        }

        static void SetActive(SceneData d)
        {
            if (active == d) return;
            Scene old = active == null ? default(Scene) : active.Handle;
            active = d;
            Raise(() => activeSceneChanged?.Invoke(old, d.Handle));
        }

        static void Raise(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Runs the loads and unloads that are due: called by EngineLoop at the start of a frame.
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                Pending p = pending[0];
                if (p.op != null && p.unload == null && p.op.progress < 0.9f)
                {
                    // This frame the operation has "loaded" but not yet activated.
                    foreach (Pending q in pending)
                    {
                        if (q.op != null && q.unload == null && q.op.progress < 0.9f) q.op.progress = 0.9f;
                    }
                    return;
                }
                if (p.op != null && p.unload == null && !p.op.allowSceneActivation) return;
                pending.RemoveAt(0);
                if (p.unload != null) Unload(p.unload);
                else Load(p.nameOrPath, p.mode);
                if (p.op != null) p.op.Complete();
            }
        }

        static void Load(string nameOrPath, LoadSceneMode mode)
        {
            string name = Path.GetFileNameWithoutExtension(nameOrPath.Replace('\\', '/'));
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in loaded.ToArray()) Unload(old);
            }
            SceneData d = NewScene(name);
            d.path = nameOrPath;
            loaded.Add(d);
            // A single load makes the new scene the active one before its objects wake.
            if (mode == LoadSceneMode.Single || active == null || !active.isLoaded)
            {
                Time.timeSinceLevelLoad = 0f;
                SetActive(d);
            }
            Build(d);
            Raise(() => sceneLoaded?.Invoke(d.Handle, mode));
        }

        // Lets EngineLoop.SceneBuilder fill the scene; the objects wake (Awake/OnEnable) together after.
        static void Build(SceneData d)
        {
            if (EngineLoop.SceneBuilder != null)
            {
                building = d;
                Messages.suspended++;
                try { EngineLoop.SceneBuilder(d.Handle); }
                catch (Exception e) { Debug.LogException(e); }
                finally
                {
                    Messages.suspended--;
                    building = null;
                }
            }
            foreach (GameObject root in d.roots.ToArray()) Messages.RefreshTree(root);
            EngineLoop.RefreshAll();
        }

        static void Unload(SceneData d)
        {
            if (!d.isLoaded) return;
            foreach (GameObject root in d.roots.ToArray()) Messages.DestroyGameObject(root);
            d.roots.Clear();
            d.isLoaded = false;
            loaded.Remove(d);
            if (active == d && loaded.Count > 0) SetActive(loaded[0]);
            Raise(() => sceneUnloaded?.Invoke(d.Handle));
        }

        // Forgets every scene, pending load and listener (EngineLoop.Reset, after all objects are destroyed).
        internal static void ResetScenes()
        {
            all.Clear();
            loaded.Clear();
            pending.Clear();
            dontDestroy = null;
            building = null;
            active = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        // A run starts in an empty scene named "Startup".
        internal static void EnsureStarted()
        {
            if (active == null) Load("Startup", LoadSceneMode.Single);
        }
    }
}
