// Stand-in for DOTween's 2D Toolkit shortcuts: tweens of a tk2d sprite's colour (under both
// names the code calls it by), of its scale and of a clipped sprite's right clip edge.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenExtensions
    {
        public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
        { var t = DOTween.To(() => target.color, x => target.color = x, endValue, duration); t.target = target; return t; }

        public static Tweener DOSpriteColor(this tk2dBaseSprite target, Color endValue, float duration) { return target.DOColor(endValue, duration); }

        /// <summary>The sprite's x and y scale; z stays.</summary>
        public static Tweener DOSpriteScale(this tk2dBaseSprite target, Vector2 endValue, float duration)
        {
            var t = DOTween.To(() => (Vector2)target.scale, x => target.scale = new Vector3(x.x, x.y, target.scale.z), endValue, duration);
            t.target = target;
            return t;
        }

        public static Tweener DOClipRight(this tk2dClippedSprite target, float endValue, float duration)
        {
            var t = DOTween.To(() => target.clipTopRight.x, x => target.clipTopRight = new Vector2(x, target.clipTopRight.y), endValue, duration);
            t.target = target;
            return t;
        }
    }
}
