using System;
using UniRx;
using UnityEngine;

namespace App.Presentation
{
    /// <summary>
    /// The app's UI as a whole. In full screen the objects listed for it are hidden, leaving the
    /// tour on the whole screen under the buttons bar; it starts windowed.
    /// </summary>
    public class UltimateUiController : MonoBehaviour
    {
        [SerializeField] private GameObject[] hiddenInFullscreen;

        private readonly BehaviorSubject<bool> fullscreen = new BehaviorSubject<bool>(false);

        public bool IsFullscreen => fullscreen.Value;

        public IObservable<bool> FullscreenAsObservable()
        {
            return fullscreen;
        }

        public void SetFullscreen(bool value)
        {
            foreach (var obj in hiddenInFullscreen)
                obj.SetActive(!value);

            fullscreen.OnNext(value);
        }
    }
}
