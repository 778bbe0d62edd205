// Stands in for DOTween (DG.Tweening): a tween applies its end value at once and its OnComplete
// callback runs at once, as if the tween had played to its end.
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutBack }
    public delegate void TweenCallback();

    public class Tween
    {
        public Tween SetEase(Ease ease) => this;
        public Tween OnComplete(TweenCallback action)
        {
            action?.Invoke();
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            target.localScale = endValue;
            return new Tween();
        }

        public static Tween DOFade(this TMP_Text target, float endValue, float duration)
        {
            target.alpha = endValue;
            return new Tween();
        }
    }
}
