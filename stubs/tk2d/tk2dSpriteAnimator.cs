// Stand-in for 2D Toolkit (tk2d): the sprite animator. It plays a clip of its library frame by
// frame at the clip's rate and tells AnimationCompleted when a clip that plays once ends. The
// clips are the library's content; on a placeholder library a clip asked for by name is a
// placeholder clip of one frame that plays once.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name = "";
    public float fps = 30f;
    public int frameCount = 1;
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        tk2dSpriteAnimationClip clip = clips.Find(c => c.name == name);
        if (clip == null && gameObject.placeholder)
            clips.Add(clip = new tk2dSpriteAnimationClip { name = name, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once });
        return clip;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }
    public int CurrentFrame { get; private set; }
    public bool Playing { get; private set; }
    float elapsed;

    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
        if (clip == null)
        {
            Debug.LogError("Unable to find clip named '" + name + "' in library");
            return;
        }
        CurrentClip = clip;
        CurrentFrame = 0;
        elapsed = 0f;
        Playing = true;
    }

    public void Stop() { Playing = false; }

    void Update()
    {
        if (!Playing || CurrentClip.fps <= 0f) return;
        elapsed += Time.deltaTime;
        while (Playing && elapsed >= 1f / CurrentClip.fps)
        {
            elapsed -= 1f / CurrentClip.fps;
            if (CurrentFrame + 1 < CurrentClip.frameCount) CurrentFrame++;
            else if (CurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) CurrentFrame = 0;
            else
            {
                Playing = false;
                if (AnimationCompleted != null) AnimationCompleted(this, CurrentClip);
            }
        }
    }
}
