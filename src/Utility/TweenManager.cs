using System;
using DG.Tweening;
using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Starts the game's tweens through DOTween.
    /// </summary>
    public static class TweenManager
    {
        /// <summary>
        /// Moves the transform to the world position over the duration, after the delay, with the
        /// ease; onComplete is called on arrival.
        /// </summary>
        public static void DoMove(Transform target, Vector3 position, float duration, Action onComplete, float delay, Ease ease)
        {
            target.DOMove(position, duration)
                .SetDelay(delay)
                .SetEase(ease)
                .OnComplete(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
        }
    }
}
