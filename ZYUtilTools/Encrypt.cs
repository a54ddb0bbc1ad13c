using System;
using System.Text;

namespace ZYUtilTools
{
    public static class Encrypt
    {
        /// <summary>
        /// Gives back the text of a Base64-encoded setting.
        /// </summary>
        public static string Decrypt(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
