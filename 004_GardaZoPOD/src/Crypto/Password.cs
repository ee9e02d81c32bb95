using System;
using System.Security.Cryptography;

namespace GardaZo.POD.Crypto
{
  public enum CipherType
  {
    AES
  }

  /// <summary>
  /// Password-based keys.
  /// </summary>
  public static class Password
  {
    /// <summary>
    /// Returns the cipher with its key and IV derived from the password and salt (PBKDF2).
    /// </summary>
    public static SymmetricAlgorithm GenerateAlgorithm(string password, ByteArray salt, CipherType type)
    {
      SymmetricAlgorithm algorithm;
      switch (type)
      {
      case CipherType.AES:
        algorithm = Aes.Create();
        break;
      default:
        throw new ArgumentOutOfRangeException("type");
      }
      using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt.Bytes, 1000))
      {
        algorithm.Key = derive.GetBytes(algorithm.KeySize / 8);
        algorithm.IV = derive.GetBytes(algorithm.BlockSize / 8);
      }
      return algorithm;
    }
  }
}
