// Stand-in for the UnityEngine engine (the frame loop that drives messages); not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The engine's player loop, stepped by the host (the start program or a test). Each frame:
    // pending scene loads, Start of new components, fixed steps (FixedUpdate, Physics2D.Simulate,
    // WaitForFixedUpdate), Update, Invoke and coroutines, LateUpdate, UI layout, rendering, end of
    // frame (WaitForEndOfFrame, destroys).
    public static class EngineLoop
    {
        // Every live component and object, in creation order (destroyed ones are dropped at frame end).
        internal static List<Component> components = new List<Component>();
        internal static List<GameObject> gameObjects = new List<GameObject>();
        internal static List<Component> pendingStart = new List<Component>();

        sealed class PendingDestroy
        {
            internal Object target;
            internal float time;
        }
        static List<PendingDestroy> destroys = new List<PendingDestroy>();

        static double time, unscaledTime, fixedTime;
        static bool quitDone;

        public static bool QuitRequested { get; internal set; }

        // Fills a scene when it loads (scenes are not stored on disk here). Objects it creates go into
        // that scene; their Awake/OnEnable run together once it returns, then sceneLoaded is raised.
        public static Action<Scene> SceneBuilder;

        // A root object kept out of every scene, as a prefab asset: its components get no messages
        // and it is not found by Find; Instantiate gives live copies of it.
        public static GameObject CreateAsset(string name)
        {
            var go = new GameObject(typeof(Transform), name);
            go.isAsset = true;
            return go;
        }

        public static void RunFrames(int frames, float dt = 1f / 60f)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step(dt);
        }

        // One frame of dt seconds of real time.
        public static void Step(float dt)
        {
            if (quitDone) return;
            SceneManager.EnsureStarted();

            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            unscaledTime += dt;
            Time.unscaledTime = (float)unscaledTime;
            Time.realtimeSinceStartup = (float)unscaledTime;
            float delta = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            time += delta;
            SetFrameTime(delta);
            Time.timeSinceLevelLoad += delta;
            Time.smoothDeltaTime = Time.frameCount == 1 ? delta : Time.smoothDeltaTime * 0.8f + delta * 0.2f;

            SceneManager.ProcessPending();
            RunStarts();

            float step = Time.fixedDeltaTime;
            while (step > 0f && fixedTime + step <= time + 1e-6)
            {
                fixedTime += step;
                Time.fixedTime = (float)fixedTime;
                // Inside a fixed step time and deltaTime give the fixed step's, as in the engine.
                Time.time = (float)fixedTime;
                Time.deltaTime = step;
                Time.inFixedTimeStep = true;
                CallAll("FixedUpdate");
                Physics2D.Simulate(step);
                Coroutines.Run(Coroutines.Phase.Fixed);
                step = Time.fixedDeltaTime;
                Time.inFixedTimeStep = false;
            }
            SetFrameTime(delta);

            RunStarts();
            CallAll("Update");
            Invokes.Run();
            Coroutines.Run(Coroutines.Phase.Update);
            CallAll("LateUpdate");
            UI.LayoutPass.Run();
            RenderPass.Run();
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            RunDestroys();

            components.RemoveAll(c => c.destroyed);
            gameObjects.RemoveAll(g => g.destroyed);

            if (QuitRequested && !quitDone) Quit();
        }

        static void SetFrameTime(float delta)
        {
            Time.time = (float)time;
            Time.deltaTime = delta;
        }

        // Start runs once, before the component's first Update, while it is enabled on an active object.
        static void RunStarts()
        {
            for (int round = 0; round < 100 && pendingStart.Count > 0; round++)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    if (c.destroyed || c.started || !c.onEnableCalled) continue;
                    c.started = true;
                    Messages.Send(c, "Start");
                }
            }
        }

        // Sends a frame message to every started component that is enabled on an active object.
        static void CallAll(string message)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !c.started || !c.onEnableCalled) continue;
                Messages.Send(c, message);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            foreach (PendingDestroy d in destroys)
            {
                if (d.target == (object)target && delay <= 0f) { d.time = float.NegativeInfinity; return; }
            }
            destroys.Add(new PendingDestroy { target = target, time = delay <= 0f ? float.NegativeInfinity : Time.time + delay });
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = new List<PendingDestroy>();
                foreach (PendingDestroy d in destroys)
                {
                    if (d.time <= Time.time) due.Add(d);
                }
                if (due.Count == 0) return;
                foreach (PendingDestroy d in due) destroys.Remove(d);
                foreach (PendingDestroy d in due) Object.DestroyNow(d.target);
            }
        }

        // Application.Quit: OnApplicationQuit to everything, prefs saved, then all objects destroyed.
        static void Quit()
        {
            quitDone = true;
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c.go != null && c.go.IsLive) Messages.Send(c, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
            DestroyAll();
        }

        // Brings every object's Awake/OnEnable/OnDisable up to date (after a scene was built).
        internal static void RefreshAll()
        {
            foreach (GameObject g in gameObjects.ToArray())
            {
                if (!g.destroyed && g.transform.parentTransform == null && g.IsInScene) Messages.RefreshTree(g);
            }
        }

        static void DestroyAll()
        {
            foreach (GameObject g in gameObjects.ToArray())
            {
                if (!g.destroyed && g.transform.parentTransform == null) Messages.DestroyGameObject(g);
            }
        }

        // For tests: destroys every object (with OnDisable/OnDestroy), and clears scenes, time,
        // invokes, coroutines, pending loads, listeners and the quit request. Starts again in an
        // empty scene named "Startup".
        public static void Reset()
        {
            Messages.suspended = 0;
            DestroyAll();
            DestroyAll();
            SceneManager.ResetScenes();
            components = new List<Component>();
            gameObjects = new List<GameObject>();
            pendingStart = new List<Component>();
            destroys = new List<PendingDestroy>();
            Invokes.Clear();
            Coroutines.Clear();

            time = unscaledTime = fixedTime = 0;
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0f;
            Time.fixedTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = Time.smoothDeltaTime = 0f;
            Time.frameCount = 0;
            Time.inFixedTimeStep = false;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.maximumDeltaTime = 0.3333333f;

            QuitRequested = false;
            quitDone = false;
            Application.ResetState();
            PlayerPrefs.Reload();
            Resources.Clear();
            SceneManager.EnsureStarted();
        }
    }
}
