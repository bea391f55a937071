/*
 * Numbers the character classes from one to thirteen, with zero for none, and the seven ability
 * scores from zero; Main indexes per-class tables by class code.
 */
namespace HUtMSiTAPottNR
{
    internal enum CharClass
    {
        None = 0x00,
        Cavalier = 0x01,
        Paladin = 0x02,
        Cleric = 0x03,
        Druid = 0x04,
        Fighter = 0x05,
        Barbarian = 0x06,
        Ranger = 0x07,
        MagicUser = 0x08,
        Illusionist = 0x09,
        Thief = 0x0a,
        Assassin = 0x0b,
        Bard = 0x0c,
        Monk = 0x0d,

        /// <summary>
        /// NumCharClasses is one past Monk, counting the None slot.
        /// </summary>
        NumCharClasses = 0x0e,
    };

    internal enum Abilities
    {
        Str = 0,
        Int = 1,
        Wis = 2,
        Dex = 3,
        Con = 4,
        Cha = 5,
        Com = 6,
    };

}
