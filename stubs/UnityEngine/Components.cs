// Stand-in for Unity's built-in components (UnityEngine.Rigidbody2D, HingeJoint2D, colliders and
// contacts, Animator, AudioSource, Camera, SpriteRenderer, ParticleSystem, Grid, TilemapRenderer):
// settings and the documented behaviour the game relies on; no solver, renderer or sound output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum JointLimitState2D { Inactive, LowerLimit, UpperLimit, EqualLimits }

    /// <summary>Moves by its velocity each fixed step while simulated; no gravity, no contacts.</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float mass = 1;
        public bool simulated = true, freezeRotation;
        public Vector2 velocity;
        public float angularVelocity;
        [NonSerialized] Vector2? target;
        [NonSerialized] float? targetAngle;
        [NonSerialized] float angle;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>Degrees, unwrapped: turns add up past 360.</summary>
        public float rotation
        {
            get => angle += Mathf.DeltaAngle(angle, transform.eulerAngles.z);
            set { angle = value; transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);
        public void AddTorque(float torque) => angularVelocity += torque * Time.fixedDeltaTime / mass;
        public void MovePosition(Vector2 p) => target = p;
        public void MoveRotation(float a) => targetAngle = a;

        internal void Step()
        {
            if (simulated && bodyType != RigidbodyType2D.Static)
            {
                position = target ?? position + velocity * Time.fixedDeltaTime;
                if (freezeRotation) angularVelocity = 0;
                float a = targetAngle ?? rotation + angularVelocity * Time.fixedDeltaTime;
                var joint = GetComponent<HingeJoint2D>();
                rotation = joint != null && joint.useLimits ? joint.Clamp(a) : a;
            }
            target = null;
            targetAngle = null;
        }
    }

    public struct JointAngleLimits2D { public float min, max; }

    /// <summary>Joined to the world; the angle is minus the body's turn since the joint was made.</summary>
    public class HingeJoint2D : Behaviour
    {
        /// <summary>
        /// In this stub useLimits starts true, so setting limits alone already binds the joint; a
        /// new HingeJoint2D in Unity starts with limits off.
        /// </summary>
        public bool useLimits = true;
        public JointAngleLimits2D limits;
        [NonSerialized] float? reference;

        Rigidbody2D body => GetComponent<Rigidbody2D>();
        float Reference => reference ??= body.rotation;
        public float jointAngle => Reference - body.rotation;

        public JointLimitState2D limitState =>
            !useLimits ? JointLimitState2D.Inactive :
            jointAngle <= limits.min + 1e-3f ? JointLimitState2D.LowerLimit :
            jointAngle >= limits.max - 1e-3f ? JointLimitState2D.UpperLimit : JointLimitState2D.Inactive;

        internal float Clamp(float bodyAngle)
        {
            float j = Reference - bodyAngle, clamped = Mathf.Clamp(j, limits.min, limits.max);
            if (clamped != j) body.angularVelocity = 0;
            return Reference - clamped;
        }

        internal override void OnActivate() => _ = Reference;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }

    public struct ContactPoint2D { public Vector2 point; }

    public class Collision2D
    {
        public Collider2D collider;
        public Vector2 relativeVelocity;
        public ContactPoint2D[] contacts;
        public Transform transform => collider.transform;
    }

    public static partial class Host
    {
        /// <summary>A and B touch: triggers when either collider is one, else a collision at the given
        /// relative speed with one contact point; each object sees the other's collider.</summary>
        public static bool Contact(GameObject a, GameObject b, float speed)
        {
            var ca = a.GetComponent<Collider2D>();
            var cb = b.GetComponent<Collider2D>();
            if (ca == null || cb == null) return false;
            if (ca.isTrigger || cb.isTrigger)
            {
                a.SendMessage("OnTriggerEnter2D", cb);
                b.SendMessage("OnTriggerEnter2D", ca);
                return true;
            }
            Vector2 pa = a.transform.position, pb = b.transform.position;
            var dir = (pb - pa).normalized;
            if (dir == Vector2.zero) dir = Vector2.right;
            var contact = new[] { new ContactPoint2D { point = (pa + pb) * 0.5f } };
            a.SendMessage("OnCollisionEnter2D", new Collision2D { collider = cb, relativeVelocity = dir * speed, contacts = contact });
            b.SendMessage("OnCollisionEnter2D", new Collision2D { collider = ca, relativeVelocity = -dir * speed, contacts = contact });
            return true;
        }
    }

    /// <summary>Parameters plus the events that stand for the clips' animation events: when a
    /// parameter is set (a bool to a new value, or any trigger), or when the animator starts, the
    /// animator's state changes and, after a delay at its speed, a method is sent to its object.</summary>
    public class Animator : Behaviour
    {
        [Serializable]
        class AnimationEventStandIn
        {
            public string parameter, method;
            public object value, argument;
            public float delay;
        }

        public float speed = 1;
        readonly List<AnimationEventStandIn> events = new List<AnimationEventStandIn>();
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        Dictionary<string, object> defaults;
        [NonSerialized] List<(AnimationEventStandIn e, float at)> pending = new List<(AnimationEventStandIn, float)>();
        [NonSerialized] float clock;

        /// <summary>Stand-in setup: parameter null means when the animator starts; value null means
        /// any value.</summary>
        public void AddEvent(string parameter, object value, float delay, string method, object argument = null) =>
            events.Add(new AnimationEventStandIn { parameter = parameter, value = value, delay = delay, method = method, argument = argument });

        public void SetBool(string name, bool value) => Set(name, value);
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is true;
        public void SetTrigger(string name) => Set(name, null);

        void Set(string name, object value)
        {
            if (value != null && parameters.TryGetValue(name, out var old) && old.Equals(value)) return;
            if (value != null) parameters[name] = value;
            Enter(e => e.parameter == name && (e.value == null || e.value.Equals(value)));
        }

        void Enter(Func<AnimationEventStandIn, bool> which)
        {
            var state = events.Where(which).ToList();
            if (state.Count > 0 && enabled && gameObject.activeInHierarchy) pending = state.Select(e => (e, clock + e.delay)).ToList();
        }

        internal override void OnActivate()
        {
            defaults ??= new Dictionary<string, object>(parameters);
            parameters = new Dictionary<string, object>(defaults);
            pending.Clear();
            Enter(e => e.parameter == null);
        }

        internal override void OnDeactivate() => pending.Clear();

        internal void Tick(float dt)
        {
            clock += dt * speed;
            foreach (var p in pending.Where(p => p.at <= clock + 1e-4f).ToList())
            {
                pending.Remove(p);
                gameObject.SendMessage(p.e.method, p.e.argument);
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing aloud; a source that doesn't loop stops after its clip's length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] bool playing;
        [NonSerialized] float started;

        public void Play() { playing = true; started = Time.unscaledTime; }
        public void Stop() => playing = false;
        /// <summary>
        /// isPlaying here ignores pitch, so a clip counts as playing for its full length at any
        /// pitch; in Unity, pitch changes playback speed and so how long the clip plays.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - started < clip.length - 1e-4f);
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    /// <summary>An orthographic camera looking along its forward axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5, aspect = (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            return new Vector3(p.x / (2 * orthographicSize * aspect) + 0.5f, p.y / (2 * orthographicSize) + 0.5f, p.z);
        }
    }

    public class Sprite : Object { }

    public class Renderer : Behaviour { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Grid : Behaviour { }

    public class ParticleSystem : Component
    {
        MinMaxGradient color;
        public MainModule main => new MainModule(this);

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get => system.color; set => system.color = value; }
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TilemapRenderer : Renderer { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
