/*
 * Validates an email address with plain position tests on '@' and '.', returning false at the
 * first failed check and true only when every check passes.
 */
using System;

namespace StarForce
{
    public static class EmailUtility
    {
        /// <summary>
        /// 判断是否是合法邮箱地址
        /// </summary>
        /// <param name="emailAddress">待验证字符串</param>
        public static bool judgeEmailAddress(string emailAddress)
        {
            // A null address throws here instead of returning false.
            if (emailAddress.IndexOf("@") == -1)
            {
                return false;
            }
            if (emailAddress.IndexOf("@") != emailAddress.LastIndexOf("@"))
            {
                return false;
            }
            if (emailAddress.IndexOf(".") == -1)
            {
                return false;
            }
            // The last dot must come after the '@'. For example, "a.b@c" fails here because '@' is
            // at index 3 and the last dot is at index 1.
            if (emailAddress.IndexOf("@") > emailAddress.LastIndexOf("."))
            {
                return false;
            }
            if (emailAddress.StartsWith("@"))
            {
                return false;
            }
            if (emailAddress.EndsWith("."))
            {
                return false;
            }
            if (emailAddress.IndexOf("@.") != -1)
            {
                return false;
            }
            if (emailAddress.IndexOf("..") != -1)
            {
                return false;
            }
            return true;
        }
    }
}
