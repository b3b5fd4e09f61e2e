/*
 * Lists the intents a shadow view sends to its presenter: picking a plain shadow by id with its
 * metadata, picking a multimenu content under a choice key, or submitting a price invoice. Each is
 * an immutable holder of the values the presenter forwards to the interactor.
 */
using Core.Utils.TourMetaDataDeserializing;
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Shadow
{
    public abstract class ShadowIntent : IIntent
    {
        public class ClickShadow : ShadowIntent
        {
            public readonly string Id;
            public readonly JsonTourMetaData.Shadow Shadow;

            public ClickShadow(string id, JsonTourMetaData.Shadow shadow)
            {
                Id = id;
                this.Shadow = shadow;
            }
        }
        
        public class ClickMultimenuShadow : ShadowIntent
        {
            public readonly JsonTourMetaData.ShadowMultimenu.Content content;
            public readonly string multichoiceKey;

            public ClickMultimenuShadow(JsonTourMetaData.ShadowMultimenu.Content content, string multichoiceKey)
            {
                this.content = content;
                this.multichoiceKey = multichoiceKey;
            }
        }

        public class Invoice : ShadowIntent
        {
            public readonly ShadowInvoice invoice;

            public Invoice(ShadowInvoice invoice)
            {
                this.invoice = invoice;
            }
        }
    }
}
