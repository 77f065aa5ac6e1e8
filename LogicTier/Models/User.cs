/*
 * Holds a login's name, its previous name, the password hash and a linked employee, and hashes
 * passwords for storage or comparison.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace LogicTier.Models
{
    public class User
    {
        public string UserName { get; set; }
        public string OldUsername { get; set; }
        public byte[] Password { get; set; }
        public int? EmployeeId { get; set; }

        /// <summary>SHA-256 of the UTF-8 password.</summary>
        public static byte[] HashPassword(string password)
        {
            // A null password is hashed as an empty one; the result is always 32 bytes.
            using (var sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? ""));
        }
    }
}
