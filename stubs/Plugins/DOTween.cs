// Stand-in of DOTween (DG.Tweening) for running the game here: the shortcut tweens the game calls
// change their value over their duration, stepped each frame by Time.deltaTime from a hidden
// object's Update, as DOTween's own "[DOTween]" object does. A tween whose target is destroyed is
// dropped.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutCubic
    }

    public enum LoopType
    {
        Yoyo
    }

    public delegate void TweenCallback();

    /// <summary>
    /// One running tween: after its delay it sets its value from 0 to 1 of its way over its duration,
    /// eased, and calls OnComplete at the end. With loops it runs again that many more times (-1 for
    /// ever), a Yoyo loop going back the other way.
    /// </summary>
    public class Tweener
    {
        /// <summary>
        /// Frame times summed in floats fall a hair short of the duration; this much short counts
        /// as the end.
        /// </summary>
        private const float EndTolerance = 0.0001f;

        private static readonly List<Tweener> _tweens = new List<Tweener>();
        private static DOTweenComponent _component;

        private readonly Object _target;
        private readonly float _duration;
        private readonly System.Func<System.Action<float>> _start;
        private System.Action<float> _setter;
        private float _elapsed;
        private int _loopsDone;

        internal float Delay;
        internal Ease Ease = Ease.OutQuad;
        internal int Loops = 1;
        internal LoopType LoopType = LoopType.Yoyo;
        internal TweenCallback OnCompleteCallback;

        /// <summary>
        /// start is called when the delay is over: it reads the start value and gives back the
        /// setter of the value at a share of the way.
        /// </summary>
        internal Tweener(Object target, float duration, System.Func<System.Action<float>> start)
        {
            _target = target;
            _duration = duration;
            _start = start;
            if (_component == null)
            {
                // A fresh world destroyed the runner along with the tweens' targets.
                _tweens.Clear();
                var runner = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(runner);
                _component = runner.AddComponent<DOTweenComponent>();
            }

            _tweens.Add(this);
        }

        internal static int Kill(object target)
        {
            return _tweens.RemoveAll(tween => ReferenceEquals(tween._target, target));
        }

        internal static void UpdateAll(float deltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (_tweens.Contains(tween) && tween.Update(deltaTime))
                {
                    _tweens.Remove(tween);
                }
            }
        }

        /// <summary>
        /// True when the tween is over.
        /// </summary>
        private bool Update(float deltaTime)
        {
            if (_target == null)
            {
                return true;
            }

            if (Delay > 0f)
            {
                Delay -= deltaTime;
                if (Delay > 0f)
                {
                    return false;
                }

                deltaTime = -Delay;
            }

            if (_setter == null)
            {
                _setter = _start();
            }

            _elapsed += deltaTime;
            while (_elapsed >= _duration - EndTolerance)
            {
                _loopsDone++;
                if (Loops >= 0 && _loopsDone >= Loops)
                {
                    // The last loop ends at its far end: the start again after a Yoyo loop back.
                    _setter(Evaluate(IsBackward(_loopsDone - 1) ? 0f : 1f));
                    if (OnCompleteCallback != null)
                    {
                        OnCompleteCallback();
                    }

                    return true;
                }

                _elapsed = Mathf.Max(_elapsed - _duration, 0f);
                if (_duration <= 0f)
                {
                    break;
                }
            }

            float share = _duration <= 0f ? 0f : _elapsed / _duration;
            _setter(Evaluate(IsBackward(_loopsDone) ? 1f - share : share));
            return false;
        }

        private bool IsBackward(int loop)
        {
            return LoopType == LoopType.Yoyo && loop % 2 == 1;
        }

        private float Evaluate(float t)
        {
            switch (Ease)
            {
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
                default:
                    return t;
            }
        }
    }

    /// <summary>
    /// The hidden object that steps the tweens each frame.
    /// </summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            Tweener.UpdateAll(Time.deltaTime);
        }
    }

    /// <summary>
    /// The tween shortcuts on the engine's types.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var startValue = target.position;
                return share => target.position = Vector3.Lerp(startValue, endValue, share);
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                // The shortest way round, as DOTween's default rotate mode turns.
                var startValue = target.localRotation;
                var endRotation = Quaternion.Euler(endValue);
                return share => target.localRotation = Quaternion.Slerp(startValue, endRotation, share);
            });
        }

        public static Tweener DOColor(this Light target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var startValue = target.color;
                return share => target.color = Color.Lerp(startValue, endValue, share);
            });
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var startValue = target.color;
                return share => target.color = Color.Lerp(startValue, endValue, share);
            });
        }

        /// <summary>
        /// Stops the target's tweens where they are; the number stopped comes back.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return Tweener.Kill(target);
        }
    }

    /// <summary>
    /// The settings of a tween, chained on it.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            tween.Ease = ease;
            return tween;
        }

        public static Tweener SetDelay(this Tweener tween, float delay)
        {
            tween.Delay = delay;
            return tween;
        }

        public static Tweener SetLoops(this Tweener tween, int loops, LoopType loopType)
        {
            tween.Loops = loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static Tweener OnComplete(this Tweener tween, TweenCallback action)
        {
            tween.OnCompleteCallback = action;
            return tween;
        }
    }
}
