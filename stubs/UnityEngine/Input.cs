// Stand-in for the Unity engine's input, time, screen, application, log, PlayerPrefs and Resources.
// The player sets the input (the Press/Release/Move/Type/Scroll members) between frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow,
        DownArrow,
        LeftShift
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        private static readonly bool[] buttons = new bool[3];
        private static readonly bool[] buttonsDown = new bool[3];
        private static readonly bool[] buttonsUp = new bool[3];
        private static readonly List<Event> events = new List<Event>();
        private static float scrollWheel;

        public static Vector3 mousePosition { get; private set; }

        internal static Vector2 GUIMousePosition
        {
            get { return new Vector2(mousePosition.x, Screen.height - mousePosition.y); }
        }

        public static bool anyKeyDown
        {
            get { return keysDown.Count > 0 || buttonsDown.Any(b => b); }
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        public static bool GetMouseButton(int button)
        {
            return buttons[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return buttonsUp[button];
        }

        public static float GetAxis(string axisName)
        {
            // Only the scroll axis is known here, and any other name gives 0. Unity instead reads
            // the axis set up in the project's Input Manager and throws an ArgumentException for a
            // name that has none.
            return axisName == "Mouse ScrollWheel" ? scrollWheel : 0;
        }

        // Key names as Unity gives them ("c", "1") or the KeyCode's own name ("UpArrow").
        public static KeyCode KeyFromName(string name)
        {
            KeyCode key;
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                return KeyCode.Alpha0 + (name[0] - '0');
            }
            // A name that matches no KeyCode member gives KeyCode.None, so GetKey and the others
            // answer false, while Unity throws an ArgumentException. Unity names such as "up" or
            // "left shift" are not matched here either.
            return Enum.TryParse(name, true, out key) ? key : KeyCode.None;
        }

        public static void MoveMouse(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
        }

        public static void PressButton(int button)
        {
            buttons[button] = buttonsDown[button] = true;
            events.Add(new Event { type = EventType.MouseDown, mousePosition = GUIMousePosition });
        }

        public static void ReleaseButton(int button)
        {
            buttons[button] = false;
            buttonsUp[button] = true;
            events.Add(new Event { type = EventType.MouseUp, mousePosition = GUIMousePosition });
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
            keysDown.Add(key);
            events.Add(new Event { type = EventType.KeyDown, keyCode = key, mousePosition = GUIMousePosition });
        }

        public static void ReleaseKey(KeyCode key)
        {
            // Releasing a key queues no KeyUp GUI event here, although Unity's GUI does receive
            // one.
            keys.Remove(key);
            keysUp.Add(key);
        }

        // Characters typed into the focused text field.
        public static void Type(string text)
        {
            foreach (char c in text)
            {
                events.Add(new Event { type = EventType.KeyDown, character = c, mousePosition = GUIMousePosition });
            }
        }

        public static void Scroll(float delta)
        {
            scrollWheel = delta;
            events.Add(new Event { type = EventType.ScrollWheel, delta = new Vector2(0, -10 * delta), mousePosition = GUIMousePosition });
        }

        internal static List<Event> TakeEvents()
        {
            List<Event> taken = events.ToList();
            events.Clear();
            return taken;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            for (int i = 0; i < 3; i++)
            {
                buttonsDown[i] = buttonsUp[i] = false;
            }
            scrollWheel = 0;
        }
    }

    // Game time: every frame is 1/30 s, the frame rate the program asks for.
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime
        {
            get { return 1f / 30f; }
        }
    }

    public static class Screen
    {
        public static int width
        {
            // The size is fixed, unlike Unity, which reports the current window or screen size.
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }
    }

    public static class Application
    {
        public static bool runInBackground;
        public static int targetFrameRate;

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }

        internal static void PrintException(Exception e)
        {
            Console.WriteLine(e.ToString());
        }
    }

    // Kept in the file PlayerPrefs.txt in the working folder: read at the first use, written at quit.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FileName))
                    {
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3)
                            {
                                values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                                    : parts[1] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture)
                                    : (object)parts[2];
                            }
                        }
                    }
                }
                return values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, Values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : v.Value is float ? "float" : "string") + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }
    }

    // The project's art under src/Assets/Resources, copied beside the program at build: a .png loads as a
    // Texture2D, a .wav as an AudioClip (its length read from the header), a .mat as a Material.
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Only files directly in the Resources folder are searched, by exact file name without
            // extension, so a Unity path with subfolders such as "Sounds/beep" finds nothing here.
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path) : null;
            Object loaded = null;
            switch (file == null ? null : Path.GetExtension(file))
            {
                case ".png":
                    // A .png gives a blank 1 by 1 texture, where Unity would give the image's real
                    // size and pixels.
                    loaded = new Texture2D(1, 1);
                    break;
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    loaded = new AudioClip { length = (float)BitConverter.ToInt32(wav, 40) / BitConverter.ToInt32(wav, 28) };
                    break;
                case ".mat":
                    loaded = new Material(Shader.Find("Diffuse"));
                    break;
            }
            if (loaded == null || !systemTypeInstance.IsInstanceOfType(loaded))
            {
                return null;
            }
            loaded.name = path;
            return loaded;
        }
    }
}
