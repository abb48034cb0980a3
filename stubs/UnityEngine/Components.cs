// Stand-in for Unity's engine (UnityEngine): renderers, the camera, the canvas, audio, particles,
// 2D colliders and the Animator. Rendering draws nothing; what the scripts read back is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }

    public class Renderer : Component
    {
        private Material material_;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get; set; }

        public Material material
        {
            get
            {
                if (material_ == null)
                {
                    material_ = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                }
                return material_;
            }
            set
            {
                material_ = value;
                sharedMaterial = value;
            }
        }

        /// <summary>
        /// The bounds are a zero-size box at the transform's position, unlike Unity, where a
        /// renderer's bounds enclose what it draws.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// An orthographic camera that maps screen points to world points and back; rendering draws nothing.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private static readonly List<Camera> all = new List<Camera>();

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public static Camera main
        {
            get
            {
                return FindObjectsOfType<Camera>().Where(c => c.CompareTag("MainCamera")).OrderBy(c => c.depth).FirstOrDefault();
            }
        }

        /// <summary>
        /// The mapping is always orthographic and ignores the camera's rotation and viewport rect,
        /// even when orthographic is false, where Unity would project in perspective. At a height
        /// of 600 and size 5, one pixel is 10/600 of a unit, so screen y 600 lies 5 units above the
        /// camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2f / pixelHeight;
            var local = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, position.z);
            Vector3 p = transform.position;
            return new Vector3(p.x + local.x, p.y + local.y, p.z + local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (orthographicSize * 2f);
            Vector3 p = position - transform.position;
            return new Vector3(p.x * pixelsPerUnit + pixelWidth / 2f, p.y * pixelsPerUnit + pixelHeight / 2f, p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        public Vector3 WorldToViewportPoint(Vector3 position) => ScreenToViewportPoint(WorldToScreenPoint(position));

        public void Render()
        {
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float scaleFactor { get; set; } = 1f;

    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>
        /// Every shape but BoxCollider2D reports no overlap for any point, unlike Unity, which
        /// tests each collider's own shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        /// <summary>
        /// The box is treated as axis-aligned: the transform's rotation is not applied, unlike
        /// Unity.
        /// </summary>
        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = (Vector2)transform.position + offset;
            return Math.Abs(point.x - c.x) <= size.x * s.x / 2f && Math.Abs(point.y - c.y) <= size.y * s.y / 2f;
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector2 c = (Vector2)transform.position + offset, o = (Vector2)other.transform.position + other.offset;
            Vector3 s = transform.lossyScale, os = other.transform.lossyScale;
            return Math.Abs(c.x - o.x) < (Math.Abs(size.x * s.x) + Math.Abs(other.size.x * os.x)) / 2f
                && Math.Abs(c.y - o.y) < (Math.Abs(size.y * s.y) + Math.Abs(other.size.y * os.y)) / 2f;
        }
    }

    /// <summary>
    /// Velocity is only stored and nothing moves the body, unlike Unity, where physics integrates
    /// it each step.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration
            {
                get { return system.duration; }
                set { system.duration = value; }
            }

            public bool loop
            {
                get { return system.loop; }
                set { system.loop = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetime; }
                set { system.startLifetime = value; }
            }

            public bool playOnAwake
            {
                get { return system.playOnAwake; }
                set { system.playOnAwake = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        private float duration = 1f;
        private bool loop;
        private MinMaxGradient startColor = Color.white;
        private MinMaxCurve startLifetime = 1f;
        private bool playOnAwake = true;
        private float startedAt = float.NegativeInfinity;

        public MainModule main => new MainModule { system = this };
        public bool isPlaying => loop ? startedAt > float.NegativeInfinity : Time.time - startedAt < duration + startLifetime.constant;

        public void Play()
        {
            startedAt = Time.time;
        }

        public void Play(bool withChildren) => Play();

        public void Stop()
        {
            startedAt = float.NegativeInfinity;
        }

        public void Stop(bool withChildren) => Stop();

        public void Clear()
        {
        }

        public bool IsAlive() => isPlaying;
    }

    public sealed class AudioClip : Object
    {
        private float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }
    }

    /// <summary>An audio source keeps its state and plays for its clip's length.</summary>
    public sealed class AudioSource : Behaviour
    {
        private float startedAt = float.NegativeInfinity;
        private float pausedAt = float.NaN;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (!float.IsNaN(pausedAt) || clip == null || float.IsNegativeInfinity(startedAt))
                {
                    return false;
                }
                return loop || Time.time - startedAt < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (clip == null || float.IsNegativeInfinity(startedAt))
                {
                    return 0f;
                }
                float t = (float.IsNaN(pausedAt) ? Time.time : pausedAt) - startedAt;
                return loop && clip.length > 0f ? t % clip.length : Math.Min(t, clip.length);
            }
            set
            {
                startedAt = Time.time - value;
            }
        }

        public void Play()
        {
            startedAt = Time.time;
            pausedAt = float.NaN;
        }

        /// <summary>
        /// Plays nothing and leaves the source's state alone, unlike Unity, which plays the clip
        /// once over whatever the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            startedAt = float.NegativeInfinity;
            pausedAt = float.NaN;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (!float.IsNaN(pausedAt))
            {
                startedAt += Time.time - pausedAt;
                pausedAt = float.NaN;
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
