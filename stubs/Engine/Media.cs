// Stand-in for the Unity engine's sound, animation, particles and video: clips are names and
// lengths, playback is time advancing with the frames, and a sound prints one line as it starts.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip current;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        public bool loop;
        public float time;
        private bool playing;
        private bool paused;

        public bool isPlaying => playing && !paused;

        /// <summary>
        /// Another clip stops the one playing.
        /// </summary>
        public AudioClip clip
        {
            get => current;
            set
            {
                playing &= value == current;
                current = value;
            }
        }

        public void Play()
        {
            time = 0;
            paused = false;
            playing = clip != null;
            if (playing && volume > 0)
            {
                Console.WriteLine("[Sound] " + clip.name);
            }
        }

        public void Pause() => paused = playing;

        public void UnPause() => paused = false;

        public void Stop() => playing = paused = false;

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void Update()
        {
            if (isPlaying)
            {
                time += Time.deltaTime * pitch;
                if (time >= clip.length)
                {
                    time = 0;
                    playing = loop;
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public int shortNameHash;
    }

    /// <summary>
    /// Every state is a clip of stateLength seconds; normalizedTime runs on past 1 as Unity's does. A
    /// clip is what a state does to the scene at a normalized time from 0 to 1.
    /// </summary>
    public class Animator : Behaviour
    {
        public float stateLength = 1f;
        public readonly System.Collections.Generic.Dictionary<string, Action<float>> clips = new System.Collections.Generic.Dictionary<string, Action<float>>();
        private AnimatorStateInfo state;

        public string StateName { get; private set; }

        /// <summary>
        /// In .NET Core, string.GetHashCode is randomized for each process, so these hashes change
        /// from run to run. Unity's StringToHash gives the same value for a name every time, so a
        /// hash must not be stored or compared across runs here.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            StateName = stateName;
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>
        /// The layer argument is ignored, and there is a single state, so playing any layer
        /// replaces it.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            state = new AnimatorStateInfo { shortNameHash = stateNameHash, normalizedTime = normalizedTime };
        }

        /// <summary>
        /// The layerIndex is ignored and the one state comes back. In Unity each layer has its own
        /// state info.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;

        private void Update()
        {
            state.normalizedTime += Time.deltaTime / stateLength;
            if (StateName != null && clips.TryGetValue(StateName, out Action<float> clip))
            {
                clip(Mathf.Clamp01(state.normalizedTime));
            }
        }
    }

    /// <summary>
    /// Emits rate particles a second for duration seconds; each lives lifetime seconds.
    /// </summary>
    public class ParticleSystem : Behaviour
    {
        public float duration = 1f;
        public float rate = 10f;
        public float lifetime = 1f;
        public bool playOnAwake = true;
        private float elapsed = -1f;
        private float pending;
        private readonly System.Collections.Generic.List<float> births = new System.Collections.Generic.List<float>();

        public int particleCount => births.Count;

        public bool isPlaying => elapsed >= 0 && elapsed <= duration;

        public void Play() => elapsed = 0f;

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void Update()
        {
            if (elapsed < 0)
            {
                return;
            }
            elapsed += Time.deltaTime;
            births.RemoveAll(b => elapsed - b >= lifetime);
            if (elapsed <= duration)
            {
                for (pending += rate * Time.deltaTime; pending >= 1; pending--)
                {
                    births.Add(elapsed);
                }
            }
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public readonly double length;

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;
        public bool playOnAwake = true;
        public double time;

        public bool isPlaying { get; private set; }

        public event EventHandler loopPointReached;

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void Update()
        {
            if (isPlaying)
            {
                time += Time.deltaTime;
                if (time >= clip.length)
                {
                    isPlaying = false;
                    loopPointReached?.Invoke(this);
                }
            }
        }
    }
}
