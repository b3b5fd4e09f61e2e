/*
 * Implements the top-level shadow panel. On Show it subscribes to the shadow, dollhouse and logout
 * presenter states and to the price panel's invoice stream; Hide drops all of that and destroys
 * the lists. Each shadow state is rendered either into one plain ShadowList or into one ShadowList
 * per multimenu, with their current-choice prices summed into the ShadowPrice panel. Clicks from
 * any list are turned back into shadow intents and dispatched to the presenter.
 */
using System;
using System.Collections.Generic;
using Core.Utils.TourMetaDataDeserializing;
using Domain.Entities;
using UiKit.Base;
using UiKit.Dollhouse;
using UiKit.Logout;
using UnityEngine;
using UiKit.Utils;
using UniRx;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Shadow
{
    public class ShadowView : BaseView
    {
        [SerializeField] private Transform parent;
        [SerializeField] private GameObject dollParent;
        [SerializeField] private ShadowList shadowListPrefab;
        [SerializeField] private ShadowPrice shadowPrice;

        private readonly CompositeDisposable disposable = new();
        private readonly List<ShadowList> shadowList = new();

        [Inject] private ShadowPresenter shadowPresenter;
        [Inject] private DollhousePresenter dollhousePresenter;
        [Inject] private LogoutPresenter logoutPresenter;

        /// <summary>
        /// This constant is not read.
        /// </summary>
        private const bool MULTIMENU = false;

        #region View

        /// <summary>
        /// Closing does nothing for this view.
        /// </summary>
        public override void ClickClose() { }

        public override void Hide()
        {
            // Clearing the disposables first stops state renders before the lists they touch are
            // destroyed; the list is also emptied so the next render rebuilds it.
            disposable.Clear();
            for(var i=shadowList.Count-1; i>=0; i--)
            {
                shadowList[i].Hide();
                Destroy(shadowList[i].gameObject);
            }
            shadowList.Clear();
        }
        
        public override void Show()
        {
            shadowPresenter.State.Subscribe(Render).AddTo(disposable);
            dollhousePresenter.State.Subscribe(Render).AddTo(disposable);
            // The signed-in user's e-mail fills the price request form.
            logoutPresenter.State.Subscribe(state =>
                    shadowPrice.SetDefaultEmail(state != null && state.EitherCredentials.TryGetRight(out var credentials) ? credentials.Email : null))
                .AddTo(disposable);
            shadowPrice.InvoiceAsObservable().Subscribe(InvoiceClick).AddTo(disposable);
        }

        private void Render(DollhouseState state)
        {
            // dollParent is hidden only while in the dollhouse; a null state shows it.
            dollParent.SetActive(state==null || !state.IsInDollhouse);
        }

        private void Render(ShadowState state)
        {
            // With nothing to choose from, the whole panel hides.
            if (state==null || state.shadow==null || state.shadow.shadows==null || state.availableShadows==null || state.availableShadows.Count==0)
            {
                parent.gameObject.SetActive(false);
                return;
            }
            
            parent.gameObject.SetActive(true);
            // When multimenus are present one list is kept per multimenu. Otherwise one list is
            // kept.
            var count = state.shadow.shadowsMultimenu !=null && state.shadow.shadowsMultimenu.Length>0 ? state.shadow.shadowsMultimenu.Length : 1;
            if (shadowList.Count < count)
            {
                // Creates the missing lists; each list's clicks route to ClickElement until Hide.
                for(var i=count- shadowList.Count; i>0; i--)
                {
                    var shadow = Instantiate(shadowListPrefab, parent);
                    shadow.ClickAsObservable().Subscribe(ClickElement).AddTo(disposable);
                    shadowList.Add(shadow);
                }
            }
            else if (shadowList.Count > count)
            {
                // Surplus lists are only deactivated and kept for reuse; lists within count are
                // reactivated by their own SetInfo.
                for (var i=count; i<shadowList.Count; i++)
                {
                    shadowList[i].gameObject.SetActive(false);
                }
            }

            // Plain mode fills only the first list and hides the price panel.
            if (state.shadow.shadowsMultimenu == null || state.shadow.shadowsMultimenu.Length == 0)
            {
                shadowPrice.Hide();
                shadowList[0].SetInfo(state.shadow.shadows, state.availableShadows, state.currentId);
                return;
            }

            // One list per multimenu; the price panel totals the current choices, shown only when
            // the meta has a price section.
            var price = 0;
            var choices = new Dictionary<string, string>();
            for (var i = 0; i < state.shadow.shadowsMultimenu.Length; i++)
            {
                var choice = shadowList[i].SetInfo(state.shadow, state.availableShadows, state.currentId, state.shadow.shadowsMultimenu[i]);
                // A multimenu with no matching content or no current content adds nothing.
                if (choice == null) continue;
                price += choice.price;
                // A repeated key keeps the later list's value.
                choices[choice.key] = choice.value;
            }
            if (state.shadow.shadowsMultimenuPrice == null)
                shadowPrice.Hide();
            else
                shadowPrice.SetInfo(price, choices, state.shadow.shadowsMultimenuPrice.total_format);
        }
        
        public static bool IsCurrentMultimenu(Dictionary<string, JsonTourMetaData.Shadow> shadows, string currentId, string multichoiceKey, string contentId)
        {
            // True when the current shadow's multichoice maps this key to this content id; false
            // if the current id is unknown or lacks the key.
            return shadows.ContainsKey(currentId) && shadows[currentId].multichoice != null &&
                shadows[currentId].multichoice.ContainsKey(multichoiceKey) && shadows[currentId].multichoice[multichoiceKey] == contentId;
        }

        #endregion


        private void ClickElement(ShadowButton.IInfoButton infoButton)
        {
            // Any other info type is ignored.
            switch (infoButton)
            {
                case ShadowButton.InfoButtonLinear infoButtonLinear:
                    shadowPresenter.Dispatch(new ShadowIntent.ClickShadow(infoButtonLinear.id, infoButtonLinear.shadow));
                    break;
                case ShadowButton.InfoButtonMultimenu infoButtonMultimenu:
                    shadowPresenter.Dispatch(new ShadowIntent.ClickMultimenuShadow(infoButtonMultimenu.content, infoButtonMultimenu.multichoiceKey));
                    break;
            }
        }
        
        private void InvoiceClick(ShadowInvoice invoice)
        {
            // The invoice object from ShadowPrice is forwarded unchanged.
            shadowPresenter.Dispatch(new ShadowIntent.Invoice(invoice));
        }
        
    }
}
