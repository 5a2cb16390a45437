/*
 * Lists two pinyin search types with explicit values: PinYin is zero and AllPinYin is one.
 */
namespace ToolGood.Words
{
    public enum PinYinSearchType
    {
        PinYin = 0,
        AllPinYin = 1,
    }
}
