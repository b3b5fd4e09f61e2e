/*
 * Immutable snapshot of what the popup view draws. A hidden state carries only a display mode; its
 * colour stays black, its button list empty, its strings null and its position zero, from the
 * field initializers. A shown state takes the popup's background, size, image, buttons and
 * position. It also picks the title and body text for the configured language.
 */
using Core.TourModules.ActionModule;
using Domain.Entities;
using System;
using System.Collections.Generic;
using UiKit.Base;
using UiKit.VR;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public class ActionPopupState:IState
    {
        public readonly DisplayMode displayMode;
        public readonly bool isShow;
        public readonly Vector3 position;
        public readonly Color bg = Color.black;
        public readonly PopupSize size;
        public readonly string title;
        public readonly string body;
        public readonly Uri image;
        public readonly List<IButtonActionPopup> buttons = new ();

        private ActionPopupState(DisplayMode displayMode, Vector3 position, Color bg, PopupSize size, string title, string body, Uri image, List<IButtonActionPopup> buttons)
        {
            this.displayMode = displayMode;
            isShow = true;
            this.position = position;
            this.bg = bg;
            this.size = size;
            this.title = title;
            this.body = body;
            this.image = image;
            this.buttons = buttons;
        }
        
        private ActionPopupState(DisplayMode displayMode)
        {
            this.displayMode = displayMode;
            isShow = false;
        }

        public static ActionPopupState CreateEmptyState()
        {
            // The first state is hidden and assumes TV mode until a mode is applied.
            return new ActionPopupState(DisplayMode.TvMode);
        }
        
        public static ActionPopupState CreateState(DisplayMode displayMode)
        {
            return new ActionPopupState(displayMode);
        }

        public static ActionPopupState CreateState(ActionPopup action, Vector3 position, ActionPopupState state)
        {
            // A null action hides the popup but keeps the previous display mode; state must not be
            // null on this path.
            if (action is null)
                return new ActionPopupState(state.displayMode);
            
            // Title and body fall back to empty strings when they are absent or when no language
            // is configured. Otherwise the text for that locale is used, or its default.
            var culture = Configuration.Value<string>(Cfg.Lang);
            return new ActionPopupState(
                state.displayMode,
                position,
                action.bg,
                action.size,
                action.title.HasValue && !string.IsNullOrEmpty(culture) ? action.title.Value.GetForLocaleOrDefault(culture) : string.Empty,
                action.body.HasValue && !string.IsNullOrEmpty(culture) ? action.body.Value.GetForLocaleOrDefault(culture) : string.Empty,
                action.image,
                action.buttons
            );
        }
    }
}
