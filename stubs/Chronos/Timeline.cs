// Stand-in for Chronos: a Timeline gives the object its own time scale.
using UnityEngine;

namespace Chronos
{
    public class Timeline : MonoBehaviour
    {
        public float timeScale { get; set; } = 1f;
        public float deltaTime { get { return Time.deltaTime * timeScale; } }
        public float fixedDeltaTime { get { return Time.fixedDeltaTime * timeScale; } }
    }
}
