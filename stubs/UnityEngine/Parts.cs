// Stand-in for Unity's plain parts: the orthographic Camera, sprites (art is blank), an Animator
// without clips, audio that plays for its clip's length, particles, the Canvas and textures
// (no renderer: pixels are blank, but EncodeToPNG writes a real PNG).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();

        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        Camera()
        {
            all.Add(this);
        }

        /// <summary>
        /// The enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.FirstOrDefault(c => c.live && c.CompareTag("MainCamera"));
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Camera rotation, the viewport rect and perspective projection are all ignored here;
        /// Unity's camera applies its full transform and projection, so this matches it only for an
        /// unrotated orthographic camera that covers the whole screen.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (position.y - c.y) / (2 * orthographicSize) + 0.5f, position.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(c.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (position.y - 0.5f) * 2 * orthographicSize, c.z + position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public sealed class Sprite : Object
    {
        internal Vector2 size;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            // The texture and pivot are dropped here and only the size is kept, while Unity keeps
            // both and places the sprite's bounds by its pivot.
            return new Sprite { size = new Vector2(rect.width, rect.height) / pixelsPerUnit };
        }
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;

        public Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var size = sprite == null ? Vector2.zero : sprite.size;
                // Bounds are always centred on the transform position and ignore rotation, unlike
                // Unity, where the pivot shifts the centre and a rotated sprite widens its world
                // box.
                return new Bounds { center = transform.position, size = new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y)) };
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;

        public bool IsTag(string tag)
        {
            // Always false here; Unity reports whether the current state carries that tag.
            return false;
        }
    }

    /// <summary>
    /// No clips: parameters are kept; Play and CrossFade set the state, whose normalized time is
    /// what Play gave until the next frame, then 1 (finished).
    /// </summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        float playedTime;
        int playedFrame = -1;
        public float speed = 1;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            playedTime = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
            playedFrame = Time.frameCount;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            // The state is entered at once with no blend, unlike Unity, which fades over the given
            // share of the state's length while IsInTransition reports true.
            Play(stateName, -1, 0);
        }

        /// <summary>
        /// Does nothing here, while Unity's Animator.Update steps the animation by the given time;
        /// speed has no effect either, though Unity scales playback by it.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = playedFrame == Time.frameCount ? playedTime : 1 };
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays its clip for the clip's length in real time; PlayOneShot only counts.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();

        public AudioClip clip;
        public float pitch = 1, volume = 1, panStereo;
        public bool isPlaying { get; private set; }
        public float time { get; private set; }
        public int OneShots { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
            if (isPlaying && !playing.Contains(this))
                playing.Add(this);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            OneShots++;
        }

        internal static void Advance(float seconds)
        {
            foreach (var source in playing.ToArray())
            {
                if (source.destroyed || source.clip == null)
                {
                    source.isPlaying = false;
                    playing.Remove(source);
                    continue;
                }
                // Time advances at the real rate whatever the pitch, whereas Unity plays a clip
                // faster or slower with its pitch.
                source.time = Mathf.Min(source.time + seconds, source.clip.length);
                if (source.time >= source.clip.length)
                {
                    // As in Unity, a clip that ran to its end stops with its time back at 0.
                    source.time = 0;
                    source.isPlaying = false;
                    playing.Remove(source);
                }
            }
        }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool emitting = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emitting; }
                set { system.emitting = value; }
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create()
        {
            return true;
        }
    }

    public sealed class Texture2D : Texture
    {
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>
        /// Nothing renders here, so what is read is blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Array.Clear(pixels);
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                raw.Write(pixels, y * width * 4, width * 4);
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
                raw.WriteTo(zlib);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] buffer, int at, int value)
        {
            for (int i = 0; i < 4; i++)
                buffer[at + i] = (byte)(value >> (24 - 8 * i));
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(chunk, data.Length + 8, (int)~crc);
            png.Write(chunk);
        }
    }
}
