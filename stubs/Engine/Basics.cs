// Stand-in for the Unity engine (UnityEngine): math values, time, logging, application, screen and
// input, written from the project's callers.
using System;
using System.Collections;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Math.Clamp(t, 0, 1); return a + (b - a) * t; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// No rotation is stored in this stub, so identity is just the empty struct; in Unity it is
        /// the rotation (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float time { get { return Engine.time; } }
        public static float timeScale = 1;
        public static int frameCount { get { return Engine.frameCount; } }
        public static float realtimeSinceStartup { get { return Environment.TickCount64 / 1000f - Engine.realStart; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message?.ToString()); }
        public static void LogWarning(object message) { Engine.Log("[Warning] " + message); }
        public static void LogError(object message) { Engine.Log("[Error] " + message); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) { lock (rng) return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// NextDouble never returns 1, so this never yields max itself, while Unity's float Range
        /// includes both bounds.
        /// </summary>
        public static float Range(float min, float max) { lock (rng) return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { System.IO.Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; }
        }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
        public static bool isPlaying { get { return true; } }

        /// <summary>The phone's browser: the URL is logged and kept.</summary>
        public static void OpenURL(string url)
        {
            lock (Engine.OpenedUrls) Engine.OpenedUrls.Add(url);
            Engine.Log("[OpenURL] " + url);
        }

        /// <summary>
        /// Unity ends the player; here awake scripts get OnApplicationQuit at once, and
        /// QuitRequested only stops Engine.Run.
        /// </summary>
        public static void Quit() { Engine.Broadcast("OnApplicationQuit"); Engine.QuitRequested = true; }
        public static void LoadLevel(int index) { Engine.LoadScene(index); }
        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return new AsyncOperation(Engine.Scenes.FindIndex(s => s.name == name)); }
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly int scene;
        bool allow = true, loaded;
        internal AsyncOperation(int scene)
        {
            this.scene = scene;
            Engine.EveryFrame(() =>
            {
                if (!allow) return true;
                Engine.LoadScene(scene);
                loaded = true;
                return false;
            });
        }
        public bool allowSceneActivation { get { return allow; } set { allow = value; } }
        public bool isDone { get { return loaded && Engine.ActiveScene == scene; } }
        /// <summary>
        /// progress holds at 0.9 until the scene is active and then reads 1; Unity's rises from 0
        /// while the scene loads.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>No pointer here: a person acts through the start's commands.</summary>
    public static class Input
    {
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static Touch GetTouch(int index) { return new Touch(); }
    }

    public class Camera : Behaviour
    {
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
        /// <summary>
        /// Always null here, even when a Camera exists; Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return null; } }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            // cam is ignored: the point is checked against rect offset by position alone, without
            // the scale, rotation and camera projection Unity applies.
            Vector3 p = rect.position;
            Rect r = rect.rect;
            return screenPoint.x >= p.x + r.x && screenPoint.x <= p.x + r.x + r.width
                && screenPoint.y >= p.y + r.y && screenPoint.y <= p.y + r.y + r.height;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The default clip's animation events by the object's name: (method, seconds), sent as
        /// messages once the object wakes (the clips are art that is not here).</summary>
        public static readonly System.Collections.Generic.Dictionary<string, (string method, float at)[]> Events = new System.Collections.Generic.Dictionary<string, (string, float)[]>();
        void Awake()
        {
            if (!Events.TryGetValue(name.Replace("(Clone)", ""), out var events)) return;
            float start = Time.time;
            int next = 0;
            Engine.EveryFrame(() =>
            {
                while (!destroyed && next < events.Length && Time.time - start >= events[next].at) gameObject.SendMessage(events[next++].method);
                return !destroyed && next < events.Length;
            });
        }

        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            int i = Engine.ActiveScene;
            // Before any scene loads this gives buildIndex -1 and an empty name, whereas Unity
            // always has an active scene.
            return new Scene { buildIndex = i, name = i >= 0 && i < Engine.Scenes.Count ? Engine.Scenes[i].name : "" };
        }
        public static void LoadScene(int index) { Engine.LoadScene(index); }
        public static void LoadScene(string name) { Engine.LoadScene(name); }
    }
}
