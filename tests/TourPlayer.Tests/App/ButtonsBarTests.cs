/*
 * Launches the sample tour through Player and drives its buttons bar presenter with intents,
 * checking the presenter state, the tour's dollhouse module and the saved volume setting. Each
 * effect is read from State.Value right after its dispatch, with no waiting, so the test relies on
 * each intent updating the state before Dispatch returns.
 */
using System.Collections.Generic;
using App.Ui.ButtonsBar;
using CompositionRoot;
using Core.TourModules.DollhouseModule;
using Domain.Entities;
using TourPlayer.Tests.Core;
using UiKit.VR;
using Xunit;

namespace TourPlayer.Tests.App
{
    public class ButtonsBarTests
    {
        [Fact]
        public void TheBarSwitchesDisplayModeFullscreenTheTourDollhouseAndSavesTheVolume()
        {
            using var player = new Player();
            var bar = player.Resolve<ButtonsBarPresenter>();

            bar.Dispatch(new ButtonsBarIntent.UpdateHasHeadset());
            // With a headset reported, the first display-mode toggle leaves the bar in TV mode.
            bar.Dispatch(new ButtonsBarIntent.TVVRValue());
            Assert.Equal(DisplayMode.TvMode, bar.State.Value.DisplayMode);
            // The display mode repository is set to VR directly, yet the next toggle still leaves
            // the bar in TV mode.
            player.Resolve<IDisplayModeRepository>().Set(DisplayMode.VrMode);
            bar.Dispatch(new ButtonsBarIntent.TVVRValue());
            Assert.Equal(DisplayMode.TvMode, bar.State.Value.DisplayMode);

            bar.Dispatch(new ButtonsBarIntent.FullscreenValue());
            Assert.True(bar.State.Value.IsFullscreen);

            // The bar must know it is in a tour before the dollhouse intent acts on the tour's
            // module.
            bar.Dispatch(new ButtonsBarIntent.ToToursPlayer(player.Tour, false, true, null));
            bar.Dispatch(new ButtonsBarIntent.DollhouseValue());
            Assert.True(bar.State.Value.InTour && bar.State.Value.IsInDollhouse);
            Assert.True(player.Tour.GetModule<DollhouseModule>().IsInDollhouse);
            bar.Dispatch(new ButtonsBarIntent.DollhouseValue());
            Assert.False(player.Tour.GetModule<DollhouseModule>().IsInDollhouse);

            bar.Dispatch(new ButtonsBarIntent.VolumeValue(35));
            Assert.Equal(35, bar.State.Value.Volume);
            // Reloading the configuration from its stored form shows that the volume of 35 was
            // persisted, not only kept in the presenter state.
            Configuration.Load(new JsonConverter<Dictionary<Cfg, object>>(), new JsonSerializer());
            Assert.Equal(35, Cfg.Volume.Value<int>());
        }
    }
}
