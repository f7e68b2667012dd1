// Stand-in for the Unity engine: the static services (time, random numbers, preferences, input,
// screen, application, device, debug output, immediate GUI). The Driver sets what the player would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Random
    {
        static int currentSeed;
        /// <summary>
        /// Starts from seed 0, so every run draws the same numbers until seed is set, unlike Unity,
        /// which seeds differently at each launch.
        /// </summary>
        static System.Random generator = new System.Random(0);

        /// <summary>Setting the seed restarts the sequence.</summary>
        public static int seed {
            get { return currentSeed; }
            set { currentSeed = value; generator = new System.Random(value); }
        }

        public static float value { get { return (float)generator.NextDouble(); } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, unlike Unity, which saves preferences between launches.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    /// <summary>One pointer (mouse button 0, also "Fire1") and keys pressed for one frame.</summary>
    public static class Input
    {
        internal static bool button, buttonDown, buttonUp;
        internal static readonly List<KeyCode> keysDown = new List<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is ever pressed here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Input.button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
        /// <summary>
        /// Other button names give false here, while Unity throws for a button that is not set up.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && button; }
        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && buttonDown; }

        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Reads the same list as GetKey, so unlike Unity a held key and a new press look alike.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyNamed(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyNamed(name)); }

        /// <summary>Unity's key names: "up", "escape", "a", "1".</summary>
        static KeyCode KeyNamed(string name) {
            switch (name) {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "escape": return KeyCode.Escape;
            }
            if (name.Length == 1 && (char.IsDigit(name[0]) || (name[0] >= 'a' && name[0] <= 'z'))) return (KeyCode)name[0];
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 480;
        public static int height { get; internal set; } = 320;
    }

    public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
        public static int targetFrameRate = -1;

        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Driver.pendingLoads.Add(new KeyValuePair<string, bool>(name, false)); }
        public static void LoadLevel(int index) { LoadLevel(Driver.scenes[index].Key); }
        public static void LoadLevelAdditive(string name) { Driver.pendingLoads.Add(new KeyValuePair<string, bool>(name, true)); }

        /// <summary>
        /// Only prints a line, where Unity would quit or open the link.
        /// </summary>
        public static void Quit() { Driver.Print("Quit"); }
        public static void OpenURL(string url) { Driver.Print("OpenURL: " + url); }
    }

    public enum iPhoneGeneration { Unknown = 0, iPhone = 1, iPhone3G = 2, iPodTouch1Gen = 4, iPodTouch2Gen = 5 }

    public static class iPhoneSettings
    {
        public static iPhoneGeneration generation { get; internal set; }
    }

    public static class iPhoneUtils
    {
        public static void Vibrate() { Driver.Vibrations++; }
    }

    public static class Debug
    {
        internal static readonly List<Vector3[]> lines = new List<Vector3[]>();

        /// <summary>
        /// Always false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Driver.Print("Log: " + message); }
        public static void LogWarning(object message) { Driver.Print("Warning: " + message); }
        public static void LogError(object message) { Driver.Print("Error: " + message); }

        /// <summary>Kept until the end of the frame.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { lines.Add(new[] { start, end }); }
    }

    /// <summary>What OnGUI draws is kept for the frame and listed by Driver.Visible.</summary>
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) {
            string name = image == null ? null : image.name;
            Driver.gui.Add(new ScreenItem { kind = "gui.texture", name = name, texture = name, color = Color.white });
        }

        public static void Label(Rect position, string text) {
            Driver.gui.Add(new ScreenItem { kind = "gui.label", name = text, color = Color.white });
        }
    }
}
