// Stand-in for the parts of the Unity engine (UnityEngine, UnityEngine.UI) that speak to the device:
// stored preferences, sound, sprites, physics bodies, UI and the screenshot. No renderer, sound or
// physics runs: each keeps what the scripts set, so a host can show it.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tap-to-fly");
        // The host plays the device, not the editor.
        public static bool isEditor => false;
    }

    /// <summary>Kept in a plain text file under persistentDataPath, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // Read back on first use, and again when the host points persistentDataPath elsewhere.
        static Dictionary<string, int> Values
        {
            get
            {
                if (loadedFrom != Application.persistentDataPath)
                {
                    loadedFrom = Application.persistentDataPath;
                    values = !System.IO.File.Exists(File) ? new()
                        : System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Camera : Behaviour { }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> played = new();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class Collision2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1;

        // A force acts for one physics step of 0.02 s.
        public void AddForce(Vector2 force) =>
            velocity = new Vector2(velocity.x + force.x / mass * 0.02f, velocity.y + force.y / mass * 0.02f);
    }

    public class Animator : Behaviour
    {
        public string trigger { get; private set; }
        public void SetTrigger(string name) => trigger = name;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the PNG's own size from its header.</summary>
        public bool LoadImage(byte[] data)
        {
            width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }
    }

    /// <summary>The renderer is not rebuilt: a capture is a blank placeholder PNG of a 360 x 640 screen.</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            const int width = 360, height = 640;
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal))
                z.Write(new byte[(width * 3 + 1) * height]);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), png.ToArray());
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = ~0u;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
            }
            BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(chunk.Length - 4), ~crc);
            png.Write(chunk);
        }
    }

    /// <summary>
    /// A plain stand-in of the device's Java side. An object keeps what is set on it, and
    /// startActivity prints the intent that it is given.
    /// </summary>
    public class AndroidJavaObject
    {
        static readonly Dictionary<string, object> statics = new()
        {
            ["ACTION_SEND"] = "android.intent.action.SEND",
            ["EXTRA_STREAM"] = "android.intent.extra.STREAM",
            ["currentActivity"] = new AndroidJavaObject("android.app.Activity"),
        };
        readonly string className;
        readonly object[] args;
        readonly Dictionary<string, object> set = new();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }

        public T GetStatic<T>(string fieldName) => (T)statics[fieldName];
        public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(className, args);

        // setX(value) keeps X, putExtra(key, value) keeps key; both return the object, as an intent does.
        public T Call<T>(string methodName, params object[] args)
        {
            set[methodName == "putExtra" ? args[0].ToString() : methodName.Substring(3).ToLowerInvariant()] = args[^1];
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity")
                Console.WriteLine("share: startActivity " + args[0]);
        }

        public override string ToString() =>
            set.Count == 0 ? string.Join(", ", args) : className + " { " + string.Join(", ", set.Select(p => p.Key + " = " + p.Value)) + " }";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class RawImage : Component
    {
        public Texture texture { get; set; }
    }
}
