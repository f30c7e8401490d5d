/*
 * Hashes the full contents of a file with SHA-256 and returns the digest as 64 uppercase hex
 * characters. BitConverter joins bytes as "0A-1B", and the dashes are removed.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace TelviRen.Util
{
    public static class HashUtil
    {
        public static string GetSha256HashOfFile(string sourceFullPath)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                using (FileStream fileStream = File.OpenRead(sourceFullPath))
                {
                    fileStream.Position = 0;
                    return ByteArrayToString(sha256Hash.ComputeHash(fileStream));
                }
            }
        }

        static string ByteArrayToString(byte[] array)
        {
            return BitConverter.ToString(array).Replace("-", "");
        }
    }
}
