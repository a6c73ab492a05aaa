// Stand-in for GAF (Flash animations converted for Unity): a movie clip that draws nothing. It
// plays its frames at its target rate, looping, stops, goes to a frame, and raises the named
// events that its frames carry as it reaches them. The frames and their events are the asset's
// content; a placeholder clip has one frame and none.
using System;
using System.Collections.Generic;
using UnityEngine;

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
    }

    public class GAFMovieClip : MonoBehaviour, IGAFMovieClip
    {
        public GAFMovieClipSettings settings = new GAFMovieClipSettings();
        public uint frameCount = 1;
        public List<GAFFrameEvent> frameEvents = new List<GAFFrameEvent>();

        /// <summary>Raised with the event's name when the clip reaches a frame that carries it.</summary>
        public event Action<IGAFMovieClip, string> on_frame_event;

        uint frame = 1;
        bool playing;
        float elapsed;

        public uint getCurrentFrameNumber() { return frame; }
        public bool isPlaying() { return playing; }
        public void play() { playing = true; }
        public void stop() { playing = false; }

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
                Reach(frame >= frameCount ? 1 : frame + 1);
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
