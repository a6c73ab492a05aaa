// Stand-in for the ClockStone Audio Toolkit's AudioController: plays nothing. It keeps the
// sounds playing (one AudioObject each, alive until stopped or faded out), the current music and
// the category volumes.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static AudioController instance;

    readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    AudioObject music;

    static AudioController Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("AudioController");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioController>();
            }
            return instance;
        }
    }

    public static AudioObject Play(string audioID) { return Play(audioID, 1f); }

    public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
    {
        var go = new GameObject(audioID);
        go.transform.SetParent(Instance.transform);
        var sound = go.AddComponent<AudioObject>();
        sound.Begin(volume, delay, startTime);
        return sound;
    }

    /// <summary>The new music replaces the current one, which stops.</summary>
    public static AudioObject PlayMusic(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        if (Instance.music != null) Instance.music.Stop();
        return Instance.music = Play(audioID, volume, delay, startTime);
    }

    /// <summary>Null when no music plays.</summary>
    public static AudioObject GetCurrentMusic() { return Instance.music != null ? Instance.music : null; }

    /// <summary>Pauses at once: a fade to a pause would only be heard.</summary>
    public static void PauseMusic(float fadeOut = 0f)
    {
        if (Instance.music != null) Instance.music.Pause();
    }

    public static void UnpauseMusic(float fadeIn = 0f)
    {
        if (Instance.music == null) return;
        Instance.music.Play();
        if (fadeIn > 0f) Instance.music.FadeIn(fadeIn);
    }

    public static void SetCategoryVolume(string name, float volume) { Instance.categoryVolumes[name] = volume; }

    /// <summary>1 for a category never set.</summary>
    public static float GetCategoryVolume(string name) { return Instance.categoryVolumes.TryGetValue(name, out float v) ? v : 1f; }
}
