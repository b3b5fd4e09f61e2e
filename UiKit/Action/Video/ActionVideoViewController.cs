/*
 * Runs playback for the video sliders as a small state machine kept in playStatus. Activate
 * connects the sliders and starts three per-frame tasks. ReloadVideoTime pauses at the end of the
 * clip. SetVideoPlayerTime pushes the current time to the sliders and clears a pending seek once
 * the player reaches it. SetTargetTime re-applies a pending seek at most every 0.3 seconds. While
 * any slider is being held, Play becomes CompelledPlay with the player paused, and releasing every
 * slider restores it. Deactivate disposes all subscriptions and resets to Stop.
 */
using System;
using System.Collections.Generic;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.Video;

namespace UiKit.Action.Video
{
    public class ActionVideoViewController : MonoBehaviour
    {
        public enum PlayStatus
        {
            Play,
            Stop,
            Pause,
            CompelledPlay,
            CompelledPause
        }

        #region Fields

        [SerializeField] private VideoSliderController[] videoSliderControllers;
        [SerializeField] private VideoPlayer videoPlayer;
        public PlayStatus playStatus = PlayStatus.Stop;
        /// <summary>
        /// Pending seek in seconds, or null when none; while it is set, the sliders show the target
        /// instead of the player time.
        /// </summary>
        private float? targetTime;
        /// <summary>
        /// Seconds since the pending seek was last written to the player.
        /// </summary>
        private float lastSetTargetTime;
        private const float deltaTargetTime = 0.3f;
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// Sliders currently held; a slider appears at most once.
        /// </summary>
        private readonly List<VideoSliderController> compelledControllers = new List<VideoSliderController>();
        private float lastVideo;
        private float? lastTarget;
        private PlayStatus lastStatus;

        #endregion

        #region Protected

        #endregion

        #region Public

        /// <summary>
        /// Expects a prepared player, since length is passed to the sliders. Subscriptions stay
        /// until Deactivate or the next Activate clears them.
        /// </summary>
        public void Activate()
        {
            playStatus = PlayStatus.Play;
            disposable.Clear();

            foreach (VideoSliderController videoSlider in videoSliderControllers)
            {
                videoSlider.Activate(videoPlayer.length);
                videoSlider.PointerAsObservable().Subscribe(ChangeStatusCompelled).AddTo(disposable);
                videoSlider.OnSliderValueChangeAsObservable().Subscribe(SetTime).AddTo(disposable);
            }

            // The three per-frame tasks share the disposable, so the next Activate or Deactivate
            // stops them.
            Observable.EveryUpdate().Subscribe(value => ReloadVideoTime()).AddTo(disposable);
            Observable.EveryUpdate().Subscribe(value => SetVideoPlayerTime()).AddTo(disposable);
            Observable.EveryUpdate().Subscribe(value => SetTargetTime()).AddTo(disposable);

        }

        private void Update()
        {
            if (Mathf.Abs(lastVideo - (float)videoPlayer.time) < Single.Epsilon)
            {
                if (((lastTarget == targetTime) && (lastTarget != null && targetTime != null)) || ((lastTarget == null) && (targetTime == null)))
                {
                    if (lastStatus == playStatus)
                    {
                        return;
                    }
                }
            }
            lastVideo = (float)videoPlayer.time;
            lastTarget = targetTime;
            lastStatus = playStatus;
        }

        public void Deactivate()
        {
            foreach (VideoSliderController videoSlider in videoSliderControllers)
            {
                videoSlider.Deactivate();
            }
            playStatus = PlayStatus.Stop;
            compelledControllers.Clear();
            disposable.Clear();
            targetTime = null;
        }

        /// <summary>
        /// Updates the labels at once, before the player has actually moved.
        /// </summary>
        public void SetTime(float time)
        {
            targetTime = time;
            SetTimeToElements(time);

        }

        /// <summary>
        /// Example: time 125.4 with a length of 200 gives minutes 2 and seconds 5 padded to "05",
        /// and a total of 3:20, so the label reads "2:05 / 3:20".
        /// </summary>
        private void SetTimeToElements(float time)
        {
            float minuteTar = Mathf.FloorToInt(time / 60);  
            string secondTar;
            float secondTarget = Mathf.FloorToInt(time % 60);
            if (secondTarget < 10)
            {
                secondTar = $"0{secondTarget}";
            }
            else
            {
                secondTar = $"{secondTarget}";
            }
            int minuteAll = Mathf.FloorToInt(System.Convert.ToSingle(videoPlayer.length) / 60);
            float second = Mathf.FloorToInt(System.Convert.ToSingle(videoPlayer.length) % 60);
            string timer = $"{minuteTar}:{secondTar} / {minuteAll}:{second:00}";
            foreach (VideoSliderController videoSlider in videoSliderControllers)
            {
                videoSlider.SetTime(time, timer);
            }
        }

        private void ReloadVideoTime()
        {
            // Pauses only while in Play, with no pending seek, and within 0.1 s of the end; for
            // example, at 29.95 of a 30-second clip.
            if (targetTime != null || videoPlayer.length - videoPlayer.time >= 0.1f ||
                playStatus != PlayStatus.Play) return;
            playStatus = PlayStatus.Pause;
            videoPlayer.Pause();
            foreach (VideoSliderController videoSlider in videoSliderControllers)
            {
                videoSlider.SetStatus(playStatus);
            }
        }

        #endregion

        #region ProtectedMethods

        #endregion

        #region PublicMethods

        public void SetVideoPlayerTime()
        {
            if (playStatus != PlayStatus.Play && playStatus != PlayStatus.Pause) return;
            if (targetTime == null)
            {
                SetTimeToElements(System.Convert.ToSingle(videoPlayer.time));
            }
            // A seek counts as done when the player is within ten frames of the target; at 60 fps
            // that is about 0.17 s.
            if (targetTime == null || (targetTime != null && Mathf.Abs(targetTime.Value - System.Convert.ToSingle(videoPlayer.time)) < 10 * Time.deltaTime))
            {
                targetTime = null;
            }
        }

        private void SetTargetTime()
        {
            // A seek can take several frames, so the target is written again every 0.3 s until
            // SetVideoPlayerTime clears it.
            lastSetTargetTime += Time.deltaTime;
            if (targetTime != null && lastSetTargetTime > deltaTargetTime)
            {
                videoPlayer.time = targetTime.Value;
                lastSetTargetTime = 0;
            }

        }

        /// <summary>
        /// Press adds a slider and release removes it. With none held, CompelledPlay resumes the
        /// player and CompelledPause goes back to Pause. With any held, Play pauses the player as
        /// CompelledPlay, and Pause becomes CompelledPause.
        /// </summary>
        private void ChangeStatusCompelled((bool isCompeled, VideoSliderController controller) controller)
        {
            if (controller.isCompeled == true && !compelledControllers.Contains(controller.controller))
            {
                compelledControllers.Add(controller.controller);
            }
            else if (controller.isCompeled == false)
            {
                compelledControllers.Remove(controller.controller);
            }

            if (compelledControllers.Count == 0)
            {
                if (playStatus == PlayStatus.CompelledPlay)
                {
                    playStatus = PlayStatus.Play;
                    videoPlayer.Play();
                }

                if (playStatus == PlayStatus.CompelledPause)
                {
                    playStatus = PlayStatus.Pause;
                }
            }
            else
            {
                if (playStatus == PlayStatus.Pause)
                {
                    playStatus = PlayStatus.CompelledPause;
                }
                if (playStatus == PlayStatus.Play)
                {
                    playStatus = PlayStatus.CompelledPlay;
                    videoPlayer.Pause();
                }
            }

        }

        /// <summary>
        /// Play resumes from Pause. From CompelledPause it only marks CompelledPlay, since release
        /// will resume. From any other status it starts only if the time is under 1 s. Pause works
        /// the other way, and the resulting status is always pushed to every slider.
        /// </summary>
        public void ChangeStatusPlay(bool play)
        {
            if (play)
            {
                if (playStatus == PlayStatus.Pause)
                {
                    playStatus = PlayStatus.Play;
                    videoPlayer.Play();
                    // At the end of the clip, within 0.1 s of the length, play restarts from 0
                    // through a seek.
                    if (videoPlayer.length - videoPlayer.time < 0.1f)
                    {
                        SetTime(0);
                        playStatus = PlayStatus.Play;
                        videoPlayer.Play();
                    }

                }
                else if (playStatus == PlayStatus.CompelledPause)
                {
                    playStatus = PlayStatus.CompelledPlay;
                }
                else if (videoPlayer.time < 1)
                {
                    playStatus = PlayStatus.Play;
                    videoPlayer.Play();
                }
            }
            else
            {
                if (playStatus == PlayStatus.Play)
                {
                    playStatus = PlayStatus.Pause;
                    videoPlayer.Pause();
                }
                else if (playStatus == PlayStatus.CompelledPlay)
                {
                    playStatus = PlayStatus.CompelledPause;
                }
            }

            foreach (VideoSliderController videoSlider in videoSliderControllers)
            {
                videoSlider.SetStatus(playStatus);
            }

        }

        #endregion

        #region PrivateMethods

        #endregion
    }
}
