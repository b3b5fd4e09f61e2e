using System;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A floor of the tour with its minimap images (null when it has none).
    /// </summary>
    public class Floor
    {
        public string Title { get; }
        public Uri BigImage { get; }
        public Uri SmallImage { get; }

        public Floor(string title, Uri bigImage, Uri smallImage)
        {
            Title = title;
            BigImage = bigImage;
            SmallImage = smallImage;
        }
    }
}
