/*
 * While the view is shown, two tour-input streams move the minimap. Show records the current
 * parent as the home parent, hides the wrapper and subscribes to both streams. An attach event
 * with a parent reparents the minimap and shows it. An attach event with a null parent sends it
 * back home and still shows it. A hide event, or Hide itself, puts it back home and hides the
 * wrapper. Hide also clears the subscriptions, and the next Show subscribes again.
 */
using App.VR;
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace App.Ui.Minimap
{
    /// <summary>
    /// Moves the minimap between its home parent and a parent given by tour input, choosing
    /// alignment by the hand it goes to.
    /// </summary>
    public class MinimapAttacher:BaseView
    {
        [SerializeField] private Attacher attacher;
        [SerializeField] private GameObject wrapper;
        [SerializeField] private BottomAlign bottomAlign;
        
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        [Inject] private TourInput tourInput;
        
        /// <summary>
        /// Captured in Show, so an attach or hide event can only return the minimap here after Show
        /// has run.
        /// </summary>
        private Transform backParent;
        
        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            HideMinimap();
            // Clear disposes the current subscriptions but leaves the container usable for the
            // next Show.
            disposable.Clear();
        }

        public override void Show()
        {
            backParent = transform.parent;
            wrapper.SetActive(false);
            tourInput.AttachMinimap().Subscribe(AttachMinimap).AddTo(disposable);
            tourInput.HideMinimap().Subscribe(HideMinimap).AddTo(disposable);
        }

        private void AttachMinimap((Transform, bool) info)
        {
            var (parent, isRight) = info;
            
            // A null parent means return to the home parent rather than attach to a hand.
            if (parent != null)
            {
                attacher.AttachTo(parent, false);
                // On the right hand the minimap goes bottom right, on the left bottom left.
                if (isRight)
                {
                    bottomAlign.BottomRightAlign2();        
                }
                else
                {
                    bottomAlign.BottomLeftAlign2();
                }
            }
            else
            {
                attacher.AttachTo(backParent);    
            }
            wrapper.SetActive(true);
        }

        /// <summary>
        /// Adapts the hide stream, whose Vector2 value is ignored, to the parameterless hide.
        /// </summary>
        private void HideMinimap(Vector2 obj)
        {
            HideMinimap();
        }

        public void HideMinimap()
        {
            attacher.AttachTo(backParent, false);
            wrapper.SetActive(false);
        }
    }
}
