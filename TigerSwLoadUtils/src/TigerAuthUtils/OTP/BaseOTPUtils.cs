using System;
using System.Text;
using System.Security.Cryptography;

namespace TigerAuthUtils.OTP
{
    /// <summary>
    /// String helpers of the one-time password algorithm.
    /// </summary>
    static class BaseOTPUtils
    {
        /// <summary>
        /// SHA-256 of the ASCII text as 64 lowercase hex digits.
        /// </summary>
        public static string HashString(string str)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.ASCII.GetBytes(str)))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }

        /// <summary>
        /// The characters of the string in reverse order.
        /// </summary>
        public static string Reverse(string str)
        {
            char[] chars = str.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }
    }
}
