/*
 * Carries one block of a file sent to the POS as a DeviceRequest whose Output element targets
 * POSFile. The BlockInfo setter writes a File element with a Block child holding the data as
 * Base64, and the getter parses the same structure back, checking the block's size and optional
 * CRC. The building constructor must run before the setter, which appends under the Output element
 * it creates.
 */
using System;
using System.Xml;
using System.Text;
using GardaZo.POD;
using GardaZo.POD.Encoders;

namespace Ixdara.Common.IFSF
{
    public class IFSFFileUploadRequest : IFSFDeviceRequest
    {
        public IFSFFileUploadRequest(string xmlText)
            : base(xmlText)
        {
        }

        public IFSFFileUploadRequest(XmlDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Unlike the other request classes, the request type is passed in; the constructor adds
        /// the empty POSFile Output that the BlockInfo setter later fills.
        /// </summary>
        public IFSFFileUploadRequest(string requestType, string workstationID, string requestID, string sequenceID)
            : base(requestType, workstationID, requestID, sequenceID)
        {
            XmlElement outputElement = doc_.CreateElement("Output");
            outputElement.SetAttribute("OutDeviceTarget", "POSFile");
            doc_.DocumentElement.AppendChild(outputElement);
        }

        public override IFSFResponse GenerateResponse(string overallResult)
        {
            return new IFSFFileUploadResponse(this, overallResult);
        }

        public BlockInfo BlockInfo
        {
            get
            {
                BlockInfo info = new BlockInfo();

                // The File attributes are optional because only the first block carries them; for
                // later blocks the matching BlockInfo members keep their defaults.
                XmlNode fileNode = doc_.DocumentElement.SelectSingleNode("Output/File");
                if (fileNode.Attributes["Filename"] != null)
                {
                    info.Filename = fileNode.Attributes["Filename"].Value;
                }
                if (fileNode.Attributes["Timestamp"] != null)
                {
                    // Fixed positions match the sortable "s" format the setter writes,
                    // yyyy-MM-ddTHH:mm:ss, taking characters 0-3, 5-6, 8-9, 11-12, 14-15 and
                    // 17-18.
                    string timestampText = fileNode.Attributes["Timestamp"].Value;
                    int year = int.Parse(timestampText.Substring(0, 4));
                    int month = int.Parse(timestampText.Substring(5, 2));
                    int day = int.Parse(timestampText.Substring(8, 2));
                    int hour = int.Parse(timestampText.Substring(11, 2));
                    int minute = int.Parse(timestampText.Substring(14, 2));
                    int second = int.Parse(timestampText.Substring(17, 2));

                    info.Timestamp = new DateTime(year, month, day, hour, minute, second);
                }
                if (fileNode.Attributes["CRC"] != null)
                {
                    // The CRC arrives as hex text; it is converted to bytes and decoded as a
                    // 4-byte MSB integer, the reverse of the setter's encoding.
                    info.FileCRC = (uint)IntegerEncoder.Decode(PODEncoding.Hex.GetByteArray(fileNode.Attributes["CRC"].Value), 4, NumberEncoding.MSB);
                }
                if (fileNode.Attributes["Size"] != null)
                {
                    info.FileSize = int.Parse(fileNode.Attributes["Size"].Value);
                }
                XmlNode blockNode = fileNode.SelectSingleNode("Block");
                // Block 1 of 3 thus becomes BlockIndex 0 with TotalBlocks 3, and the setter adds
                // the one back.
                info.BlockIndex = int.Parse(blockNode.Attributes["Index"].Value) - 1; // Arrives as 1-based
                info.TotalBlocks = int.Parse(blockNode.Attributes["Total"].Value);
                uint? blockCRC = null;
                if (blockNode.Attributes["CRC"] != null)
                {
                    blockCRC = (uint)IntegerEncoder.Decode(PODEncoding.Hex.GetByteArray(blockNode.Attributes["CRC"].Value), 4, NumberEncoding.MSB);
                }
                int blockSize = int.Parse(blockNode.Attributes["Size"].Value);

                info.Block = new ByteArray(Convert.FromBase64String(blockNode.InnerText));

                // A size mismatch is reported before a CRC mismatch, and the CRC comparison is
                // skipped when the Block has no CRC attribute.
                uint actualCRC = CRC32.Compute(info.Block.Bytes);
                if (info.Block.Count != blockSize)
                {
                    throw new ApplicationException("invalid block data - size mismatch");
                }
                if ((blockCRC != null) && (blockCRC != actualCRC))
                {
                    throw new ApplicationException("invalid block data - CRC mismatch");
                }
                return info;
            }
            set
            {
                // Requires the POSFile Output created by the building constructor; each call
                // appends another File element instead of replacing one.
                XmlElement outputElement = doc_.DocumentElement["Output"];

                XmlElement fileElement = doc_.CreateElement("File");
                XmlElement blockElement = doc_.CreateElement("Block");
                if (value.BlockIndex == 0)
                {
                    // File info only needs to be passed with the first block:
                    fileElement.SetAttribute("Filename", value.Filename);
                    fileElement.SetAttribute("Timestamp", value.Timestamp.ToString("s"));
                    // FileCRC must hold a value when the first block is written, since .Value is
                    // read on it.
                    fileElement.SetAttribute("CRC", PODEncoding.Hex.GetString(IntegerEncoder.Encode((long)value.FileCRC.Value, 4, NumberEncoding.MSB)));
                    fileElement.SetAttribute("Size", value.FileSize.ToString());
                }
                // Size is the byte count before Base64 encoding, which the getter compares with
                // the decoded length.
                blockElement.SetAttribute("Index", (value.BlockIndex + 1).ToString());
                blockElement.SetAttribute("Total", value.TotalBlocks.ToString());
                blockElement.SetAttribute("Size", value.Block.Count.ToString());
                blockElement.InnerText = Convert.ToBase64String(value.Block.Bytes);

                fileElement.AppendChild(blockElement);
                outputElement.AppendChild(fileElement);
            }
        }
    }
}
