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
        public void RestoredDruidBuysMore()
        {
            var save = Play.Save("Elm", CharClass.Druid, stats: "12 12 16 12 12 16 12", gold: 50);
            string seen = Play.Game(save, Restored("y", said =>
                said.Contains("Number of your choice") ? "1" :
                said.Contains("[y/n]? ") ? (said.Contains("ANOTHER") ? "n" : "y") : null),
                all => all.Contains("Press RETURN to continue"));

            Assert.Contains("Done!  You now have a dagger.", seen);
            Assert.Contains("You can only wear leather armor.", seen);
            Assert.Contains("You now have leather armor [armor class 8] (being worn)", seen);
            Assert.Contains("You can only use a wooden shield.", seen);
            Assert.Contains("thanks to the efforts of your new and improved small, wooden shield!", seen);
            Assert.Contains("You have now reduced your credit rating to 43 gold damadas.", seen);
        }

        [Fact]
        public void ClericPicksSpells()
        {
            var save = Play.Save("Tuck", CharClass.Cleric, stats: "12 12 14 12 12 12 12");
            var picks = new[] { "1", "6", "16" };
            int next = 0;
            string seen = Play.Game(save, Restored("n", said =>
                said.Contains("Choice ") ? picks[next++] :
                said.Contains("Correct [y/n]? ") ? "y" :
                said.Contains("labyrinth") ? "" : null),
                all => all.Contains("Care to change it"));

            Assert.Contains("You may choose 3 of these spells.", seen);
            Assert.Contains("You now have the following spell(s):\r\nbless\r\ncure light wounds\r\nprotection from evil", seen);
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

        [Fact]
        public void DaylightSellsTheLootAndSaves()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            var save = Play.Save("Bob", CharClass.Barbarian, exc: 100, brace: 5, girdles: 2, holy: 1, hp: 5000);
            string seen = Play.Game(save, Restored("n", said =>
                said.Contains("Care to change it") ? "n" :
                said.Contains("for options): ") ? "r" :
                said.Contains("15 000 gp each? ") ? "-1" :
                said.Contains("Try again:") ? "3" :
                said.Contains("How many, really? ") ? "2" :
                said.Contains("bracers of defense") ? "y" :
                said.Contains("20 000 gp each? ") ? "1" :
                said.Contains("Want to save") ? "y" :
                said.Contains("Name the save file! ") ? "out.sav" : null), null, dir);

            Assert.Contains("Congratulations!  You have made it to the light of day!", seen);
            Assert.Contains("It is physically impossible to sell a negative number of anything.", seen);
            Assert.Contains("You don't have that many!", seen);
            Assert.Contains("<<< Saving out.sav >>>", seen);
            string[] saved = File.ReadAllLines(Path.Combine(dir, "out.sav"));
            Assert.Equal(30, saved.Length);
            Assert.Equal(new[] { "10", "0", "0" }, saved[10..13]); // bracers, girdles, holy avengers
            Assert.Equal("65100", saved[16]);
        }

        [Fact]
        public void DeathEndsTheGame()
        {
            var save = Play.Save("Bob", CharClass.Fighter, hp: 1);
            string seen = Play.Game(save, Restored("n", said =>
                said.Contains("Care to change it") ? "n" :
                said.Contains("COMMAND (") ? "j" :
                said.Contains("Command (") ? "a" :
                said.Contains("--More--") ? " " : null));

            Assert.Contains("Y O U ' R E   D E A D ! ! !", seen);
            Assert.DoesNotContain("exception", seen);
        }
    }
}
