/*
 * Numbers the monster kinds from zero, with Null at zero and Tiamat last.
 */
namespace HUtMSiTAPottNR
{
    internal enum MonstType
    {
        Null = 0,
        Wandering = 1,
        Kobold = 2,
        Orc = 3,
        Goblin = 4,
        Hobgoblin = 5,
        Skeleton = 6,
        Zombie = 7,
        Xeroc = 8,
        Pants = 9,
        Rat = 10,
        Centipede = 11,
        Werebeaver = 12,
        Tiamat = 13,
    };
}
