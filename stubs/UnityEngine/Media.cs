// Stand-in for the Unity engine, written for this project: not Unity's code.
// Camera, lights, renderers, animation, particles, audio and navigation, each doing the plain work
// that the scripts lean on: timing, play state and values, with nothing drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The plain top-down view: screen pixels per world unit.</summary>
        public const float PixelsPerUnit = 20f;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// Always a straight-down ray through a fixed top-down view at PixelsPerUnit pixels a unit,
        /// whatever the camera's rotation, in this stub; Unity casts through the camera's real
        /// projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y, c.z + (p.y - Screen.height / 2f) / PixelsPerUnit), Vector3.down);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.z - c.z) * PixelsPerUnit + Screen.height / 2f, c.y - w.y);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(string name) { this.name = name; }
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.white;
        public void SetColor(string property, Color color) => colors[property] = color;
        public float GetFloat(int id) => floats.TryGetValue(id, out var f) ? f : 0f;
        public void SetFloat(int id, float value) => floats[id] = value;
    }

    public abstract class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
    public class ParticleSystemRenderer : Renderer { }
    public class MeshRenderer : Renderer { }

    public class Texture : Object { }
    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is ignored in this stub; Unity makes a texture of that width and height.
        /// </summary>
        public Texture2D(int width, int height) { }
    }
    public class Sprite : Object { }

    public enum QueueMode { CompleteOthers, PlayNow }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool legacy;
    }

    /// <summary>A weapon that a clip swings, as the clip's curve moves the bone holding it (bound by its path, as in Unity):
    /// in its strike place while the clip plays, else where it was built.</summary>
    class Swing
    {
        readonly string path;
        readonly Vector3 rest, strike;
        public Swing(Transform root, string path, Vector3 strike) { this.path = path; this.strike = strike; rest = root.Find(path).localPosition; }
        public void Hold(Transform root, bool striking) => root.Find(path).localPosition = striking ? strike : rest;
    }

    /// <summary>Keeps its parameters and the state last played; a bool's state may swing a weapon.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, Swing> swings = new Dictionary<string, Swing>();
        public string playedState { get; private set; } = "";
        public void AddSwing(string boolName, string weapon, Vector3 strike) => swings[boolName] = new Swing(transform, weapon, strike);
        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            if (swings.TryGetValue(name, out var s)) s.Hold(transform, value);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void Play(string stateName) => playedState = stateName;
        public override string ToString() => "state " + playedState + "; " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>The legacy animation: named clips that play for their length, one after another; a clip may swing a weapon.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, float> clips = new Dictionary<string, float>();
        readonly Dictionary<string, Swing> swings = new Dictionary<string, Swing>();
        string current, queued;
        float time;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip.length;
        public void AddSwing(string clip, string weapon, Vector3 strike) => swings[clip] = new Swing(transform, weapon, strike);
        public bool isPlaying => current != null;
        public bool IsPlaying(string name) => current == name;

        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation)) return false;
            if (current != animation) { current = animation; time = 0; }
            queued = null;
            return true;
        }

        public void PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers)
        {
            if (!clips.ContainsKey(animation)) return;
            if (queue == QueueMode.PlayNow || current == null) { current = animation; time = 0; queued = null; }
            else if (current != animation) queued = animation;
        }

        public void Stop() { current = null; queued = null; }
        public void Stop(string name)
        {
            if (current == name) current = null;
            if (queued == name) queued = null;
        }

        internal override void FrameUpdate(float deltaTime)
        {
            if (current != null && enabled && (time += deltaTime) >= clips[current])
            {
                current = queued;
                queued = null;
                time = 0;
            }
            foreach (var s in swings) s.Value.Hold(transform, s.Key == current);
        }
        public override string ToString() => "playing " + (current ?? "nothing");
    }

    public enum ParticleSystemShapeMultiModeValue { Random, Loop, PingPong, BurstSpread }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct Burst
        {
            public float time, repeatInterval;
            public MinMaxCurve count;
            public int cycleCount;
            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval)
            {
                this.time = time; this.count = count; this.cycleCount = cycleCount; this.repeatInterval = repeatInterval;
            }
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get => ps.durationValue; set => ps.durationValue = value; }
            public bool loop { get => ps.loopValue; set => ps.loopValue = value; }
            public MinMaxCurve startLifetime { get => ps.lifetimeValue; set => ps.lifetimeValue = value; }
            public MinMaxCurve startSize { get => ps.sizeValue; set => ps.sizeValue = value; }
            public float startSizeMultiplier { get => ps.sizeValue.constant; set => ps.sizeValue.constant = value; }
        }
        public struct ShapeModule
        {
            internal ParticleSystem ps;
            public float radius { get => ps.radiusValue; set => ps.radiusValue = value; }
            public ParticleSystemShapeMultiModeValue arcMode { get => ps.arcModeValue; set => ps.arcModeValue = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rateOverTime { get => ps.rateValue; set => ps.rateValue = value; }
            public void SetBursts(Burst[] bursts) => ps.bursts = bursts;
        }
        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve x { get => ps.velocityValue.x; set => ps.velocityValue.x = value.constant; }
            public MinMaxCurve y { get => ps.velocityValue.y; set => ps.velocityValue.y = value.constant; }
            public MinMaxCurve z { get => ps.velocityValue.z; set => ps.velocityValue.z = value.constant; }
        }
        public struct NoiseModule
        {
            internal ParticleSystem ps;
            public bool enabled { get => ps.noiseValue; set => ps.noiseValue = value; }
        }

        internal float durationValue = 5f, radiusValue = 1f, time;
        internal bool loopValue, noiseValue, playing;
        internal MinMaxCurve lifetimeValue = 5f, sizeValue = 1f, rateValue = 10f;
        internal ParticleSystemShapeMultiModeValue arcModeValue;
        internal Vector3 velocityValue;
        internal Burst[] bursts;
        public bool playOnAwake = true;

        public MainModule main => new MainModule { ps = this };
        public ShapeModule shape => new ShapeModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { ps = this };
        public NoiseModule noise => new NoiseModule { ps = this };

        public bool isPlaying => playing;
        public bool isStopped => !playing;
        /// <summary>
        /// True only while playing in this stub, and Stop ends it at once; in Unity, IsAlive stays
        /// true after Stop while emitted particles still live.
        /// </summary>
        public bool IsAlive() => playing;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Systems(withChildren)) { p.playing = true; p.time = 0; }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            foreach (var p in Systems(withChildren)) p.playing = false;
        }
        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };

        internal override void OnActivated() { if (playOnAwake) { playing = true; time = 0; } }
        internal override void OnDeactivated() => playing = false;
        internal override void FrameUpdate(float deltaTime)
        {
            if (!playing) return;
            time += deltaTime;
            if (!loopValue && time >= durationValue) playing = false;
        }

        // While playing, its particles reach the solid colliders within a sphere of its shape radius.
        internal static void CollideAll(List<Collider> colliders)
        {
            foreach (var ps in Engine.Live<ParticleSystem>().Where(p => p.playing).ToList())
                foreach (var col in colliders)
                {
                    if (ps.destroyed || !ps.playing) break;
                    if (col.isTrigger || !col.Usable || col.gameObject == ps.gameObject) continue;
                    if (!Physics.InReach(ps.transform.position, ps.radiusValue, col)) continue;
                    Engine.SendToObject(ps.gameObject, "OnParticleCollision", col.gameObject);
                    Engine.SendToObject(col.gameObject, "OnParticleCollision", ps.gameObject);
                }
        }
        public override string ToString() => (playing ? "playing" : "stopped") + ", duration " + durationValue + ", radius " + radiusValue;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    /// <summary>Plays its clip for the clip's length, in real time, unless the listener is paused.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true, ignoreListenerPause;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        readonly List<float[]> shots = new List<float[]>();
        bool playing;
        float delay = -1f;

        public float time { get; set; }
        public bool isPlaying => playing || shots.Count > 0;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            time = 0;
            delay = -1;
            Engine.Print("Sound: " + clip.name);
        }
        public void PlayDelayed(float delaySeconds) => delay = Math.Max(delaySeconds, 0.0001f);
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            shots.Add(new[] { 0f, oneShot.length });
            Engine.Print("Sound: " + oneShot.name);
        }
        public void Stop()
        {
            playing = false;
            shots.Clear();
            delay = -1;
            time = 0;
        }

        internal override void OnDeactivated() => Stop();
        internal override void FrameUpdate(float deltaTime)
        {
            if (AudioListener.pause && !ignoreListenerPause) return;
            float dt = Engine.FrameTime * Math.Abs(pitch);
            if (delay > 0 && (delay -= Engine.FrameTime) <= 0) Play();
            if (playing && (time += dt) >= clip.length)
            {
                if (loop) time -= clip.length;
                else { playing = false; time = 0; }
            }
            foreach (var s in shots) s[0] += dt;
            shots.RemoveAll(s => s[0] >= s[1]);
        }
        public override string ToString() => (clip != null ? clip.name : "no clip") + (isPlaying ? " playing at " + time.ToString("F2") : " stopped");
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        /// <summary>
        /// Any name is stored and true returned in this stub; Unity returns false for a parameter
        /// the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { exposed[name] = value; return true; }
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
        public override string ToString() => string.Join(", ", exposed.Select(p => p.Key + "=" + p.Value.ToString("F2")));
    }
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its transform straight to its destination at its speed, until it is within its stopping distance.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool isStopped;
        bool hasPath;
        public Vector3 destination { get; set; }

        /// <summary>
        /// Always succeeds and then walks straight in this stub; Unity plans a path on the navmesh
        /// and can return false.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        Vector3 Flat => new Vector3(destination.x - transform.position.x, 0, destination.z - transform.position.z);
        public float remainingDistance => hasPath ? Flat.magnitude : 0f;

        internal override void FrameUpdate(float deltaTime)
        {
            if (!enabled) return;
            // It keeps its object on the ground under it, as on its navmesh: a push moves it sideways only.
            Vector3 p = transform.position;
            if (Physics.Raycast(new Ray(p + Vector3.up * 2, Vector3.down), out var hit, 100, LayerMask.GetMask("Ground")) && hit.point.y != p.y)
                transform.position = new Vector3(p.x, hit.point.y, p.z);
            if (isStopped || !hasPath) return;
            Vector3 d = Flat;
            // Like Unity's agent it brakes only once inside the stopping distance, so it comes to rest within it.
            if (d.magnitude <= stoppingDistance) return;
            float step = Math.Min(speed * deltaTime, d.magnitude);
            if (step <= 1e-5f) return;
            transform.rotation = Quaternion.LookRotation(d);
            transform.position += d.normalized * step;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
