// Stands in for the Unity engine: the legacy Animation component, without drawing. Its clips are
// assets the host adds (AddClip: name, length and the method its end event calls, as an
// AnimationEvent would; shows: a component whose enabled flag the clip turns on while it plays). A
// clip plays for its length divided by its speed, stopping the others of its layer; Loop and
// ClampForever clips play until stopped; a queued clip starts when its layer is free. Renderer,
// SpriteRenderer and ParticleSystem only hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        ClampForever = 8
    }

    public enum AnimationPlayMode
    {
        Stop = 0,
        Queue = 1,
        Mix = 2
    }

    [Serializable]
    public sealed class AnimationState
    {
        public string name;
        public float length;
        public float speed = 1f;
        public int layer;
        public WrapMode wrapMode;
        public string endEvent;
        public Behaviour shows;
        [NonSerialized] internal float time;
        [NonSerialized] internal bool playing;
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] List<AnimationState> _states = new List<AnimationState>();
        readonly List<AnimationState> _queue = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { return _states.Find(s => s.name == name); }
        }

        /// <summary>Adds a clip (the first one is the default). For the host, which owns the assets.</summary>
        public AnimationState AddClip(string name, float length, string endEvent = null)
        {
            var state = new AnimationState { name = name, length = length, endEvent = endEvent };
            _states.Add(state);
            return state;
        }

        public bool isPlaying
        {
            get { return _states.Exists(s => s.playing); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.playing;
        }

        public bool Play()
        {
            return _states.Count > 0 && Play(_states[0].name);
        }

        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null)
                return false;
            foreach (AnimationState other in _states)
            {
                if (other.layer == state.layer)
                    other.playing = false;
            }
            _queue.RemoveAll(q => q.layer == state.layer);
            state.time = 0;
            state.playing = true;
            if (state.shows != null)
                state.shows.enabled = true;
            return true;
        }

        public bool Play(string name, AnimationPlayMode mode)
        {
            AnimationState state = this[name];
            if (state != null && mode == AnimationPlayMode.Queue && _states.Exists(s => s.playing && s.layer == state.layer))
            {
                _queue.Add(state);
                return true;
            }
            return Play(name);
        }

        public void CrossFade(string name)
        {
            Play(name);
        }

        public void Stop()
        {
            foreach (AnimationState state in _states)
                state.playing = false;
            _queue.Clear();
        }

        internal void Tick(float dt)
        {
            foreach (AnimationState state in _states.ToArray())
            {
                if (!state.playing)
                    continue;
                state.time += dt * state.speed;
                if (state.length <= 0 || state.time < state.length || state.wrapMode == WrapMode.Loop || state.wrapMode == WrapMode.ClampForever)
                    continue;
                state.playing = false;
                if (state.shows != null)
                    state.shows.enabled = false;
                if (!string.IsNullOrEmpty(state.endEvent))
                    gameObject.SendMessage(state.endEvent, SendMessageOptions.DontRequireReceiver);
                AnimationState next = _queue.Find(q => q.layer == state.layer);
                if (next != null)
                {
                    _queue.Remove(next);
                    Play(next.name);
                }
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public sealed class RectTransform : Transform
    {
    }
}
