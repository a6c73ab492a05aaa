// Stand-in for Chronos: a Timeline gives the object its own time scale, its local scale times the
// global clock's.
using UnityEngine;

namespace Chronos
{
    public class Timeline : MonoBehaviour
    {
        public float timeScale { get; set; } = 1f;
        public float localTimeScale { get; set; } = 1f;
        public float deltaTime { get { return Time.deltaTime * timeScale; } }
        public float fixedDeltaTime { get { return Time.fixedDeltaTime * timeScale; } }

        /// <summary>Ends a time scale change under way: the scale settles at the global one.</summary>
        public void FinishTimeScale()
        {
            timeScale = GlobalClock.theClock.localTimeScale;
        }

        /// <summary>The scale again from the global clock and the local scale.</summary>
        public void update2TimeScale2()
        {
            timeScale = GlobalClock.theClock.localTimeScale * localTimeScale;
        }
    }
}
