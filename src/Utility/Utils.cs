using System;
using System.Text;

namespace ElviMex.MagicCard.Utility
{
    /// <summary>
    /// Time and hashing helpers used to sign requests.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Current time in Beijing (UTC+8).
        /// </summary>
        public static DateTime GetBeiJingTime()
        {
            return DateTime.UtcNow.AddHours(8);
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 00:00 UTC of a Beijing-time date, so the epoch is taken
        /// at 08:00 Beijing time.
        /// </summary>
        public static long ConvertToUnixTimestamp(DateTime date)
        {
            return (long)(date - new DateTime(1970, 1, 1, 8, 0, 0)).TotalSeconds;
        }

        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes of text.
        /// </summary>
        public static string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
        }
    }
}
