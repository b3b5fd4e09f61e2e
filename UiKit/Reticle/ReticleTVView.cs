/*
 * Renders reticle state in world space while shown. Each state moves the world reticle and decides
 * whether it or the system cursor is visible. When the type or info object changes, the texture is
 * swapped and the reticle is rescaled and recoloured. Hide stops rendering, hides the reticle, and
 * restores an unlocked, visible cursor.
 */
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Reticle {
    public class ReticleTVView : BaseView {
        [SerializeField] private Transform worldReticle;
        [SerializeField] private Material reticleMaterial;
        [SerializeField] private Texture2D regularIcon;
        [SerializeField] private Texture2D crossIcon;
        
        [Inject] private ReticleTVPresenter reticlePresenter;
        [Inject] private CameraMarker cameraMarker;
        
        private static readonly int MainTexHandle = Shader.PropertyToID("_MainTex");
        private static readonly int ColorHandle = Shader.PropertyToID("_Color");

        private ReticleType? lastReticleType = null;
        private IReticleInfo lastReticleInfo = null;
        /// <summary>
        /// Holds the state subscription made in Show; Hide clears it, so a later Show subscribes
        /// afresh.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        public override void Show() {
            reticlePresenter.State.Subscribe(Render).AddTo(disposable);
        }

        public override void Hide() {
            disposable.Clear();
            worldReticle.gameObject.SetActive(false);
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        public override void ClickClose() {
        }

        private void Render(ReticleTVState state) {
            if (state == null || state.Position == null) {
                worldReticle.gameObject.SetActive(false);
                Cursor.visible = true;
                return;
            }
            
            state.Position.SetPosition(worldReticle);
            
            if (state.Type == ReticleType.regular) {
                // For the regular type, ShowMouse decides between the cursor and the world
                // reticle; other types always show the reticle and hide the cursor.
                worldReticle.gameObject.SetActive(!state.ReticleInfo.ShowMouse);
                Cursor.visible = state.ReticleInfo.ShowMouse;
            } else {
                worldReticle.gameObject.SetActive(true);
                Cursor.visible = false;
            }

            // Skips texture, scale and colour work when the type and info are unchanged; info is
            // compared by reference, so a new but equal info object still updates.
            if (lastReticleType.HasValue && lastReticleType == state.Type && lastReticleInfo != null &&
                ReferenceEquals(lastReticleInfo, state.ReticleInfo))
                return;

            SetTexture(state.Type);
            
            if (state.Type == ReticleType.regular)
                SetInfo(state.ReticleInfo);
            else 
                SetInfo(ReticleInfoCross.ReticleDefault);
            
            lastReticleType = state.Type;
            lastReticleInfo = state.ReticleInfo;
        }

        private void SetTexture(ReticleType type) {
            if (type == ReticleType.regular)
                reticleMaterial.SetTexture(MainTexHandle, regularIcon);
            else 
                reticleMaterial.SetTexture(MainTexHandle, crossIcon);
        }

        private void SetInfo(IReticleInfo reticleInfo) {
            // Scale uses the camera distance at the moment of a change; it is not recomputed while
            // the type and info stay the same.
            var distance = Vector3.Distance(cameraMarker.Camera.transform.position, worldReticle.transform.position);
            var scale = reticleInfo.Scale(distance);
            worldReticle.localScale = scale * Vector3.one;
            reticleMaterial.SetColor(ColorHandle, reticleInfo.Color);
        }
    }

}
