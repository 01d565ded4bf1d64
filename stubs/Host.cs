// Not part of Unity: the host's side of the Unity stand-in. It registers and loads scenes, makes prefabs,
// feeds input, runs frames and resets the whole engine between runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Host
    {
        public static bool LogToConsole { get { return Debug.toConsole; } set { Debug.toConsole = value; } }
        public static IReadOnlyList<string> Log { get { return Debug.messages; } }
        public static IReadOnlyList<string> OpenedURLs { get { return Application.openedURLs; } }
        public static bool QuitRequested { get { return Application.quitRequested; } }
        public static IReadOnlyList<string> GuiLabels { get { return GUI.labels; } }
        public static IEnumerable<GameObject> Objects { get { return Engine.LiveObjects(); } }
        public static bool Audible(AudioSource source) { return source.audible; }

        public static void Reset()
        {
            foreach (GameObject g in Engine.all.Where(g => g.transform.parent == null).ToList()) Engine.DestroyNow(g);
            Engine.all.Clear();
            Engine.destroyQueue.Clear();
            Engine.pendingWake.Clear();
            Engine.building = 0;
            SceneManager.scenes.Clear();
            SceneManager.active = -1;
            SceneManager.pending = null;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset();
            AppodealAds.Unity.Api.Appodeal.Reset();
            GUI.labels.Clear();
            Application.openedURLs.Clear();
            Application.quitRequested = false;
            Debug.messages.Clear();
            Cursor.visible = true;
            Screen.SetResolution(1280, 720, true);
        }

        public static void AddScene(string name, Action build) { SceneManager.scenes.Add((name, build)); }

        // Loads a registered scene now: what DontDestroyOnLoad keeps stays, the rest is destroyed.
        public static void LoadScene(int index)
        {
            SceneManager.pending = null;
            foreach (GameObject g in Engine.LiveObjects().Where(g => g.transform.parent == null && !g.keep).ToList()) Engine.DestroyNow(g);
            SceneManager.active = index;
            Time.timeSinceLevelLoad = 0f;
            Build(SceneManager.scenes[index].build);
        }

        // Builds objects into the current scene; as in a loaded scene, they wake once all of them exist.
        public static void Build(Action build)
        {
            Engine.building++;
            try { build(); }
            finally { Engine.building--; }
            Engine.FlushWake();
        }

        // An object outside the scene, never updated or found, that Instantiate copies.
        public static GameObject Prefab(Func<GameObject> build)
        {
            GameObject g = null;
            Engine.building++;
            try { g = build(); }
            finally { Engine.building--; }
            foreach (Transform t in g.transform.Subtree()) t.gameObject.prefab = true;
            Engine.FlushWake();
            return g;
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Engine.Call(null);
            for (Time.fixedDue += Time.deltaTime; Time.fixedDue >= Time.fixedDeltaTime - 1e-5f; Time.fixedDue -= Time.fixedDeltaTime)
            {
                Time.inFixedStep = true;
                Engine.Call("FixedUpdate");
                Physics.Step();
                Time.inFixedStep = false;
            }
            Engine.Call("Update");
            foreach (Animator a in Engine.Running().OfType<Animator>().ToList()) a.WritePose();
            Engine.Call("LateUpdate");
            GUI.labels.Clear();
            Engine.Call("OnGUI");
            Engine.RunDue();
            if (SceneManager.pending.HasValue) LoadScene(SceneManager.pending.Value);
        }

        public static void PressKey(KeyCode k) { if (!Input.keys.ContainsKey(k)) Input.keys[k] = Time.frameCount; }
        public static void ReleaseKey(KeyCode k) { Input.keys.Remove(k); }
        public static void PressMouse(int button) { if (!Input.mouse.ContainsKey(button)) Input.mouse[button] = Time.frameCount; }
        public static void ReleaseMouse(int button) { Input.mouse.Remove(button); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetTouches(params Touch[] touches) { Input.touchList = touches; }
    }
}
