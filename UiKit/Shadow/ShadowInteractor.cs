/*
 * Bridges the shadow presenter to the shadow controller and the server API. Observables come
 * straight from the controller, clicks are forwarded to it, and invoices go to the server. It also
 * tracks the currently playing tour from the launch-status stream, so that after each shadow
 * change it can push the current tour point into that tour's immediate tour-point stream.
 */
using System;
using Core;
using Core.TourModules.ShadowModule;
using Core.Utils.TourMetaDataDeserializing;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UniRx;

namespace UiKit.Shadow
{
    public class ShadowInteractor: IShadowInteractor
    {
        private readonly IShadowController shadowController;
        private readonly IServerApi serverApi;
        
        private ITourObject tourObject;
        
        public ShadowInteractor(IShadowController shadowController, GetLaunchedTour getLaunchedTour, IServerApi serverApi)
        {
            this.shadowController = shadowController;
            this.serverApi = serverApi;
            // The subscription is made in the constructor and kept for this object's lifetime;
            // until a Playing status arrives, tourObject stays null.
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }
        
        public IObservable<ShadowInfo> ShadowsAsObservable()
        {
            return shadowController.ShadowsAsObservable();
        }
        
        public IObservable<string[]> AvailableShadowsAsObservable()
        {
            return shadowController.AvailableShadowsAsObservable();
        }
        
        public IObservable<string> CurrentShadowAsObservable()
        {
            // Only the first item of each controller pair, the shadow id, is passed on.
            return shadowController.CompelledCurrentShadowAsObservable().Select(pair => pair.Item1);
        }

        public void ClickShadow(string id, JsonTourMetaData.Shadow shadow)
        {
            shadowController.ClickShadow(id, shadow);
            // This step is skipped when no tour is playing.
            tourObject?.TourPointImmediately.OnNext(tourObject.CurrentTourPoint);
        }
        
        public void ClickShadow(string keyMultimenu, string valueMultimenu)
        {
            shadowController.ClickShadow(keyMultimenu, valueMultimenu);
            tourObject?.TourPointImmediately.OnNext(tourObject.CurrentTourPoint);
        }

        public void Invoice(ShadowInvoice invoice)
        {
            serverApi.ShadowInvoice(invoice);
        }

        private void HandleTourStatus(TourLaunchStatus status)
        {
            tourObject = status is TourLaunchStatus.Playing ? ((TourLaunchStatus.Playing) status).TourObject : null;
        }
    }
}
