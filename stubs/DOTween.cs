// Small working replacement for DOTween (DG.Tweening): the shortcuts the game calls animate on the engine's
// frames, with delay, ease (Linear, InBack, OutBack; default OutQuad), loops (Restart, Yoyo, Incremental, -1 for
// ever), SetUpdate(true) for time scale 0, OnComplete after the last loop, and DOKill (no OnComplete).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, InBack, OutBack, OutQuad }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, LocalAxisAdd }

    public class Tweener
    {
        internal object target;
        readonly float duration;
        // Called when the tween starts (after its delay): reads the start value and returns the setter of
        // (eased progress, completed loops for Incremental).
        readonly Func<Action<float, int>> begin;
        Action<float, int> apply;
        float delay, elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        internal bool unscaled;
        TweenCallback onComplete;

        internal Tweener(object target, float duration, Func<Action<float, int>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenManager.tweens.Add(this);
        }

        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        // Advances the tween; true once it has completed.
        internal bool Advance(float dt)
        {
            if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; }
            apply ??= begin();
            elapsed += dt;
            int loop = duration > 0 ? (int)(elapsed / duration) : loops;
            bool done = loops >= 0 && loop >= loops;
            if (done) loop = loops - 1;
            float t = done ? 1 : duration > 0 ? elapsed / duration - loop : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Evaluate(t), loopType == LoopType.Incremental ? loop : 0);
            if (done) onComplete?.Invoke();
            return done;
        }

        float Evaluate(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                default: return t * (2 - t);
            }
        }
    }

    public static class TweenManager
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (var t in tweens.ToArray())
                if (tweens.Contains(t) && t.Advance(t.unscaled ? unscaledDelta : scaledDelta)) tweens.Remove(t);
        }

        internal static Tweener To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool relative = false) =>
            new Tweener(target, duration, () =>
            {
                var from = get();
                var change = relative ? end : end - from;
                return (e, k) => set(from + change * (k + e));
            });

        internal static Tweener To(object target, float duration, Func<float> get, Action<float> set, float end) =>
            To(target, duration, () => new Vector3(get(), 0, 0), v => set(v.x), new Vector3(end, 0, 0));

        // Shakes from the start value by punch, fading out, back to the start value.
        internal static Tweener Punch(Transform target, float duration, int vibrato, Func<Vector3> get, Action<Vector3> set, Vector3 punch) =>
            new Tweener(target, duration, () =>
            {
                var from = get();
                return (e, k) => set(from + punch * (float)(Math.Sin(e * vibrato * Math.PI) * (1 - e)));
            }).SetEase(Ease.Linear);
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The complete argument is ignored and nothing is returned: matching tweens are simply
        /// removed without reaching their end value. DOTween, with complete set to true, jumps them
        /// to the end and fires OnComplete, and it returns the number killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) => TweenManager.tweens.RemoveAll(t => t.target == target);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            TweenManager.To(target, duration, () => target.position, v => target.position = v, endValue);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            TweenManager.To(target, duration, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            TweenManager.To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            TweenManager.To(target, duration, () => target.rotation.eulerAngles, v => target.rotation.eulerAngles = v, endValue, mode == RotateMode.LocalAxisAdd);
        /// <summary>
        /// This stub ignores elasticity. DOTween uses it to set how far the punch swings back past
        /// the start value.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            TweenManager.Punch(target, duration, vibrato, () => target.localScale, v => target.localScale = v, punch);
        /// <summary>
        /// This stub also ignores elasticity here, unlike DOTween.
        /// </summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            TweenManager.Punch(target, duration, vibrato, () => target.rotation.eulerAngles, v => target.rotation.eulerAngles = v, punch);
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            TweenManager.To(target, duration, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            TweenManager.To(target, duration, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue);
        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            TweenManager.To(target, duration, () => target.orthographicSize, s => target.orthographicSize = s, endValue);
        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            TweenManager.To(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);
    }
}
