// Stand-in for DOTween (DG.Tweening): the shortcuts on transforms, renderers and materials.
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, VectorOptions> V3(Component target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            var t = DOTween.To(get, set, end, duration);
            t.target = target;
            return t;
        }

        /// <summary>
        /// The end value is captured here, so SetRelative doesn't make a single-axis tween move
        /// relative to its start, unlike DOTween, where the end value is added to the start value.
        /// </summary>
        static Tweener Axis(Component target, DOGetter<Vector3> get, DOSetter<Vector3> set, int axis, float end, float duration)
        {
            var t = V3(target, get, set, Vector3.zero, duration);
            t.custom = e => { Vector3 v = get(); v[axis] = Mathf.LerpUnclamped(t.startValue[axis], end, e); return v; };
            return t;
        }

        /// <summary>
        /// Every shortcut in this stub ignores the snapping argument, whereas DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return V3(target, () => target.position, x => target.position = x, endValue, duration); }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, () => target.position, x => target.position = x, 0, endValue, duration); }
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, () => target.position, x => target.position = x, 1, endValue, duration); }
        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, () => target.position, x => target.position = x, 2, endValue, duration); }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) { return V3(target, () => target.localPosition, x => target.localPosition = x, endValue, duration); }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, () => target.localPosition, x => target.localPosition = x, 0, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, () => target.localPosition, x => target.localPosition = x, 1, endValue, duration); }
        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Axis(target, () => target.localPosition, x => target.localPosition = x, 2, endValue, duration); }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) { return V3(target, () => target.localScale, x => target.localScale = x, endValue, duration); }
        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) { return Axis(target, () => target.localScale, x => target.localScale = x, 0, endValue, duration); }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) { return Axis(target, () => target.localScale, x => target.localScale = x, 1, endValue, duration); }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
        }

        /// <summary>Fast takes the shortest way to the end angles, FastBeyond360 the whole way, the AxisAdd modes turn by the value.</summary>
        static Tweener Rotation(Transform target, DOGetter<Quaternion> get, DOSetter<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion start = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            var t = V3(target, () => { start = get(); return startEuler = start.eulerAngles; }, x => { }, endValue, duration);
            t.custom = e =>
            {
                if (mode == RotateMode.LocalAxisAdd) set(start * Quaternion.Euler(endValue * e));
                else if (mode == RotateMode.WorldAxisAdd) set(Quaternion.Euler(endValue * e) * start);
                else
                {
                    Vector3 end = endValue;
                    if (mode == RotateMode.Fast)
                        end = startEuler + new Vector3(Mathf.DeltaAngle(startEuler.x, endValue.x), Mathf.DeltaAngle(startEuler.y, endValue.y), Mathf.DeltaAngle(startEuler.z, endValue.z));
                    set(Quaternion.Euler(Vector3.LerpUnclamped(startEuler, end, e)));
                }
                return Vector3.zero;
            };
            return t;
        }

        /// <summary>A shake or punch: an offset that dies away, from and back to the start value.</summary>
        static Tweener Offset(Transform target, DOGetter<Vector3> get, DOSetter<Vector3> set, float duration, System.Func<float, Vector3> offset)
        {
            var t = V3(target, get, set, Vector3.zero, duration);
            t.custom = e => t.startValue + (e >= 1f ? Vector3.zero : offset(e));
            t.ease = Ease.Linear;
            return t;
        }

        static Vector3 Punch(Vector3 punch, float e, int vibrato, float elasticity)
        {
            return punch * ((1f - e) * Mathf.Sin(e * Mathf.PI * (vibrato + 0.5f)) * Mathf.Lerp(1f, elasticity, e));
        }

        /// <summary>
        /// The randomness argument is never used, and the offset jumps between fixed random points
        /// instead of moving smoothly between them as a DOTween shake does.
        /// </summary>
        static System.Func<float, Vector3> Shake(Vector3 strength, int vibrato, bool fadeOut)
        {
            int steps = Mathf.Max(1, vibrato);
            var dirs = new Vector3[steps];
            for (int i = 0; i < steps; i++) dirs[i] = Vector3.Scale(Random.insideUnitSphere, strength);
            return e => dirs[Mathf.Min(steps - 1, (int)(e * steps))] * (fadeOut ? 1f - e : 1f);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        { return Offset(target, () => target.localPosition, x => target.localPosition = x, duration, e => Punch(punch, e, vibrato, elasticity)); }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        { return Offset(target, () => target.localScale, x => target.localScale = x, duration, e => Punch(punch, e, vibrato, elasticity)); }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        { return Offset(target, () => target.localEulerAngles, x => target.localEulerAngles = x, duration, e => Punch(punch, e, vibrato, elasticity)); }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        { return target.DOShakePosition(duration, Vector3.one * strength, vibrato, randomness, snapping, fadeOut); }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        { return Offset(target, () => target.localPosition, x => target.localPosition = x, duration, Shake(strength, vibrato, fadeOut)); }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        { return target.DOShakeRotation(duration, Vector3.one * strength, vibrato, randomness, fadeOut); }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        { return Offset(target, () => target.localEulerAngles, x => target.localEulerAngles = x, duration, Shake(strength, vibrato, fadeOut)); }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        { return Offset(target, () => target.localScale, x => target.localScale = x, duration, Shake(Vector3.one * strength, vibrato, fadeOut)); }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        { var t = DOTween.To(() => target.color, x => target.color = x, endValue, duration); t.target = target; return t; }

        /// <summary>
        /// The colour is read once here, so the tween also holds red, green and blue at their
        /// values at this call, whereas DOTween's DOFade changes only alpha.
        /// </summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        { Color c = target.color; c.a = endValue; return target.DOColor(c, duration); }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        { var t = DOTween.To(() => target.color, x => target.color = x, endValue, duration); t.target = target; return t; }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        { Color c = target.color; c.a = endValue; return target.DOColor(c, duration); }
    }
}
