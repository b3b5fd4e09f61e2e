using UnityEngine;

namespace UiKit.Action.Video
{
    /// <summary>
    /// Copies the stored value to the AudioSource volume every frame.
    /// </summary>
    public class ActionAudioSlider : MonoBehaviour
    {
        [SerializeField]
        private AudioSource source;

        int Value;
        
        void Start()
        {
            // Overwrites the serialized reference with this object's own AudioSource.
            source = GetComponent<AudioSource>();
        }
        
        void Update()
        {
            // The value is the slider's percent, 0 to 100; the volume runs from 0 to 1.
            source.volume = Value / 100f;
        }

        public void SetValue(int vol)
        {
            Value = vol;
        }
    }
}
