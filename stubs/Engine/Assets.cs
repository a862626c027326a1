// Stand-in for the Unity engine's assets (UnityEngine): Resources, text assets from the data files
// that ship with the game, and blank placeholders for art and sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] png;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Takes a PNG's size from its header; other bytes are refused as Unity does.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unlike Unity's LoadImage, which also decodes JPG and the pixels, this stub accepts
            // only data whose second to fourth bytes spell PNG and reads just the size from the
            // header.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            png = data;
            return true;
        }

        /// <summary>
        /// Unity encodes the texture's pixels; this stub returns the bytes LoadImage kept, or a
        /// blank PNG of the texture's size.
        /// </summary>
        public byte[] EncodeToPNG() { return png ?? BlankPng(width, height); }

        /// <summary>A blank (transparent) RGBA PNG of the given size.</summary>
        public static byte[] BlankPng(int w, int h)
        {
            var raw = new byte[(w * 4 + 1) * h];
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            WriteBigEndian(ihdr, 0, w); WriteBigEndian(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void WriteBigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteBigEndian(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            var crcInput = head.Skip(4).Concat(data).ToArray();
            var crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32(crcInput));
            s.Write(crc);
        }

        static uint Crc32(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
        }
    }

    public class AudioClip : Object { }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        /// <summary>
        /// Empty body: nothing is played, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>Without a type, a prefab path gives the prefab, a data file its text, else a texture.</summary>
        public static Object Load(string path)
        {
            // A path with no prefab entry and no data file gives a blank Texture2D here, where
            // Unity returns null for a missing asset.
            Type t = Engine.Prefabs.ContainsKey(path) ? typeof(GameObject) : DataFile(path) != null ? typeof(TextAsset) : typeof(Texture2D);
            return Load(path, t);
        }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            lock (cache)
            {
                if (cache.TryGetValue(key, out Object hit)) return hit;
                Object made;
                if (type == typeof(TextAsset))
                {
                    string file = DataFile(path);
                    made = file == null ? null : new TextAsset { text = File.ReadAllText(file) };
                }
                else if (type == typeof(GameObject))
                {
                    var prefab = new GameObject(Path.GetFileName(path), true);
                    if (Engine.Prefabs.TryGetValue(path, out Type[] components))
                        foreach (Type c in components) prefab.AddComponent(c);
                    made = prefab;
                }
                else if (type == typeof(Sprite)) made = Sprite.Create(new Texture2D(), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
                else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type))
                    made = (Object)Activator.CreateInstance(type);
                else made = null;
                if (made != null && !(made is GameObject)) made.name = path;
                cache[key] = made;
                return made;
            }
        }

        static string DataFile(string path)
        {
            string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
        }
    }
}
