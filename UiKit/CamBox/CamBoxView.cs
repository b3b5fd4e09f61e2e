/*
 * Drives the cam box material from interactor state. A stable state sets the alpha and black
 * shader values at once, a transition is interpolated frame by frame in Update, and LateUpdate
 * passes the object's world position to the shader. Setting Material also puts it on this object's
 * renderer, and since LateUpdate and the setters write to it, it has to be set before they run.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.CamBox
{
    public class CamBoxView : MonoBehaviour
    {
        private readonly int propPosition = Shader.PropertyToID("_pos");
        private readonly int propBlack = Shader.PropertyToID("_black");
        private readonly int propAlpha = Shader.PropertyToID("_alpha");
        
        [Inject] private ICamBoxInteractor interactor;
        private Material material;

        public Material Material
        {
            set
            {
                material = value;
                GetComponent<Renderer>().material = value;
            }
        }
        
        private float Black { set=>material.SetFloat(propBlack, value); }
        private float Alpha { set=>material.SetFloat(propAlpha, value); }

        /// <summary>
        /// timer goes from 0 to 1 across a transition and advances by step per second; calc is true
        /// while one runs.
        /// </summary>
        private float timer;
        private float step;
        private float fromAlpha;
        private float fromBlack;
        private float toAlpha;
        private float toBlack;
        private bool calc;

        private void Start()
        {
            interactor.ObserveState.Subscribe(state =>
            {
                switch (state)
                {
                    case CamBoxState.StableState stableState:
                        // Alpha is 0 only for Clear and black is 1 only for Black, so Cubemap maps
                        // to alpha 1 and black 0.
                        Alpha = stableState.Value == CamBoxState.CamBoxEnum.Clear ? 0 : 1;
                        Black = stableState.Value == CamBoxState.CamBoxEnum.Black ? 1 : 0;
                        calc = false;
                        timer = 0f;
                        break;
                    case CamBoxState.TransactionState transactionState:
                        fromAlpha = transactionState.From == CamBoxState.CamBoxEnum.Clear ? 0 : 1;
                        toAlpha = transactionState.To == CamBoxState.CamBoxEnum.Clear ? 0 : 1;
                        // A Clear end takes black 1 when the other end is Black, so only alpha
                        // moves and the fade never passes through the cubemap. Example: Clear to
                        // Black gives alpha 0 to 1 with black held at 1.
                        fromBlack = transactionState.From switch
                        {
                            CamBoxState.CamBoxEnum.Black => 1,
                            CamBoxState.CamBoxEnum.Clear when transactionState.To == CamBoxState.CamBoxEnum.Black=> 1,
                            _ => 0
                        };
                        toBlack = transactionState.To switch
                        {
                            CamBoxState.CamBoxEnum.Black => 1,
                            CamBoxState.CamBoxEnum.Clear when transactionState.From == CamBoxState.CamBoxEnum.Black=> 1,
                            _ => 0
                        };
                        // Example: Duration 0.5 gives step 2, so timer reaches 1 after half a
                        // second. A zero duration gives an infinite step, and the transition ends
                        // on the second Update.
                        step = 1f/transactionState.Duration;
                        calc = true;
                        timer = 0f;
                        break;
                }
            }).AddTo(this);
        }

        private void LateUpdate()
        {
            material.SetVector(propPosition,transform.position);
        }

        private void Update()
        {
            if(calc == false) return;
            
            if (timer < 1f)
            {
                Alpha = Mathf.LerpUnclamped(fromAlpha, toAlpha, timer);
                Black = Mathf.LerpUnclamped(fromBlack, toBlack, timer);
                timer += Time.deltaTime*step;
            }
            else
            {
                Alpha = toAlpha;
                Black = toBlack;
                calc = false;
                timer = 0f;
            }
        }
    }
}
