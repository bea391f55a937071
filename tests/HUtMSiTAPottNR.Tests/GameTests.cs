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

        [Fact]
        public void AMissingSaveFileEndsTheGame()
        {
            string seen = Play.Game(null, said =>
                said.Contains("restore an old character") ? "y" :
                said.Contains("save file called") ? "nosuch.sav" : null);

            Assert.Contains("Could not open \"nosuch.sav\"", seen);
            Assert.DoesNotContain("Wish to do more buying", seen);
        }

        [Fact]
        public void SheetShowsTheRestoredFiguresAndTakesANewName()
        {
            var save = Play.Save("Bob", CharClass.Fighter, stats: "18 12 12 17 17 12 12", exc: 100, armor: 5, shield: 2,
                arms: "0 0 0 0 0 0 1 0 0 0 0 0");
            string seen = Play.Game(save, Restored("n", said =>
                said.Contains("Care to change it") ? "y" :
                said.Contains("new name") ? "Hrothgar" : null),
                all => all.Contains("Hello, Hrothgar"));

            Assert.Contains("18/00 Strength\t(extra 3 to hit, extra 6 to damage)", seen);
            Assert.Contains("17 Dexterity\t(+2 to surprise, -3 to armor class)", seen);
            Assert.Contains("Hit Points: 500\tAu pieces: 100", seen);
            Assert.Contains("Armor: chainmail\tClass: fighter", seen);
            Assert.Contains("Shield: large", seen);
            Assert.Contains("Armor Class: 1", seen);
            Assert.Contains("1 long sword\t(for 7-14)", seen);
            Assert.Contains("Arright, what's yer new name, fighter? ", seen);
        }
    }
}
