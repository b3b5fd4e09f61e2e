using System.Linq;
using CompositionRoot;
using Domain.Entities;
using TMPro;
using TourPlayer.Tests.Gateways;
using UiKit.Base;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.App
{
    public class StartTests
    {
        private static string[] OpenViews() =>
            Object.FindObjectsOfType<BaseView>().Where(v => v.gameObject.activeInHierarchy).Select(v => v.GetType().Name).ToArray();

        private static string[] Texts(string view) =>
            Object.FindObjectsOfType<BaseView>().Where(v => v.GetType().Name == view && v.gameObject.activeInHierarchy)
                .SelectMany(v => v.GetComponentsInChildren<TMP_Text>()).Select(t => t.text).ToArray();

        [Fact]
        public void TheProgramStartsOnTheLobbyWithThePortfolioFromTheServer()
        {
            using var program = new Program();
            Configuration.Save(new JsonSerializer());
            Host.Scene.Build();
            try
            {
                Assert.True(Program.RunUntil(() => Texts("FolderView").Contains("Maple Cottage")));
                Assert.Contains("Harbour View Residences", Texts("FolderView"));
                Assert.Subset(OpenViews().ToHashSet(), new[] {"LobbyNavigator", "FolderView", "TabEstatesView", "ButtonsBarView"}.ToHashSet());
                Assert.DoesNotContain("TourPlayerNavigator", OpenViews());
            }
            finally
            {
                foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                    Object.Destroy(root.gameObject);
                EngineLoop.RunFrame();
            }
        }
    }
}
