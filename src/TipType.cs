/*
 * Lists three tip kinds, with Success at zero as the default value.
 */
namespace StarForce
{
    public enum TipType
    {
        Success,
        Failure,
        Warning,
    }
}
