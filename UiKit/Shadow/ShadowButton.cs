/*
 * Implements a single option button in a shadow list. SetInfo fills its label and stores an info
 * object for the option: either a plain shadow (id plus metadata) or a multimenu content entry
 * with its choice key. Click pushes that stored info to subscribers of ClickAsObservable, so the
 * list above can route it without knowing which kind it is. SetUI picks colors and corner radius
 * from the serialized style entries by position type.
 */
using System;
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace UiKit.Shadow
{
    public partial class ShadowButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private FreeModifier freeModifier;
        [SerializeField] private Image image;
        [SerializeField] private ButtonHolderColor holderColor;
        [SerializeField] private ShadowUI[] shadowUI;

        private readonly Subject<IInfoButton> clickSubject = new();

        private IInfoButton infoButton;

        public IObservable<IInfoButton> ClickAsObservable()
        {
            return clickSubject;
        }
        
        public void SetInfo(string id, JsonTourMetaData.Shadow shadow)
        {
            gameObject.SetActive(true);
            infoButton = new InfoButtonLinear(id, shadow);
            // The label falls back to the id when the metadata is null or has no title.
            text.text = shadow != null && !string.IsNullOrEmpty(shadow.title) ? shadow.title : id;
        }
        
        public void Click()
        {
            // Before any SetInfo call the stored info is null, and null is emitted.
            clickSubject.OnNext(infoButton);
        }
        
        public void SetInfo(JsonTourMetaData.ShadowMultimenu.Content content, string multichoiceKey, string itemFormat)
        {
            gameObject.SetActive(true);
            infoButton = new InfoButtonMultimenu(content, multichoiceKey);
            var title = string.IsNullOrEmpty(content.title) ? content.id : content.title;
            // The price is formatted in only when a format is given and the price is non-zero;
            // with itemFormat "{0} ({1})", title Oak and price 5, the label reads Oak (5).
            text.text = string.IsNullOrEmpty(itemFormat) || content.price==0 ? title : string.Format(itemFormat, title, content.price);
        }
        
        public void SetUI(TypeShadowUI typeShadow)
        {
            // Falls back to the first style entry when none matches; the array must hold at least
            // one entry or this index throws.
            var shadowUI = this.shadowUI[0];
            foreach (var shadow in this.shadowUI)
            {
                if (shadow.typeShadow== typeShadow)
                {
                    shadowUI = shadow;
                    break;
                }
            }
            holderColor.ChangeColors(shadowUI.usualColor, shadowUI.activeColor, shadowUI.activeColor);
            image.color = shadowUI.usualColor;
            freeModifier.Radius = shadowUI.roundRadius;
            
        }

        #region Structure

        [Serializable]
        public class ShadowUI
        {
            public TypeShadowUI typeShadow;
            
            public Color usualColor;
            public Color activeColor;
            public Vector4 roundRadius;
        }

        public enum TypeShadowUI
        {
            defaultType,
            onlyOne,
            first,
            last,
        }

        public class InfoButtonLinear : IInfoButton
        {
            public readonly string id;
            public readonly JsonTourMetaData.Shadow shadow;

            public InfoButtonLinear(string id, JsonTourMetaData.Shadow shadow)
            {
                this.id = id;
                this.shadow = shadow;
            }
        }
        
        public class InfoButtonMultimenu : IInfoButton
        {
            public readonly JsonTourMetaData.ShadowMultimenu.Content content;
            public readonly string multichoiceKey;

            public InfoButtonMultimenu(JsonTourMetaData.ShadowMultimenu.Content content, string multichoiceKey)
            {
                this.content = content;
                this.multichoiceKey = multichoiceKey;
            }
        }

        #endregion
    }
}
