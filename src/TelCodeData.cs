/*
 * Carries a phone number and a numeric type to the image-code form; ForgetPasswordPageModel sets
 * Type to 1.
 */
namespace StarForce
{
    public class TelCodeData
    {
        public string Tel;

        public int Type;
    }
}
