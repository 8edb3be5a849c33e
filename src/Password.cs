using System;
using System.Security.Cryptography;

namespace MidasWeb
{
    /// <summary>
    /// Classe per la generazione e verifica password
    /// </summary>
    public class Password
    {
        /// <summary>
        /// Genera una password valida del formato
        /// "SALT|num_iter|hash"
        /// </summary>
        /// <param name="password">Password in chiaro</param>
        /// <param name="iterations">Numero di ripetizioni all'interno del ciclo di hash, default 1300000</param>
        public static string Generate(string password, int iterations = 1300000)
        {
            // The salt and the hash are both 24 bytes, so each Base64 field is 32 characters long.
            byte[] bSalt = new byte[24];
            new RNGCryptoServiceProvider().GetBytes(bSalt);

            // The hash uses PBKDF2 (HMAC-SHA1) over the given salt and iteration count, so the
            // same inputs always give the same 24 bytes.
            var bHash = new Rfc2898DeriveBytes(password, bSalt, iterations).GetBytes(24);

            // With 1300000 iterations the result is 32 + 1 + 7 + 1 + 32 = 73 characters.
            return Convert.ToBase64String(bSalt) + "|" + iterations.ToString() + "|" + Convert.ToBase64String(bHash);
        }

        public static bool IsValid(string testPassword, string origDelimHash)
        {
            // The stored value must have three '|'-separated fields; a bad count, Base64 string or
            // number throws.
            string[] arr = origDelimHash.Split('|');
            byte[] origSalt = Convert.FromBase64String(arr[0]);
            int origIter = int.Parse(arr[1]);
            string origHash = arr[2];
            // The result matches only when the salt, the iterations and the 24-byte length are the
            // same as at generation.
            return Convert.ToBase64String(new Rfc2898DeriveBytes(testPassword, origSalt, origIter).GetBytes(24)) == origHash;
        }
    }
}
