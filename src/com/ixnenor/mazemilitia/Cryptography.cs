using System;
using System.Security.Cryptography;
using System.Text;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// Signs the game's web-server calls: an MD5 of the user id with a random number made once,
    /// which is sent beside it.
    /// </summary>
    public static class Cryptography
    {
        public static string number = UnityEngine.Random.Range(100000, 1000000).ToString();

        /// <summary>The lower-case hex MD5 of the text followed by number.</summary>
        public static string GenerateMD5(string text)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text + number));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
