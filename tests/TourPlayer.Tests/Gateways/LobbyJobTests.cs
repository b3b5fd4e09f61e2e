using System;
using System.Linq;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.Gateways
{
    public class LobbyJobTests
    {
        private static int[] Ids(Either<GetUserEstatesProblem, Estate[]> either) =>
            either != null && either.TryGetRight(out var estates) ? estates.Select(e => e.Id).ToArray() : null;

        [Fact]
        public void LogInWithTheRightPasswordListsTheUsersEstatesAndTours()
        {
            using var program = new Program();
            using var estates = new Latest<Either<GetUserEstatesProblem, Estate[]>>(program.UserEstates.Observe());
            using var tours = new Latest<Either<GetToursOfEstateProblems, int[]>>(program.ToursOfEstate.Observe(11));

            program.Login.Execute("agent", "agent-pass", true);

            Assert.True(Program.RunUntil(() => Ids(estates.Value)?.Length == 2));
            Assert.Equal(new[] {11, 12}, Ids(estates.Value));
            Assert.True(Program.RunUntil(() => tours.Value != null && tours.Value.TryGetRight(out _)));
            tours.Value.TryGetRight(out var tourIds);
            Assert.Equal(new[] {301, 302}, tourIds);
            Assert.True(Program.RunUntil(() => program.Badge(301).Title == "Elm Street 12, living room"));
            Assert.Equal("Alex Agent", PlayerPrefs.GetString("creds_name"));
        }

        [Fact]
        public void ARememberedLoginStillWorksAfterTheServerRestarts()
        {
            using var program = new Program();
            using var credentials = new Latest<Either<Exception, Credentials>>(program.Credentials.Observe());
            program.Login.Execute("agent", "agent-pass", true);
            Assert.True(Program.RunUntil(() => credentials.Value is RightEither<Exception, Credentials>));
            program.Server.Stop();

            using var restarted = TourServer.Server.Start(program.DataDir);
            var api = new SharedGateways.ServerApiImpl(restarted.ApiUri.AbsoluteUri, "windowsplayer", "3.2.1", "2.0", "en");
            using var estates = new Latest<Either<ObserveUserEstatesProblem, Estate[]>>(api.ObserveUserEstates);
            credentials.Value.TryGetRight(out var remembered);
            api.PullUserEstates(remembered);

            Assert.True(Program.RunUntil(() => estates.Value != null));
            Assert.True(estates.Value.TryGetRight(out var userEstates));
            Assert.Equal(new[] {11, 12}, userEstates.Select(e => e.Id));
        }

        [Fact]
        public void WrongPasswordLeavesTheUserLoggedOutWithTheServersText()
        {
            using var program = new Program();
            using var credentials = new Latest<Either<Exception, Credentials>>(program.Credentials.Observe());

            program.Login.Execute("agent", "wrong", true);

            Assert.True(Program.RunUntil(() => credentials.Value is LeftEither<Exception, Credentials> left && left.Value is MessageException));
            credentials.Value.TryGetLeft(out var problem);
            Assert.Equal("Wrong login or password", problem.Message.Trim());
        }

        [Fact]
        public void LogOutForgetsTheLoginAndTheUsersEstates()
        {
            using var program = new Program();
            using var estates = new Latest<Either<GetUserEstatesProblem, Estate[]>>(program.UserEstates.Observe());
            program.Login.Execute("agent", "agent-pass", true);
            Assert.True(Program.RunUntil(() => Ids(estates.Value)?.Length == 2));

            program.Logout.Execute();

            Assert.True(Program.RunUntil(() => estates.Value.TryGetLeft(out var problem) && problem is GetUserEstatesProblem.NoAuth));
            Assert.False(PlayerPrefs.HasKey("creds_token"));
            Assert.IsType<NoCredentials>(((LeftEither<Exception, Credentials>) ((ICredentialsRepository) program.Credentials).Get()).Value);
        }

        [Fact]
        public void PortfolioEstatesAndTheirToursComeFromTheServer()
        {
            using var program = new Program();
            using var estates = new Latest<Either<GetPortfolioEstatesProblem, Estate[]>>(program.PortfolioEstates.Observe());
            using var tours = new Latest<Either<GetToursOfEstateProblems, int[]>>(program.ToursOfEstate.Observe(1));

            Assert.True(Program.RunUntil(() => estates.Value != null && estates.Value.TryGetRight(out _)));
            estates.Value.TryGetRight(out var portfolio);
            Assert.Equal(new[] {"Harbour View Residences", "Maple Cottage"}, portfolio.Select(e => e.Title));
            Assert.True(Program.RunUntil(() => tours.Value != null && tours.Value.TryGetRight(out var ids) && ids.Length == 8));
        }

        [Fact]
        public void UpdateIsOfferedWhenTheServerHasANewerVersionUnlessSkipped()
        {
            using var program = new Program();
            Assert.False(Await(program.AppUpdate.CheckForUpdate()));

            SetVersion(program, "9.0.0", false);
            Assert.True(Await(program.AppUpdate.CheckForUpdate()));
            program.AppUpdate.SkipCurrentUpdate();
            Assert.True(Program.RunUntil(() => PlayerPrefs.GetString("skip_version") == "9.0.0"));
            Assert.False(Await(program.AppUpdate.CheckForUpdate()));

            SetVersion(program, "9.0.0", true);
            Assert.True(Await(program.AppUpdate.CheckForUpdate()));
        }

        [Fact]
        public void ServerDownReportsABadConnection()
        {
            using var program = new Program();
            using var estates = new Latest<Either<GetPortfolioEstatesProblem, Estate[]>>(program.PortfolioEstates.Observe());
            using var credentials = new Latest<Either<Exception, Credentials>>(program.Credentials.Observe());
            Assert.True(Program.RunUntil(() => estates.Value != null && estates.Value.TryGetRight(out _)));
            program.Server.Stop();

            program.Refresh.RefreshPortfolioEstates();
            program.Login.Execute("agent", "agent-pass", true);

            Assert.True(Program.RunUntil(() => estates.Value.TryGetLeft(out var problem) &&
                                               problem is GetPortfolioEstatesProblem.SyncProblem {Problem: ObservePortfolioEstatesProblem.BadConnection}));
            Assert.True(Program.RunUntil(() => credentials.Value.TryGetLeft(out var e) && e is NetworkException));
        }

        [Fact]
        public void AnInvalidTokenIsReportedAsBadAuthData()
        {
            using var program = new Program();
            using var ids = new Latest<UserEstateIdsResponse>(program.Hierarchy.GetEstateIdsOfUser());

            program.Credentials.Set(Either<Exception, Credentials>.From(new Credentials(7, "agent@example.com", "Alex Agent", "stale", DateTime.Now.AddDays(1), false)));

            Assert.True(Program.RunUntil(() => ids.Value is UserEstateIdsResponse.Unsynced {Problem: ObserveUserEstatesProblem.BadAuthData}));
            Assert.Contains("Token is invalid", ((ObserveUserEstatesProblem.BadAuthData) ((UserEstateIdsResponse.Unsynced) ids.Value).Problem).Message);
        }

        private static void SetVersion(Program program, string version, bool critical)
        {
            var file = System.IO.Path.Combine(program.DataDir, "server.json");
            var json = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file));
            json["software"]["windowsplayer"]["current_version"] = version;
            json["software"]["windowsplayer"]["critical"] = critical;
            System.IO.File.WriteAllText(file, json.ToString());
            program.Server.Reload();
        }

        internal static T Await<T>(Cysharp.Threading.Tasks.UniTask<T> task)
        {
            var done = false;
            T result = default;
            Exception error = null;
            Run();
            Assert.True(Program.RunUntil(() => done));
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
    }
}
