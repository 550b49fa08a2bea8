// Stand-in for the Unity player, the program's start: it builds the scene the scripts look up (the engine
// scene is not part of the scripts), runs the frames at 30 a second and turns the commands typed on standard
// input, one a line, into mouse, keyboard and text input:
//   click TEXT [N]   the N-th control showing TEXT in the last frame (a text that starts with TEXT will do)
//   clickat X Y      a click at GUI pixels (origin top left); mouse X Y moves there
//   down B, up B     mouse button 0, 1 or 2
//   key NAME [FRAMES], keydown NAME, keyup NAME    e.g. key c, key UpArrow 10, keydown LeftShift
//   type TEXT        characters to the focused text field
//   scroll D         the mouse wheel (1 zooms in by 40 units; -1 scrolls a list down by 200 pixels)
//   wait FRAMES, show, quit (so does the end of the input)
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Only these objects, with only these components, exist here, unlike a Unity player, which
    /// loads the engine scene.
    /// </summary>
    public static void Build()
    {
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        GameObject grid = new GameObject("Grid");
        grid.AddComponent<AudioSource>();
        new GameObject("Data").transform.parent = grid.transform;
        new GameObject("Menu");
        new GameObject("Dials");
        foreach (string label in new[] { "Graph Text", "XLabelText", "ZLabelText", "XLabelText2", "ZLabelText2" })
        {
            new GameObject(label).AddComponent<TextMesh>();
        }
        Camera zoomCamera = new GameObject("ZoomCamera").AddComponent<Camera>();
        zoomCamera.isOrthoGraphic = true;
        zoomCamera.orthographicSize = 10;
        GameObject program = new GameObject("3D Tune");
        program.AddComponent<Main>();
        MenuIcons icons = program.AddComponent<MenuIcons>();
        icons.logoImg = Placeholder("logoImg");
        icons.ecuConnected = Placeholder("ecuConnected");
        icons.ecuSyncronising = Placeholder("ecuSyncronising");
        icons.ecuSyncronised = Placeholder("ecuSyncronised");
        icons.ecuDisconnected = Placeholder("ecuDisconnected");
    }

    // Blank placeholder art.
    private static Texture2D Placeholder(string name)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.name = name;
        return texture;
    }
}

public static class Program
{
    private static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static double nextFrame;

    public static void Main()
    {
        Scene.Build();
        Frame();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Add(line);
            }
            commands.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();
        while (!EngineLoop.QuitRequested)
        {
            string command;
            if (commands.TryTake(out command))
            {
                Execute(command);
            }
            else
            {
                Frame();
            }
        }
        EngineLoop.Shutdown();
    }

    private static void Frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        if (nextFrame > now)
        {
            Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
        }
        nextFrame = Math.Max(nextFrame, now) + 1.0 / 30;
        EngineLoop.RunFrame();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineLoop.QuitRequested; i++)
        {
            Frame();
        }
    }

    private static void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line.Trim());
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "click":
                    ClickText(rest);
                    break;
                case "clickat":
                    MoveTo(words[1], words[2]);
                    Click();
                    break;
                case "mouse":
                    MoveTo(words[1], words[2]);
                    Frame();
                    break;
                case "down":
                    Input.PressButton(int.Parse(words[1]));
                    Frame();
                    break;
                case "up":
                    Input.ReleaseButton(int.Parse(words[1]));
                    Frame();
                    break;
                case "key":
                    Input.PressKey(Key(words[1]));
                    Frames(words.Length > 2 ? int.Parse(words[2]) : 1);
                    Input.ReleaseKey(Key(words[1]));
                    Frame();
                    break;
                case "keydown":
                    Input.PressKey(Key(words[1]));
                    Frame();
                    break;
                case "keyup":
                    Input.ReleaseKey(Key(words[1]));
                    Frame();
                    break;
                case "type":
                    Input.Type(rest);
                    Frame();
                    break;
                case "scroll":
                    Input.Scroll(float.Parse(words[1], CultureInfo.InvariantCulture));
                    Frame();
                    break;
                case "wait":
                    Frames(int.Parse(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + line.Trim());
        }
    }

    private static KeyCode Key(string name)
    {
        KeyCode key = Input.KeyFromName(name);
        if (key == KeyCode.None)
        {
            throw new ArgumentException(name);
        }
        return key;
    }

    private static void MoveTo(string x, string y)
    {
        // The commands give GUI pixels with the origin at the top left, while Unity's mouse
        // position counts up from the bottom, so y is flipped against Screen.height.
        Input.MoveMouse(float.Parse(x, CultureInfo.InvariantCulture), Screen.height - float.Parse(y, CultureInfo.InvariantCulture));
    }

    // A press frame, a release frame, and one more frame for what the click does at the end of a frame.
    private static void Click()
    {
        Input.PressButton(0);
        Frame();
        Input.ReleaseButton(0);
        Frames(2);
    }

    private static void ClickText(string text)
    {
        int n = 1;
        int space = text.LastIndexOf(' ');
        if (space > 0 && !EngineLoop.LastScreen.Any(r => r.text == text) && int.TryParse(text.Substring(space + 1), out n))
        {
            text = text.Substring(0, space);
        }
        else
        {
            n = 1;
        }
        GUI.Record[] matches = EngineLoop.LastScreen.Where(r => r.text == text).ToArray();
        if (matches.Length == 0)
        {
            matches = EngineLoop.LastScreen.Where(r => r.text != null && r.text.StartsWith(text)).ToArray();
        }
        if (n < 1 || n > matches.Length)
        {
            Console.WriteLine("no control \"" + text + "\" (" + n + ") on the screen");
            return;
        }
        Rect rect = matches[n - 1].rect;
        Input.MoveMouse(rect.x + rect.width / 2, Screen.height - (rect.y + rect.height / 2));
        Click();
    }

    // The last frame's screen: the GUI's controls, the text meshes (at their screen point), the main camera,
    // the background colour and the sound playing.
    private static void Show()
    {
        foreach (GUI.Record record in EngineLoop.LastScreen)
        {
            Console.WriteLine("  " + record);
        }
        Camera camera = Camera.main;
        foreach (TextMesh mesh in EngineLoop.Objects.Select(o => o.GetComponent<TextMesh>()).Where(m => m != null && m.text != string.Empty))
        {
            Vector3 point = camera.WorldToScreenPoint(mesh.transform.position);
            Console.WriteLine("  TextMesh \"" + mesh.text + "\" " + Math.Round(point.x) + "," + Math.Round(Screen.height - point.y));
        }
        Console.WriteLine("  Camera " + camera.transform.position + " looking " + camera.transform.forward
            + (camera.isOrthoGraphic ? " orthographic " + camera.orthographicSize : " perspective"));
        Console.WriteLine("  Background " + camera.backgroundColor);
        foreach (AudioSource source in EngineLoop.Objects.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null && s.isPlaying))
        {
            Console.WriteLine("  Audio playing " + source.clip.name);
        }
    }
}
