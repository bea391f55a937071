/*
 * Numbers treasure kinds from Nothing at zero, through metals, to horde.
 */
namespace HUtMSiTAPottNR
{
    internal enum TreasureType
    {
        Nothing = 0,
        Cu = 1,
        Ag = 2,
        AgAu = 3,
        Au = 4,
        Pt = 5,
        horde = 6,
    };
}
