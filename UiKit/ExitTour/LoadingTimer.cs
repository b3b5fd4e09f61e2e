/*
 * Radial countdown for the exit control. While shown, each frame fills the image by elapsed time
 * over two seconds. Once past that, it emits EndTime and hides itself.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.ExitTour
{
    public class LoadingTimer : MonoBehaviour
    {
        [SerializeField] private Image process;

        private const float maxTime = 2f;

        private Subject<Unit> endTime = new Subject<Unit>();

        private float currentTime;

        private bool isShow;

        public IObservable<Unit> EndTime()
        {
            return endTime;
        }

        public void SetActive(bool show)
        {
            // Showing a timer that is already shown does nothing, so repeated active states don't
            // restart the count; any other call resets the time to zero.
            if (isShow & show)
            {
                return;
            }

            isShow = show;
            currentTime = 0;
            gameObject.SetActive(show);
        }

        private void Update()
        {
            if (!isShow)
            {
                return;
            }

            // Fill is set before this frame's time is added, so it trails by one frame; for
            // example, at 1 s elapsed the fill is 0.5.
            process.fillAmount = currentTime / maxTime;

            currentTime += Time.deltaTime;
            if (currentTime > maxTime)
            {
                endTime.OnNext(Unit.Default);
                // Hiding right after emitting means the timer stays silent until SetActive(true)
                // is called again.
                SetActive(false);
            }
        }
    }
}
