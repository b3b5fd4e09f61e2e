/*
 * Drives a video seek slider together with its time text and its play and pause controls. Activate
 * shows the video objects, subscribes to the handle's pointer events and sets the slider range
 * from the video length. Deactivate hides them and reports the pointer as released. While the
 * handle is held, playback times leave the slider alone and value changes are streamed as seek
 * positions; on release the final value is sent once more.
 */
using System;
using TMPro;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

namespace UiKit.Action.Video
{
    public class VideoSliderController : MonoBehaviour
    {
        [SerializeField] private OnPointerUpDown handleClick;
        [SerializeField] private Slider slider;
        [SerializeField] private TextMeshProUGUI timeText;
        [SerializeField] private GameObject[] videoObject;
        [SerializeField] private GameObject playButton;
        [SerializeField] private GameObject pauseButton;
        [SerializeField] private GameObject playBackground;
        [SerializeField] private GameObject pauseBackground;

        private bool isPointerDown;
        /// <summary>
        /// Sends each press or release with this controller as its sender.
        /// </summary>
        private readonly Subject<(bool, VideoSliderController)> pointerSubject = new ();
        private readonly Subject<float> sliderValueSubject = new ();
        public IObservable<(bool, VideoSliderController)> PointerAsObservable() => pointerSubject;
        public IObservable<float> OnSliderValueChangeAsObservable() => sliderValueSubject;

        
        private CompositeDisposable disposable = new ();
        public void Activate(double timeLenght)
        {
            // The handle subscription of an earlier Activate is dropped before it is added again.
            foreach (GameObject obj in videoObject)
                obj.SetActive(true);
            disposable.Clear();
            handleClick.PointerAsObservable().Subscribe(IsPointerDown).AddTo(disposable);
            // The slider is taken from this object, in place of the serialized reference; maxValue
            // is the video length as a float, so slider values are positions on that scale.
            slider = GetComponent<Slider>();
            slider.maxValue = Convert.ToSingle(timeLenght);
            SetStatus(ActionVideoViewController.PlayStatus.Play);
        }

        public void Deactivate()
        {
            foreach (GameObject obj in videoObject)
                obj.SetActive(false);
            disposable.Clear();
            isPointerDown = false;
            // A release is reported even if none took place, so the last pointer event listeners
            // see is a release.
            pointerSubject.OnNext((false, this));
        }

        private void IsPointerDown(bool isDown)
        {
            if(!isDown)
                sliderValueSubject.OnNext(slider.value);
            isPointerDown = isDown;
            pointerSubject.OnNext((isDown, this));
        }

        public void SetTime(float time, string textInfo)
        {
            // Skipped while the handle is held, so incoming playback times do not overwrite the
            // position being dragged; the text still updates.
            if(!isPointerDown)
                slider.value = time;
            timeText.text = textInfo;
        }

        public void OnValueChange(float value)
        {
            // Only values that arrive during a drag are sent; values set by SetTime come while the
            // handle is up and are ignored.
            if(isPointerDown)
                sliderValueSubject.OnNext(value);
        }

        internal void SetStatus(ActionVideoViewController.PlayStatus playStatus)
        {
            // Play and CompelledPlay show the play button and background, and Pause and
            // CompelledPause show the pause pair; any other status hides all four.
            playButton.SetActive(playStatus == ActionVideoViewController.PlayStatus.Play || 
                                                     playStatus == ActionVideoViewController.PlayStatus.CompelledPlay);
            pauseButton.SetActive(playStatus == ActionVideoViewController.PlayStatus.Pause ||
                                  playStatus == ActionVideoViewController.PlayStatus.CompelledPause);
            
            playBackground.SetActive(playStatus == ActionVideoViewController.PlayStatus.Play || 
                      playStatus == ActionVideoViewController.PlayStatus.CompelledPlay);
            pauseBackground.SetActive(playStatus == ActionVideoViewController.PlayStatus.Pause ||
                                      playStatus == ActionVideoViewController.PlayStatus.CompelledPause);
        }
    }
}
