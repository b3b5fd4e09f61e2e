using System;
using Domain.Entities;
using Xunit;

namespace TourPlayer.Tests.Domain
{
    public class LocalizationTests
    {
        [Fact]
        public void EveryKeyHasAnEnglishText()
        {
            Localization.Init();
            Localization.LoadDefault();

            foreach (R key in Enum.GetValues(typeof(R)))
                Assert.DoesNotContain("%", Localization.Get(key));
            Assert.Equal("en", Localization.LangCode);
            Assert.Equal("Floor 2", R.Floor_f.Localized(2));
        }

        [Fact]
        public void UnknownLanguageThrowsAndKeepsTheCurrentOne()
        {
            Localization.Init();
            Localization.LoadDefault();
            var before = Localization.Get(R.CHECK_INTERNET);

            Assert.Throws<Exception>(() => Localization.Load("xx"));

            Assert.Equal("en", Localization.LangCode);
            Assert.Equal(before, Localization.Get(R.CHECK_INTERNET));
        }
    }
}
