// Stand-in for Unity's engine services (Time, Input, Screen, Application, PlayerPrefs, Debug, SystemInfo, Handheld,
// LayerMask, attributes and enums): the members the game calls, behaving as shared/DESIGN.md says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        internal static void Advance(float dt) { deltaTime = dt; time += dt; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>();

        /// <summary>The player's part: the key counts as down during the next frame.</summary>
        public static void Press(KeyCode key) { Pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }

        internal static void EndFrame()
        {
            Down.Clear();
            Down.UnionWith(Pressed);
            Pressed.Clear();
        }
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480 by 800 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, IPhonePlayer, Android }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        public static NetworkReachability internetReachability
        {
            get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        public static void Quit()
        {
            PlayerLoop.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            PlayerLoop.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? XDocument.Load(FilePath).Root.Elements("pref").ToDictionary(e => (string)e.Attribute("name"), e => e.Value)
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            new XDocument(new XElement("map", Values.Select(p => new XElement("pref", new XAttribute("name", p.Key), p.Value)))).Save(FilePath);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return "Android OS (" + Environment.OSVersion + ")"; } }
        public static string deviceModel { get { return "Player"; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int> { { "Default", 0 }, { "UI", 5 } };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is given the next number from 8 up, where Unity returns -1. With
            // only Default and UI stored, the first new name gets 8 + 2 - 2 = 8 and the next one
            // 9, because Count is read before the new entry is added.
            if (!Layers.TryGetValue(layerName, out var layer))
                Layers[layerName] = layer = 8 + Layers.Count - 2;
            return layer;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
}
