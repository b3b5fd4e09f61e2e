/*
 * Fades a UI element in and out by moving a CanvasGroup's alpha inside coroutines. The GameObject
 * is activated before a fade-in and deactivated after a fade-out. Show and Hide each raise their
 * begin event, cancel any running fade, set alpha to the start value and launch the matching
 * coroutine. That coroutine raises the end event once alpha reaches its target. Duration stores
 * its reciprocal as the per-second rate, and Awake sets it to one second.
 */
using System;
using System.Collections;
using UnityEngine;

namespace App.Presentation
{
    public class FadeRectTransform : MonoBehaviour, IAnimatedUiEntity
    {
        [SerializeField]
        CanvasGroup cvGroup;
        /// <summary>
        /// Fraction of the fade covered per second; a Duration of 0.5 gives speed 2, so t reaches 1
        /// after half a second.
        /// </summary>
        float speed;

        public event Action OnBeginShow = () => { };
        public event Action OnEndShow = () => { };
        public event Action OnBeginHide = () => { };
        public event Action OnEndHide = () => { };

        public float Duration
        {
            set => speed = 1 / value;
        }

        void Awake()
        {
            Duration = 1f;
        }

        public virtual void Show()
        {
            OnBeginShow();
            // A running fade is stopped and alpha reset before starting, so Show or Hide always
            // runs the full fade from its end value.
            StopAllCoroutines();
            cvGroup.alpha = 0f;
            gameObject.SetActive(true);
            StartCoroutine(FadeIn());
        }

        public virtual void Hide()
        {
            OnBeginHide();
            StopAllCoroutines();
            // Hide restarts from full opacity even when it interrupts a fade-in that was only
            // partly visible.
            cvGroup.alpha = 1f;
            StartCoroutine(FadeOut());
        }

        IEnumerator FadeIn()
        {
            float t = 0f;
            while (cvGroup.alpha < 1f)
            {
                t += Time.deltaTime * speed;
                // Mathf.Lerp clamps t to [0,1], so a frame that overshoots still lands alpha
                // exactly on 1 and the loop ends.
                cvGroup.alpha = Mathf.Lerp(0f, 1f, t);
                yield return null;
            }

            OnEndShow();
        }

        IEnumerator FadeOut()
        {
            float t = 0f;
            while (cvGroup.alpha > 0f)
            {
                t += Time.deltaTime * speed;
                cvGroup.alpha = Mathf.Lerp(1f, 0f, t);
                yield return null;
            }

            // The object is deactivated before OnEndHide fires, so handlers already see it hidden.
            gameObject.SetActive(false);
            OnEndHide();
        }
    }
}
