/*
 * Defines three OSS types numbered from one, so a default zero value matches no member.
 */
namespace StarForce
{
    public enum OSSType
    {
        Doc=1,
        Picture=2,
        DocSmall=3
    }
}
