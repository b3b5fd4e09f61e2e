/*
 * Holds immutable state for the shadow selector: the shadow metadata, the filtered list of
 * selectable shadow ids and the current id. Static builders derive each new state from the
 * previous one. The parameterless constructor leaves all fields null.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Utils.TourMetaDataDeserializing;
using UiKit.Base;

namespace UiKit.Shadow
{
    public class ShadowState : IState
    {
        public readonly ShadowInfo shadow;
        public readonly List<string> availableShadows;
        public readonly string currentId;

        private ShadowState()
        {
        }

        public ShadowState(ShadowInfo shadow, List<string> availableShadows, string currentId)
        {
            this.shadow = shadow;
            this.availableShadows = availableShadows;
            this.currentId = currentId;
        }
        
        public static ShadowState CreateEmptyState()
        {
            return new ShadowState();
        }
        
        public static ShadowState ChangeCurrent(ShadowState state, string currentId)
        {
            return new ShadowState(state.shadow, state.availableShadows, currentId);
        }
        
        public static ShadowState ChangeShadows(ShadowInfo shadow)
        {
            return new ShadowState(shadow, null, JsonTourMetaData.Shadow.DefaultId);
        }
        
        public static ShadowState ChangeAvailableShadows(ShadowState state, string[] availableShadows)
        {
            // Without shadow data, or with an empty input, the list becomes null, which ShadowView
            // treats as nothing to show.
            if (state.shadow == null || state.shadow.shadows == null || state.shadow.shadows.Count == 0 || 
                availableShadows==null || availableShadows.Length == 0)
            {
                return new ShadowState(state.shadow, null, state.currentId);
            }
            var result = new List<string>();
            foreach (var shadow in availableShadows)
            {
                // Ids missing from the metadata or marked disabled are dropped; input order is
                // kept.
                if (state.shadow.shadows.ContainsKey(shadow) && !state.shadow.shadows[shadow].disabled)
                {
                    result.Add(shadow);
                }
            }
            // The default id is put first whenever any shadow survives; for example, [a, b] with
            // both enabled becomes [default, a, b].
            if (result.Count > 0 && !result.Contains(JsonTourMetaData.Shadow.DefaultId))
            {
                result.Insert(0, JsonTourMetaData.Shadow.DefaultId);
            }
            return new ShadowState(state.shadow, result, state.currentId);
        }
    }
}
