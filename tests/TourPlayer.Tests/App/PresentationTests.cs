/*
 * Calls Show one frame after Hide on a FadeRectTransform. It then steps frames until OnEndShow
 * fires, within the 3000 limit, and checks that the fade object is still active. The object is
 * destroyed at the end.
 */
using App.Presentation;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.App
{
    public class PresentationTests
    {
        [Fact]
        public void AShowDuringAHideFadesInToTheEnd()
        {
            EngineLoop.Install();
            var fade = new GameObject("fade").AddComponent<FadeRectTransform>();
            var shown = false;
            fade.OnEndShow += () => shown = true;
            fade.Hide();
            EngineLoop.RunFrame();
            fade.Show();
            Assert.True(EngineLoop.RunUntil(() => shown, 3000));
            Assert.True(fade.gameObject.activeSelf);
            Object.Destroy(fade.gameObject);
        }
    }
}
