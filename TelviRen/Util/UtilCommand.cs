/*
 * Converts text to base64 through its UTF-8 bytes and back. Invalid base64 input makes
 * Convert.FromBase64String throw a FormatException, and null text makes the encoder throw.
 */
namespace TelviRen.Util
{
    using System;
    using System.Text;
    public static class UtilCommand
    {
        public static string Base64Encode(string plainText)
        {
            return Base64Encode(Encoding.UTF8.GetBytes(plainText));
        }

        public static string Base64Encode(byte[] byteArray)
        {
            return Convert.ToBase64String(byteArray);
        }

        public static string Base64Decode(string base64EncodedData)
        {
            return Base64Decode(Convert.FromBase64String(base64EncodedData));
        }

        public static string Base64Decode(byte[] encodedData)
        {
            return Encoding.UTF8.GetString(encodedData);
        }

    }
}
