// Stand-in for the Unity engine (not Unity): assets, rendering, physics, audio and device parts,
// saved settings, and the Play Games (Social) and device (Handheld) stand-ins. See README.md.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        public static string version = "1.0";
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Loads text files, whatever their extension, from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// The type argument is ignored: any file in the folder whose name without extension
        /// matches is read and returned as a TextAsset, whereas Unity returns only an asset of the
        /// asked type and null otherwise.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(root, Path.GetDirectoryName(path));
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder))
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    /// <summary>Settings kept in a file of key=value lines, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    if (line.Contains("=")) values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            return values;
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Write(string key, string value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(path, lines);
        }

        public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Write(key, value.ToString()); }
        public static string GetString(string key, string defaultValue) { return Values().TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Write(key, value); }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(path);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material(string name) { this.name = name; }
        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
        public void SetInt(string propertyName, int value) { properties[propertyName] = value; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public Material material;
        /// <summary>The box of a unit mesh under the transform's position and scale.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
    }

    public class Collider : Component
    {
        public PhysicMaterial material;
    }

    public class Collider2D : Behaviour { }

    /// <summary>What the host hands to OnCollisionEnter: the other object.</summary>
    public class Collision
    {
        public readonly GameObject gameObject;
        public Collision(GameObject other) { gameObject = other; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, aspect = 1f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public Color backgroundColor;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    /// <summary>Device stand-in: a vibration is printed.</summary>
    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[device] vibrate"); }
    }

    /// <summary>Play Games stand-in: no player is signed in, so a report is printed and fails.</summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[play games] reported " + score + " under " + board + "; no player is signed in");
            callback(false);
        }
    }
}
