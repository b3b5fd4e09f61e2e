/*
 * Builds a scene entirely in code. Root objects are created inactive and recorded in the shared
 * Roots list. Their serialized fields are then filled by reflection through Wire, which also
 * destroys whatever object a field held before. ViewPrefabs makes one prefab per view, and
 * Complete fills each in: it adds nested objects, reparents parts and joins widget events to
 * handlers from the Joins table. The roots are only handed to context.Run once everything is
 * wired, and only afterwards are they activated, except the three navigators. BuildPerformance
 * clears the same Roots list and builds only the asset-access measurement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App.Presentation;
using App.Ui.Auth;
using App.Ui.Loading;
using App.Ui.Navigator;
using App.Ui.Toast;
using App.Tour;
using App.Violation;
using App.VR;
using CompositionRoot;
using SharedGateways;
using UiKit.Action.Video;
using UiKit.ActionVideoConnected;
using UiKit.BadgesComponents;
using UiKit.Base;
using UiKit.Connected;
using UiKit.DownloadManager;
using UiKit.ControlPlayer;
using UiKit.Loading;
using UiKit.Logout;
using UiKit.Minimap;
using UiKit.MinimapMarker;
using UiKit.OpenDownloadManager;
using UiKit.Settings;
using UiKit.SettingsConnected;
using UiKit.Toast;
using UiKit.Utils;
using UiKit.Utils.DumbTransform;
using UiKit.ViewController;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx.Triggers;
using Zenject;

namespace Host
{
    /// <summary>
    /// What the scene and prefab files held: the root objects with their references, and one blank
    /// prefab per view (a connected view holding the views it shows together).
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Maps each connected view type to the component types placed under it. ViewPrefabs gives
        /// each listed type its own child object with a RectTransform inside the connected view's
        /// prefab, and the connected view's "views" field later receives every BaseView among those
        /// children.
        /// </summary>
        private static readonly Dictionary<Type, Type[]> ConnectedViews = new Dictionary<Type, Type[]>
        {
            [typeof(LoadingConnectedView)] = new[] {typeof(LoadingView)},
            [typeof(ToastConnectedView)] = new[] {typeof(ToastView)},
            [typeof(MinimapConnectedView)] = new[] {typeof(MinimapView), typeof(MinimapMarkerView), typeof(ControlPlayerView), typeof(App.Ui.Minimap.MinimapAttacher)},
            [typeof(SettingsConnectedView)] = new[] {typeof(SettingsView), typeof(VolumeSliderView), typeof(LogoutView), typeof(OpenDownloadManagerView)},
            [typeof(ActionVideoConnectedView)] = new[] {typeof(ActionVideoView)}
        };

        /// <summary>
        /// Every object made by Root lands here, so Build can pass them to the context and activate
        /// them together. Build and BuildPerformance both clear it first, so it holds only the
        /// roots of the last build.
        /// </summary>
        private static readonly List<GameObject> Roots = new List<GameObject>();

        /// <summary>
        /// The order of steps matters: fields are wired while every root is still inactive, and the
        /// injection context runs before any root is switched on.
        /// </summary>
        public static void Build()
        {
            // Without clearing, roots from an earlier build would also be passed to the context
            // and activated.
            Roots.Clear();
            var context = Root<SceneContext>("SceneContext");
            var project = context.gameObject.AddComponent<ProjectDiInstaller>();
            var scene = context.gameObject.AddComponent<SceneDiInstaller>();
            // The project installer goes into the context's list before the scene installer. Both
            // components live on the context's own object.
            context.Installers.Add(project);
            context.Installers.Add(scene);

            var panelCanvas = Root<Canvas>("PanelCanvas");
            var lobby = Root<LobbyNavigator>("LobbyNavigator");
            var loading = Root<LoadingNavigator>("LoadingNavigator");
            var tourPlayer = Root<TourPlayerNavigator>("TourPlayerNavigator");
            foreach (var navigator in new BaseView[] {lobby, tourPlayer})
            {
                Wire(navigator, "panelCanvas", panelCanvas.transform);
                // Looks at the navigator's fields holding a Transform (a RectTransform counts) and
                // picks those whose object name, not field name, ends in "Canvas". Each such
                // object gets a Canvas if it lacks one.
                foreach (var canvas in Fields<Transform>(navigator).Where(t => t.name.EndsWith("Canvas") && t.GetComponent<Canvas>() == null))
                    canvas.gameObject.AddComponent<Canvas>();
            }
            var root = Root<RootNavigator>("RootNavigator");
            Wire(root, "lobby", lobby);
            Wire(root, "loading", loading);
            Wire(root, "tourPlayer", tourPlayer);

            var views = ScriptableObject.CreateInstance<ViewProviderScriptableObject>();
            // The provider receives every view prefab at once, and the scene installer is pointed
            // at it.
            views.view = ViewPrefabs();
            Wire(scene, "views", views);
            var cameraMarker = Root<CameraMarker>("CameraMarker");
            Wire(scene, "cameraMarker", cameraMarker);
            Wire(scene, "lobbyNavigator", lobby);
            Wire(scene, "tourPlayerNavigator", tourPlayer);
            var tourInput = Root<App.VR.TourInput>("TourInput");
            Wire(scene, "tourInput", tourInput);
            // The cameras sit in the player's rig, which the tour input puts under the spectator.
            cameraMarker.transform.SetParent(Component(tourInput, "rig").transform, false);
            Wire(scene, "markerPosition", Root<DumbTransformAlignMarkerPosition>("MarkerPosition"));
            Wire(scene, "markerRotation", Root<DumbTransformAlignMarkerRotation>("MarkerRotation"));
            // BuildVr reads this field back to add the tour's interactable, so this line must run
            // before BuildVr.
            Wire(project, "rootTranfsormForTour", Root<Transform>("Tour").transform);
            Wire(project, "ultUi", Root<UltimateUiController>("UltimateUiController"));

            Root<EventSystem>("EventSystem");
            Root<MonoDbCloser>("MonoDbCloser");
            // The exit action gets a one-element array holding a fresh, empty
            // InputActionReference.
            Wire(Root<TourInputMouse>("TourInputMouse"), "actionExitTour", new[] {ScriptableObject.CreateInstance<UnityEngine.InputSystem.InputActionReference>()});
            // The lobby's background: a box around the camera with the lobby's cubemap (branding or the bundled faces).
            var camBox = new GameObject("camBox");
            // The box is inactive while its CamBox is added, so the component's Awake waits until
            // the box is active in the hierarchy. By then "extra" is set and the box sits under
            // the camera. Because the camera marker is an inactive root, that only happens when
            // the roots are activated.
            camBox.SetActive(false);
            camBox.AddComponent<MeshRenderer>();
            Wire(camBox.AddComponent<CamBox>(), "extra", "lobby");
            camBox.transform.SetParent(cameraMarker.Camera.transform, false);
            camBox.SetActive(true);
            Wire(Root<CamBoxController>("CamBox"), "camboxes", new[] {camBox.GetComponent<CamBox>()});
            // The cam box that fades by the tour's status, with its material, and the scale of both boxes.
            var camBoxView = new GameObject("camBoxView", typeof(MeshRenderer), typeof(UiKit.CamBox.CamBoxView), typeof(CamBoxMaterialSetter));
            // The material setter drives the CamBoxView on its own object.
            Wire(camBoxView.GetComponent<CamBoxMaterialSetter>(), "cambox", camBoxView.GetComponent<UiKit.CamBox.CamBoxView>());
            camBoxView.transform.SetParent(cameraMarker.Camera.transform, false);
            var camBoxScale = Root<UiKit.CamBox.CamBoxController>("CamBoxScale");
            // The scale controller's left cubemap is the fading view box, and its right one is the
            // lobby box.
            Wire(camBoxScale, "leftCubemap", camBoxView.transform);
            Wire(camBoxScale, "rightCubemap", camBox.transform);
            Root<test>("XRHelper");
            // BuildVr moves both boxes from the flat camera to the camera marker itself, so they
            // end up under the marker rather than under the camera they were parented to above.
            BuildVr(project, cameraMarker, tourInput, camBox.transform, camBoxView.transform);
            var quit = new GameObject("quitButton", typeof(RectTransform));
            quit.transform.SetParent(lobby.transform, false);
            // The quit object has no Selectable, so Join adds a Button and binds its click to the
            // lobby's ApplicationQuit.
            Join(quit, lobby, "ApplicationQuit");

            // The context receives the roots while all of them are still inactive.
            context.Run(Roots);
            // Every other root is activated here. The lobby, loading and tour player navigators
            // stay inactive, since nothing in this method switches them on.
            foreach (var gameObject in Roots.Where(r => r != lobby.gameObject && r != loading.gameObject && r != tourPlayer.gameObject))
                gameObject.SetActive(true);
        }

        /// <summary>
        /// The headset's rig: the VR camera with its eyes and central eye, the two hands (controller, ray, line, mesh,
        /// reticle, minimap anchor), the VR input and views that use them, and the objects each mode shows.
        /// </summary>
        private static void BuildVr(ProjectDiInstaller project, CameraMarker cameraMarker, App.VR.TourInput tourInput, params Transform[] camBoxes)
        {
            // The hands are parented to this rig.
            var rig = Component(tourInput, "rig").transform;
            // The central eye follows the head in both modes (the exit timer and the notice sit there); the VR camera is in it.
            var head = cameraMarker.CentralEyePosition.gameObject.AddComponent<UnityEngine.SpatialTracking.TrackedPoseDriver>();
            var vrCamera = cameraMarker.VRCamera.gameObject;
            vrCamera.transform.SetParent(head.transform, false);
            var eyes = Root<CameraPosition>("CameraPosition");
            foreach (var eye in new[] {"left", "right"})
            {
                // The left and right eye transforms are moved under the VR camera so they follow
                // it. The project installer then receives each eye as "leftEye" or "rightEye",
                // names built from the side.
                Component(eyes, eye).transform.SetParent(vrCamera.transform, false);
                Wire(project, eye + "Eye", Component(eyes, eye).transform);
            }
            // Both modes see the cam boxes, so they sit in the rig rather than in the flat camera.
            foreach (var box in camBoxes)
                box.SetParent(cameraMarker.transform, false);

            // Each of these roots holds one per-side object in fields named after the side, and
            // the loop below fills them.
            var primary = Root<PrimaryInput>("PrimaryInput");
            var lines = Root<LineController>("LineController");
            var reticles = Root<ReticleVRView>("ReticleVRView");
            var meshes = Root<ChangeViewXRController>("ChangeViewXRController");
            var hands = new List<GameObject>();
            foreach (var (side, node) in new[] {("left", UnityEngine.XR.XRNode.LeftHand), ("right", UnityEngine.XR.XRNode.RightHand)})
            {
                // Each hand is one object carrying its controller, ray interactor and line visual.
                // The mesh, reticle and minimap anchor are children of it.
                var hand = new GameObject(side + "Hand", typeof(VelvovexXRController), typeof(VelvovexRayInteractor), typeof(UnityEngine.XR.Interaction.Toolkit.XRInteractorLineVisual));
                hand.transform.SetParent(rig, false);
                hands.Add(hand);
                Wire(hand.GetComponent<VelvovexXRController>(), "controllerNode", node);
                Wire(hand.GetComponent<VelvovexXRController>(), "trackedPoseDriver", head);
                var ray = hand.GetComponent<VelvovexRayInteractor>();
                var mesh = new GameObject("mesh", typeof(MeshRenderer));
                var reticle = new GameObject("reticle");
                var anchor = new GameObject("minimapAnchor");
                foreach (var part in new[] {mesh, reticle, anchor})
                    part.transform.SetParent(hand.transform, false);
                // For "left" this reads the primary input's "leftController" field, and the xr
                // node and ray are set inside that nested object.
                var input = Field(primary, side + "Controller");
                Wire(input, "xrNode", node);
                Wire(input, "rayInteractor", ray);
                var line = Field(lines, side);
                Wire(line, "VelvovexRayInteractor", ray);
                Wire(line, "lineVisual", hand.GetComponent<UnityEngine.XR.Interaction.Toolkit.XRInteractorLineVisual>());
                Wire(line, "mesh", mesh.GetComponent<MeshRenderer>());
                Wire(Field(reticles, side), "rayInteractor", ray);
                Wire(Field(reticles, side), "reticle", reticle.transform);
                // The mesh switcher takes the mesh object itself, as "leftMesh" or "rightMesh".
                Wire(meshes, side + "Mesh", mesh);
                // For the left hand this sets "attachMinimapLeft" and for the right
                // "attachMinimapRight", both to that hand's minimap anchor.
                Wire(tourInput, "attachMinimap" + (side == "left" ? "Left" : "Right"), anchor.transform);
            }
            // The same PrimaryInput instance is shared by the line controller, the reticles, the
            // mesh switcher and the tour input.
            foreach (var user in new MonoBehaviour[] {lines, reticles, meshes, tourInput})
                Wire(user, "primaryInput", primary);
            // The left stick moves, the right one turns.
            Wire(tourInput, "actionMoveTour", Field(Field(primary, "leftController"), "actionMove"));
            // Both tour actions come from the same "actionMove" field, read once from each side's
            // controller object.
            Wire(tourInput, "actionRotationTour", Field(Field(primary, "rightController"), "actionMove"));
            var modes = Root<ChangeModeView>("ChangeModeView");
            // The VR mode's objects are the VR camera first, then the left and right hands, in
            // loop order.
            Wire(modes, "vr", hands.Prepend(vrCamera).ToArray());
            Wire(modes, "tv", new[] {cameraMarker.Camera.gameObject});
            ((Transform) Field(project, "rootTranfsormForTour")).gameObject.AddComponent<XRTourInteractable>();
        }

        /// <summary>The performance scene: the asset access measurement alone, its images from the configured AppDomain.</summary>
        public static void BuildPerformance()
        {
            // Without clearing, roots of an earlier Build would stay in the list.
            Roots.Clear();
            // Configuration has to be loaded before its AppDomain value is read two lines below.
            Domain.Entities.Configuration.Load(new JsonConverter<Dictionary<Domain.Entities.Cfg, object>>(), new JsonSerializer());
            var assets = Root<PerformanceTests.InScene.AssetAccessingInScene>("AssetAccessing");
            // Trailing slashes are trimmed from the configured domain; a value ending in "//"
            // loses both.
            Wire(assets, "mediaHost", Domain.Entities.Configuration.Value<string>(Domain.Entities.Cfg.AppDomain).TrimEnd('/'));
            // This scene has no injection context, so the root is activated right away.
            assets.gameObject.SetActive(true);
        }

        /// <summary>A root object of the scene, inactive until the scene is injected.</summary>
        private static T Root<T>(string name) where T : Component
        {
            // Created inactive so the added component's Awake and OnEnable wait until Build
            // activates the root.
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            Roots.Add(gameObject);
            // Every GameObject already has a Transform, which cannot be added a second time, so
            // for T = Transform the existing one is returned.
            return typeof(T) == typeof(Transform) ? (T) (Component) gameObject.transform : gameObject.AddComponent<T>();
        }

        private static BaseView[] ViewPrefabs()
        {
            // The navigators are scene roots built by Build, so they get no prefab.
            var navigators = new[] {typeof(LobbyNavigator), typeof(LoadingNavigator), typeof(TourPlayerNavigator)};
            // Only non-abstract BaseView types from BaseView's own assembly are found. Each yields
            // one prefab, and the returned array is in the order GetTypes lists them.
            return typeof(BaseView).Assembly.GetTypes()
                .Where(t => typeof(BaseView).IsAssignableFrom(t) && !t.IsAbstract && !navigators.Contains(t))
                .Select(type =>
                {
                    var prefab = SceneAssets.CreatePrefab(type.Name, typeof(RectTransform), type);
                    // A connected view's parts each get their own child object, created before
                    // Complete so that Complete also fills in the parts.
                    if (ConnectedViews.TryGetValue(type, out var parts))
                        foreach (var part in parts)
                            new GameObject(part.Name, typeof(RectTransform), part).transform.SetParent(prefab.transform, false);
                    Complete(prefab);
                    var view = (BaseView) prefab.GetComponent(type);
                    if (view is ConnectedView)
                        Wire(view, "views", prefab.GetComponentsInChildren<BaseView>(true).Where(v => v != view).ToArray());
                    return view;
                })
                .ToArray();
        }

        /// <summary>What the prefab files wired that blank objects lack: badge prefabs, the finishing variants' lists and buttons, the widgets' handlers, the progress in a badge's and a row's buttons, overlay elements' parts and click colliders, the tooltip's bubble, the marker's input, the exit timer, the popup and video screen, a page view's content, a paginator's pin, a floor button's label, the volume sliders' 0..100 range, the minimap's one marker.</summary>
        private static void Complete(GameObject prefab)
        {
            // Each serialized field of a MonoBehaviour type, on a component from the views'
            // assembly, is pointed at the nearest ancestor holding that type, starting from the
            // part's parent. Example: a child view with a field of its parent view's type gets
            // that parent. The field is only replaced when it is empty or holds an object directly
            // under the part, so objects placed elsewhere are never destroyed by Wire.
            foreach (var part in prefab.GetComponentsInChildren<MonoBehaviour>(true).Where(p => p.GetType().Assembly == typeof(BaseView).Assembly))
            foreach (var field in FieldsOf(part.GetType()).Where(f => typeof(MonoBehaviour).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(SerializeField), false)))
            {
                Component owner = null;
                for (var t = part.transform.parent; t != null && owner == null; t = t.parent)
                    owner = t.GetComponent(field.FieldType);
                var current = field.GetValue(part) as Component;
                if (owner != null && (current == null || current.transform.parent == part.transform))
                    Wire(part, field.Name, owner);
            }
            // A connected view's serialized Component fields take the value found in the first
            // other view with a field of the same name and type. The first match alone counts:
            // when its value is null, nothing is wired.
            foreach (var part in prefab.GetComponentsInChildren<ConnectedView>(true))
            foreach (var field in FieldsOf(part.GetType()).Where(f => typeof(Component).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(SerializeField), false)))
            {
                var same = prefab.GetComponentsInChildren<BaseView>(true).Where(v => v != part)
                    .SelectMany(v => FieldsOf(v.GetType()).Where(f => f.Name == field.Name && f.FieldType == field.FieldType).Select(f => f.GetValue(v)))
                    .FirstOrDefault();
                if (same != null)
                    Wire(part, field.Name, same);
            }
            // Each group's list parent and size object are moved under the group's object. The
            // Joins table later creates the group buttons under that object too, as paths like
            // "downloadingNowGroup/cancelAllButton".
            foreach (var manager in prefab.GetComponentsInChildren<DownloadManagerView>(true))
            foreach (var (group, parts) in new[] {("downloadingNowGroup", new[] {"parentDownloadingNow", "downloadingSize"}),
                         ("availableUpdateGroup", new[] {"parentAvailableForUpdate", "availableForUpdateSize"}),
                         ("offlineGroup", new[] {"parentOffline", "offlineSize"})})
            foreach (var part in parts)
                Component(manager, part).transform.SetParent(((GameObject) Field(manager, group)).transform, false);
            // The row and list prefabs these views copy are prefab assets of their own.
            foreach (var owner in prefab.GetComponentsInChildren<MonoBehaviour>(true).Where(o => o is DownloadManagerView || o is UiKit.Shadow.ShadowView || o is UiKit.Shadow.ShadowList))
                Complete(Component(owner, owner is UiKit.Shadow.ShadowView ? "shadowListPrefab" : "prefab").gameObject);
            // A shadow button gets one ShadowUI entry per value of its TypeShadowUI enum, in enum
            // order, with only typeShadow set.
            foreach (var button in prefab.GetComponentsInChildren<UiKit.Shadow.ShadowButton>(true))
                Wire(button, "shadowUI", Enum.GetValues(typeof(UiKit.Shadow.ShadowButton.TypeShadowUI)).Cast<UiKit.Shadow.ShadowButton.TypeShadowUI>()
                    .Select(type => new UiKit.Shadow.ShadowButton.ShadowUI {typeShadow = type}).ToArray());
            // Each procedural image modifier lacking a Graphic on its object gets a
            // ProceduralImage there to modify.
            foreach (var modifier in prefab.GetComponentsInChildren<UnityEngine.UI.ProceduralImage.ProceduralImageModifier>(true).Where(m => m.GetComponent<Graphic>() == null))
                modifier.gameObject.AddComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>();
            // The floor label is a TextMeshPro child made under the selector's item prefab.
            foreach (var selector in prefab.GetComponentsInChildren<UiKit.Minimap.FloorSelector>(true))
                new GameObject("floor", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).transform.SetParent(Component(selector, "itemPrefab").transform, false);
            // A Slider's maximum is 1 by default. These volume sliders get 100, so a value of 50
            // is half volume. The ButtonsBar reads "volumeSlider" and the settings slider reads
            // "slider".
            foreach (var volume in prefab.GetComponentsInChildren<BaseView>(true).Where(v => v is App.Ui.ButtonsBar.ButtonsBarView || v is VolumeSliderView))
                ((Slider) Component(volume, volume is VolumeSliderView ? "slider" : "volumeSlider")).maxValue = 100f;
            foreach (var creator in prefab.GetComponentsInChildren<BadgesCreator>(true))
            {
                // A creator whose object name starts with "estate" builds estate badges; every
                // other creator builds tour badges. Each creator gets a fresh badge prefab,
                // completed before it is wired.
                var badge = creator.name.StartsWith("estate") ? typeof(EstateBadgeView) : typeof(TourBadgeView);
                var badgePrefab = SceneAssets.CreatePrefab(badge.Name, typeof(RectTransform), badge);
                Complete(badgePrefab);
                Wire(creator, "prefab", badgePrefab.GetComponent(badge));
            }
            // Only components whose type is a key of Progress are visited. Each progress image
            // moves into its button, and the Filled type makes the image's fillAmount show the
            // progress.
            foreach (var row in prefab.GetComponentsInChildren<MonoBehaviour>(true).Where(r => Progress.ContainsKey(r.GetType())))
            foreach (var (image, button) in Progress[row.GetType()])
            {
                Component(row, image).transform.SetParent(((GameObject) Field(row, button)).transform, false);
                ((Image) Field(row, image)).type = Image.Type.Filled;
            }
            // A scroll view with no content gets a content child with a horizontal layout, so it
            // has something to lay out and scroll.
            foreach (var scroll in prefab.GetComponentsInChildren<ScrollRect>(true).Where(s => s.content == null))
            {
                var content = new GameObject("content", typeof(RectTransform), typeof(HorizontalLayoutGroup));
                content.transform.SetParent(scroll.transform, false);
                scroll.content = (RectTransform) content.transform;
            }
            // An overlay's element objects are completed from the overlay's fields, since they may
            // be separate objects.
            foreach (var overlay in prefab.GetComponentsInChildren<UiKit.Overlay.OverlayView>(true))
            foreach (var element in Fields<MonoBehaviour>(overlay).Where(e => e is UiKit.Overlay.IOverlayElement))
                Complete(element.gameObject);
            // The element is the first overlay element among the components on the mesh's parent
            // object; First throws if there is none.
            foreach (var mesh in prefab.GetComponentsInChildren<UiKit.Overlay.Mesh.PointMesh>(true))
            {
                // A mesh's collider takes the clicks and the hover for the overlay element it draws.
                var element = mesh.transform.parent.GetComponents<MonoBehaviour>().First(e => e is UiKit.Overlay.IOverlayElement);
                var collider = Component(mesh, "meshCollider");
                Wire(collider.gameObject.AddComponent<UiKit.Overlay.Action.Overlay3dClick>(), "overlayElement", element);
                Wire(collider.gameObject.AddComponent<UiKit.Overlay.OverlayTooltip.TooltipOverlayController>(), "overlayElement", element);
                // Only element types that declare a "mainCollider" field, here or in a base class,
                // get the collider.
                if (FieldsOf(element.GetType()).Any(f => f.Name == "mainCollider"))
                    Wire(element, "mainCollider", collider);
            }
            foreach (var tooltip in prefab.GetComponentsInChildren<UiKit.Overlay.OverlayTooltip.UI.OverlayTooltipUIView>(true))
            {
                // The tooltip nests three deep: the text sits in the alignment object, which sits
                // in the parent object.
                Component(tooltip, "aligmentUI").transform.SetParent(Component(tooltip, "parentUI").transform, false);
                Component(tooltip, "textUI").transform.SetParent(Component(tooltip, "aligmentUI").transform, false);
            }
            foreach (var label in prefab.GetComponentsInChildren<UiKit.Overlay.OverlayTextElement>(true))
            {
                // Maps every field name to its value as a Component, and non-component fields map
                // to null. Only the four image and button entries are used.
                var parts = FieldsOf(label.GetType()).ToDictionary(f => f.Name, f => f.GetValue(label) as Component);
                // The rounding and uniform modifiers, along with the button's horizontal layout
                // and layout element, are added onto the objects the label's fields already point
                // at.
                Wire(label, "barRounded", parts["barImage"].gameObject.AddComponent<UiKit.Rounded.RoundedControl>());
                Wire(label, "borderRounded", parts["borderImage"].gameObject.AddComponent<UnityEngine.UI.ProceduralImage.UniformModifier>());
                Wire(label, "buttonLayout", parts["button"].gameObject.AddComponent<HorizontalLayoutGroup>());
                parts["button"].gameObject.AddComponent<LayoutElement>();
                var size = ScriptableObject.CreateInstance<UiKit.Overlay.FontSize.FontSizeScriptableObject>();
                // The size curve has two keys: 0 at time 0 and 1000/0.56, about 1785.7, at time 1.
                size.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1000f / 0.56f));
                // A single entry carries a blank font asset and the size curve above.
                var font = new UiKit.Overlay.OverlayTextElement.FontSize {key = "", font = ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>(), size = size};
                Wire(label, "fontSize", new[] {font});
            }
            // Two presets with ids 1 and 2, each a centred-pivot sprite covering a fresh 64 by 64
            // texture.
            foreach (var image in prefab.GetComponentsInChildren<UiKit.Overlay.OverlayImageElement>(true))
                Wire(image, "imagePreset", Enumerable.Range(1, 2).Select(id => new UiKit.Overlay.ImagePreset
                    {id = id, image = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f))}).ToArray());
            foreach (var marker in prefab.GetComponentsInChildren<MinimapMarkerView>(true))
            {
                // The marker's screen input is its own child object, wired into the marker's
                // "minimapInput".
                var input = new GameObject("minimapInput", typeof(RectTransform), typeof(UiKit.MinimapMarker.Input.ScreenInput));
                input.transform.SetParent(marker.transform, false);
                Wire(marker, "minimapInput", input.GetComponent<UiKit.MinimapMarker.Input.ScreenInput>());
                var image = (RectTransform) Component(input.GetComponent<UiKit.MinimapMarker.Input.ScreenInput>(), "minimapImageTransform");
                (image.sizeDelta, image.pivot) = (new Vector2(300f, 300f), Vector2.zero);
                // One marker: the minimap view sizes the one the marker view moves.
                foreach (var minimap in prefab.GetComponentsInChildren<MinimapView>(true))
                    Wire(minimap, "marker", Field(marker, "marker"));
            }
            // In VR the minimap goes into a hand with its frame (the wrapper), pinned to the hand's side.
            foreach (var attacher in prefab.GetComponentsInChildren<App.Ui.Minimap.MinimapAttacher>(true).Where(a => a.GetComponentInParent<MinimapConnectedView>() != null))
            {
                var minimap = prefab.GetComponentInChildren<MinimapView>(true).gameObject;
                Wire(attacher, "attacher", minimap.AddComponent<Attacher>());
                Wire(attacher, "bottomAlign", minimap.AddComponent<BottomAlign>());
                ((GameObject) Field(attacher, "wrapper")).transform.SetParent(minimap.transform, false);
            }
            foreach (var exit in prefab.GetComponentsInChildren<UiKit.ExitTour.ExitTourView>(true))
            {
                // The timer is a child of the exit view and is wired as a one-element array.
                var timer = new GameObject("loadingTimer", typeof(RectTransform), typeof(UiKit.ExitTour.LoadingTimer));
                timer.transform.SetParent(exit.transform, false);
                Wire(exit, "loadingTimer", new[] {timer.GetComponent<UiKit.ExitTour.LoadingTimer>()});
            }
            // A popup for the screen and one for the headset; each shows in its display mode.
            foreach (var popups in prefab.GetComponentsInChildren<UiKit.Action.Popup.ActionPopupView>(true))
            {
                // Two entries are made, "popup" with playTvMode set and "popupVR" with playVrMode
                // set. Each has its own Popup object, and that object is also the entry's parent.
                var entries = new[] {("popup", "playTvMode"), ("popupVR", "playVrMode")}.Select(variant =>
                {
                    var popup = new GameObject(variant.Item1, typeof(RectTransform), typeof(UiKit.Action.Popup.Popup));
                    popup.transform.SetParent(popups.transform, false);
                    var entry = new UiKit.Action.Popup.ActionPopupView.PopupObj();
                    Wire(entry, variant.Item2, true);
                    Wire(entry, "popup", popup.GetComponent<UiKit.Action.Popup.Popup>());
                    Wire(entry, "parent", popup);
                    return entry;
                }).ToArray();
                Wire(popups, "popups", entries);
            }
            foreach (var video in prefab.GetComponentsInChildren<ActionVideoView>(true))
            {
                // Both screens start inactive and play through the same video player: the first
                // VideoPlayer among the view's fields.
                var screen = new GameObject("videoView", typeof(RectTransform), typeof(ActionVideoBase));
                screen.transform.SetParent(video.transform, false);
                screen.SetActive(false);
                Wire(screen.GetComponent<ActionVideoBase>(), "playTvMmode", true);
                Wire(screen.GetComponent<ActionVideoBase>(), "videoPlayer", Fields<UnityEngine.Video.VideoPlayer>(video).First());
                var vrScreen = new GameObject("videoViewVR", typeof(RectTransform), typeof(ActionVideoVR));
                vrScreen.transform.SetParent(video.transform, false);
                vrScreen.SetActive(false);
                Wire(vrScreen.GetComponent<ActionVideoVR>(), "playVrMode", true);
                Wire(vrScreen.GetComponent<ActionVideoVR>(), "videoPlayer", Fields<UnityEngine.Video.VideoPlayer>(video).First());
                Wire(video, "videoView", new[] {screen.GetComponent<ActionVideoBase>(), vrScreen.GetComponent<ActionVideoVR>()});
                // The controls: one time slider (with its time and play/pause buttons) over the same player.
                var controller = (UiKit.Action.Video.ActionVideoViewController) Component(video, "controller");
                Wire(controller, "videoPlayer", Fields<UnityEngine.Video.VideoPlayer>(video).First());
                var slider = new GameObject("videoSlider", typeof(RectTransform), typeof(Slider), typeof(UiKit.Action.Video.VideoSliderController));
                slider.transform.SetParent(controller.transform, false);
                Wire(slider.GetComponent<UiKit.Action.Video.VideoSliderController>(), "slider", slider.GetComponent<Slider>());
                Wire(controller, "videoSliderControllers", new[] {slider.GetComponent<UiKit.Action.Video.VideoSliderController>()});
                // The play button calls ChangeStatusPlay with the string "false", and the pause
                // button with "true".
                Join((GameObject) Field(slider.GetComponent<VideoSliderController>(), "playButton"), controller, "ChangeStatusPlay", "false");
                Join((GameObject) Field(slider.GetComponent<VideoSliderController>(), "pauseButton"), controller, "ChangeStatusPlay", "true");
                // The volume: a slider with its mute button and percentage, which the video's sound follows.
                var volume = new GameObject("volumeSlider", typeof(RectTransform), typeof(Slider), typeof(ActionVideoSlider), typeof(UiKit.Action.Video.ActionVolumeSlider));
                volume.transform.SetParent(controller.transform, false);
                (volume.GetComponent<Slider>().maxValue, volume.GetComponent<Slider>().value) = (100f, 100f);
                Wire(volume.GetComponent<ActionVideoSlider>(), "slider", volume.GetComponent<Slider>());
                Wire(volume.GetComponent<UiKit.Action.Video.ActionVolumeSlider>(), "slider", volume.GetComponent<Slider>());
                // Moving the volume slider calls SetValue on an ActionAudioSlider added to the
                // view's audio source object.
                Join(volume, Component(video, "audioSource").gameObject.AddComponent<ActionAudioSlider>(), "SetValue");
            }
            foreach (var paginator in prefab.GetComponentsInChildren<Paginator>(true))
            {
                // The pin is the paginator's first field holding a GameObject. It gets a
                // pointer-down trigger and an image child.
                var pin = Fields<GameObject>(paginator).First();
                pin.AddComponent<ObservablePointerDownTrigger>();
                new GameObject("image", typeof(RectTransform), typeof(Image)).transform.SetParent(pin.transform, false);
            }
            foreach (var folder in prefab.GetComponentsInChildren<UiKit.Folder.FolderView>(true))
                Component(folder, "backTitleText").transform.SetParent(((GameObject) Field(folder, "backButton")).transform, false);
            foreach (var shadow in prefab.GetComponentsInChildren<UiKit.Shadow.ShadowView>(true))
                Component(shadow, "shadowPrice").transform.SetParent(Component(shadow, "parent").transform, false);
            foreach (var price in prefab.GetComponentsInChildren<UiKit.Shadow.ShadowPrice>(true))
            {
                Component(price, "priceText").transform.SetParent(((GameObject) Field(price, "priceObj")).transform, false);
                Component(price, "email").transform.SetParent(((GameObject) Field(price, "invoiceMenu")).transform, false);
            }
            // Joined.Add is false for a component already seen, so each component's joins are made
            // once, even when a nested or shared object is completed again. The set is static and
            // kept across calls.
            foreach (var part in prefab.GetComponentsInChildren<MonoBehaviour>(true).Where(p => Joined.Add(p)))
            foreach (var (_, widget, handler, argument) in Joins.Where(j => j.owner == part.GetType()))
            {
                // A handler written as "view.Submit" calls Submit on the part's "view" field; a
                // handler with no dot calls the part itself.
                var target = handler.Contains('.') ? Field(part, handler.Split('.')[0]) : part;
                Join(WidgetObject(part, widget), target, handler.Split('.').Last(), argument);
            }
        }

        /// <summary>
        /// The widgets the prefabs joined to handlers in the inspector: the owner's widget (its field,
        /// a child made under it or under its field's object as FIELD/CHILD, or "" for its own object;
        /// an object that is no toggle, slider or input is a button), the handler (on the owner, or on
        /// its FIELD.Handler) and a fixed argument.
        /// </summary>
        private static readonly (Type owner, string widget, string handler, string argument)[] Joins =
        {
            (typeof(App.Ui.ButtonsBar.ButtonsBarView), "tvVrToggle", "TVVROnValueChanged", null),
            (typeof(App.Ui.ButtonsBar.ButtonsBarView), "fullscreenToggle", "FullscreenOnValueChanged", null),
            (typeof(App.Ui.ButtonsBar.ButtonsBarView), "dollhouseToggle", "DollhouseOnValueChanged", null),
            (typeof(App.Ui.ButtonsBar.ButtonsBarView), "volumeSlider", "VolumeOnValueChanged", null),
            (typeof(App.Ui.ButtonsBar.ButtonsBarView), "toLobbyButton", "ClickToLobby", null),
            (typeof(UiKit.TabEstates.TabEstatesView), "portfolioButton", "ClickToPortfolioEstates", null),
            (typeof(UiKit.TabEstates.TabEstatesView), "userButton", "ClickToUserEstates", null),
            (typeof(UiKit.Auth.AuthView), "passwordField", "Submit", null),
            (typeof(AuthDesktopView), "submitButton", "view.Submit", null),
            (typeof(AuthDesktopView), "closeButton", "ClickClose", null),
            (typeof(UiKit.LaunchById.LaunchByIdView), "input", "Submit", null),
            (typeof(App.Ui.LaunchById.LaunchByIdDesktopView), "submitButton", "view.Submit", null),
            (typeof(App.Ui.LaunchById.LaunchByIdDesktopView), "closeButton", "ClickClose", null),
            (typeof(UiKit.Fade.FadeView), "closeButton", "ClickClose", null),
            (typeof(App.Ui.Update.UpdateView), "updateObj/updateButton", "ClickUpdate", null),
            (typeof(App.Ui.Update.UpdateView), "skipButton", "ClickSkip", null),
            (typeof(UiKit.Folder.FolderView), "backButton", "BackCkick", null),
            (typeof(EstateBadgeView), "", "Click", null),
            (typeof(TourBadgeView), "", "tourStatus.ShowClick", null),
            (typeof(TourStatusBadge), "downloadButton", "DownloadClick", null),
            (typeof(TourStatusBadge), "resumeButton", "DownloadClick", null),
            (typeof(TourStatusBadge), "pauseButton", "PauseClick", null),
            (typeof(TourStatusBadge), "updateButton", "UpdateClick", null),
            (typeof(TourStatusBadge), "updateButton/deleteButton", "DeleteClick", null),
            (typeof(TourStatusBadge), "pauseButton/cancelButton", "CancelAndDeleteClick", null),
            (typeof(TourStatusBadge), "resumeButton/cancelButton", "CancelAndDeleteClick", null),
            (typeof(SettingsConnectedView), "closeButton", "ClickClose", null),
            (typeof(SettingsView), "useAzimuth", "UseAzimuthOnValueChanged", null),
            (typeof(SettingsView), "teleportToggle", "TeleportToggleOnValueChanged", null),
            (typeof(SettingsView), "teleportDistance", "TeleportDistanceOnEndEdit", null),
            (typeof(SettingsView), "teleportDistancePlus", "TeleportDistanceChanged", "true"),
            (typeof(SettingsView), "teleportDistanceMinus", "TeleportDistanceChanged", "false"),
            (typeof(VolumeSliderView), "slider", "ChangeValue", null),
            (typeof(LogoutView), "buttonText", "Click", null),
            (typeof(OpenDownloadManagerView), "button", "Click", null),
            (typeof(DownloadManagerView), "closeButton", "ClickClose", null),
            (typeof(DownloadManagerView), "returnButton", "ClickReturnToSettings", null),
            (typeof(DownloadManagerView), "downloadingNowGroup/cancelAllButton", "ClickCancelDownloadAndDeleteTourAll", null),
            (typeof(DownloadManagerView), "availableUpdateGroup/updateAllButton", "ClickUpdateAll", null),
            (typeof(DownloadManagerView), "offlineGroup/deleteAllButton", "ClickDeleteAll", null),
            (typeof(DownloadManagerElementUI), "deleteButton", "MainClick", null),
            (typeof(DownloadManagerElementUI), "updateButton", "MainClick", null),
            (typeof(DownloadManagerElementUI), "pauseButton", "AdditionalClick", null),
            (typeof(DownloadManagerElementUI), "resumeButton", "AdditionalClick", null),
            (typeof(ControlPlayerView), "closeButton", "ClickClose", null),
            (typeof(MinimapView), "smallTypeObj/expandButton", "ClickExpand", null),
            (typeof(MinimapView), "largeTypeObj/foldButton", "ClickFold", null),
            (typeof(UiKit.Action.Sound.ActionSoundView), "closeButton", "ClickClose", null),
            (typeof(UiKit.Action.Popup.PopupButton), "", "Click", null),
            (typeof(VideoSliderController), "slider", "OnValueChange", null),
            (typeof(ActionVideoSlider), "slider", "ChangeValueSlider", null),
            (typeof(ActionVideoSlider), "buttonPointer", "Click", null),
            (typeof(UiKit.Action.Video.ActionVolumeSlider), "slider", "ChangeValueSlider", null),
            (typeof(UiKit.Shadow.ShadowButton), "", "Click", null),
            (typeof(UiKit.Shadow.ShadowList), "currentShadowButton", "ShowListOrChange", null),
            (typeof(UiKit.Shadow.ShadowPrice), "priceObj", "ShowInvoiceMenu", null),
            (typeof(UiKit.Shadow.ShadowPrice), "invoiceMenu/sendButton", "ClickInvoce", null)
        };

        /// <summary>
        /// Every component whose widgets Complete has already joined.
        /// </summary>
        private static readonly HashSet<MonoBehaviour> Joined = new HashSet<MonoBehaviour>();

        /// <summary>The progress image inside each button of a tour's badge and of a download manager row.</summary>
        private static readonly Dictionary<Type, (string, string)[]> Progress = new Dictionary<Type, (string, string)[]>
        {
            // Each pair names the image field and the button field it goes into.
            [typeof(TourStatusBadge)] = new[] {("processPause", "pauseButton"), ("processResume", "resumeButton")},
            [typeof(DownloadManagerElementUI)] = new[] {("processImageOnPause", "pauseButton"), ("processImageOnResume", "resumeButton")}
        };

        /// <summary>
        /// Resolves a Joins widget path. "" is the owner's own object. A single name is the field's
        /// object when that field holds a GameObject or Component. Otherwise a new child named
        /// after the last segment is made under the first segment's object, or under the owner when
        /// that field is absent or empty. Example: "updateObj/updateButton" becomes a new
        /// "updateButton" under the object of "updateObj".
        /// </summary>
        private static GameObject WidgetObject(MonoBehaviour owner, string path)
        {
            if (path == "") return owner.gameObject;
            var parts = path.Split('/');
            var field = FieldsOf(owner.GetType()).FirstOrDefault(f => f.Name == parts[0])?.GetValue(owner);
            var found = field as GameObject ?? (field as Component)?.gameObject;
            if (found != null && parts.Length == 1) return found;
            var widget = new GameObject(parts.Last(), typeof(RectTransform));
            widget.transform.SetParent(found != null ? found.transform : owner.transform, false);
            return widget;
        }

        /// <summary>Joins the widget's event to the target's handler, as the inspector does.</summary>
        private static void Join(GameObject widget, object target, string handler, string argument = null)
        {
            // A widget with no Selectable becomes a Button.
            var selectable = widget.GetComponent<Selectable>() ?? widget.AddComponent<Button>();
            // Toggles and sliders raise their value change. An input field raises end-edit for
            // handlers ending in "OnEndEdit" and submit for the rest. Any other Selectable is
            // taken as a Button's click.
            UnityEngine.Events.UnityEventBase raised = selectable switch
            {
                Toggle toggle => toggle.onValueChanged,
                Slider slider => slider.onValueChanged,
                TMPro.TMP_InputField input => handler.EndsWith("OnEndEdit") ? input.onEndEdit : input.onSubmit,
                _ => ((Button) selectable).onClick
            };
            // The target is cast to a Unity object, so it must be a component or asset.
            raised.AddPersistentListener((UnityEngine.Object) target, handler, argument);
        }

        /// <summary>
        /// Returns the first field with that name, searching the type before its bases, so a
        /// derived field shadows a base one. First throws when no field has the name.
        /// </summary>
        private static object Field(object target, string name) => FieldsOf(target.GetType()).First(f => f.Name == name).GetValue(target);

        private static Component Component(object target, string name) => (Component) Field(target, name);

        /// <summary>
        /// Collects every field value of type T in the whole type chain, skipping values that are
        /// null or of another type.
        /// </summary>
        private static IEnumerable<T> Fields<T>(object target) where T : class =>
            FieldsOf(target.GetType()).Select(f => f.GetValue(target) as T).Where(v => v != null);

        /// <summary>Points the field at a scene object, dropping the blank object made in its place.</summary>
        private static void Wire(object target, string field, object value)
        {
            var info = FieldsOf(target.GetType()).First(f => f.Name == field);
            // The identity check keeps wiring the same object twice from destroying it.
            // GameObjects, arrays and other non-component values replace the old value without
            // destroying anything.
            if (info.GetValue(target) is Component blank && !ReferenceEquals(blank, value))
            {
                // Destroy takes effect later in the frame, so the blank is deactivated first to
                // hide it at once.
                blank.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(blank.gameObject);
            }
            info.SetValue(target, value);
        }

        private static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            // DeclaredOnly at each level of the base chain is needed because GetFields never
            // returns private fields declared by base classes. This walk is what lets Wire and
            // Field reach them.
            for (var t = type; t != null; t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return field;
        }
    }
}
