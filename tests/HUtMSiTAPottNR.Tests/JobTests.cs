using System;
using System.Text.RegularExpressions;
using Xunit;

namespace HUtMSiTAPottNR.Tests
{
    // One test a job, in-process, where no [y/n] or --More-- stands in its way.
    public class JobTests
    {
        static Character Barbarian(int seed)
        {
            var c = Play.Load(Play.Save("Conan", CharClass.Barbarian, hp: 5000, arms: "0 1 1 1 0 0 0 0 0 0 0 0"));
            c.ArmorClass();
            c.rnd = new Random(seed);
            return c;
        }

        [Fact]
        public void NewCharacterIsRolledAndRefusesAWrongClass()
        {
            var c = new Character { name = "Bob", rnd = new Random(4) };
            int choices = 0;
            string seen = Play.Run(() => c.generate(), said => new[] { "x", "1", "6" }[choices++]);

            Assert.Contains("Strength:15", seen);
            Assert.Contains("Intelligence:14\t\t(60% chance to know any given spell)", seen);
            Assert.Contains("[3]cleric\t[5]fighter\t[6]barbarian\t[7]ranger\t[8]magic-user\t[10]thief\t[11]assassin\t", seen);
            Assert.Contains("That's not right!  That's not even wrong!", seen);
            Assert.Contains("I just said you can't be that!", seen);
            Assert.Contains("welcome to barbarianhood!", seen);
            int hp = int.Parse(Regex.Match(seen, @"You begin with (-?\d+) hit points").Groups[1].Value);
            Assert.InRange(hp, 1 + 4, 12 + 4); // d12 and a constitution of 16

            c = new Character { name = "Bob", rnd = new Random(4) };
            seen = Play.Run(() => c.generate(), said => "7");
            Assert.Contains("welcome to rangerhood!", seen);
            Assert.InRange(c.gold, 50 - 10, 200 - 10); // 5d4 x 10, less the 10 gp of gear
        }

        [Fact]
        public void BuyingArmorAndAShield()
        {
            var c = Play.Load(Play.Save("Bob", CharClass.Fighter, gold: 100));
            string seen = Play.Run(() => c.buy(), said =>
                said.Contains("Number of your choice") ? "0" :
                said.Contains("Your choice") ? "5" :
                said.Contains("What did YOU decide") ? "2" : "");

            Assert.Contains("You now have chainmail armor [armor class 5] (being worn)", seen);
            Assert.Contains("thanks to the efforts of your new and improved small shield!", seen);
            Assert.Contains("Press RETURN to continue", seen);
            Assert.Equal(15d, c.gold);
        }

        [Fact]
        public void RoomCommands()
        {
            var c = Barbarian(5);
            c.gold = 100d + 13d / 200 - 2 + 7d / 20 - 15;
            var commands = new[] { "?", "g", "h", "i", "c", "o", "s", "x", "a" };
            int next = 0;
            string seen = Play.Run(() => c.dungeon("barbarian", c.WeaponName[6]), said =>
                said.Contains("COMMAND (") ? "l" :
                next < commands.Length ? commands[next++] : null);

            Assert.Contains("\"Hello, Conan, welcome to the dungeons of dragons!\"", seen);
            Assert.Contains("s -- Search for secret doors", seen);
            Assert.Contains("You've accumulated 83.415 gold pieces in real coins", seen);
            Assert.Contains("You're not a paladin, Conan the megalomaniacal!", seen);
            Assert.Contains("1 medium sized club (for 3-8)", seen);
            Assert.Contains("What treasure chest, Conan the dorkmid?!", seen);
            Assert.Contains("The door creeeeeks open, and inside you find:", seen);
            Assert.Contains("secret door", seen);
            Assert.Contains("Bad command, Conan the meathead!", seen);
            Assert.Contains("You enter room number 2.", seen);
        }

        [Fact]
        public void FightWithWeaponsThroughTheDungeon()
        {
            var c = Barbarian(8);
            c.holyswords = 1;
            var commands = new[] { "?", "i", "c", "h", "k", "l", "s", "w", "o", "j" };
            int next = 0;
            string seen = Play.Run(() => c.dungeon("barbarian", c.WeaponName[6]), said =>
                said.Contains("All clear.") ? null :
                next < commands.Length ? commands[next++] : "l");

            Assert.Contains("2 hobgoblins!", seen);
            Assert.Contains("s -- attack with a +1 magic small club (for 4-7)", seen);
            Assert.Contains("w -- attack with a vorpal small club", seen);
            Assert.Contains("1 +1 magic small club (for 4-7)", seen);
            Assert.Contains("1 vorpal small club (for 6-9 plus optional decapitation)", seen);
            Assert.Contains("A +5 holy avenger (for 5-12)", seen);
            Assert.Contains("You're not a spell-user!", seen);
            Assert.Contains("You don't have the appropriate weapon.", seen);
            Assert.Matches("(You hit|You missed) the", seen);
            Assert.Equal(2, Regex.Matches(seen, "The hobgoblin is dead!!").Count);
            Assert.Contains("All clear.", seen);

            c = Barbarian(8);
            int prompts = 0;
            seen = Play.Run(() => c.dungeon("barbarian", c.WeaponName[6]), said => prompts++ == 0 ? "a" : null);
            Assert.Contains("You enter room number 2.", seen.Substring(seen.IndexOf("Whew!")));
        }
    }
}
