/*
 * Turns a password into a lowercase hex MD5 digest and verifies a password by hashing it again and
 * comparing the two strings.
 */
using System.Security.Cryptography;
using System.Text;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Security
{
    internal class PasswordHasher : IPasswordHasher
    {
        #region IPasswordHasher

        public string HashPassword(string password)
        {
            return GetHash(new MD5Cng(), password);
        }

        public bool VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            // Both strings are lowercase hex, so a zero from the comparison means the digests
            // match.
            return (string.Compare(hashedPassword, HashPassword(providedPassword)) == 0);
        }

        private string GetHash(HashAlgorithm hash, string input)
        {
            // The UTF-8 bytes of the input give a 16-byte digest. Each byte becomes two lowercase
            // hex digits (0x0A becomes "0a"), for 32 characters in all.
            var data = hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            var sb = new StringBuilder();
            foreach (var b in data)
                sb.Append(b.ToString("x2"));

            return sb.ToString();
        }

        #endregion

    }
}
