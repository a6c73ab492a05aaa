// Stand-in for the Unity engine's UnityEngine.Video module: a VideoPlayer that decodes and shows
// nothing; Play starts it and its started event fires on the next frame it is updated.
namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public new event EventHandler started; // hides only the engine's internal flag of that name
#pragma warning disable CS0067 // a player that decodes nothing meets no error to report
        public event ErrorEventHandler errorReceived;
#pragma warning restore CS0067

        bool playing, startSent;

        public void Play()
        {
            playing = true;
        }

        void Update()
        {
            if (!playing || startSent) return;
            startSent = true;
            started?.Invoke(this);
        }
    }
}
