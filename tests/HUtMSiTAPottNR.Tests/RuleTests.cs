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
    }
}
