/*
 * Implements a dropdown-like selector for one group of shadows: one fixed header button shows the
 * current choice, and a pool of buttons under parent lists the rest. One SetInfo overload fills it
 * from plain shadows; the other fills it from one multimenu's contents and also returns the
 * current content's price choice. With exactly two options no list opens, and the header click
 * directly emits the other option; otherwise ShowListOrChange toggles the list open and closed.
 * Clicks from pooled buttons are relayed through ClickAsObservable, and Hide drops those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using Core.Utils.TourMetaDataDeserializing;
using UnityEngine;
using UniRx;

namespace UiKit.Shadow
{
    public class ShadowList : MonoBehaviour
    {
        [SerializeField] private ShadowButton prefab;
        [SerializeField] private Transform parent;
        [SerializeField] private GameObject border;
        
        [SerializeField] private GameObject triangleDown;
        [SerializeField] private GameObject triangleUp;

        [SerializeField] private GameObject firstActive;
        [SerializeField] private GameObject secondActive;
        [SerializeField] private ShadowButton currentShadowButton;

        /// <summary>
        /// The pool only grows and is not destroyed by this class; extra buttons are deactivated.
        /// </summary>
        private readonly List<ShadowButton> shadowButtons = new();
        private readonly CompositeDisposable disposable = new();
        private readonly Subject<ShadowButton.IInfoButton> clickSubject = new();

        /// <summary>
        /// Set only when there are exactly two options; it holds the option that is not current, so
        /// a header click switches straight to it.
        /// </summary>
        private ShadowButton.IInfoButton infoButton;

        public IObservable<ShadowButton.IInfoButton> ClickAsObservable()
        {
            return clickSubject;
        }
        
        public void SetInfo(Dictionary<string, JsonTourMetaData.Shadow> shadows, List<string> availableShadows, string currentId)
        {
            gameObject.SetActive(true);
            // The list starts collapsed after every refill.
            parent.gameObject.SetActive(false);
            if (border != null)
            {
                border.SetActive(true);
            }
            var currentIndex = 0;
            for (int i=0; i<availableShadows.Count; i++)
            {
                // The second clause does not depend on i, so a default current id missing from the
                // list stops at index 0; an unmatched id also leaves index 0.
                if (currentId == availableShadows[i] || (currentId == JsonTourMetaData.Shadow.DefaultId && !availableShadows.Contains(currentId)))
                {
                    currentIndex = i;
                    break;
                }
            }
            
            // Throws on an empty list or when an available id has no entry in shadows.
            currentShadowButton.SetInfo(availableShadows[currentIndex], shadows[availableShadows[currentIndex]]);
            currentShadowButton.SetUI(ShadowButton.TypeShadowUI.onlyOne);

            // With two options the header toggles between them: firstActive or secondActive marks
            // which one is current, and no triangle shows.
            if (availableShadows.Count == 2)
            {
                var otherIndex = currentIndex == 0 ? 1 : 0;
                infoButton = new ShadowButton.InfoButtonLinear(availableShadows[otherIndex], shadows[availableShadows[otherIndex]]);
                firstActive.SetActive(currentIndex == 0);
                secondActive.SetActive(currentIndex == 1);
                triangleDown.SetActive(false);
                triangleUp.SetActive(false);
            }
            else
            {
                infoButton = null;
                firstActive.SetActive(false);
                secondActive.SetActive(false);
                triangleDown.SetActive(true);
                triangleUp.SetActive(false);
                // A list of n options needs n-1 pooled buttons, because the current option sits in
                // the header.
                if (shadowButtons.Count < availableShadows.Count - 1)
                {
                    AddElements(availableShadows.Count - 1 - shadowButtons.Count);
                }
                for (var i=0; i<availableShadows.Count-1; i++)
                {
                    // k skips the current index: with 4 options and currentIndex 1, buttons 0, 1
                    // and 2 show options 0, 2 and 3.
                    var k = i < currentIndex ? i : i + 1;
                    shadowButtons[i].SetInfo(availableShadows[k], shadows[availableShadows[k]]);
                    // The last visible pooled button gets the last style; all others get
                    // defaultType.
                    shadowButtons[i].SetUI(i == availableShadows.Count-2 ? ShadowButton.TypeShadowUI.last : ShadowButton.TypeShadowUI.defaultType);
                }
                // Pooled buttons left over from a longer earlier list are hidden.
                for (var i=availableShadows.Count-1; i<shadowButtons.Count; i++)
                {
                    shadowButtons[i].gameObject.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Keeps, in menu order, each content whose id equals the value some available shadow holds
        /// under this multimenu's key; a content is added once even if several shadows match.
        /// </summary>
        public PriceChoice SetInfo(ShadowInfo shadowInfo, List<string> availableShadows, string currentId, JsonTourMetaData.ShadowMultimenu shadowMultimenu)
        {
            List<JsonTourMetaData.ShadowMultimenu.Content> contents = new ();
            foreach (var contentMultimenu in shadowMultimenu.contents)
            {
                foreach (var availableShadow in availableShadows)
                {
                    if (shadowInfo.shadows.ContainsKey(availableShadow) && shadowInfo.shadows[availableShadow].multichoice != null &&
                        shadowInfo.shadows[availableShadow].multichoice.ContainsKey(shadowMultimenu.multichoice_key) &&
                        contentMultimenu.id == shadowInfo.shadows[availableShadow].multichoice[shadowMultimenu.multichoice_key])
                    {
                        contents.Add(contentMultimenu);
                        break;
                    }
                }
            }
            // With no matching content the whole list hides and returns null, which ShadowView
            // skips when totaling.
            if (contents.Count==0)
            {
                gameObject.SetActive(false);
                return null;
            }
            gameObject.SetActive(true);
            parent.gameObject.SetActive(false);
            
            if (border != null)
            {
                border.SetActive(true);
            }

            // result stays null when no content matches the current shadow; the header then shows
            // content 0, but no price is reported.
            var result = default(PriceChoice);
           
            var currentIndex = 0;
            // Null when the shadow info has no price section, which leaves labels without prices.
            var itemFormat = shadowInfo.shadowsMultimenuPrice?.item_format;
            for (var i=0; i<contents.Count; i++)
            {
                if (ShadowView.IsCurrentMultimenu(shadowInfo.shadows, currentId, shadowMultimenu.multichoice_key, contents[i].id))
                {
                    currentIndex = i;
                    // Records the price, key and content id of the current option for ShadowView
                    // to sum.
                    result = new PriceChoice(contents[i].price, shadowMultimenu.multichoice_key, contents[i].id);
                    break;
                }
            }
           
            currentShadowButton.SetInfo(contents[currentIndex], shadowMultimenu.multichoice_key, itemFormat);
            currentShadowButton.SetUI(ShadowButton.TypeShadowUI.onlyOne);
            
            // Same two-option and list logic as the plain overload, with content entries in place
            // of shadow ids.
            if (contents.Count == 2)
            {
                var otherIndex = currentIndex == 0 ? 1 : 0;
                infoButton = new ShadowButton.InfoButtonMultimenu(contents[otherIndex], shadowMultimenu.multichoice_key);
                firstActive.SetActive(currentIndex == 0);
                secondActive.SetActive(currentIndex == 1);
                triangleDown.SetActive(false);
                triangleUp.SetActive(false);
            }
            else
            {
                infoButton = null;
                firstActive.SetActive(false);
                secondActive.SetActive(false);
                triangleDown.SetActive(true);
                triangleUp.SetActive(false);
                if (shadowButtons.Count < contents.Count - 1)
                {
                    AddElements(contents.Count - 1 - shadowButtons.Count);
                }
                for (var i=0; i<contents.Count-1; i++)
                {
                    var k = i < currentIndex ? i : i + 1;
                    shadowButtons[i].SetInfo(contents[k], shadowMultimenu.multichoice_key, itemFormat);
                    shadowButtons[i].SetUI(i == contents.Count-2 ? ShadowButton.TypeShadowUI.last : ShadowButton.TypeShadowUI.defaultType);
                }
                for (var i=contents.Count-1; i<shadowButtons.Count; i++)
                {
                    shadowButtons[i].gameObject.SetActive(false);
                }
            }
            return result;
        }
        
        #region ShowList

        /// <summary>
        /// New buttons go under parent, and their clicks are relayed until Hide clears the
        /// subscriptions.
        /// </summary>
        private void AddElements(int delta)
        {
            for (var i = 0; i < delta; i++)
            {
                var newShadow = Instantiate(prefab, parent);
                newShadow.ClickAsObservable().Subscribe(ClickElement).AddTo(disposable);
                shadowButtons.Add(newShadow);
            }
        }

        public void Hide()
        {
            // Only the click subscriptions go; the pooled buttons remain, so their later clicks
            // are not relayed.
            disposable.Clear();
        }
        
        private void ClickElement(ShadowButton.IInfoButton obj)
        {
            clickSubject.OnNext(obj);
        }

        public void ShowListOrChange()
        {
            // Two-option mode emits the other option instead of opening a list.
            if (infoButton != null)
            {
                clickSubject.OnNext(infoButton);
                return;
            }
            // Closing the open list restores the down triangle, the single-button style and the
            // border.
            if (parent.gameObject.activeSelf)
            {
                parent.gameObject.SetActive(false);
                triangleDown.SetActive(true);
                triangleUp.SetActive(false);                
                currentShadowButton.SetUI(ShadowButton.TypeShadowUI.onlyOne);
                if (border != null)
                {
                    border.SetActive(true);
                }
            }
            else
            {
                // Opening gives the header the first style, ahead of pooled buttons whose last one
                // has the last style, and hides the border while open.
                parent.gameObject.SetActive(true);
                triangleDown.SetActive(false);
                triangleUp.SetActive(true);
                currentShadowButton.SetUI(ShadowButton.TypeShadowUI.first);
                if (border != null)
                {
                    border.SetActive(false);
                }
            }
        }

        #endregion

        #region Structure
        
        /// <summary>
        /// Holds the price and key/value of the current choice in one multimenu; ShadowView sums
        /// the prices and maps each key to its value.
        /// </summary>
        public class PriceChoice
        {
            public readonly int price;
            public readonly string key;
            public readonly string value;

            public PriceChoice(int price, string key, string value)
            {
                this.price = price;
                this.key = key;
                this.value = value;
            }
        }

        #endregion
    }
}
