using System;
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using UnityEngine;
using Action = Core.TourModules.ActionModule.Action;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A tour's meta as the server sends it: the tour, the bases of its relative file addresses and
    /// the full meta. Points are called skyboxes here.
    /// </summary>
    public class JsonTourMetaData
    {
        public int id;
        public string title;
        public string[] baseurls;
        public MetaFull meta_full;

        public class MetaFull
        {
            public int? start_skybox;
            public Dictionary<int, Skybox> skyboxes;
            public Dictionary<int, JsonFloor> floors;
            public Dictionary<string, Overlay> overlays;
            public Dictionary<string, Action> actions;
            public Dictionary<string, Shadow> shadows;
            public ShadowMultimenu[] shadowsMultimenu;
            public ShadowMultimenuPrice shadowsMultimenuPrice;
            public Audio audio;
            public JsonBounds bounds;
            public bool dollhouse;
        }

        /// <summary>
        /// faces: per resolution, the six cube faces in the order right, left, up, down, front,
        /// back; shadows: the same per shadow id, for the shadows this point has.
        /// </summary>
        public class Skybox
        {
            public Vector3 pos;
            public int floor;
            public StringI18n? title;
            public Dictionary<int, Uri[]> faces;
            public string[] overlays;
            public Dictionary<string, Dictionary<int, Uri[]>> shadows;
        }

        public class JsonFloor
        {
            public StringI18n? title;
            public Uri big_image;
            public Uri small_image;
        }

        /// <summary>
        /// A finishing variant of the tour; multichoice gives, per multimenu key, the content id it
        /// stands for.
        /// </summary>
        public class Shadow
        {
            public const string DefaultId = "default";

            public string title;
            public bool disabled;
            public Dictionary<string, string> multichoice;
        }

        /// <summary>
        /// One choice among the shadows, e.g. the flooring, with its options and their prices.
        /// </summary>
        public class ShadowMultimenu
        {
            public string multichoice_key;
            public Content[] contents;

            public class Content
            {
                public string id;
                public string title;
                public int price;
            }
        }

        /// <summary>
        /// item_format shows an option with a price: {0} the title, {1} the price; total_format the
        /// total of the chosen options as {0}.
        /// </summary>
        public class ShadowMultimenuPrice
        {
            public string item_format;
            public string total_format;
        }

        public class Audio
        {
            public Uri url;
            public bool loop;
            public float volume = 1f;
        }

        public class JsonBounds
        {
            public Vector3 min;
            public Vector3 max;
        }
    }
}
