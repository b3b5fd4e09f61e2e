/*
 * Maps a floor id and an image type to that floor's image uri in the tour metadata given to Init,
 * until Done drops that metadata.
 */
using System;
using Core.Utils.TourMetaDataDeserializing;

namespace UiKit.Minimap
{
    public class MinimapTextureUriUseCase
    {
        private TourMetaData meta;

        public void Init(TourMetaData meta)
        {
            this.meta = meta;
        }

        public Uri GetUri(int floorId, MinimapImageType imageType)
        {
            // Returns null when there is no metadata or the floor id is unknown; Large selects
            // BigImage and every other type selects SmallImage.
            if (meta == null || !meta.Floor.ContainsKey(floorId))
                return null;

            Floor floor = meta.Floor[floorId];

            switch (imageType)
            {
                case MinimapImageType.Large:
                    return floor.BigImage;
                default:
                    return floor.SmallImage;
            }
        }

        public void Done()
        {
            meta = null;
        }
    }
}
