// Stand-in for the engine's rendering, sound and input components (UnityEngine): plain state
// that the game's scripts set and read, and that a host can print. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.Registered())
                {
                    if (c is Camera camera && c.tag == "MainCamera" && Engine.IsLive(c))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// A blank placeholder for art, with a name and a size in world units.
    /// </summary>
    public class Sprite : Object
    {
        internal readonly Vector2 size;

        public Sprite(string name, float width = 1f, float height = 1f)
        {
            this.name = name;
            size = new Vector2(width, height);
        }
    }

    public class SpriteRenderer : Component
    {
        private static readonly List<string> sortingLayers = new List<string> { "Default" };

        public Sprite sprite;
        public Color color = Color.white;
        private int layer;

        public Vector2 size => sprite == null ? Vector2.zero : sprite.size;

        /// <summary>
        /// The name and the ID map to each other through one list of layer names.
        /// </summary>
        public string sortingLayerName
        {
            get => sortingLayers[layer];
            set
            {
                if (!sortingLayers.Contains(value))
                {
                    sortingLayers.Add(value);
                }
                layer = sortingLayers.IndexOf(value);
            }
        }

        public int sortingLayerID
        {
            get => layer;
            set => layer = value;
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing;
        private Color startColor = Color.white;
        private bool trailsEnabled;
        private Color trailColor = Color.white;

        public bool isPlaying => playing;

        public void Play() => playing = true;

        public void Stop() => playing = false;

        public MainModule main => new MainModule(this);

        public TrailModule trails => new TrailModule(this);

        public struct MinMaxGradient
        {
            public Color color;
        }

        /// <summary>
        /// Writes go through to the system.
        /// </summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxGradient startColor
            {
                get => new MinMaxGradient { color = system.startColor };
                set => system.startColor = value.color;
            }
        }

        public struct TrailModule
        {
            private readonly ParticleSystem system;

            internal TrailModule(ParticleSystem system) => this.system = system;

            public bool enabled
            {
                get => system.trailsEnabled;
                set => system.trailsEnabled = value;
            }

            public MinMaxGradient colorOverTrail
            {
                get => new MinMaxGradient { color = system.trailColor };
                set => system.trailColor = value.color;
            }
        }
    }

    public class TrailRenderer : Component
    {
        /// <summary>
        /// Drops the trail's points; a stand-in trail keeps none.
        /// </summary>
        public void Clear()
        {
        }
    }

    /// <summary>
    /// A sound's length, with no samples.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays no sound; keeps whether it plays and how far it has got. A source that does not
    /// loop stops at the end of its clip. Play after Pause goes on from where it was paused.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        private bool playing;
        private bool paused;

        public float time { get; private set; }

        public bool isPlaying => playing && !paused;

        public void Play()
        {
            if (!paused)
            {
                time = 0;
            }
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0;
        }

        public void Pause()
        {
            paused = playing;
        }

        private void Update()
        {
            if (isPlaying)
            {
                time += Time.unscaledDeltaTime * pitch;
                if (!loop && clip != null && time >= clip.length)
                {
                    Stop();
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public int pointerId { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
