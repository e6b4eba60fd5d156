// Stand-in for Unity's assets and their components (Resources, Sprite, AudioClip, AudioSource, Font, TextAsset,
// Texture2D, Material, Shader, GUIText, BoxCollider2D). Resources reads the build output's Resources/ folder:
// .png Sprite, .wav AudioClip, .ttf Font, .txt TextAsset, .prefab GameObject (a text file, see shared/DESIGN.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        /// <summary>
        /// A .png maps only to Sprite, which is not a Texture, so Load&lt;Texture2D&gt; finds
        /// nothing and returns null; Unity can load the same image as a Texture2D.
        /// </summary>
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>
        {
            { ".png", typeof(Sprite) }, { ".wav", typeof(AudioClip) }, { ".ttf", typeof(Font) }, { ".txt", typeof(TextAsset) }, { ".prefab", typeof(GameObject) }
        };

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => Types.TryGetValue(Path.GetExtension(f), out var t) && typeof(T).IsAssignableFrom(t));
            return file == null ? null : (T)LoadFile(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Types.TryGetValue(Path.GetExtension(f), out var t) && typeof(T).IsAssignableFrom(t))
                .Select(f => (T)LoadFile(f)).ToArray();
        }

        private static Object LoadFile(string file)
        {
            if (Cache.TryGetValue(file, out var asset)) return asset;
            var name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".png": asset = new Sprite(); break;
                case ".wav": asset = new AudioClip(); break;
                case ".ttf": asset = new Font(); break;
                case ".txt": asset = new TextAsset { text = File.ReadAllText(file) }; break;
                default: asset = LoadPrefab(File.ReadAllLines(file)); break;
            }
            asset.name = name;
            return Cache[file] = asset;
        }

        private static GameObject LoadPrefab(string[] lines)
        {
            var stack = new List<GameObject>();
            foreach (var line in lines.Where(l => l.Trim().Length > 0))
            {
                var level = (line.Length - line.TrimStart().Length) / 2;
                var parts = line.Trim().Split(':');
                var go = new GameObject(parts[0].Trim()) { isTemplate = true };
                if (level > 0) go.transform.parent = stack[level - 1].transform;
                stack.RemoveRange(level, stack.Count - level);
                stack.Add(go);
                foreach (var typeName in parts.Length > 1 ? parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0) : new string[0])
                    go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)));
            }
            return stack[0];
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity's Shader.Find returns null for a name it does
        /// not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader.name; }
        public Texture mainTexture { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float pan, pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even after a clip that does not loop would have ended;
        /// Unity clears it when playback finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class GUIText : Behaviour
    {
        public string text;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Vector2 pixelOffset;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }
}
