// Stand-in for ClockStone's Audio Toolkit (AudioController): it plays nothing. A sound played is
// an AudioObject in the scene, named after its audio ID, that ends at the end of the frame.
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioObject Play(string audioID)
    {
        var ao = new GameObject("AudioObject " + audioID).AddComponent<AudioObject>();
        ao.audioID = audioID;
        Destroy(ao.gameObject);
        return ao;
    }
}

public class AudioObject : MonoBehaviour
{
    public string audioID { get; internal set; }
    public float audioTime { get; set; }
}
