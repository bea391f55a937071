using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace HUtMSiTAPottNR.Tests
{
    // The rules the jobs rest on, and the slips once seen in play.
    public class RuleTests
    {
        static string Buy(Character c, params string[] answers)
        {
            int next = 0;
            return Play.Run(() => c.buy(), said => said.Contains("RETURN") ? "" : answers[next++]);
        }

        [Fact]
        public void SavedAndRestoredCharacterKeepsItsFigures()
        {
            var made = new Character { name = "Bob", rnd = new Random(6) };
            Play.Run(() => made.generate(), said => "3");
            made.weapons[1] = 2;
            made.armor = 5;
            made.shield = 2;
            made.brace = 10;
            string file = Path.GetTempFileName();
            Play.Run(() => made.SaveFile(), said => file);

            var back = new Character();
            string seen = Play.Run(() => back.LoadFile(), said => file);

            Assert.Equal("", seen.Replace("What was your save file called? ", ""));
            Assert.Equal(made.stats, back.stats);
            Assert.Equal((made.ExcStr, made.ToHitAdj, made.DamAdj), (back.ExcStr, back.ToHitAdj, back.DamAdj));
            Assert.Equal((1, 1), (back.ToHitAdj, back.DamAdj));
            Assert.Equal((made.SpellChance, made.SpellFailChance, made.SpellBonus), (back.SpellChance, back.SpellFailChance, back.SpellBonus));
            Assert.Equal(2, back.SpellBonus);
            Assert.Equal((made.char_class, made.maxHP, made.gold), (back.char_class, back.maxHP, back.gold));
            Assert.Equal((made.armor, made.shield, made.brace), (back.armor, back.shield, back.brace));
            Assert.Equal(made.weapons, back.weapons);
            Assert.Equal((made.OldStr, made.OldExcStr), (back.OldStr, back.OldExcStr));
        }

        [Fact]
        public void NonWarriorLosesWhatExceptionalStrengthGave()
        {
            var c = new Character { name = "Bob", rnd = new Random(47) };
            string rolled = Play.Run(() => c.generate(), said => "8");
            string seen = Buy(c, "0");

            Assert.Contains("Strength:18\t\t(or 18/95 for a warrior:)(+2 to hit,+5 to damage)", rolled);
            Assert.Contains("Your bare hands (for 3-5)", seen);
        }

        [Fact]
        public void DecliningArmorBuysNothing()
        {
            var c = Play.Load(Play.Save("Bob", CharClass.Fighter));
            string seen = Buy(c, "0", "0", "0");

            Assert.Contains("Okay, hope you know what you're getting into....", seen);
            Assert.DoesNotContain("Done!", seen);
            Assert.DoesNotContain("You now have", seen);
            Assert.Equal((0, 100d), (c.armor, c.gold));
        }

        [Fact]
        public void SleepPutsEveryMonsterThereToTheSword()
        {
            var c = Play.Load(Play.Save("Merlin", CharClass.MagicUser, hp: 5000));
            c.spells[0] = new Character.SpellType("sleep", 33);
            c.rnd = new Random(13);
            int commands = 0;
            string seen = Play.Run(() => c.dungeon("magic-user", c.WeaponName[8]), said =>
                said.Contains("COMMAND (") ? (commands++ == 0 ? "c" : null) :
                said.Contains("Number of your choice") ? "1" : null);

            string after = seen.Substring(seen.IndexOf("\u266B Lullaby ... and goodnight ... \u266B"));
            Assert.Contains("3 kobolds!", seen);
            Assert.Equal(3, Regex.Matches(after, "The kobold is dead!!").Count);
            Assert.Contains("All clear.", after);
            Assert.DoesNotContain("attacks", after);
        }
    }
}
