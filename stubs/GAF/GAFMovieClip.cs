// Stand-in for GAF (Flash animations converted for Unity): a movie clip that draws nothing. It
// plays its frames at its target rate, looping or once (then it stops), stops, goes to a frame,
// and raises the named events that its frames carry as it reaches them. The frames, their events
// and the wrap mode are the asset's content; a placeholder clip has one frame, none, and loops.
using System;
using System.Collections.Generic;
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

    [Serializable]
    public class GAFMovieClipSettings
    {
        public uint targetFPS = 30;
        public GAFWrapMode wrapMode = GAFWrapMode.Loop;
    }

    public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
    {
        public GAFMovieClipSettings settings = new GAFMovieClipSettings();
        public uint frameCount = 1;
        public List<GAFFrameEvent> frameEvents = new List<GAFFrameEvent>();

        /// <summary>Raised with the event's name when the clip reaches a frame that carries it.</summary>
        public event Action<IGAFMovieClip, string> on_frame_event;
        /// <summary>Raised when a playing clip stops: by stop(), or at its last frame when it plays once.</summary>
        public event Action<IGAFMovieClip> on_stop_play;

        uint frame = 1;
        bool playing;
        float elapsed;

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

        /// <summary>Frames count from 1; a number out of range is brought into it.</summary>
        public void gotoAndPlay(uint frameNumber)
        {
            elapsed = 0f;
            playing = true;
            Reach((uint)Mathf.Clamp((int)frameNumber, 1, (int)frameCount));
        }

        void Update()
        {
            if (!playing || settings.targetFPS == 0) return;
            elapsed += Time.deltaTime;
            float step = 1f / settings.targetFPS;
            while (playing && elapsed >= step)
            {
                elapsed -= step;
                if (frame >= frameCount && settings.wrapMode == GAFWrapMode.Once) stop();
                else Reach(frame >= frameCount ? 1 : frame + 1);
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
