/*
 * Volume slider widget that shows the slider value as a whole-number percentage and swaps the icon
 * to a mute sprite at zero.
 */
using TMPro;
using UiKit.Zenject;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Action.Video
{
    public class ActionVolumeSlider : MonoBehaviour
    {
        [SerializeField]
        private Image image;

        [SerializeField]
        private Sprite muteSprite;

        [SerializeField]
        private Sprite usualSprite;

        [SerializeField]
        private TextMeshProUGUI volumeText;

        [SerializeField]
        private Slider slider;

        private int maxValue = 100;

        /// <summary>
        /// The setter writes to the slider only when the whole-number part differs, so with the
        /// slider at 42.7, setting 42 leaves it untouched.
        /// </summary>
        public int Value
        {
            get => (int)slider.value;
            set
            {
                if (Value != value)
                {
                    slider.value = value;
                }
            }
        }
        
        public void ChangeValueSlider(float value)
        {
            volumeText.text = $"{(int)value}%";
            maxValue = (int)value;
            if (maxValue == 0) maxValue = 100;
            // The icon is chosen from the slider's current value, truncated, so a value of 0.6
            // already shows the mute sprite.
            image.sprite = (int)slider.value == 0 ? muteSprite : usualSprite;
        }
    }
}
