/*
 * Converts text to and from Base64 over its UTF-8 bytes; for example, "hi" encodes to "aGk=", and
 * Decode throws FormatException on input that is not valid Base64.
 */
using System;
using System.Text;

namespace TalvaVel.Common.Utilities
{
    internal static class Encoder
    {
        public static string Decode(string text)
        {
            var bytes = Convert.FromBase64String(text);

            return Encoding.UTF8.GetString(bytes);
        }

        public static string Encode(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);

            return Convert.ToBase64String(bytes);
        }
    }
}
