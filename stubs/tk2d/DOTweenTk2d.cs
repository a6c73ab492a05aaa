// Stand-in for DOTween's 2D Toolkit shortcuts: tweens of a tk2d sprite's colour (under both
// names the code calls it by) and of a clipped sprite's right clip edge.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenTk2dExtensions
    {
        public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
        { var t = DOTween.To(() => target.color, x => target.color = x, endValue, duration); t.target = target; return t; }

        public static Tweener DOSpriteColor(this tk2dBaseSprite target, Color endValue, float duration) { return target.DOColor(endValue, duration); }

        public static Tweener DOClipRight(this tk2dClippedSprite target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.clipTopRight.x, x => target.clipTopRight = new Vector2(x, target.clipTopRight.y), endValue, duration);
            t.target = target;
            return t;
        }
    }
}
