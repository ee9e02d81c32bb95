/*
 * Holds one block of a file sent in blocks, along with the file's name, time, size and CRC. It
 * also records the block's position among all the blocks.
 */
using System;

using GardaZo.POD;

namespace Ixdara.Common.IFSF
{
    /// <summary>
    /// Describes one block of a file transferred in blocks.
    /// </summary>
    public struct BlockInfo
    {
        /// <summary>
        /// Values are stored as passed. FileCRC is always non-null after this constructor.
        /// </summary>
        public BlockInfo(string filename, DateTime timestamp, int fileSize, uint fileCRC, int blockIndex, int totalBlocks, ByteArray block)
        {
            Filename = filename;
            Timestamp = timestamp;
            FileSize = fileSize;
            FileCRC = fileCRC;
            BlockIndex = blockIndex;
            TotalBlocks = totalBlocks;
            Block = block;
        }

        public string Filename;
        public DateTime Timestamp;
        public int FileSize;
        public uint? FileCRC;
        public int BlockIndex;
        public int TotalBlocks;
        public ByteArray Block;
    }
}
