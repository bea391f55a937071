using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace HUtMSiTAPottNR.Tests
{
    // The jobs whose way passes a [y/n] or --More--: the built game under a pseudo-terminal.
    public class GameTests
    {
        // Answers the restore of hero.sav, then hands on to the test's own answers.
        static Func<string, string> Restored(string buyMore, Func<string, string> then) => said =>
            said.Contains("restore an old character") ? "y" :
            said.Contains("save file called") ? "hero.sav" :
            said.Contains("Wish to do more buying") ? buyMore :
            then(said);

        [Fact]
        public void StartShowsTheBannerAndOffersARestore()
        {
            string seen = Play.Game(null, said => null, all => all.Contains("[y/n]? "));

            Assert.Contains("H U T M S I T A P O T T N R !", seen);
            Assert.Contains("Want to restore an old character [y/n]? ", seen);
        }
    }
}
