/*
 * Builds the lobby fixture. It creates a Program with an optional configure callback and resolves
 * ten lobby presenters from it in its constructor, so every field is set once the constructor
 * returns. The static RunUntil is also used by the in-tour fixture. LogIn submits a fixed account
 * and waits for credentials. Disposing the fixture disposes the Program.
 */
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
    /// The lobby's presenters as the program's installers join them, against the server stand-in.
    /// </summary>
    internal sealed class Lobby : IDisposable
    {
        public readonly Program Program;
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

        public Lobby(Action configure = null)
        {
            // Program is assigned and kept in p in one step, and p then serves every Resolve
            // below.
            var p = Program = new Program(configure: configure);
            Auth = p.Resolve<AuthPresenter>();
            Logout = p.Resolve<LogoutPresenter>();
            Tabs = p.Resolve<TabEstatesPresenter>();
            Folder = p.Resolve<FolderPresenter>();
            DownloadManager = p.Resolve<DownloadManagerPresenter>();
            OpenDownloadManager = p.Resolve<OpenDownloadManagerPresenter>();
            LaunchById = p.Resolve<LaunchByIdPresenter>();
            Settings = p.Resolve<SettingsPresenter>();
            Block = p.Resolve<BlockPresenter>();
            Update = p.Resolve<UpdatePresenter>();
        }

        /// <summary>
        /// Static so it can be called without a lobby, as InTour does. It returns false rather than
        /// throwing when the time runs out.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMs = 10000) => Program.RunUntil(condition, timeoutMs);

        public void LogIn()
        {
            // Uses the agent account.
            Auth.Dispatch(new AuthIntent.AuthSubmit("agent", "agent-pass"));
            // A login that never yields credentials within the default 10000 ms throws instead of
            // returning, so later steps never run while logged out.
            if (!RunUntil(() => Auth.State.Value.HasCredentials)) throw new TimeoutException("no login");
        }

        public void Dispose() => Program.Dispose();
    }
}
