// Stand-in for the Unity engine: the Driver plays the Unity player's part (scenes, frames, input,
// screen, platform) for the example and the tests, and holds the engine's running state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>One thing on screen, as listed by Driver.Visible.</summary>
    public class ScreenItem
    {
        public string kind;     // "renderer", "guitexture", "gui.texture" or "gui.label"
        public string name;     // object name, texture name for gui.texture, text for gui.label
        public string texture;
        public Color color;
        public GameObject gameObject;
    }

    public static class Driver
    {
        const float kFixedStep = 0.02f;

        struct InputEvent
        {
            public char kind;   // 'd'own, 'm'ove, 'u'p, 'k'ey
            public float x, y;
            public KeyCode key;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        internal static readonly List<ScreenItem> gui = new List<ScreenItem>();
        internal static bool building;
        static readonly List<InputEvent> input = new List<InputEvent>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedTime;

        public static readonly List<string> Printed = new List<string>();
        /// <summary>Every clip an AudioSource played or played one-shot, by name: what the player hears.</summary>
        public static readonly List<string> Heard = new List<string>();
        /// <summary>How often the phone vibrated.</summary>
        public static int Vibrations;

        public static void SetGeneration(iPhoneGeneration g) { iPhoneSettings.generation = g; }

        public static void RegisterScene(string name, Action build) {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Loads now, as Application.LoadLevel does at the end of a frame.</summary>
        public static void LoadScene(string name) { Load(name, false); }

        /// <summary>One frame: Starts, FixedUpdates, Update, animation, LateUpdate, OnGUI, destroys, loads.</summary>
        public static void Step(float seconds) {
            ApplyInput();
            Time.realtimeSinceStartup += seconds;
            // Unity caps a frame's delta at Time.maximumDeltaTime; here any step length goes
            // through as given, so Step(1) runs fifty FixedUpdates in one frame.
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Debug.lines.Clear();

            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && Runs(b)) {
                    b.started = true;
                    Send(b, "Start");
                }
            // In Unity, Time.deltaTime read inside FixedUpdate gives the fixed step; here it still
            // holds the frame's scaled delta while these calls run.
            for (fixedTime += Time.deltaTime; fixedTime >= kFixedStep - 1e-5f; fixedTime -= kFixedStep)
                SendAll("FixedUpdate");
            SendAll("Update");
            foreach (GameObject go in objects.ToArray()) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray()) {
                    if (c is Animation && ((Animation)c).enabled) ((Animation)c).Advance(Time.deltaTime);
                    if (c is AudioSource) ((AudioSource)c).Advance(seconds);
                }
            }
            SendAll("LateUpdate");
            gui.Clear();
            SendAll("OnGUI");

            DestroyPending();
            KeyValuePair<string, bool>[] loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (KeyValuePair<string, bool> load in loads) Load(load.Key, load.Value);
        }

        public static void SetScreen(int width, int height) {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlatform(RuntimePlatform p) { Application.platform = p; }

        public static void PointerDown(float x, float y) { input.Add(new InputEvent { kind = 'd', x = x, y = y }); }
        public static void PointerMove(float x, float y) { input.Add(new InputEvent { kind = 'm', x = x, y = y }); }
        public static void PointerUp() { input.Add(new InputEvent { kind = 'u' }); }
        public static void PressKey(KeyCode key) { input.Add(new InputEvent { kind = 'k', key = key }); }

        public static void ApplicationPause(bool paused) {
            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b)) Send(b, "OnApplicationPause", paused);
        }

        /// <summary>Active objects' enabled renderers and GUI textures, then what OnGUI drew last frame.</summary>
        public static List<ScreenItem> Visible() {
            List<ScreenItem> items = new List<ScreenItem>();
            foreach (GameObject go in objects) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    Renderer r = c as Renderer;
                    GUITexture g = c as GUITexture;
                    if (r != null && r.enabled) {
                        Material m = r.sharedMaterial;
                        items.Add(new ScreenItem { kind = "renderer", name = go.name, gameObject = go,
                            texture = m != null && m.mainTexture != null ? m.mainTexture.name : null,
                            color = m != null ? m.color : Color.white });
                    }
                    else if (g != null && g.enabled) {
                        items.Add(new ScreenItem { kind = "guitexture", name = go.name, gameObject = go,
                            texture = g.texture != null ? g.texture.name : null, color = g.color });
                    }
                }
            }
            items.AddRange(gui);
            return items;
        }

        /// <summary>Marks the object and its children as a prefab: no messages, not found, kept across loads.</summary>
        public static void MakeAsset(GameObject go) {
            foreach (GameObject g in go.transform.Tree()) {
                g.asset = true;
                objects.Remove(g);
            }
        }

        public static void Reset() {
            foreach (GameObject go in objects) Mark(go);
            objects.Clear();
            toDestroy.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            gui.Clear();
            input.Clear();
            Printed.Clear();
            Heard.Clear();
            Vibrations = 0;
            iPhoneSettings.generation = iPhoneGeneration.Unknown;
            Debug.lines.Clear();
            PlayerPrefs.ints.Clear();
            building = false;
            fixedTime = 0;
            Time.deltaTime = Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            Random.seed = 0;
            Input.button = Input.buttonDown = Input.buttonUp = false;
            Input.keysDown.Clear();
            Input.mousePosition = Vector3.zero;
            SetScreen(480, 320);
            SetPlatform(RuntimePlatform.WindowsPlayer);
            Application.targetFrameRate = -1;
        }

        internal static void Print(string line) {
            Printed.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>
        /// Awake for the components of the object and its children that are active and not yet
        /// awake; an Animation that plays automatically starts its clip. Waits while a scene builds.
        /// </summary>
        internal static void Wake(GameObject root) {
            if (building) return;
            foreach (GameObject go in root.transform.Tree())
                foreach (Component c in go.components.ToArray()) {
                    if (c.awake || go.asset || !go.activeInHierarchy) continue;
                    c.awake = true;
                    if (c is MonoBehaviour) Send((MonoBehaviour)c, "Awake");
                    else if (c is Animation && ((Animation)c).playAutomatically) ((Animation)c).Play();
                }
        }

        static void Load(string name, bool additive) {
            KeyValuePair<string, Action> scene = scenes.Find(s => s.Key == name);
            if (scene.Value == null) {
                Print("Error: Level '" + name + "' couldn't be loaded");
                return;
            }
            Print("Scene: " + name);
            if (!additive) {
                foreach (GameObject go in objects) Mark(go);
                objects.Clear();
                Time.timeSinceLevelLoad = 0;
            }
            building = true;
            try {
                scene.Value();
            }
            finally {
                building = false;
            }
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) Wake(go);
        }

        /// <summary>
        /// This only sets flags. Unlike Unity, no OnDisable or OnDestroy reaches the scripts of an
        /// object marked here, whether a scene load, Reset or a pending destroy marks it.
        /// </summary>
        static void Mark(GameObject go) {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        static void DestroyPending() {
            Object[] list = toDestroy.ToArray();
            toDestroy.Clear();
            // Destroying a Transform is skipped silently, and the Transform stays unflagged. Unity
            // instead refuses to destroy a Transform and logs an error.
            foreach (Object o in list) {
                if (o is GameObject) {
                    ((GameObject)o).transform.SetParentLocal(null);
                    foreach (GameObject go in ((GameObject)o).transform.Tree()) Mark(go);
                }
                else if (o is Transform) continue;
                else if (o is Component) ((Component)o).gameObject.components.Remove((Component)o);
                o.destroyed = true;
            }
            objects.RemoveAll(go => go.destroyed);
        }

        static void ApplyInput() {
            Input.buttonDown = Input.buttonUp = false;
            Input.keysDown.Clear();
            bool changed = false;
            while (input.Count > 0 && !(changed && (input[0].kind == 'd' || input[0].kind == 'u'))) {
                InputEvent e = input[0];
                input.RemoveAt(0);
                if (e.kind == 'k') Input.keysDown.Add(e.key);
                if (e.kind == 'd' || e.kind == 'm') Input.mousePosition = new Vector3(e.x, e.y, 0);
                if (e.kind == 'd') Input.button = Input.buttonDown = changed = true;
                if (e.kind == 'u') {
                    Input.button = false;
                    Input.buttonUp = changed = true;
                }
            }
        }

        static List<MonoBehaviour> Behaviours() {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            return list;
        }

        static bool Runs(MonoBehaviour b) {
            return b.awake && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.asset;
        }

        static void SendAll(string message) {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Runs(b)) Send(b, message);
        }

        /// <summary>Calls the script's method of that name and arguments, whatever its access.</summary>
        static void Send(MonoBehaviour b, string message, params object[] args) {
            string key = b.GetType().FullName + "." + message;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m)) {
                Type[] types = Array.ConvertAll(args, a => a.GetType());
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                methods[key] = m;
            }
            // A message declared as a coroutine returns an enumerator that is dropped here, so its
            // body never runs. Unity would run such a Start as a coroutine.
            if (m != null) m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
