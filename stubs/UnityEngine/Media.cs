// Stand-in for Unity's rendering, sound and web loading (Texture2D, Sprite, renderers, Material,
// Animator, AudioSource, Canvas, WWW, UnityEngine.Networking.UnityWebRequest). There is no renderer:
// textures are blank and keep their size, animators and audio sources record what they were asked,
// and file:// and http:// addresses are read for real.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>There is no frame buffer to read from.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>Reads a PNG's size; its pixels stay blank.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG is recognised here, while Unity also decodes JPEG. Width and height are the
            // big-endian IHDR fields at bytes 16 and 20.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

        /// <summary>A real PNG of this size, with blank (black) pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var pixels = new MemoryStream();
            // Each row is a zero filter byte plus three bytes per pixel, so a 4x2 texture
            // compresses 26 zero bytes. The output is always 8-bit RGB (header bytes 8 and 9),
            // even for RGBA32, whereas Unity encodes the texture's own pixels.
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true)) z.Write(new byte[(width * 3 + 1) * height]);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            Put(header, 0, (uint)width);
            Put(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] d, int i, uint v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

        static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[data.Length + 8];
            Put(body, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(body, 4);
            data.CopyTo(body, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < body.Length; i++) {
                crc ^= body[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            Put(tail, 0, ~crc);
            png.Write(body);
            png.Write(tail);
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name ?? "Sprite" };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) => this.name = name;
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
        Material assigned;
        bool own;

        /// <summary>As in Unity, reading material gives this renderer its own copy of it.</summary>
        public Material material
        {
            get {
                if (!own && assigned != null) {
                    assigned = new Material(assigned);
                    own = true;
                }
                return assigned;
            }
            set {
                assigned = value;
                own = false;
            }
        }

        public Material sharedMaterial => assigned;
    }

    public class Animator : Behaviour
    {
        public string playing;
        public void Play(string stateName) => playing = stateName;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Canvas : Behaviour
    {
        /// <summary>Nothing is laid out, so there is nothing to update.</summary>
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Reads file:// and http:// addresses.</summary>
    internal static class Web
    {
        static readonly HttpClient client = new HttpClient();

        internal static byte[] Fetch(string url) => Fetch(url, out _, out _);

        /// <summary>The body; nothing and the error when the address cannot be read, or answers with an
        /// error status (httpError).</summary>
        internal static byte[] Fetch(string url, out string error, out bool httpError)
        {
            (error, httpError) = (null, false);
            try {
                if (url.StartsWith("file:")) return File.ReadAllBytes("/" + url.Substring(5).TrimStart('/'));
                return client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            } catch (HttpRequestException e) when (e.StatusCode != null) {
                (error, httpError) = ($"HTTP/1.1 {(int)e.StatusCode} {e.StatusCode}", true);
            } catch (Exception e) {
                error = e.Message;
            }
            return new byte[0];
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] bytes;

        public WWW(string url) => bytes = Web.Fetch(url);

        public override bool keepWaiting => false;
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
        /// <summary>Lets go of the downloaded bytes.</summary>
        public void Dispose() => bytes = null;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : CustomYieldInstruction
    {
        public override bool keepWaiting => false;
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError => error != null && !isHttpError;

        UnityWebRequest(string url) => this.url = url;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // The fetch finishes here before this returns, whereas Unity's request runs in the
            // background until the operation is done.
            downloadHandler.data = Web.Fetch(url, out string fault, out bool httpError);
            (error, isHttpError) = (fault, httpError);
            return new UnityWebRequestAsyncOperation();
        }

        /// <summary>Lets go of the download handler and its data.</summary>
        public void Dispose() => downloadHandler = null;
    }
}
