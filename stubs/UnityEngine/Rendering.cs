// Stand-in for the Unity engine's camera, screen, renderers, sound and animation. Nothing is drawn
// or heard: each keeps the state the game sets and reads, and sounds and clips last their length.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Unity reports the real display size; this stub starts at a fixed 1080 by 1920 and
        /// changes only when code sets it.
        /// </summary>
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;

        internal static void Reset()
        {
            width = 1080;
            height = 1920;
        }
    }

    /// <summary>An orthographic camera with no rotation.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] float orthographicSizeValue = 5f;
        [SerializeField] Color backgroundColorValue;

        /// <summary>The first active, enabled camera.</summary>
        public static Camera main
        {
            // Unity's Camera.main gives the first enabled camera tagged MainCamera; this stub
            // ignores tags and returns the first enabled camera on an active object.
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled && go.activeInHierarchy)
                        return camera;
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return orthographicSizeValue; }
            set { orthographicSizeValue = value; }
        }

        public Color backgroundColor
        {
            get { return backgroundColorValue; }
            set { backgroundColorValue = value; }
        }

        public float aspect => Screen.width / (float)Screen.height;

        /// <summary>Screen pixels, origin bottom left, to world units.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unity maps through the camera's rotation too; this stub only offsets from the
            // camera's position.
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                c.z + position.z);
        }

        internal Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(
                ((position.x - c.x) / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width,
                ((position.y - c.y) / orthographicSize + 1f) * 0.5f * Screen.height,
                position.z - c.z);
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public sealed class Material : Object
    {
        /// <summary>Nothing is drawn, so the offset changes nothing.</summary>
        public void SetTextureOffset(string name, Vector2 offset) { }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Unity's materials returns a new array on each read; this stub builds one array, with a
        /// single material named after the renderer, and returns that same array every time.
        /// </summary>
        Material[] instances;

        /// <summary>This renderer's own material copies.</summary>
        public Material[] materials => instances ??= new[] { new Material { name = name } };
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite spriteValue;
        [SerializeField] Color colorValue = Color.white;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; }
        }

        public Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    /// <summary>Nothing is drawn here and nothing reads a line back, so its width, colours and points are not kept.</summary>
    public sealed class LineRenderer : Renderer
    {
        public void SetWidth(float start, float end) { }

        public void SetColors(Color start, Color end) { }

        public void SetPosition(int index, Vector3 position) { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>Plays its clip for the clip's length in real time, or on end when looping.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip clipValue;
        [SerializeField] float volumeValue = 1f;
        [SerializeField] bool loopValue;
        bool playing, paused;
        double startedAt, pausedAfter;

        public AudioClip clip
        {
            get { return clipValue; }
            set { clipValue = value; }
        }

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp(value, 0f, 1f); }
        }

        public bool loop
        {
            get { return loopValue; }
            set { loopValue = value; }
        }

        double Elapsed => paused ? pausedAfter : Time.unscaledNow - startedAt;

        public bool isPlaying =>
            playing && !paused && clipValue != null && enabled && gameObject.activeInHierarchy && (loopValue || Elapsed < clipValue.length);

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.unscaledNow;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (!isPlaying)
                return;
            pausedAfter = Elapsed;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            paused = false;
            startedAt = Time.unscaledNow - pausedAfter;
        }
    }

    public sealed class AnimationState
    {
        public float normalizedTime;
        public float speed = 1f;
        public float length { get; internal set; }
    }

    /// <summary>Plays named clips for their length in scaled time; a clip the scene does not give is a blank
    /// placeholder of length 0.</summary>
    public sealed class Animation : Behaviour
    {
        [SerializeField] string[] clipsValue = new string[0];
        [SerializeField] float[] lengthsValue = new float[0];
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playingClip;
        double endsAt;

        internal void AddClip(string name, float length)
        {
            Array.Resize(ref clipsValue, clipsValue.Length + 1);
            Array.Resize(ref lengthsValue, lengthsValue.Length + 1);
            clipsValue[clipsValue.Length - 1] = name;
            lengthsValue[lengthsValue.Length - 1] = length;
        }

        /// <summary>The clip now playing, if any.</summary>
        internal string Playing => isPlaying ? playingClip : null;

        public AnimationState this[string name]
        {
            get
            {
                // For a name with no clip, Unity's indexer gives null; this stub makes and keeps a
                // state of length 0.
                if (!states.TryGetValue(name, out AnimationState state))
                {
                    int index = Array.IndexOf(clipsValue, name);
                    state = new AnimationState { length = index < 0 ? 0f : lengthsValue[index] };
                    states[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying => playingClip != null && enabled && gameObject.activeInHierarchy && Time.now < endsAt;

        /// <summary>Plays the first clip.</summary>
        public bool Play() => clipsValue.Length > 0 && Play(clipsValue[0]);

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            playingClip = animation;
            float speed = Math.Abs(state.speed) > 0f ? Math.Abs(state.speed) : 1f;
            endsAt = Time.now + state.length / speed;
            // Unity's Play returns false when no clip has that name; this stub always returns
            // true, and such a clip ends at once.
            return true;
        }

        public void Stop() => playingClip = null;
    }

    public enum TextureFormat { RGB24 }

    /// <summary>Reads the blank screen (black) and writes a real PNG.</summary>
    public sealed class Texture2D : Object
    {
        readonly int width, height;
        readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                int row = ((destY + y) * width + destX) * 3;
                Array.Clear(pixels, row, Math.Min((int)source.width, width - destX) * 3);
            }
        }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            var raw = new MemoryStream();
            using (var zlib = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, y * width * 3, width * 3);
                }
            }
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
                head[4 + i] = (byte)type[i];
            png.Write(head);
            png.Write(data);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            WriteInt(tail, 0, (int)~crc);
            png.Write(tail);
        }
    }
}
