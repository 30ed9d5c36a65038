// Stand-in for DOTween: DOLocalMove and DOTweenAnimation.DOPlay, moved frame by frame by a hidden
// runner that is kept across scene loads.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Returns nothing here, where DOTween's DOLocalMove returns the Tweener it starts.
        /// </summary>
        public static void DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            TweenRunner.Add(target, endValue, duration);
    }

    // The move set on it in the scene: end position and duration.
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3;

        public float duration = 1;

        public void DOPlay() => transform.DOLocalMove(endValueV3, duration);
    }

    internal class TweenRunner : MonoBehaviour
    {
        private class Tween
        {
            public Transform Target;
            public Vector3 From, To;
            public float Duration, Elapsed;
        }

        private static TweenRunner instance;

        private readonly List<Tween> tweens = new List<Tween>();

        public static void Add(Transform target, Vector3 endValue, float duration)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(new Tween { Target = target, From = target.localPosition, To = endValue, Duration = duration });
        }

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                tween.Elapsed += Time.deltaTime;
                if (tween.Target == null || tween.Elapsed >= tween.Duration)
                {
                    tweens.Remove(tween);
                }
                if (tween.Target != null)
                {
                    // Moves at an even rate, where DOTween eases with OutQuad unless told
                    // otherwise.
                    tween.Target.localPosition = Vector3.Lerp(tween.From, tween.To, tween.Elapsed / tween.Duration);
                }
            }
        }
    }
}
