using System.Net;
using System.Net.Sockets;

namespace GardaZo.POD.Net
{
  /// <summary>
  /// Provides some utility methods associated with the network.
  /// </summary>
  public static class NetworkServices
  {
    /// <summary>
    /// Resolves the given string to an IP address, uses DNS if needed.
    /// Note: If a DNS name resolves to multiple addresses, only the first one found with the
    /// proper family is returned!
    /// </summary>
    /// <param name="ipAddrOrDnsName">network address in string format, can be a dotted quad or DNS name to look up</param>
    /// <param name="family">specifies what type of IP address to get</param>
    /// <returns>an IPAddress, or null if the string is not an IP address or a resolvable DNS name.</returns>
    public static IPAddress ResolveToAddress(string ipAddrOrDnsName, AddressFamily family)
    {
      IPAddress result = null;

      // First, see if our string is an IP address
      try
      {
        // Parse is tried first, so a literal address is returned as is, whatever the requested
        // family.
        result = IPAddress.Parse(ipAddrOrDnsName);
      }
      catch
      {
        // Not an IP address, but may be a resolvable DNS name
        try
        {
          IPHostEntry host = Dns.GetHostEntry(ipAddrOrDnsName);
          // Find an entry of the requested family in the list
          for (int i = 0; i < host.AddressList.Length && result == null; i++)
          {
            if (host.AddressList[i].AddressFamily == family)
            {
              result = host.AddressList[i];
            }
          }
        }
        catch (SocketException)
        {
          // Not resolvable: null, as for a name with no address of the family
        }
      }

      return result;
    }
  }
}
