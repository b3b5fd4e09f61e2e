/*
 * Drives a mute toggle and volume slider: Click switches between zero and a remembered level kept
 * in maxValue, and ChangeValueSlider records a new level and swaps the icon between the mute and
 * normal sprites. Pointer events on the button and the slider set the needExit flag, and the
 * subscriptions are made in Start and disposed in OnDestroy.
 */
using System.Threading.Tasks;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Action.Video
{
    public class ActionVideoSlider : MonoBehaviour
    {
        #region Fields

        [SerializeField] private OnPointer buttonPointer;
        [SerializeField] private OnPointer sliderPointer;
        [SerializeField] private ActionVideoBase[] videoView;
        [SerializeField] private Image image;
        [SerializeField] private Sprite muteSprite;
        [SerializeField] private Sprite usualSprite;
        [SerializeField] private Slider slider;
        private const int delay = 300;
        private bool needExit;
        /// <summary>
        /// Level restored by Click when unmuting; it defaults to 100 so unmuting never restores
        /// silence.
        /// </summary>
        private int maxValue = 100;
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        #endregion

        #region Protected

        #endregion

        #region Public

        /// <summary>
        /// The fraction is truncated, so 40.7 stores 40, and a zero becomes 100. The icon follows
        /// the slider's current value, not the argument.
        /// </summary>
        public void ChangeValueSlider(float value)
        {
            maxValue = (int) value;
            if (maxValue == 0)
            {
                maxValue = 100;
            }

            image.sprite = (int) slider.value == 0 ? muteSprite : usualSprite;
        }

        /// <summary>
        /// Reads and writes whole numbers only, so a slider at 0.6 reads as 0 and counts as muted.
        /// </summary>
        public int Value
        {
            get
            {
                return (int) slider.value;
            }
            set
            {
                // The write is skipped when the integer value already matches.
                if (Value != value)
                {
                    slider.value = value;
                }
            }
        }

        #endregion

        #region ProtectedMethods

        private void Start()
        {
            buttonPointer.PointerAsObservable.Subscribe(ButtonPointer).AddTo(disposable);
            sliderPointer.PointerAsObservable.Subscribe(SliderPointer).AddTo(disposable);
        }

        private void SliderPointer(bool pointerEnter)
        {
            if(pointerEnter)
            {
                needExit = false;
            }
        }

        private async void ButtonPointer(bool pointerEnter)
        {
            if (pointerEnter)
            {
                needExit = false;
            }
            else
            {
                needExit = true;
                await Task.Delay(delay);
            }
        }

        private void OnDestroy()
        {
            disposable.Clear();
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// Example: with the slider at 60, Click sets 0 and remembers 60, and the next Click
        /// restores 60. maxValue is assigned after the write, so even if a slider change callback
        /// calls ChangeValueSlider(0) and resets it to 100, the remembered level still ends up as
        /// 60.
        /// </summary>
        public void Click()
        {
            if (Value > 0)
            {
                var tempValue = Value;
                Value = 0;
                maxValue = tempValue;
            }
            else
            {
                Value = maxValue;
            }
        }

        #endregion

        #region PrivateMethods

        #endregion
    }
}
