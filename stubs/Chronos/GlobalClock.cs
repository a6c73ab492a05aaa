// Stand-in for Chronos: the global clock that every timeline follows, and the DOTween shortcut
// that eases its time scale.
using Chronos;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Chronos
{
    public class GlobalClock
    {
        static GlobalClock clock;

        /// <summary>The one global clock of the game.</summary>
        public static GlobalClock theClock
        {
            get { return clock ?? (clock = new GlobalClock()); }
        }

        public float localTimeScale = 1f;
        public float timeScale { get { return localTimeScale; } }
    }
}

namespace DG.Tweening
{
    public static class GlobalClockTweening
    {
        public static TweenerCore<float, float, FloatOptions> DOTimeScale(this GlobalClock target, float endValue, float duration)
        {
            return DOTween.To(() => target.localTimeScale, x => target.localTimeScale = x, endValue, duration);
        }
    }
}
