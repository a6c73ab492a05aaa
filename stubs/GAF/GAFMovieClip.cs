// Stand-in for GAF (Flash animations converted for Unity): a movie clip that draws nothing. It
// plays its frames at its target rate, looping or once (then it stops), stops, goes to a frame or
// to a named sequence (a run of frames it then keeps to), and raises the named events that its
// frames carry as it reaches them. Its time follows a Chronos timeline on its object. The frames,
// sequences, events, the wrap mode and whether it plays on its own from the start are the asset's
// content; a placeholder clip has one frame, none, loops and waits to be played.
using System;
using System.Collections.Generic;
using Chronos;
using GAFInternal.Core;
using UnityEngine;

namespace GAFInternal.Core
{
    public enum GAFWrapMode { Once, Loop }
}

namespace GAF.Core
{
    public interface IGAFMovieClip { }

    [Serializable]
    public class GAFFrameEvent
    {
        public uint frame;
        public string name;
    }

    /// <summary>A named run of frames, first to last.</summary>
    [Serializable]
    public class GAFSequence
    {
        public string name;
        public uint startFrame;
        public uint endFrame;
    }

    [Serializable]
    public class GAFMovieClipSettings
    {
        public uint targetFPS = 30;
        public GAFWrapMode wrapMode = GAFWrapMode.Loop;
        public bool playAutomatically;
    }

    public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
    {
        public GAFMovieClipSettings settings = new GAFMovieClipSettings();
        public uint frameCount = 1;
        public List<GAFFrameEvent> frameEvents = new List<GAFFrameEvent>();
        public List<GAFSequence> sequences = new List<GAFSequence>();

        /// <summary>Raised with the event's name when the clip reaches a frame that carries it.</summary>
        public event Action<IGAFMovieClip, string> on_frame_event;
        /// <summary>Raised when a playing clip stops: by stop(), or at its last frame when it plays once.</summary>
        public event Action<IGAFMovieClip> on_stop_play;

        uint frame = 1;
        bool playing;
        float elapsed;
        /// <summary>The frames played: the current sequence, else the whole clip (0: its last frame).</summary>
        uint first = 1, last;

        public uint getCurrentFrameNumber() { return frame; }
        public bool isPlaying() { return playing; }
        public void play() { playing = true; }
        public void setAnimationWrapMode(GAFWrapMode mode) { settings.wrapMode = mode; }

        public void stop()
        {
            if (!playing) return;
            playing = false;
            on_stop_play?.Invoke(this);
        }

        /// <summary>Frames count from 1; a number out of range is brought into it. The whole clip plays.</summary>
        public void gotoAndPlay(uint frameNumber)
        {
            elapsed = 0f;
            playing = true;
            first = 1;
            last = 0;
            Reach((uint)Mathf.Clamp((int)frameNumber, 1, (int)frameCount));
        }

        /// <summary>
        /// Goes to the sequence's first frame and keeps to its frames; a playing clip plays on, a
        /// stopped one starts only when told to play at once. An unknown name changes nothing.
        /// </summary>
        public void setSequence(string sequenceName, bool playImmediately = false)
        {
            GAFSequence sequence = sequences.Find(s => s.name == sequenceName);
            if (sequence == null) return;
            first = sequence.startFrame;
            last = sequence.endFrame;
            elapsed = 0f;
            if (playImmediately) playing = true;
            Reach(first);
        }

        void Start()
        {
            if (settings.playAutomatically) play();
        }

        void Update()
        {
            FakeUpdate();
        }

        /// <summary>Plays on for one frame's time, as an update does.</summary>
        public void FakeUpdate()
        {
            if (!playing || settings.targetFPS == 0) return;
            float deltaTime = Time.deltaTime;
            Timeline timeline;
            if (TryGetComponent(out timeline)) deltaTime *= timeline.timeScale;
            elapsed += deltaTime;
            float step = 1f / settings.targetFPS;
            uint end = last == 0 ? frameCount : last;
            while (playing && elapsed >= step)
            {
                elapsed -= step;
                if (frame >= end && settings.wrapMode == GAFWrapMode.Once) stop();
                else Reach(frame >= end ? first : frame + 1);
            }
        }

        void Reach(uint number)
        {
            frame = number;
            foreach (GAFFrameEvent e in frameEvents.ToArray())
                if (e.frame == number && on_frame_event != null) on_frame_event(this, e.name);
        }
    }
}
