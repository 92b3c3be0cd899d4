// Stand-in for the Unity engine's rendering, audio and animation: no pixels and no sound, only
// the state the game sets and reads. Sprites, clips, fonts and mixers are blank placeholders.
// The Animator plays a clip of timed events per trigger, sent as Unity's animation events are.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder where art would be.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public int positionCount = 2;
        /// <summary>
        /// The array stays at two entries whatever positionCount is set to, so SetPosition or
        /// GetPosition with an index of 2 or more throws here, whereas Unity accepts any index
        /// below positionCount.
        /// </summary>
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        bool playing;
        Color startColor = Color.white;
        bool loop = true;
        float shapeRadius = 1;
        List<Burst> bursts = new List<Burst>();

        public bool isPlaying => playing;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        void Awake()
        {
            if (playOnAwake) Play();
        }

        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => playing = false;

        [Serializable]
        public struct Burst
        {
            public float time;
            public float count;
            public Burst(float _time, float _count) { time = _time; count = _count; }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public Color startColor { get => ps.startColor; set => ps.startColor = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public void SetBurst(int index, Burst burst)
            {
                while (ps.bursts.Count <= index) ps.bursts.Add(new Burst());
                ps.bursts[index] = burst;
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
        }
    }

    /// <summary>A blank placeholder for a sound.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: every clip played, in order.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    /// <summary>One timed event of a clip: a method name with at most one argument.</summary>
    [Serializable]
    public struct AnimatorEvent
    {
        public float time;
        public string functionName;
        public object parameter;
        public AnimatorEvent(float time, string functionName, object parameter = null)
        {
            this.time = time;
            this.functionName = functionName;
            this.parameter = parameter;
        }
    }

    [Serializable]
    public class AnimatorClip
    {
        public string trigger;
        public List<AnimatorEvent> events = new List<AnimatorEvent>();
    }

    public class Animator : Behaviour
    {
        List<AnimatorClip> clips = new List<AnimatorClip>();
        List<string> trueBools = new List<string>();
        [NonSerialized] List<(float due, AnimatorEvent e)> pending = new List<(float, AnimatorEvent)>();

        /// <summary>Stand-in only: the clip that a trigger plays, as the host's animation gives it.</summary>
        public void SetClip(string trigger, params AnimatorEvent[] events)
        {
            clips.RemoveAll(c => c.trigger == trigger);
            clips.Add(new AnimatorClip { trigger = trigger, events = events.ToList() });
        }

        /// <summary>Moves to the trigger's clip: its events replace those of the clip before.</summary>
        public void SetTrigger(string name)
        {
            var clip = clips.FirstOrDefault(c => c.trigger == name);
            if (clip == null) return;
            pending = clip.events.Select(e => (Time.time + e.time, e)).OrderBy(p => p.Item1).ToList();
        }

        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value) trueBools.Add(name);
        }

        public bool GetBool(string name) => trueBools.Contains(name);

        internal static void StepAll()
        {
            foreach (var a in EngineLoop.LiveObjects.SelectMany(o => o.components.OfType<Animator>()).ToList())
            {
                if (a.pending == null) a.pending = new List<(float, AnimatorEvent)>();
                while (!a.destroyed && a.isActiveAndEnabled && a.pending.Count > 0 && a.pending[0].due <= Time.time)
                {
                    var e = a.pending[0].e;
                    a.pending.RemoveAt(0);
                    foreach (var c in a.gameObject.components.ToArray())
                        if (c is MonoBehaviour m && !m.destroyed) EngineLoop.Send(m, e.functionName, e.parameter);
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds the exposed parameters that the game sets.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixer(string name) { this.name = name; }

        /// <summary>
        /// Accepts any name and returns true, where Unity returns false for a name the mixer does
        /// not expose; GetFloat here is false for every name not yet set, while Unity gives an
        /// exposed parameter's current value.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
