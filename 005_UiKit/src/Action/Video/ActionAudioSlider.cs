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
            // The value is an int, so only 0 and 1 and values at or above 1 reach the volume.
            source.volume = Value;
        }

        public void SetValue(int vol)
        {
            Value = vol;
        }
    }
}
