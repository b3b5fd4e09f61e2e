/*
 * Shadow interactor that streams shadow info, plus the available and current shadows as strings. A
 * shadow is chosen either by id with its metadata or by a multimenu key and value. Invoice takes a
 * ShadowInvoice.
 */
using Core.Utils.TourMetaDataDeserializing;
using Domain.Entities;
using System;
using UiKit.Base;

namespace UiKit.Shadow
{
    public interface IShadowInteractor: IInteractor
    {
        IObservable<ShadowInfo> ShadowsAsObservable();
        IObservable<string[]> AvailableShadowsAsObservable();
        IObservable<string> CurrentShadowAsObservable();
        void ClickShadow(string id, JsonTourMetaData.Shadow shadow);
        void ClickShadow(string keyMultimenu, string valueMultimenu);
        void Invoice(ShadowInvoice invoice);
    }
}
