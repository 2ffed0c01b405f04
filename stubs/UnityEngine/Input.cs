// Stand-in for the Unity engine: Input, KeyCode, Time, Application, Screen, Debug, Gizmos, Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Input
    {
        internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();

        internal static void BeginFrame()
        {
            previous = held;
            held = new HashSet<KeyCode>(pending);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && previous.Contains(key);

        // From the arrow keys: -1, 0 or 1.
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                // Unity's default Horizontal and Vertical axes also read A/D, W/S and joysticks.
                // Here only the arrow keys count, so holding both arrows of a pair gives 0.
                case "Horizontal": return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static int touchCount => EngineHost.touchCount;
        /// <summary>
        /// Only the left button is simulated. Buttons 1 and 2 always give false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.mouseButtonDown;
    }

    // Unity's names and values.
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Time
    {
        internal static double now, realtimeNow;

        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Unlike Unity, which measures each frame, every frame lasts exactly 1/targetFrameRate
        /// seconds, or 1/60 when no rate is set. For example, a rate of 30 gives 0.0333 s, and with
        /// timeScale 0.5 deltaTime is 0.0167 s.
        /// </summary>
        public static float unscaledDeltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        // Settable by the host; the current directory by default.
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string dataPath { get; } = Directory.GetCurrentDirectory();

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            EngineHost.lastOpenedURL = url;
        }
    }

    public static class Screen
    {
        // Settable by the host.
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) { if (!EngineHost.quiet) Console.Out.WriteLine(message); }
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        internal static void LogException(Exception e) => Console.Out.WriteLine("Exception: " + e);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The asset the host registered under path, if it is of the asked type (or a prefab holding that component).
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || !assets.TryGetValue(path, out Object asset) || Object.IsNull(asset)) return null;
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return go.GetComponent(systemTypeInstance);
            return null;
        }
    }
}
