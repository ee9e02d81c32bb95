using GardaZo.POD;
using GardaZo.POD.Logging;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ixdara.Vault.Common.Internal
{
    /// <summary>
    /// Utility functions for EMV Card Service functionality.
    /// </summary>
    public static class ChannelServices
    {
		/// <summary>
		/// Max size of any message in bytes.
		/// </summary>
		public const int MaxMessageSize = 65536;

		/// <summary>
		/// Header for a Session Library message.
		/// </summary>
		public static readonly ByteArray SessionMessageHeader = new ByteArray(new byte[] { 0x56, 0x53, 0x30, 0x31 });

		/// <summary>
		/// Header for a Print Library message.
		/// </summary>
		public static readonly ByteArray PrintMessageHeader = new ByteArray(new byte[] { 0x56, 0x50, 0x30, 0x31 });
    }
}
