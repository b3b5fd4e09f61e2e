/*
 * Tests the UIController and fade together with a counting window. Showing the same window twice
 * makes a single instance shown once. The fade then targets that window. Clicking the fade calls
 * the window's ClickClose, which asks the controller to hide it, and the engine loop later
 * destroys it.
 */
using UiKit.Base;
using UiKit.Fade;
using UiKit.ViewController;
using UnityEngine;
using Xunit;
using Zenject;

namespace TourPlayer.Tests.UiKit
{
    public class WindowTests
    {
        /// <summary>
        /// A test window that counts its Show and Hide calls. ClickClose asks the injected
        /// controller to hide the Window.
        /// </summary>
        public class Window : BaseView
        {
            [Inject] private UIController uiController;

            public int Shown;
            public int Hidden;

            public override void Show() => Shown++;
            public override void Hide() => Hidden++;
            public override void ClickClose() => uiController.HideWindowOrPanel<Window>();
        }

        [Fact]
        public void TheFadeDimsBehindTheTopWindowAndClickingItClosesTheWindow()
        {
            EngineLoop.Install();
            var prefabs = ScriptableObject.CreateInstance<ViewProviderScriptableObject>();
            // The provider's only prefab is the test Window, which UIController instantiates
            // through the container.
            prefabs.view = new BaseView[] {SceneAssets.CreatePrefab("Window", typeof(RectTransform), typeof(Window)).GetComponent<Window>()};
            var container = new DiContainer();
            var uiController = new UIController(new InstantiatesViewProvider(container, prefabs));
            // The container binds the controller so the window's [Inject] field can be filled when
            // it is instantiated.
            container.BindInstance(uiController);
            var fade = new FadePresenter(new FadeInteractor(uiController));
            var canvas = new GameObject("Windows", typeof(RectTransform)).transform;
            Assert.False(fade.State.Value.ShowFade);

            uiController.ShowWindow<Window>(canvas);
            // The second ShowWindow finds the window already open, so the count stays at one
            // instance shown once.
            uiController.ShowWindow<Window>(canvas);

            var window = canvas.GetComponentInChildren<Window>();
            Assert.Single(canvas.GetComponentsInChildren<Window>());
            Assert.Equal(1, window.Shown);
            Assert.Same(window, fade.State.Value.View);

            // Clicking the fade with its own view closes that window and turns the fade off.
            fade.Dispatch(new FadeIntent.Click(fade.State.Value.View));

            Assert.False(fade.State.Value.ShowFade);
            Assert.Equal(1, window.Hidden);
            // Destruction happens on a later engine frame, so the test polls until the Unity
            // object compares equal to null.
            Assert.True(EngineLoop.RunUntil(() => window == null));
        }
    }
}
