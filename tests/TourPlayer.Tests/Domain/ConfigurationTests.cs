/*
 * Checks how the configuration loader treats its file when it is missing, unparsable, partial, or
 * holds an unknown language. Each test writes or deletes that file through LoadFrom and runs
 * Configuration.Load. It then compares the values Cfg now returns with what was written back to
 * disk.
 */
using System.Collections.Generic;
using System.IO;
using CompositionRoot;
using Domain.Entities;
using Xunit;

namespace TourPlayer.Tests.Domain
{
    public class ConfigurationTests
    {
        private static readonly JsonConverter<Dictionary<Cfg, object>> Deserializer = new JsonConverter<Dictionary<Cfg, object>>();
        private static readonly JsonSerializer Serializer = new JsonSerializer();

        /// <summary>
        /// xUnit creates a new instance for every test, so localization is initialised before each
        /// one.
        /// </summary>
        public ConfigurationTests()
        {
            Localization.Init();
        }

        private static Dictionary<Cfg, object> LoadFrom(string json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AppPath.ConfigPath));
            // A null json removes the file, which exercises the path that creates it with the
            // defaults.
            if (json == null) File.Delete(AppPath.ConfigPath);
            else File.WriteAllText(AppPath.ConfigPath, json);
            Configuration.Load(Deserializer, Serializer);
            // Json.NET reads integers held as object back as long, so the assertions below compare
            // with 9000L and 100L rather than int.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<Cfg, object>>(File.ReadAllText(AppPath.ConfigPath));
        }

        [Fact]
        public void MissingFileIsCreatedWithTheDefaults()
        {
            var saved = LoadFrom(null);

            Assert.Equal(120, Cfg.Fps.Value<int>());
            Assert.Equal("en", Cfg.Lang.Value<string>());
            Assert.Equal(HintMode.OncePerLaunch, Cfg.HintMode.Value<HintMode>());
            // One saved entry per Cfg member shows the file was rewritten with every key, not only
            // the ones asked for.
            Assert.Equal(System.Enum.GetValues(typeof(Cfg)).Length, saved.Count);
        }

        [Fact]
        public void BrokenFileIsReplacedByTheDefaults()
        {
            var saved = LoadFrom("{ this is not json");

            Assert.Equal(9000, Cfg.TargetCubemapFaceResolution.Value<int>());
            Assert.Equal(9000L, saved[Cfg.TargetCubemapFaceResolution]);
        }

        [Fact]
        public void MissingKeysAreFilledAndStoredValuesKept()
        {
            var saved = LoadFrom("{\"Fps\": 30, \"Teleport\": \"false\", \"TeleportDistance\": 4.5}");

            Assert.Equal(30, Cfg.Fps.Value<int>());
            // The stored value is the string "false", yet it must come out as a bool.
            Assert.False(Cfg.Teleport.Value<bool>());
            Assert.Equal(4.5f, Cfg.TeleportDistance.Value<float>());
            Assert.Equal(100, Cfg.Volume.Value<int>());
            Assert.Equal(100L, saved[Cfg.Volume]);
        }

        [Fact]
        public void UnknownLanguageFallsBackToTheDefault()
        {
            var saved = LoadFrom("{\"Lang\": \"xx\"}");

            Assert.Equal("en", Cfg.Lang.Value<string>());
            // The fallback is also written back to disk, not only returned.
            Assert.Equal("en", saved[Cfg.Lang]);
        }
    }
}
