/*
 * Fills a popup panel from an ActionPopupState. It sets the background colour, shows or hides the
 * title and body, and picks black or white text for contrast. It also loads and sizes an optional
 * image and keeps a pool of PopupButton instances matched to the state's button list. Render may
 * be called many times on one instance. The buttons list and renderedState carry over between
 * calls, so buttons are reused and a stale image load can be spotted. Buttons created at runtime
 * get their INeedInjectBeforeUse components injected through the container field.
 */
using Core.TourModules.ActionModule;
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using TMPro;
using UiKit.Zenject;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Action.Popup
{
    public class Popup : MonoBehaviour, INeedInjectBeforeUse
    {
        [SerializeField] private Image bg;
        [SerializeField] private GameObject titleObj;
        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private TextMeshProUGUI body;
        [SerializeField] private LayoutElement imageLayoutElement;
        [SerializeField] private Image image;
        [SerializeField] private PopupButton buttonPrefab;
        [SerializeField] private Transform buttonParent;
        [Inject] private DiContainer container;

        /// <summary>
        /// Pool of button instances kept in step with state.buttons; entries are added at the end
        /// when more are needed and removed from the end when fewer are needed.
        /// </summary>
        private readonly List<PopupButton> buttons = new List<PopupButton>();
        /// <summary>
        /// Last state passed to Render; compared by reference after the image await.
        /// </summary>
        private ActionPopupState renderedState;

        /// <summary>
        /// async void: a caller cannot await the image load, and an exception thrown after the
        /// await is not passed back to the caller. An image load that finishes after a later Render
        /// is dropped, so it does not overwrite the newer popup.
        /// </summary>
        public async void Render(ActionPopupState state, Func<Uri, bool, UniTask<Sprite>> getTextureFunc)
        {
            renderedState = state;
            bg.color = state.bg;

            titleObj.SetActive(!string.IsNullOrEmpty(state.title));
            title.text = state.title;
            body.gameObject.SetActive(!string.IsNullOrEmpty(state.body));
            body.text = state.body;
            // Text colour follows the summed RGB of the background: a light grey of 0.9 per
            // channel sums to 2.7, over 1.5, so text is black; a dark blue of (0.1, 0.2, 0.5) sums
            // to 0.8, so text is white. Buttons reuse this colour.
            var textColor = state.bg.r + state.bg.g + state.bg.b > 1.5f ? Color.black : Color.white;
            title.color = textColor;
            body.color = textColor;

            if (state.image != null && getTextureFunc != null)
            {
                // The image container is shown before the load finishes, so it is visible while
                // the sprite is fetched.
                imageLayoutElement.gameObject.SetActive(true);
                var sprite = await getTextureFunc(state.image, false);
                // Returning here also skips the button update below for this older state.
                if (renderedState != state)
                    return;
                image.sprite = sprite;
                // Images are never scaled up. A texture narrower than the container keeps its
                // pixel size; a wider one shrinks to the container width, with height scaled in
                // proportion. Example: a container 300 wide with a 600x400 texture gives 300x200,
                // while a 200x100 texture stays 200x100.
                var width = imageLayoutElement.GetComponent<RectTransform>().sizeDelta.x;
                var imageWidth = Mathf.Min(sprite.texture.width, width);
                var imageHeight = sprite.texture.width < width
                    ? sprite.texture.height
                    : sprite.texture.height * width / sprite.texture.width;
                image.GetComponent<RectTransform>().sizeDelta = new Vector2(imageWidth, imageHeight);
                // Minimum sizes make the layout reserve the computed image size.
                imageLayoutElement.minWidth = imageWidth;
                imageLayoutElement.minHeight = imageHeight;
            }
            else
            {
                imageLayoutElement.gameObject.SetActive(false);
            }

            if (state.buttons != null && state.buttons.Count > 0)
            {
                buttonParent.gameObject.SetActive(true);
                if (buttons.Count < state.buttons.Count)
                {
                    // Unity's Instantiate does not run Zenject injection, so each new button's
                    // INeedInjectBeforeUse components, including inactive ones, are injected here
                    // by hand.
                    var delta = state.buttons.Count - buttons.Count;
                    for (var i = 0; i < delta; i++)
                    {
                        var button = Instantiate(buttonPrefab, buttonParent);
                        buttons.Add(button);

                        var childInjectables = button.gameObject
                            .GetComponentsInChildren<INeedInjectBeforeUse>(true);

                        foreach (var childInjectable in childInjectables)
                            container.Inject(childInjectable);
                    }
                }
                else if (buttons.Count > state.buttons.Count)
                {
                    // Surplus buttons are removed from the end; the list shrinks at once while
                    // Unity destroys the objects at the end of the frame.
                    for (var i = buttons.Count - 1; i >= state.buttons.Count; i--)
                    {
                        Destroy(buttons[i].gameObject);
                        buttons.RemoveAt(i);
                    }
                }

                // After resizing, buttons.Count equals state.buttons.Count, so index i is valid in
                // both lists.
                for (var i = 0; i < buttons.Count; i++)
                    buttons[i].SetInfo(state.buttons[i], textColor);
            }
            else
            {
                buttonParent.gameObject.SetActive(false);
            }
        }
    }
}
