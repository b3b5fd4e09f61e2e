/*
 * Reacts to tour launch status by scaling two cubemap transforms and hiding them during smooth
 * moves. Playing shrinks them to 0.25 and subscribes to the regular module's move stream, and
 * stopping enlarges them to 5 and drops that subscription. The per-tour subscriptions sit in a
 * separate disposable, so a stop can clear them while the status subscription lasts as long as
 * this object.
 */
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.CamBox
{
    public class CamBoxController : MonoBehaviour
    {
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        
        [SerializeField] private Transform leftCubemap;
        [SerializeField] private Transform rightCubemap;
        [Inject] private GetLaunchedTour getLaunchedTour;

        private void Start()
        {
            getLaunchedTour.Observe().Subscribe(status =>
            {
                switch (status)
                {
                    case TourLaunchStatus.Playing playing:
                        SetScale(0.25f);
                        playing.TourObject.GetModule<RegularModule>().MoveSmoothlyAsObservable().Subscribe(MoveSmoothly).AddTo(disposable);
                        break;
                    case TourLaunchStatus.Stopping stopping:
                        SetScale(5f);
                        disposable.Clear();
                        // A smooth move cut short by the stop never reports its end, so the cubemaps
                        // are shown again here.
                        MoveSmoothly(false);
                        break;
                }
            }).AddTo(this);
            // Also ties the per-tour subscriptions to this object, so they end with it even if no
            // stop arrives.
            disposable.AddTo(this);
        }

        void SetScale(float scale)
        {
            leftCubemap.localScale = scale * Vector3.one;
            rightCubemap.localScale = scale * Vector3.one;
        }

        void MoveSmoothly(bool isMove)
        {
            leftCubemap.gameObject.SetActive(!isMove);
            rightCubemap.gameObject.SetActive(!isMove);
        }
    }
}
