using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CompositionRoot;
using Domain.Entities;
using Newtonsoft.Json.Linq;
using TourServer;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace TourPlayer.Tests.Gateways
{
    /// <summary>
    /// The program as its installers join it, against a server stand-in on a free loopback port with its own copy
    /// of the sample data: a bare scene context with the project and scene installers, or the host's whole scene.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public readonly Server Server;
        private readonly string dataDir = Path.Combine(TestEnvironment.Root, "server-" + Guid.NewGuid().ToString("N"));
        public readonly DiContainer Container;
        public readonly SharedGateways.Database.Database Database;

        /// <param name="keepSettings">Starts on the player prefs and settings the last program left, as a restart does.</param>
        /// <param name="configure">Runs on the settings and player prefs before the program starts.</param>
        /// <param name="scene">Builds the scene and gives its context; a bare context by default.</param>
        public Program(string cacheFolder = null, bool keepSettings = false, Action configure = null, Func<SceneContext> scene = null)
        {
            EngineLoop.Install();
            CopyDirectory(Path.Combine(TestEnvironment.RepoRoot, "stubs", "TourServer", "data"), dataDir);
            Server = Server.Start(dataDir);
            Server.Log = null;
            if (!keepSettings)
            {
                Directory.CreateDirectory(AppPath.Local);
                File.Delete(Path.Combine(AppPath.Local, "playerprefs.json"));
                File.Delete(AppPath.ConfigPath);
                PlayerPrefs.Reload();
            }

            Localization.Init();
            Configuration.Load(new JsonConverter<Dictionary<Cfg, object>>(), new JsonSerializer());
            Cfg.ApiDomain.Set(Server.ApiUri.AbsoluteUri);
            Cfg.AppDomain.Set(Server.BaseUri.AbsoluteUri);
            Cfg.FilesDomain.Set(cacheFolder ?? Path.Combine(TestEnvironment.Root, "cache-" + Guid.NewGuid().ToString("N")));
            configure?.Invoke();
            Configuration.Save(new JsonSerializer());

            Container = (scene ?? BareScene)().Container;
            Database = Container.Resolve<SharedGateways.Database.Database>();
        }

        private static SceneContext BareScene()
        {
            var gameObject = new GameObject("SceneContext");
            var context = gameObject.AddComponent<SceneContext>();
            context.Installers.Add(gameObject.AddComponent<ProjectDiInstaller>());
            context.Installers.Add(gameObject.AddComponent<SceneDiInstaller>());
            context.Run(new[] {gameObject});
            return context;
        }

        public T Resolve<T>() => Container.Resolve<T>();

        public static bool RunUntil(Func<bool> condition, int timeoutMs = 10000) => EngineLoop.RunUntil(condition, timeoutMs);

        /// <summary>Changes the server's data file and has the server read it again.</summary>
        public void ChangeServerData(Action<JObject> change)
        {
            var file = Path.Combine(dataDir, "server.json");
            var json = JObject.Parse(File.ReadAllText(file));
            change(json);
            File.WriteAllText(file, json.ToString());
            Server.Reload();
        }

        public TourBadge Badge(int tourId) => Database.GetTour(tourId) ?? default;

        /// <summary>Tears the scene down, closes the database and stops the server.</summary>
        public void Dispose()
        {
            foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                Object.Destroy(root.gameObject);
            EngineLoop.RunFrame();
            Database.Close();
            Server.Dispose();
        }

        internal static T Await<T>(Cysharp.Threading.Tasks.UniTask<T> task)
        {
            var done = false;
            T result = default;
            Exception error = null;
            Run();
            Assert.True(RunUntil(() => done));
            if (error != null) throw error;
            return result;

            async void Run()
            {
                try
                {
                    result = await task;
                }
                catch (Exception e)
                {
                    error = e;
                }
                done = true;
            }
        }

        internal static void Await(Cysharp.Threading.Tasks.UniTask task) => Await(Done(task));

        private static async Cysharp.Threading.Tasks.UniTask<bool> Done(Cysharp.Threading.Tasks.UniTask task)
        {
            await task;
            return true;
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
