using System;
using App.Ui.Update;
using TourPlayer.Tests.Gateways;
using UiKit.Auth;
using UiKit.Block;
using UiKit.DownloadManager;
using UiKit.Folder;
using UiKit.LaunchById;
using UiKit.Logout;
using UiKit.OpenDownloadManager;
using UiKit.Settings;
using UiKit.TabEstates;

namespace TourPlayer.Tests.UiKit
{
    /// <summary>
    /// The lobby's presenters over their interactors and the real use cases, joined as the project's installer
    /// joins them, against the server stand-in.
    /// </summary>
    internal sealed class Lobby : IDisposable
    {
        public readonly Program Program = new Program();
        public readonly AuthPresenter Auth;
        public readonly LogoutPresenter Logout;
        public readonly TabEstatesPresenter Tabs;
        public readonly FolderPresenter Folder;
        public readonly DownloadManagerPresenter DownloadManager;
        public readonly OpenDownloadManagerPresenter OpenDownloadManager;
        public readonly LaunchByIdPresenter LaunchById;
        public readonly SettingsPresenter Settings;
        public readonly BlockPresenter Block;
        public readonly UpdatePresenter Update;

        public Lobby()
        {
            var p = Program;
            var tabEstatesUseCase = new TabEstatesUseCase(true);
            Auth = new AuthPresenter(new AuthInteractor(p.Login, p.GetCredentials));
            Logout = new LogoutPresenter(new LogoutInteractor(p.Logout, p.GetCredentials));
            Tabs = new TabEstatesPresenter(new TabEstatesInteractor(p.Refresh, tabEstatesUseCase));
            Folder = new FolderPresenter(new FolderInteractor(p.UserEstates, p.PortfolioEstates, p.Refresh, p.Logout,
                tabEstatesUseCase, p.ToursOfEstate, p.BadgeChanges, p.Delete, p.Download, p.Cancel));
            DownloadManager = new DownloadManagerPresenter(new DownloadManagerInteractor(p.Download, p.Cancel, p.Delete, p.BadgeChanges));
            OpenDownloadManager = new OpenDownloadManagerPresenter(new OpenDownloadManagerInteractor(p.BadgeChanges));
            LaunchById = new LaunchByIdPresenter(new LaunchByIdInteractor(new TourIdRegexExtractor()));
            Settings = new SettingsPresenter(new SettingsInteractor(new SettingsUseCase()));
            Block = new BlockPresenter(new BlockInteractor(p.Delete));
            Update = new UpdatePresenter(new UpdateInteractor(p.AppUpdate));
        }

        public static bool RunUntil(Func<bool> condition, int timeoutMs = 10000) => Program.RunUntil(condition, timeoutMs);

        public void LogIn()
        {
            Auth.Dispatch(new AuthIntent.AuthSubmit("agent", "agent-pass"));
            if (!RunUntil(() => Auth.State.Value.HasCredentials)) throw new TimeoutException("no login");
        }

        public void Dispose() => Program.Dispose();
    }
}
