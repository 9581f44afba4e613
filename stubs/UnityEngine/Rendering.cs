// Stand-in for Unity's engine: renderers, sprites, textures, materials, particles, sorting groups
// and audio. Nothing is drawn or heard: each keeps what is set on it so the game can read it back;
// particles live and audio plays for their time so that code waiting on them goes on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        /// <summary>
        /// The first read makes a fresh Material with offset zero and scale one. Unity instead
        /// gives each renderer its own copy of the shared material.
        /// </summary>
        public Material material => m_material ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public Sprite sprite { get; set; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            return pixels[y * width + x];
        }

        internal bool Load(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width;
            height = img.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data) => tex.Load(data);
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        internal Texture2D texture { get; private set; }

        /// <summary>
        /// The pivot argument is dropped here. Unity keeps it and reports it through the sprite's
        /// pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
    }

    public class ParticleSystem : Component
    {
        // Host: what the particle system's modules would hold.
        internal bool playOnAwake = true, loop;
        internal int burst = 1;
        internal float lifetime = 1f, duration = 1f;
        readonly List<float> particles = new List<float>();
        bool playing;
        float playTime;

        public int particleCount => particles.Count;

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) particles.Add(lifetime);
        }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.PlaySelf();
        }
        void PlaySelf()
        {
            playing = true;
            playTime = 0;
            Emit(burst);
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            if (!withChildren) { playing = false; return; }
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = false;
        }

        internal override void EngineEnable()
        {
            if (playOnAwake) PlaySelf();
        }

        internal override void EngineDisable()
        {
            playing = false;
            particles.Clear();
        }

        internal override void EngineTick(float dt)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                particles[i] -= dt;
                if (particles[i] <= 0) particles.RemoveAt(i);
            }
            if (!playing) return;
            playTime += dt;
            if (loop && particles.Count < burst) Emit(burst - particles.Count);
            if (!loop && playTime >= duration) playing = false;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        internal bool playOnAwake = true;
        bool playing, paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => playing && !paused;

        public void Play() { playing = true; paused = false; time = 0; }
        public void Stop() { playing = false; paused = false; time = 0; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;

        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        internal override void EngineDisable() => playing = false;

        internal override void EngineTick(float dt)
        {
            if (!playing || paused) return;
            time += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (clip == null || time < clip.length) return;
            if (loop) time %= Math.Max(clip.length, 1e-3f);
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true is always returned. Unity returns false for a name that is
        /// not an exposed mixer parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
