/*
 * Numbers weapon dice; DieType's first four values match Weapon's.
 */
namespace HUtMSiTAPottNR
{
    internal enum Weapon
    {
        d4 = 0,
        d6 = 1,
        d8 = 2,
        d10 = 3,

        NumWeaponTypes
    };
    
    internal enum DieType
    {
        d4 = 0,
        d6 = 1,
        d8 = 2,
        d10 = 3,
        d4x2 = 4,
        d8x2 = 5,
        d10_3 = 6,
        d12 = 7,
    }
}
