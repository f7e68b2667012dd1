using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the Unity player's part. Usage: [--lite] [--scene NAME] [SCRIPT]; commands come
/// from SCRIPT or standard input (see Host.Command).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = "Menu";
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--lite")
            {
                Scenes.lite = true;
            }
            else if (args[i] == "--scene")
            {
                scene = args[++i];
            }
            else
            {
                script = args[i];
            }
        }
        Host.Start(scene);
        Host.Run(script == null ? Console.In : new StreamReader(script));
    }
}

/// <summary>
/// Runs script commands against the engine stand-in, one a line, for the example and the tests.
/// </summary>
public static class Host
{
    public const float kFrame = 1f / 30;

    /// <summary>
    /// A new engine with the game's scenes on a 480x320 screen, at the given scene.
    /// </summary>
    public static void Start(string scene)
    {
        Driver.Reset();
        Scenes.Register();
        Driver.SetScreen(480, 320);
        Driver.LoadScene(scene);
    }

    public static void Run(TextReader reader)
    {
        string line;
        while ((line = reader.ReadLine()) != null && Command(line))
        {
        }
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / kFrame); i > 0; i--)
        {
            Driver.Step(kFrame);
        }
    }

    /// <summary>
    /// wait S, tap X Y (down, a frame, up, a frame), down X Y, move X Y, up, key NAME (a KeyCode,
    /// pressed for one frame), pause, resume, show, quit. Returns false on quit.
    /// </summary>
    public static bool Command(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        Console.WriteLine("> " + line);
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (a[0])
        {
            case "wait":
                Wait(Number(a[1]));
                break;
            case "tap":
                Driver.PointerDown(Number(a[1]), Number(a[2]));
                Driver.Step(kFrame);
                Driver.PointerUp();
                Driver.Step(kFrame);
                break;
            case "down":
                Driver.PointerDown(Number(a[1]), Number(a[2]));
                break;
            case "move":
                Driver.PointerMove(Number(a[1]), Number(a[2]));
                break;
            case "up":
                Driver.PointerUp();
                break;
            case "key":
                Driver.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1]));
                Driver.Step(kFrame);
                break;
            case "pause":
            case "resume":
                Driver.ApplicationPause(a[0] == "pause");
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown command");
                break;
        }
        return true;
    }

    /// <summary>
    /// What is on screen: kind, name, texture, colour when not white, and a Text2D's text.
    /// </summary>
    public static void Show()
    {
        foreach (ScreenItem item in Driver.Visible())
        {
            Color c = item.color;
            Text2D text = item.gameObject != null ? item.gameObject.GetComponent<Text2D>() : null;
            Console.WriteLine("  " + item.kind + " " + item.name
                + (item.texture != null ? " [" + item.texture + "]" : "")
                + (c.r < 1 || c.g < 1 || c.b < 1 || c.a < 1 ? string.Format(CultureInfo.InvariantCulture, " rgba({0:0.##} {1:0.##} {2:0.##} {3:0.##})", c.r, c.g, c.b, c.a) : "")
                + (text != null ? " \"" + text.text + "\"" : ""));
        }
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
