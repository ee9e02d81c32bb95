using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GardaZo.POD;
using GardaZo.POD.Encoders;
using GardaZo.POD.Logging;
using GardaZo.POD.Net;
using GardaZo.POD.Net.TCP;
using GardaZo.POD.Streams;
using Xunit;

namespace Tests {
  public class PodTests {
    static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

    // Two's-complement fields: big-endian and little-endian, sign-extended on reading; a value
    // that does not fit throws, and a field wider than 8 bytes reads only if the extra is sign fill.
    [Fact]
    public void MsbAndLsbFieldsRoundTripSignedValues() {
      ByteArray msb = IntegerEncoder.Encode(-2, 2, NumberEncoding.MSB);
      Assert.Equal(new byte[] { 0xFF, 0xFE }, msb.Bytes);
      Assert.Equal(-2, IntegerEncoder.Decode(msb, 2, NumberEncoding.MSB));
      Assert.Throws<OverflowException>(() => IntegerEncoder.Encode(0x10000, 2, NumberEncoding.MSB));

      ByteArray lsb = IntegerEncoder.Encode(0x1234, 2, NumberEncoding.LSB);
      Assert.Equal(new byte[] { 0x34, 0x12 }, lsb.Bytes);
      Assert.Equal(0x1234, IntegerEncoder.Decode(lsb, 2, NumberEncoding.LSB));
      Assert.Equal(-1, IntegerEncoder.Decode(IntegerEncoder.Encode(-1, 10, NumberEncoding.LSB), 10, NumberEncoding.LSB));
      ByteArray wide = new ByteArray(10);
      wide[9] = 0x01;
      Assert.Throws<OverflowException>(() => IntegerEncoder.Decode(wide, 10, NumberEncoding.LSB));
    }

    // Packed decimal numbers: two digits a byte, most significant first, also over a field that
    // held data; too many digits or a nibble above 9 throws.
    [Fact]
    public void BcdNumberRoundTripsAndRejectsBadDigits() {
      ByteArray bcd = IntegerEncoder.Encode(123, 2, NumberEncoding.BCD);
      Assert.Equal(new byte[] { 0x01, 0x23 }, bcd.Bytes);
      Assert.Equal(123, IntegerEncoder.Decode(bcd, 2, NumberEncoding.BCD));
      ByteArray used = new ByteArray(2, 0xFF);
      NumberEncoding.BCD.NumberToBytes(123, 0, 2, used);
      Assert.Equal(new byte[] { 0x01, 0x23 }, used.Bytes);
      Assert.Throws<OverflowException>(() => IntegerEncoder.Encode(12345, 2, NumberEncoding.BCD));
      Assert.Throws<OverflowException>(() => IntegerEncoder.Decode(new ByteArray(new byte[] { 0x1A }), 1, NumberEncoding.BCD));
    }

    // Hex and BCD text: an odd length gets a leading zero, also in an array that held data, hex
    // reads either case and writes upper case, and a character outside the alphabet throws.
    [Fact]
    public void HexAndBcdTextRoundTripWithImpliedLeadingZero() {
      ByteArray hex = PODEncoding.Hex.GetByteArray("abC");
      Assert.Equal(new byte[] { 0x0A, 0xBC }, hex.Bytes);
      Assert.Equal("0ABC", PODEncoding.Hex.GetString(hex));
      Assert.Throws<ArgumentException>(() => PODEncoding.Hex.GetByteArray("0G"));

      ByteArray bcd = PODEncoding.BCD.GetByteArray("123");
      Assert.Equal(new byte[] { 0x01, 0x23 }, bcd.Bytes);
      Assert.Equal("0123", PODEncoding.BCD.GetString(bcd));
      Assert.Throws<ArgumentException>(() => PODEncoding.BCD.GetByteArray("1A"));

      byte[] used = { 0xFF, 0xFF };
      PODEncoding.Hex.GetBytes("abC", 0, 3, used, 0);
      Assert.Equal(new byte[] { 0x0A, 0xBC }, used);
      used = new byte[] { 0xFF, 0xFF };
      PODEncoding.BCD.GetBytes("123", 0, 3, used, 0);
      Assert.Equal(new byte[] { 0x01, 0x23 }, used);
    }

    // ByteArrays equal by content are one key in a hashed set.
    [Fact]
    public void EqualByteArraysHashAlike() {
      HashSet<ByteArray> set = new HashSet<ByteArray> { new ByteArray(new byte[] { 1, 2, 3 }), new ByteArray(new byte[] { 1, 2, 3 }) };
      Assert.Single(set);
      Assert.Contains(new ByteArray(new byte[] { 1, 2, 3 }), set);
    }

    // A decimal keeps its sign and scale through its 16 bytes; an IPv4 end point is a big-endian
    // port then the address bytes, and IPv6 is refused.
    [Fact]
    public void DecimalAndEndPointEncodersRoundTrip() {
      ByteArray dec = DecimalEncoder.Encode(-12.340M);
      Assert.Equal(16, dec.Count);
      Assert.Equal("-12.340", DecimalEncoder.Decode(dec).ToString(System.Globalization.CultureInfo.InvariantCulture));

      IPEndPoint ep = new IPEndPoint(IPAddress.Loopback, 20001);
      ByteArray epBytes = GeneralEncoder.EncodeIPEndPoint(ep);
      Assert.Equal(new byte[] { 0x4E, 0x21, 127, 0, 0, 1 }, epBytes.Bytes);
      Assert.Equal(ep, GeneralEncoder.DecodeIPEndPoint(epBytes));
      Assert.Throws<ArgumentException>(() => GeneralEncoder.EncodeIPEndPoint(new IPEndPoint(IPAddress.IPv6Loopback, 1)));
    }

    [Fact]
    public void Crc32IsTheStandardOne() {
      Assert.Equal(0xCBF43926u, CRC32.Compute(Encoding.ASCII.GetBytes("123456789")));
      Assert.Equal(0u, CRC32.Compute(new byte[0]));
    }

    // The adapter's session channel: a socket stacked in a StreamStack talks to the socket the
    // listener accepted; ending the stream shows as EndOfStream at the peer, which can still
    // answer; disposing the stack disposes the socket beneath it.
    [Fact]
    public void TcpExchangeOverLoopbackThroughStreamStack() {
      BlockingCollection<TcpSocket> accepted = new BlockingCollection<TcpSocket>();
      using (TcpSocketListener listener = new TcpSocketListener()) {
        listener.StartListening(accepted.Add, new IPEndPoint(IPAddress.Loopback, 0));
        TcpSocket client = new TcpSocket();
        client.Connect(listener.Address);
        StreamStack stack = new StreamStack(client);
        TcpSocket server;
        Assert.True(accepted.TryTake(out server, Wait));
        using (server) {
          Assert.Equal(3, stack.Write(new ByteArray(new byte[] { 1, 2, 3 }), Wait));
          Assert.Equal(new byte[] { 1, 2, 3 }, server.Read(3, Wait).Bytes);

          stack.EndStream();
          Assert.Empty(server.Read(1, Wait));
          Assert.True(server.EndOfStream);
          Assert.False(stack.EndOfStream);

          server.Write(new ByteArray(new byte[] { 9 }));
          Assert.Equal(new byte[] { 9 }, stack.Read(1, Wait).Bytes);

          stack.Dispose();
          Assert.True(client.Disposed);
          Assert.Throws<ObjectDisposedException>(() => stack.Top);
        }
      }
    }

    // An unresolvable name gives null, and a literal address parses without DNS.
    [Fact]
    public void UnresolvableNameGivesNull() {
      Assert.Null(NetworkServices.ResolveToAddress("no-such-host.invalid", AddressFamily.InterNetwork));
      Assert.Equal(IPAddress.Loopback, NetworkServices.ResolveToAddress("127.0.0.1", AddressFamily.InterNetwork));
    }

    // A read whose bytes have all arrived completes in Begin, and waiting on it returns at once.
    [Fact]
    public void ReadAlreadyArrivedIsCompleteAtOnce() {
      BlockingCollection<TcpSocket> accepted = new BlockingCollection<TcpSocket>();
      using (TcpSocketListener listener = new TcpSocketListener())
      using (TcpSocket client = new TcpSocket()) {
        listener.StartListening(accepted.Add, new IPEndPoint(IPAddress.Loopback, 0));
        client.Connect(listener.Address);
        TcpSocket server;
        Assert.True(accepted.TryTake(out server, Wait));
        using (server) {
          server.Write(new ByteArray(new byte[] { 1, 2, 3, 4 }));
          Assert.True(SpinWait.SpinUntil(() => client.Socket.Available >= 4, Wait));
          IStreamReadOperation read = client.BeginRead(4);
          Task<bool> wait = Task.Run(() => read.WaitForCompletion(Wait));
          Assert.True(wait.Wait(Wait + Wait));
          Assert.True(wait.Result);
          Assert.Equal(new byte[] { 1, 2, 3, 4 }, read.End().Bytes);
        }
      }
    }

    // The stream's context for the thread shows in the formatted line.
    [Fact]
    public void StreamContextIsFormatted() {
      LogStream stream = new LogStream("context");
      StringWriter output = new StringWriter();
      StreamAppender appender = new StreamAppender(output, stream);
      appender.Start();
      stream.Context = "lane 7";
      new Logger("test", stream).LogInfo("hello");
      appender.Stop();
      Assert.Contains(", [lane 7], hello", output.ToString());
    }

    // A log stream drops an appender that throws; the appender after it and the next event still
    // get through.
    [Fact]
    public void FailingAppenderIsDroppedAndTheOthersGoOn() {
      LogStream stream = new LogStream("appenders");
      Appender failing = new Appender { Fails = true }, working = new Appender();
      stream.RegisterAppender(failing);
      stream.RegisterAppender(working);
      stream.Append(new LogEvent(ThreadInfo.CurrentThread, null, LogLevel.Info, "test", "first"));
      stream.Append(new LogEvent(ThreadInfo.CurrentThread, null, LogLevel.Info, "test", "second"));
      Assert.Equal(1, failing.Count);
      Assert.Equal(2, working.Count);
    }

    private class Appender : IEventAppender {
      public bool Fails;
      public int Count;

      public void Append(LogEvent theEvent) {
        Count++;
        if (Fails) {
          throw new InvalidOperationException("appender stopped");
        }
      }

      public void BlackBoxAppend(System.Collections.Queue events) {
      }
    }
  }
}
