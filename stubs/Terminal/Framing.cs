// A stand-in for the PIN pad terminal device: the length-prefixed frames it shares with the
// adapter, a 4-byte big-endian byte count followed by that many bytes of UTF-8 XML. A frame of
// length zero is a ping.
using System.IO;
using System.Text;

namespace TerminalStub {
  internal static class Framing {
    /// <summary>
    /// Reads one frame: "" for a ping, null when the stream ends before a whole frame.
    /// </summary>
    public static string Read(Stream stream) {
      byte[] header = ReadExactly(stream, 4);
      if (header == null) {
        return null;
      }
      int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
      if (length == 0) {
        return "";
      }
      byte[] body = ReadExactly(stream, length);
      return (body != null) ? Encoding.UTF8.GetString(body) : null;
    }

    public static void Write(Stream stream, string message) {
      byte[] body = Encoding.UTF8.GetBytes(message);
      byte[] frame = new byte[4 + body.Length];
      frame[0] = (byte)(body.Length >> 24);
      frame[1] = (byte)(body.Length >> 16);
      frame[2] = (byte)(body.Length >> 8);
      frame[3] = (byte)body.Length;
      body.CopyTo(frame, 4);
      stream.Write(frame, 0, frame.Length);
      stream.Flush();
    }

    private static byte[] ReadExactly(Stream stream, int count) {
      byte[] buffer = new byte[count];
      int done = 0;
      while (done < count) {
        int read = stream.Read(buffer, done, count - done);
        if (read == 0) {
          return null;
        }
        done += read;
      }
      return buffer;
    }
  }
}
