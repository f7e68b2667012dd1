// Stand-in for the Unity engine: animation clips, the Animation component and its states. No pose
// is computed; each state's time runs as Unity's does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class AnimationClip : Object
    {
        public float length { get; private set; }

        public AnimationClip(string name, float length) {
            this.name = name;
            this.length = length;
        }
    }

    public sealed class AnimationState
    {
        internal Animation owner;
        internal bool rewind;
        internal float fadeTo, fadeRate;
        float stateTime;

        public string name;
        public AnimationClip clip;
        public float speed = 1, weight;
        public bool enabled;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;

        public static implicit operator bool(AnimationState s) { return s != null; }

        public float length { get { return clip.length; } }

        /// <summary>Set by the caller, the time is kept by the next Play.</summary>
        public float time {
            get { return stateTime; }
            set { stateTime = value; rewind = false; }
        }

        public float normalizedTime {
            get { return stateTime / length; }
            set { time = value * length; }
        }

        internal void Advance(float dt) {
            if (fadeRate > 0) {
                weight = fadeTo > weight ? Mathf.Min(fadeTo, weight + fadeRate * dt) : Mathf.Max(fadeTo, weight - fadeRate * dt);
                if (weight == fadeTo) {
                    fadeRate = 0;
                    if (fadeTo == 0) Stop();
                }
            }
            if (!enabled) return;
            stateTime += dt * speed;
            if ((wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode) == WrapMode.Loop) return;
            if (speed > 0 && stateTime >= length) {
                // A state that does not loop stops here with its time held at the clip's end.
                // Unity's Once resets the time to the start of the clip.
                stateTime = length;
                Stop();
            }
            else if (speed < 0 && stateTime <= 0) {
                stateTime = 0;
                Stop();
            }
        }

        /// <summary>Disabled, and rewound when next played unless the caller sets its time first.</summary>
        internal void Stop() {
            // Here the stop keeps the time until the next Start and rewinds it only then, so a
            // time set in between is kept. Unity's Stop rewinds the state at once.
            enabled = false;
            rewind = true;
            fadeRate = 0;
        }

        internal void Start(float fadeLength) {
            if (rewind) time = speed < 0 ? length : 0;
            enabled = true;
            Fade(1, fadeLength);
        }

        internal void Fade(float target, float fadeLength) {
            fadeTo = target;
            fadeRate = fadeLength > 0 ? 1 / fadeLength : 0;
            if (fadeRate == 0) weight = target;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;

        public WrapMode wrapMode;
        public bool playAutomatically = true;

        /// <summary>The default clip; setting it adds a state of its name if there is none.</summary>
        public AnimationClip clip {
            get { return defaultClip; }
            set {
                defaultClip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public AnimationState this[string name] {
            get { return states.Find(s => s.name == name); }
        }

        public bool isPlaying { get { return states.Exists(s => s.enabled); } }

        public void AddClip(AnimationClip clip, string newName) {
            RemoveClip(newName);
            states.Add(new AnimationState { owner = this, name = newName, clip = clip });
        }

        public void RemoveClip(string clipName) {
            states.RemoveAll(s => s.name == clipName);
        }

        public bool Play() { return defaultClip != null && Play(defaultClip.name); }

        /// <summary>Plays the state alone at full weight; a missing name plays nothing.</summary>
        public bool Play(string animation) {
            AnimationState target = this[animation];
            if (target == null) return false;
            foreach (AnimationState s in states)
                if (s != target && s.enabled) s.Stop();
            target.Start(0);
            return true;
        }

        /// <summary>Plays the state and fades its weight in while the others fade out and stop.</summary>
        public void CrossFade(string animation, float fadeLength) {
            AnimationState target = this[animation];
            if (target == null) return;
            foreach (AnimationState s in states)
                if (s != target && s.enabled) s.Fade(0, fadeLength);
            if (!target.enabled) target.weight = 0;
            target.Start(fadeLength);
        }


        public void Stop() {
            foreach (AnimationState s in states) s.Stop();
        }

        /// <summary>No pose is computed, so sampling changes nothing.</summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        internal void Advance(float dt) {
            foreach (AnimationState s in states.ToArray()) s.Advance(dt);
        }

        internal override Component CloneComponent() {
            Animation a = (Animation)base.CloneComponent();
            a.states = states.ConvertAll(s => new AnimationState {
                owner = a, name = s.name, clip = s.clip, speed = s.speed, weight = s.weight,
                wrapMode = s.wrapMode, blendMode = s.blendMode, time = s.time });
            return a;
        }
    }
}
