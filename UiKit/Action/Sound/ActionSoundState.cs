/*
 * Immutable pair of the sound to play and the tour object whose audio module it joins. Each
 * CreateState overload replaces one half and takes the other from the previous state, which must
 * not be null.
 */
using Core;
using Core.TourModules.ActionModule;
using Domain.Entities;
using UiKit.Base;
using UiKit.VR;
using UnityEngine;

namespace UiKit.Action.Sound
{
    public class ActionSoundState:IState
    {
        public readonly ActionSound ActionSound;
        public readonly ITourObject TourObject;

        private ActionSoundState(ActionSound actionSound, ITourObject tourObject)
        {
            ActionSound = actionSound;
            TourObject = tourObject;
        }
        
        public static ActionSoundState CreateEmptyState()
        {
            // Both halves start as null, which means no sound and no tour.
            return new ActionSoundState(null, null);
        }

        public static ActionSoundState CreateState(ActionSound action, ActionSoundState value)
        {
            return new ActionSoundState(action, value.TourObject);
        }

        public static ActionSoundState CreateState(ITourObject tourObject, ActionSoundState value)
        {
            return new ActionSoundState(value.ActionSound, tourObject);
        }
    }
}
