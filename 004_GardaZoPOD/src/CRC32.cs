/*
 * Computes the CRC-32 of a byte array one byte at a time, using a 256-entry table built once when
 * the class is first used.
 */
using System;

namespace GardaZo.POD
{
  /// <summary>
  /// The standard CRC-32 (polynomial 0xEDB88320, reflected, initial and final value 0xFFFFFFFF).
  /// </summary>
  public static class CRC32
  {
    private static readonly uint[] table_ = CreateTable();

    private static uint[] CreateTable()
    {
      uint[] table = new uint[256];
      for (uint n = 0; n < 256; n++)
      {
        uint c = n;
        for (int k = 0; k < 8; k++)
        {
          c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
        }
        table[n] = c;
      }
      return table;
    }

    public static uint Compute(byte[] data)
    {
      uint crc = 0xFFFFFFFFu;
      foreach (byte b in data)
      {
        // The low byte of crc XOR the input byte picks the table entry, which is XORed with the
        // upper 24 bits shifted down; an empty array returns 0.
        crc = table_[(crc ^ b) & 0xFF] ^ (crc >> 8);
      }
      return crc ^ 0xFFFFFFFFu;
    }
  }
}
