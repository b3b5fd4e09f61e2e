/*
 * Turns raw meta JSON into a TourMetaData in one pass through Execute. It parses with the shared
 * converter settings, then checks and resolves actions, overlays and shadows before building
 * points from them. Actions, overlays and buttons are changed in place, with their relative
 * addresses replaced by absolute ones. Points feed the common resolutions, floors and bounds.
 * Checks made after parsing fail with a FormatException built by Bad, while malformed JSON and
 * converter errors surface as Json.NET exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Newtonsoft.Json;
using UnityEngine;
using Action = Core.TourModules.ActionModule.Action;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// Reads a tour's meta (JsonTourMetaData) into a TourMetaData. Relative file addresses resolve
    /// against the first base url (itself against the app domain), relative links against the app
    /// domain. Throws when the meta cannot be played: not JSON, no points, a start point or faces
    /// missing, an unknown widget or action type, or a key that refers to nothing.
    /// </summary>
    public static class TourMetaDataDeserializer
    {
        /// <summary>
        /// Every face array, for points and shadows, must hold exactly this many addresses.
        /// </summary>
        private const int CubeFaces = 6;

        /// <summary>
        /// One shared settings object holds the meta converters. DateParseHandling.None makes the
        /// reader leave date-like strings as written instead of turning them into dates.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = MetaJsonConverters.Create(),
            DateParseHandling = DateParseHandling.None
        };

        /// <summary>
        /// lang picks the text of titles, floorTitle supplies a title for floors without one, and
        /// appDomain must be absolute because every relative address is resolved against it or
        /// against a base built from it.
        /// </summary>
        public static TourMetaData Execute(string rawJson, string lang, Func<int, string> floorTitle, Uri appDomain)
        {
            if (appDomain == null || !appDomain.IsAbsoluteUri)
                throw new ArgumentException("The app domain must be an absolute address", nameof(appDomain));

            var json = JsonConvert.DeserializeObject<JsonTourMetaData>(rawJson, Settings);
            // A raw JSON of "null", or a document without meta_full, ends up here as a
            // FormatException.
            var meta = json?.meta_full ?? throw Bad("there is no meta_full");
            if (meta.skyboxes == null || meta.skyboxes.Count == 0)
                throw Bad("the tour has no points");
            var files = FilesBase(json.baseurls, appDomain);

            // Actions are checked first because ResolveOverlay checks overlay action keys against
            // this dictionary. A missing dictionary becomes empty, so any overlay that names an
            // action then fails.
            var actions = meta.actions ?? new Dictionary<string, Action>();
            foreach (var pair in actions)
                ResolveAction(pair.Key, pair.Value, files, appDomain, meta.skyboxes);
            var overlays = meta.overlays ?? new Dictionary<string, Overlay>();
            foreach (var pair in overlays)
                ResolveOverlay(pair.Key, pair.Value, files, actions);
            // Shadows are built before points because ToPoint checks each point's shadow keys
            // against them.
            var shadows = Shadows(meta);

            var points = meta.skyboxes.ToDictionary(
                pair => pair.Key,
                pair => ToPoint(pair.Key, pair.Value, lang, files, overlays, actions, shadows.shadows));
            var resolutions = Resolutions(points.Values);

            // Without start_skybox, the smallest point id is used. For example, with points 3, 7
            // and 12, the start is 3.
            var start = meta.start_skybox ?? points.Keys.Min();
            if (!points.ContainsKey(start))
                throw Bad($"the start point {start} does not exist");

            return new TourMetaData(
                resolutions,
                Floors(meta.floors, points.Values, lang, floorTitle, files),
                points,
                start,
                shadows,
                Audio(meta.audio, files),
                Bounds(meta.bounds, points.Values),
                meta.dollhouse);
        }

        /// <summary>
        /// Picks the first non-empty base url, resolved against appDomain. With none, files resolve
        /// against appDomain itself.
        /// </summary>
        private static Uri FilesBase(string[] baseurls, Uri appDomain)
        {
            var baseurl = baseurls?.FirstOrDefault(url => !string.IsNullOrEmpty(url));
            if (baseurl == null)
                return appDomain;
            var files = new Uri(appDomain, baseurl);
            // A trailing slash is added so that relative files are appended to the base instead of
            // replacing its last segment. For example, a base of "cdn/tour1" plus "r.jpg" gives
            // ".../cdn/tour1/r.jpg" rather than ".../cdn/r.jpg".
            return files.AbsolutePath.EndsWith("/") ? files : new Uri(files.AbsoluteUri + "/");
        }

        /// <summary>
        /// Null and absolute addresses come back unchanged. Only relative ones are combined with
        /// the base.
        /// </summary>
        private static Uri Resolve(Uri uri, Uri against)
        {
            return uri == null || uri.IsAbsoluteUri ? uri : new Uri(against, uri);
        }

        /// <summary>
        /// Checks one action and rewrites its addresses in place. Media files (popup image, sound,
        /// video) resolve against the files base, while popup link buttons and href links resolve
        /// against appDomain. Types with no case here, such as ActionTour, pass unchanged.
        /// </summary>
        private static void ResolveAction(string key, Action action, Uri files, Uri appDomain,
            Dictionary<int, JsonTourMetaData.Skybox> points)
        {
            switch (action)
            {
                case null:
                    throw Bad($"the action {key} is empty");
                case ActionPopup popup:
                    popup.image = Resolve(popup.image, files);
                    // A missing button list counts as none. Only ButtonActionPopup buttons need a
                    // url; tour buttons are not checked here.
                    foreach (var button in popup.buttons ?? new List<IButtonActionPopup>())
                    {
                        if (button == null)
                            throw Bad($"the popup {key} has an empty button");
                        if (button is ButtonActionPopup link)
                            link.url = Resolve(link.url ?? throw Bad($"a button of the popup {key} has no url"), appDomain);
                    }
                    break;
                case ActionSound sound:
                    sound.url = Resolve(sound.url ?? throw Bad($"the sound {key} has no url"), files);
                    break;
                case ActionVideo video:
                    // Every video entry needs a url. The dictionary is then replaced by a new one
                    // holding the resolved addresses.
                    if (video.urls == null || video.urls.Count == 0 || video.urls.Values.Any(url => url == null))
                        throw Bad($"the video {key} has no files");
                    video.urls = video.urls.ToDictionary(pair => pair.Key, pair => Resolve(pair.Value, files));
                    break;
                case ActionGoto go:
                    // A goto needs at least one target. Only skybox is checked against existing
                    // points, while skybox_offset is accepted as given.
                    if (go.skybox == null && go.skybox_offset == null)
                        throw Bad($"the goto {key} has neither skybox nor skybox_offset");
                    if (go.skybox != null && !points.ContainsKey(go.skybox.Value))
                        throw Bad($"the goto {key} leads to the point {go.skybox}, which does not exist");
                    break;
                case ActionHref href:
                    href.url = Resolve(href.url ?? throw Bad($"the link {key} has no url"), appDomain);
                    break;
                case ActionToggleOverlay toggle:
                    // The toggle's classType must be one of the widget type keys, such as "text".
                    if (toggle.classType == null || !MetaJsonConverters.WidgetTypes.ContainsKey(toggle.classType))
                        throw Bad($"the toggle {key} names the unknown widget type \"{toggle.classType}\"");
                    break;
            }
        }

        private static void ResolveOverlay(string key, Overlay overlay, Uri files, Dictionary<string, Action> actions)
        {
            if (overlay?.widget == null)
                throw Bad($"the overlay {key} has no widget");
            // An empty action list becomes null, so later code sees no list and an empty list the
            // same way.
            if (overlay.actions != null && overlay.actions.Length == 0)
                overlay.actions = null;
            foreach (var action in overlay.actions ?? Array.Empty<string>())
            {
                // After this check every action key is known to exist, which lets ToPoint index
                // actions directly.
                if (action == null || !actions.ContainsKey(action))
                    throw Bad($"the overlay {key} runs the action {action}, which does not exist");
            }

            switch (overlay.widget)
            {
                case Overlay.OverlayPolylineWidget polyline:
                    if (polyline.coords == null)
                        throw Bad($"the polyline {key} has no coords");
                    if (polyline.text != null)
                        CheckText(key, polyline.text);
                    break;
                case Overlay.OverlayPolygonWidget polygon:
                    if (polygon.coords == null)
                        throw Bad($"the polygon {key} has no coords");
                    // Faces must be whole triangles of indices into coords. For example, with 4
                    // coords, [0,1,2,0,2,3] passes, while [0,1,4] fails because its length is not
                    // a multiple of 3 and 4 is out of range.
                    if (polygon.faces != null && (polygon.faces.Length % 3 != 0 ||
                        polygon.faces.Any(index => index < 0 || index >= polygon.coords.Length)))
                        throw Bad($"the faces of the polygon {key} are not triangles of its coords");
                    break;
                case Overlay.OverlayEllipseWidget ellipse:
                    // An ellipse without a border gets a fully transparent one, so later code
                    // always has a border.
                    ellipse.border ??= new Overlay.Border { color = Color.clear };
                    break;
                case Overlay.OverlayImageWidget image:
                    // Both image addresses may be null; Resolve keeps null as null.
                    image.uri = Resolve(image.uri, files);
                    image.url_hover = Resolve(image.url_hover, files);
                    break;
                case Overlay.OverlayTextWidget text:
                    CheckText(key, text);
                    break;
            }
        }

        private static void CheckText(string key, Overlay.OverlayTextWidget text)
        {
            if (text.font == null)
                throw Bad($"the text of the overlay {key} has no font");
        }

        private static ShadowInfo Shadows(JsonTourMetaData.MetaFull meta)
        {
            // A missing shadow dictionary becomes empty. A non-null one is changed in place when
            // the default shadow is added.
            var shadows = meta.shadows ?? new Dictionary<string, JsonTourMetaData.Shadow>();
            foreach (var pair in shadows)
            {
                if (pair.Value == null)
                    throw Bad($"the shadow {pair.Key} is empty");
            }
            // The default shadow is added only if the tour has other shadows. For example,
            // {"night"} gains the default id, while an empty set stays empty.
            if (shadows.Count > 0 && !shadows.ContainsKey(JsonTourMetaData.Shadow.DefaultId))
                shadows[JsonTourMetaData.Shadow.DefaultId] = new JsonTourMetaData.Shadow();

            var multimenus = meta.shadowsMultimenu ?? Array.Empty<JsonTourMetaData.ShadowMultimenu>();
            foreach (var multimenu in multimenus)
            {
                if (multimenu?.multichoice_key == null || multimenu.contents == null ||
                    multimenu.contents.Any(content => content?.id == null))
                    throw Bad("a shadow multimenu lacks its multichoice_key or the ids of its contents");
            }

            return new ShadowInfo
            {
                shadows = shadows,
                shadowsMultimenu = multimenus,
                shadowsMultimenuPrice = meta.shadowsMultimenuPrice
            };
        }

        /// <summary>
        /// Builds one Point, keeping only the overlays it shows and the actions those overlays run.
        /// Each action appears once, however many of its overlays run it.
        /// </summary>
        private static Point ToPoint(int id, JsonTourMetaData.Skybox skybox, string lang, Uri files,
            Dictionary<string, Overlay> overlays, Dictionary<string, Action> actions,
            Dictionary<string, JsonTourMetaData.Shadow> shadows)
        {
            if (skybox == null)
                throw Bad($"the point {id} is empty");

            var pointShadows = new Dictionary<string, Dictionary<int, Uri[]>>();
            foreach (var pair in skybox.shadows ?? new Dictionary<string, Dictionary<int, Uri[]>>())
            {
                // A point may carry faces only for shadows defined at tour level.
                if (!shadows.ContainsKey(pair.Key))
                    throw Bad($"the point {id} has faces for the shadow {pair.Key}, which does not exist");
                pointShadows[pair.Key] = Faces($"the shadow {pair.Key} of the point {id}", pair.Value, files);
            }

            var pointOverlays = new Dictionary<string, Overlay>();
            var pointActions = new Dictionary<string, Action>();
            foreach (var key in skybox.overlays ?? Array.Empty<string>())
            {
                if (key == null || !overlays.TryGetValue(key, out var overlay))
                    throw Bad($"the point {id} shows the overlay {key}, which does not exist");
                pointOverlays[key] = overlay;
                foreach (var action in overlay.actions ?? Array.Empty<string>())
                    pointActions[action] = actions[action];
            }

            return new Point(
                id,
                skybox.pos,
                skybox.floor,
                skybox.title?.GetForLocaleOrDefault(lang) ?? string.Empty,
                Faces($"the point {id}", skybox.faces, files),
                pointShadows,
                pointOverlays,
                pointActions);
        }

        /// <summary>
        /// Each resolution must have exactly six non-null faces. The result is a new dictionary of
        /// new arrays holding resolved addresses, leaving the input unchanged.
        /// </summary>
        private static Dictionary<int, Uri[]> Faces(string owner, Dictionary<int, Uri[]> faces, Uri files)
        {
            if (faces == null || faces.Count == 0)
                throw Bad($"{owner} has no faces");
            var resolved = new Dictionary<int, Uri[]>();
            foreach (var pair in faces)
            {
                if (pair.Value == null || pair.Value.Length != CubeFaces || pair.Value.Any(face => face == null))
                    throw Bad($"{owner} has not {CubeFaces} faces at the resolution {pair.Key}");
                resolved[pair.Key] = pair.Value.Select(face => Resolve(face, files)).ToArray();
            }
            return resolved;
        }

        /// <summary>
        /// Keeps the resolutions that every point has. For example, {512,1024,2048} and
        /// {1024,2048,4096} give [1024, 2048]. Aggregate cannot see an empty list because Execute
        /// has already rejected a tour with no points.
        /// </summary>
        private static IReadOnlyList<int> Resolutions(IEnumerable<Point> points)
        {
            var all = points.ToList();
            var resolutions = all
                .Select(point => (IEnumerable<int>)point.Faces.Keys)
                .Aggregate((common, next) => common.Intersect(next))
                .OrderBy(resolution => resolution)
                .ToList();
            if (resolutions.Count == 0)
                throw Bad("no resolution has faces at every point");
            foreach (var point in all)
            {
                foreach (var shadow in point.Shadows)
                {
                    // Each shadow must cover every common resolution. Extra resolutions in a
                    // shadow are allowed.
                    if (resolutions.Any(resolution => !shadow.Value.ContainsKey(resolution)))
                        throw Bad($"the shadow {shadow.Key} of the point {point.Id} lacks a resolution the tour has");
                }
            }
            return resolutions;
        }

        /// <summary>
        /// Every floor the meta lists or a point stands on, by ascending id; a floor without a title
        /// gets floorTitle of its id.
        /// </summary>
        private static Dictionary<int, Floor> Floors(Dictionary<int, JsonTourMetaData.JsonFloor> floors,
            IEnumerable<Point> points, string lang, Func<int, string> floorTitle, Uri files)
        {
            floors ??= new Dictionary<int, JsonTourMetaData.JsonFloor>();
            return floors.Keys
                .Concat(points.Select(point => point.FloorId))
                .Distinct()
                .OrderBy(id => id)
                .ToDictionary(id => id, id =>
                {
                    // A floor id that comes only from a point has no JSON entry. It gets
                    // floorTitle as its title and null images.
                    floors.TryGetValue(id, out var floor);
                    var title = floor?.title?.GetForLocaleOrDefault(lang);
                    return new Floor(
                        string.IsNullOrEmpty(title) ? floorTitle(id) : title,
                        Resolve(floor?.big_image, files),
                        Resolve(floor?.small_image, files));
                });
        }

        /// <summary>
        /// A tour without audio gives null. Volume is clamped to 0..1, so 1.5 becomes 1 and -0.2
        /// becomes 0.
        /// </summary>
        private static TourAudio Audio(JsonTourMetaData.Audio audio, Uri files)
        {
            if (audio == null)
                return null;
            var url = audio.url ?? throw Bad("the tour audio has no url");
            return new TourAudio(Resolve(url, files), new TourAudioOptions(audio.loop, Mathf.Clamp01(audio.volume)));
        }

        /// <summary>
        /// The meta's bounds, else the box around the points.
        /// </summary>
        private static Bounds Bounds(JsonTourMetaData.JsonBounds bounds, IEnumerable<Point> points)
        {
            var result = new Bounds();
            if (bounds != null)
            {
                // Min and Max are taken per axis, so swapped corners still form a valid box. For
                // example, min (0,5,0) and max (2,1,3) give (0,1,0) to (2,5,3).
                result.SetMinMax(Vector3.Min(bounds.min, bounds.max), Vector3.Max(bounds.min, bounds.max));
                return result;
            }
            // Positions are never empty because Execute has already rejected a tour with no
            // points. A single point gives a box of zero size.
            var positions = points.Select(point => point.Position).ToList();
            result.SetMinMax(positions[0], positions[0]);
            foreach (var position in positions)
                result.Encapsulate(position);
            return result;
        }

        /// <summary>
        /// Every check above fails through here. For example, Bad("the tour has no points") gives
        /// "Unusable tour meta: the tour has no points."
        /// </summary>
        private static FormatException Bad(string problem)
        {
            return new FormatException($"Unusable tour meta: {problem}.");
        }
    }
}
