/*
 * Reads the EvsatiaPago connection string from the application configuration, and hashes text with
 * SHA-256 into 64 lower-case hex characters, which is the form the tests store as an app password.
 */
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace PI.Utilities
{
    public static class ConfigHelper
    {
        public static string ConnectionString
        {
            // A missing EvsatiaPago entry gives a null settings object, so this line throws
            // NullReferenceException.
            get { return ConfigurationManager.ConnectionStrings["EvsatiaPago"].ConnectionString; }
        }
    }

    public static class SecurityHelper
    {
        /// <summary>
        /// SHA-256 of the UTF-8 text, as lower-case hex.
        /// </summary>
        public static string Hash(string text)
        {
            using (var sha = SHA256.Create())
            {
                var builder = new StringBuilder();
                foreach (var b in sha.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
