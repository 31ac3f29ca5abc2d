// Stand-in for DOTween (DG.Tweening): a small working replacement. Tweens interpolate for real, each
// frame on scaled time, or on unscaled time after SetUpdate(true), driven by an engine object of their own.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal bool unscaled, killed;
        internal Func<Action<float>> start;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        /// <summary>
        /// Takes no complete argument here; DOTween's Kill(bool complete) can first jump the tween
        /// to its end and fire OnComplete.
        /// </summary>
        public void Kill() => killed = true;
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) => TweenRunner.Add(target, duration, () =>
        {
            var from = target.eulerAngles;
            return k => target.eulerAngles = new Vector3(LerpAngle(from.x, endValue.x, k), LerpAngle(from.y, endValue.y, k), LerpAngle(from.z, endValue.z, k));
        });

        public static Tweener DOScale(this Transform target, float endValue, float duration) => TweenRunner.Add(target, duration, () =>
        {
            var from = target.localScale;
            return k => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, k);
        });

        public static Tweener DOFade(this Image target, float endValue, float duration) => TweenRunner.Add(target, duration, () =>
        {
            float from = target.color.a;
            return k => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(from, endValue, k));
        });

        static float LerpAngle(float a, float b, float t) => a + Mathf.DeltaAngle(a, b) * t;
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            TweenRunner.Add(null, delay, null).SetUpdate(ignoreTimeScale).OnComplete(callback);
    }

    public static class DOTween
    {
        /// <summary>
        /// Returns nothing and takes no complete argument, whereas DOTween's Kill returns how many
        /// tweens it killed. Here the flagged tweens are only dropped on the runner's next Update.
        /// </summary>
        public static void Kill(object targetOrId) => TweenRunner.Each(t => { if (Equals(t.target, targetOrId)) t.killed = true; });
    }

    /// <summary>The engine object that advances every tween once a frame.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(object target, float duration, Func<Action<float>> start)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            var t = new Tweener { target = target, duration = duration, start = start };
            runner.tweens.Add(t);
            return t;
        }

        internal static void Each(Action<Tween> action)
        {
            if (runner != null) runner.tweens.ForEach(action);
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.target is UnityEngine.Object o && o == null) { tweens.Remove(t); continue; }
                if (t.start != null) { t.apply = t.start(); t.start = null; }
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float k = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
                t.apply?.Invoke(k);
                if (k < 1) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }
}
