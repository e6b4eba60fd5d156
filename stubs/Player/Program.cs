// The Unity player's part: builds the scene Unity would load and reads typed commands, one a line
// (wait S, tap PATH, key escape, web MESSAGE, pause, resume, show, quit). See README.md.
using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var seed = Array.IndexOf(args, "--seed");
        if (seed >= 0) UnityEngine.Random.InitState(int.Parse(args[seed + 1]));

        var root = new GameObject("UI Root") { layer = LayerMask.NameToLayer("UI") };
        root.AddComponent<UIRoot>();
        new GameObject("Camera") { layer = root.layer }.transform.parent = root.transform;
        root.transform.GetChild(0).gameObject.AddComponent<UICamera>();
        root.AddComponent<GameRoot>();
        root.AddComponent<UnityWebViewManager>();

        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "wait": PlayerLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "tap": Print(UICamera.Tap(arg)); break;
                case "key": if (arg == "escape") Input.Press(KeyCode.Escape); PlayerLoop.RunFrame(); break;
                case "web": WebViewObject.SendFromPage(arg); break;
                case "pause": PlayerLoop.Broadcast("OnApplicationPause", true); PlayerLoop.Broadcast("OnApplicationFocus", false); break;
                case "resume": PlayerLoop.Broadcast("OnApplicationFocus", true); PlayerLoop.Broadcast("OnApplicationPause", false); break;
                case "show": Show(root); break;
                case "quit": Quit(); break;
                case "": break;
                default: Console.WriteLine("unknown command " + parts[0]); break;
            }
        }
        if (!PlayerLoop.QuitRequested) Quit();
        return PlayerLoop.ExceptionCount > 0 ? 1 : 0;
    }

    private static void Quit()
    {
        PlayerLoop.Broadcast("OnApplicationPause", true);
        Application.Quit();
    }

    private static void Print(string message)
    {
        if (message != null) Console.WriteLine(message);
    }

    private static void Show(GameObject root)
    {
        foreach (var widget in root.GetComponentsInChildren<UIWidget>())
        {
            var value = widget is UILabel label ? label.text.Replace("\r", "").Replace("\n", "\\n") : widget is UI2DSprite sprite && sprite.sprite2D != null ? sprite.sprite2D.name : string.Empty;
            Console.WriteLine((UICamera.PathOf(widget.gameObject) + " " + value).TrimEnd());
        }
        Console.Out.Flush();
    }
}
