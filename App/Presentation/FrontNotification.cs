/*
 * Shows a notification by writing the given message into a serialized TextMeshPro text.
 */
using TMPro;
using UnityEngine;

namespace App.Presentation
{
    public class FrontNotification : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI text;

        public void Execute(string message)
        {
            this.text.text = message;
        }
    }
}
