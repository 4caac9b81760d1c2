// Stand-in for Unity's assets: TextAsset, Texture and Texture2D (size read from the PNG header), Font,
// and AssetBundle, whose stand-in format is a zip file.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class Texture : Object
    {
        [SerializeField] int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Width and height from the IHDR chunk; 8x8 (Unity's error texture) for data that is no PNG.</summary>
        internal static Texture2D FromPng(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G')
            {
                return new Texture2D(8, 8);
            }
            return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
        }

        static int BigEndian(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }
    }

    public sealed class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();

        internal static AssetBundle FromBytes(byte[] data)
        {
            try
            {
                AssetBundle bundle = new AssetBundle();
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        using (MemoryStream m = new MemoryStream())
                        {
                            using (Stream s = e.Open())
                            {
                                s.CopyTo(m);
                            }
                            bundle.entries.Add(new KeyValuePair<string, byte[]>(e.FullName, m.ToArray()));
                        }
                    }
                }
                return bundle;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        public Object mainAsset { get { return entries.Count > 0 ? Make(entries[0]) : null; } }

        /// <summary>The entry of that name without its extension.</summary>
        public Object Load(string name)
        {
            foreach (KeyValuePair<string, byte[]> e in entries)
            {
                if (Path.GetFileNameWithoutExtension(e.Key) == name)
                {
                    return Make(e);
                }
            }
            return null;
        }

        /// <summary>Drops the bundle's entries; assets already loaded from it stay.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            // The argument is ignored, so assets already loaded from the bundle stay even when it
            // is true; Unity destroys them in that case.
            entries.Clear();
        }

        static Object Make(KeyValuePair<string, byte[]> e)
        {
            string ext = Path.GetExtension(e.Key).ToLowerInvariant();
            Object asset;
            if (ext == ".png")
            {
                asset = Texture2D.FromPng(e.Value);
            }
            else if (ext == ".ttf" || ext == ".otf")
            {
                asset = new Font();
            }
            else
            {
                asset = new TextAsset(e.Value);
            }
            asset.name = Path.GetFileNameWithoutExtension(e.Key);
            return asset;
        }
    }
}

namespace UnityEngine
{
    public struct CharacterInfo
    {
        public int width;
    }

    /// <summary>A stand-in glyph metric: CJK and other wide characters are fontSize wide, the rest half of it.</summary>
    public class Font : Object
    {
        /// <summary>
        /// Does nothing here; in Unity it renders the characters into the font's texture so that
        /// GetCharacterInfo can find them.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size)
        {
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { width = GlyphWidth(ch, size) };
            // Always true with the fixed metric width, unlike Unity, which returns false for a
            // character not yet requested into the font texture.
            return true;
        }

        public static int GlyphWidth(char ch, int size)
        {
            if (ch == '\n')
            {
                return 0;
            }
            return ch >= 0x1100 ? size : (size + 1) / 2;
        }
    }
}
