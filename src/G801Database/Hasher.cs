/*
 * Hashes a password by salting it with the lowercased user name, taking SHA-256 over the UTF-8
 * bytes, and returning the result as 44 Base64 characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;


namespace G801Database
{
  public static class Hasher
  {
    #region Methods

    internal static string ComputeSaltedHash(string s, string s2)
    {
      var sha = new SHA256CryptoServiceProvider();
      var data = Encoding.UTF8.GetBytes(s + s2);
      var hash = sha.ComputeHash(data);
      sha.Clear();
      string str = Convert.ToBase64String(hash);

      return str;
    }

    public static string HashPassword(string userName, string clearPassword)
    {
      // Lowercasing makes the salt case-insensitive, so "Admin" and "admin" hash alike.
      userName = userName.ToLowerInvariant();
      string s = ComputeSaltedHash(clearPassword, userName);

      return s;
    }

    #endregion
  }
}
