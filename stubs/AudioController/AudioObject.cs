// Stand-in for the ClockStone Audio Toolkit's AudioObject: one sound that plays nothing. It
// keeps its volume, pitch and play time, pauses, fades its volume over frames, and when it ends
// (stopped, or faded out) calls completelyPlayedDelegate and is destroyed.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    public delegate void AudioEventDelegate(AudioObject audioObject);

    public AudioEventDelegate completelyPlayedDelegate;

    public float volume { get; set; }
    public float pitch { get; set; } = 1f;
    /// <summary>Seconds played.</summary>
    public float audioTime { get; set; }

    float delay, fadeTarget, fadeSpeed;
    bool paused, fading, stopWhenFaded;

    internal void Begin(float volume, float delay, float startTime)
    {
        this.volume = volume;
        this.delay = delay;
        audioTime = startTime;
    }

    /// <summary>Goes on from where it was paused.</summary>
    public void Play() { paused = false; }
    public void Pause() { paused = true; }

    /// <summary>From silence up to the volume it has now.</summary>
    public void FadeIn(float fadeInTime)
    {
        float target = volume;
        volume = 0f;
        Fade(target, fadeInTime);
    }

    public void FadeOut(float fadeOutTime)
    {
        stopWhenFaded = true;
        Fade(0f, fadeOutTime);
    }

    public void Stop()
    {
        if (this == null) return;
        var ended = completelyPlayedDelegate;
        completelyPlayedDelegate = null;
        ended?.Invoke(this);
        Destroy(gameObject);
    }

    void Fade(float target, float time)
    {
        fading = true;
        fadeTarget = target;
        fadeSpeed = time > 0f ? Mathf.Abs(target - volume) / time : float.PositiveInfinity;
    }

    void Update()
    {
        if (paused) return;
        if (delay > 0f) { delay -= Time.deltaTime; return; }
        audioTime += Time.deltaTime * pitch;
        if (!fading) return;
        volume = Mathf.MoveTowards(volume, fadeTarget, fadeSpeed * Time.deltaTime);
        if (volume != fadeTarget) return;
        fading = false;
        if (stopWhenFaded) Stop();
    }
}
