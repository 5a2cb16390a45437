/*
 * Lists seven camp values, with Unknown at zero so a default-initialized CampType field reads
 * Unknown.
 */
namespace StarForce
{
    public enum CampType
    {
        Unknown = 0,
        Player = 1,
        Enemy = 2,
        Neutral = 3,
        Player2 = 4,
        Enemy2 = 5,
        Neutral2 = 6,
    }
}
