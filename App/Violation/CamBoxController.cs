/*
 * Moves every assigned CamBox to the same state together, and each method returns a task that
 * completes when every fade has finished. IsCubemapReady is true only when every box has applied
 * its cubemap, and it is also true for an empty array.
 */
using System.Linq;
using UnityEngine;

namespace App.Violation
{
    public class CamBoxController: MonoBehaviour
    {
        public bool IsCubemapReady =>  camboxes.All(box => box.IsCubemapReady);
        
        [SerializeField] 
        private CamBox[] camboxes;

        [ContextMenu("ToBlack")]
        public Cysharp.Threading.Tasks.UniTask ToBlack()
        {
            return Cysharp.Threading.Tasks.UniTask.WhenAll(camboxes.Select(box => box.To(CamBox.BoxState.Black)));
        }

        [ContextMenu("ToCubemap")]
        public Cysharp.Threading.Tasks.UniTask ToCubemap()
        {
            return Cysharp.Threading.Tasks.UniTask.WhenAll(camboxes.Select(box => box.To(CamBox.BoxState.Cubemap)));
        }

        [ContextMenu("ToClear")]
        public Cysharp.Threading.Tasks.UniTask ToClear()
        {
            return Cysharp.Threading.Tasks.UniTask.WhenAll(camboxes.Select(box => box.To(CamBox.BoxState.Clear)));
        }
    }
}
