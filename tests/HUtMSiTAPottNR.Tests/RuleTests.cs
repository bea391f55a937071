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
        public void CastingSleepInAFightKillsEveryMonsterThere()
        {
            var c = Play.Load(Play.Save("Merlin", CharClass.MagicUser, hp: 5000));
            c.spells[0] = new Character.SpellType("sleep", 33);
            c.rnd = new Random(13);
            int commands = 0;
            string seen = Play.Run(() => c.dungeon("magic-user", c.WeaponName[8]), said =>
                said.Contains("COMMAND (") ? (commands++ == 0 ? "c" : null) :
                said.Contains("Number of your choice") ? "1" : null);

            string song = "\u266B Lullaby ... and goodnight ... \u266B";
            Assert.Contains("3 kobolds!", seen);
            Assert.Contains(song, seen);
            string after = seen.Substring(seen.IndexOf(song));
            Assert.Equal(3, Regex.Matches(after, "The kobold is dead!!").Count);
            Assert.Contains("All clear.", after);
            Assert.DoesNotContain("attacks", after);
        }

        [Fact]
        public void AbilitiesGiveTheirAdjustments()
        {
            var c = new Character();
            int Figure(Abilities stat, int val) => (int)Play.Call(c, "FigureStuff", stat, val);
            (int, int) Str(int val, int exc)
            {
                c.ExcStr = exc;
                Figure(Abilities.Str, val);
                return (c.ToHitAdj, c.DamAdj);
            }
            Assert.Equal((-3, -1), Str(3, 0));
            Assert.Equal((0, 1), Str(16, 0));
            Assert.Equal((1, 2), Str(18, 0));
            Assert.Equal((2, 3), Str(18, 51));
            Assert.Equal((3, 6), Str(18, 100));

            Figure(Abilities.Int, 8);
            Assert.Equal(0, c.SpellChance);
            Figure(Abilities.Int, 18);
            Assert.Equal(85, c.SpellChance);

            Figure(Abilities.Wis, 10);
            Assert.Equal((15, 0), (c.SpellFailChance, c.SpellBonus));
            Figure(Abilities.Wis, 13);
            Assert.Equal((0, 1), (c.SpellFailChance, c.SpellBonus));

            Figure(Abilities.Dex, 5);
            Assert.Equal((-1, 2), (c.ReactionAdj, c.AC_adj));
            Figure(Abilities.Dex, 17);
            Assert.Equal((2, -3), (c.ReactionAdj, c.AC_adj));
            c.char_class = CharClass.Barbarian;
            c.armor = 2;
            Figure(Abilities.Dex, 17);
            Assert.Equal(-6, c.AC_adj);

            c.stats[(int)Abilities.Cha] = 18;
            Assert.Equal(13, Figure(Abilities.Com, 10));
        }

        [Fact]
        public void ConstitutionGivesHitPoints()
        {
            var c = new Character { char_class = CharClass.Cleric };
            int Bonus(int con) => (int)Play.Call(c, "ConBonus", con);
            Assert.Equal((-1, 0, 1, 2), (Bonus(6), Bonus(14), Bonus(15), Bonus(18)));
            c.char_class = CharClass.Fighter;
            Assert.Equal((2, 3, 4), (Bonus(16), Bonus(17), Bonus(18)));
            c.char_class = CharClass.Barbarian;
            Assert.Equal((6, -8), (Bonus(17), Bonus(10)));
        }

        [Fact]
        public void ArmorClassCountsArmorBracersShieldAndDexterity()
        {
            var c = new Character { armor = 5, brace = 10, shield = Character.NoShield };
            c.ArmorClass();
            Assert.Equal(5, c.AC);
            c.shield = 2;
            c.ArmorClass();
            Assert.Equal(4, c.AC);
            c.armor = 0;
            c.brace = 3;
            c.ArmorClass();
            Assert.Equal(2, c.AC);
            c.AC_adj = -3;
            c.ArmorClass();
            Assert.Equal(-1, c.AC);
        }

        [Fact]
        public void DamageBonusByClassAndWeapon()
        {
            var c = new Character { DamAdj = 2, char_class = CharClass.Fighter };
            Assert.Equal(2, c.DmgBonus(Weapon.d10));
            c.char_class = CharClass.Paladin;
            Assert.Equal((3, 2), (c.DmgBonus(Weapon.d10), c.DmgBonus(Weapon.d8)));
            c.char_class = CharClass.Cavalier;
            Assert.Equal(3, c.DmgBonus(Weapon.d10));
            c.char_class = CharClass.Monk;
            Assert.Equal(3, c.DmgBonus(Weapon.d4));
        }

        [Fact]
        public void ArmorAndShieldsByClass()
        {
            var c = Play.Load(Play.Save("Lancelot", CharClass.Paladin));
            string seen = Buy(c, "0", "3", "4", "0");
            Assert.Contains("No self-respecting cavalier would EVER wear studded leather armor!", seen);
            Assert.Contains("You now have scale armor [armor class 6] (being worn)", seen);

            c = Play.Load(Play.Save("Alan", CharClass.Bard));
            seen = Buy(c, "0", "6", "5");
            Assert.Contains("Bards can't wear armor heavier than chain.", seen);
            Assert.Contains("You now have chainmail armor [armor class 5] (being worn)", seen);
            Assert.Contains("You cannot carry a shield.", seen);

            c = Play.Load(Play.Save("Kwai", CharClass.Monk));
            seen = Buy(c, "0");
            Assert.Contains("You can't wear armor.", seen);
            Assert.Contains("You cannot carry a shield.", seen);
        }

        [Fact]
        public void PurchasesNeedTheGold()
        {
            var c = Play.Load(Play.Save("Bob", CharClass.Fighter, gold: 20));
            string seen = Buy(c, "4", "9", "0", "5", "0", "4", "0");
            Assert.Contains("Sorry, you don't have the moola.", seen);
            Assert.Contains("There IS no such weapon listed!", seen);
            Assert.Contains("Sorry, that's out of your price range of 20 gp.", seen);
            Assert.Contains("Your store of medieval coinage runneth too low.", seen);
            Assert.Equal(20d, c.gold);

            c = Play.Load(Play.Save("Bob", CharClass.Fighter, gold: 0));
            seen = Buy(c, "0");
            Assert.Contains("You don't even have enough left to buy armor!", seen);
            Assert.Contains("My gods, you're already flat broke!", seen);
        }

        [Fact]
        public void HeavyArmorTurnsDamage()
        {
            var c = new Character { HP = 20, armor = 7 };
            bool Hit(int armor, int dam)
            {
                c.armor = armor;
                return (bool)Play.Call(c, "TakeDamage", dam);
            }
            Play.Run(() =>
            {
                Hit(7, 3);
                Assert.Equal(17, c.HP);
                Hit(8, 3);
                Assert.Equal(15, c.HP);
                Hit(9, 3);
                Assert.Equal(14, c.HP);
                Hit(9, 1);
                Assert.Equal(14, c.HP);
                Assert.False(Hit(0, 14));
            }, said => null);
        }

        [Fact]
        public void ADeadMonsterLeavesItsTreasure()
        {
            var c = new Character { monster = MonstType.Kobold, number = 2, rnd = new Random(1) };
            c.MonstHP[0] = 5;
            c.MonstHP[1] = 1;
            bool Hit(int amt, bool vorpal, int roll) => (bool)Play.Call(c, "MonstTakeDmg", amt, vorpal, roll);

            string seen = Play.Run(() => Hit(3, false, 10), said => null);
            var coins = Regex.Match(seen, @"In the pockets of the kobold, you found:\r?\n(\d+) copper pieces\.");
            Assert.True(coins.Success, seen);
            Assert.Equal(int.Parse(coins.Groups[1].Value) / 200d, c.gold);
            Assert.Equal(1, c.number);

            seen = Play.Run(() => Hit(2, false, 10), said => null);
            Assert.Equal("", seen);
            seen = Play.Run(() => Hit(0, true, 18), said => null);
            Assert.Contains("Its head toppled off and rolled to the ground!", seen);
            Assert.Contains("All clear.", seen);
            Assert.Equal(MonstType.Null, c.monster);

            c = new Character { monster = MonstType.Skeleton, number = 1 };
            seen = Play.Run(() => Hit(9, false, 10), said => null);
            Assert.Contains("The skeleton is dead!!", seen);
            Assert.DoesNotContain("pockets", seen);

            c = new Character { monster = MonstType.Tiamat, number = 1 };
            c.MonstHP[0] = 48;
            Assert.False(Hit(0, true, 18));
        }
    }
}
