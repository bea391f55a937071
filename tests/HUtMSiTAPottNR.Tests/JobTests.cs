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
        }
    }
}
