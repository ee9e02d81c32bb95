using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GardaZo.POD;
using Ixdara.Vault.Common;
using Ixdara.Vault.Common.Internal;
using Xunit;

namespace Tests {
  public class VaultCommonTests : IDisposable {
    // A lane of its own under the machine-wide Vault folder, removed afterwards.
    readonly string lane_ = "Test" + Guid.NewGuid().ToString("N").Substring(0, 12);

    public void Dispose() {
      string root = LaneServices.GetLaneRoot(lane_);
      if (Directory.Exists(root)) {
        Directory.Delete(root, true);
      }
    }

    // Every field type the POS and adapter exchange reads back from its bytes as written, also
    // when a stream hands them over a few at a time; a null string is never stored, a stream cut
    // short is refused, and equal collections filled in another order hash the same.
    [Fact]
    public void FieldCollectionRoundTripsEveryFieldType() {
      FieldCollection fc = new FieldCollection();
      fc.SetField("Int", -5);
      fc.SetField("String", "Café ✓");
      fc.SetField("Null", (string)null);
      fc.SetField("Time", new DateTime(2024, 5, 6, 7, 8, 9, 123));
      fc.SetField("Yes", true);
      fc.SetField("No", false);
      fc.SetField(VaultField.SaleAmount, new CurrencyAmount("NZD", 12.50M));
      fc.SetField("SaleItem-1", new SaleItem("FUEL", "LTR", 20.01M, 40.00M));
      fc.SetField("SaleItem-2", SaleItem.GeneralGoodsAndServices(9.99M));
      fc.SetField("Decimal", -0.001M);
      Assert.False(fc.HasField("Null"));

      MemoryStream stream = new MemoryStream();
      fc.Write(stream);
      FieldCollection back = new FieldCollection(new MemoryStream(stream.ToArray()));

      Assert.Equal(fc, back);
      Assert.Equal(-5, back.GetField<int>("Int"));
      Assert.Equal("Café ✓", back.GetField<string>("String"));
      Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, 123), back.GetField<DateTime>("Time"));
      Assert.False(back.GetField<bool>("No"));
      Assert.Equal("NZD12.50", back.GetField<CurrencyAmount>(VaultField.SaleAmount).ToString());
      Assert.Equal(1.999M, Math.Round(back.GetField<SaleItem>("SaleItem-1").UnitAmount, 3));
      Assert.Null(back.GetField<SaleItem>("SaleItem-2").ProductCode);
      Assert.Equal(-0.001M, back.GetField<decimal>("Decimal"));
      Assert.Equal(fc, new FieldCollection(new Trickle(stream.ToArray())));

      byte[] cut = new byte[stream.Length - 1];
      Array.Copy(stream.ToArray(), cut, cut.Length);
      Assert.Throws<ArgumentException>(() => new FieldCollection(new MemoryStream(cut)));

      FieldCollection ab = new FieldCollection(), ba = new FieldCollection();
      ab.SetField("A", 1); ab.SetField("B", "b");
      ba.SetField("B", "b"); ba.SetField("A", 1);
      Assert.Equal(ab.GetHashCode(), ba.GetHashCode());
    }

    class Trickle : MemoryStream {
      public Trickle(byte[] bytes) : base(bytes) { }
      public override int Read(byte[] buffer, int offset, int count) {
        return base.Read(buffer, offset, Math.Min(count, 3));
      }
    }

    // The Vault library installs the adapter; the newest install is found again, and its folder
    // holds the signature the adapter's start-up check computes: SHA-1 of the exe's CRC-32 in
    // decimal followed by the yyyyMMdd-HHmmss folder name.
    [Fact]
    public void InstalledAdapterIsFoundWithTheSignatureTheAdapterExpects() {
      Assert.Throws<FileNotFoundException>(() => LaneServices.GetLatestAdapterPath(lane_));
      byte[] exe = Encoding.ASCII.GetBytes("MZ adapter image");
      LaneServices.InstallAdapter(lane_, new byte[] { 1 }, new DateTime(2020, 12, 31, 23, 59, 59));
      LaneServices.InstallAdapter(lane_, exe, new DateTime(2021, 3, 2, 9, 5, 7));
      LaneServices.InstallAdapter(lane_, new byte[] { 2 }, new DateTime(2021, 3, 2, 9, 5, 7));

      string path = LaneServices.GetLatestAdapterPath(lane_);
      Assert.Equal("Ixdara.Vault.Adapter.exe", Path.GetFileName(path));
      Assert.Equal(exe, File.ReadAllBytes(path));
      Assert.Equal(new DateTime(2021, 3, 2, 9, 5, 7), LaneServices.GetLatestAdapterTimestamp(lane_));

      // As VaultAdapterExecutable.IsDirectoryValid reads it, from the adapter's base directory.
      string directory = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
      string id = directory.Substring(directory.IndexOf("Versions") + 9, 15);
      Assert.Equal("20210302-090507", id);
      byte[] expected = new SHA1CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(CRC32.Compute(exe).ToString() + id));
      Assert.Equal(expected, File.ReadAllBytes(Path.Combine(directory, "Ixdara.Vault.Utils2.dll")));
    }

    // The adapter's command line: seven arguments keep the interface version, six mean v1, fewer
    // give nothing.
    [Fact]
    public void AdapterArgumentsRoundTripThroughCommandLine() {
      string[] line = new AdapterArguments("P2", "L1", 4001, 4002, 3, true).ToCommandLine;
      Assert.Equal(7, line.Length);
      AdapterArguments v2 = AdapterArguments.FromCommandLine(line);
      Assert.Equal(new object[] { "P2", "L1", 4001, 4002, 3, true, "v2" },
        new object[] { v2.POSIdentifier, v2.LaneIdentifier, v2.SessionPort, v2.PrintPort, v2.MerchantIndex, v2.POSControlledPrinting, v2.LibraryInterfaceVersion });
      Assert.Equal("L1:P2", v2.SessionIdentifier);

      AdapterArguments v1 = AdapterArguments.FromCommandLine(new[] { "default", "L1", "1", "2", "0", "False" });
      Assert.Equal("v1", v1.LibraryInterfaceVersion);
      Assert.False(v1.POSControlledPrinting);
      Assert.Equal("L1", v1.SessionIdentifier);
      Assert.Null(AdapterArguments.FromCommandLine(new[] { "P2", "L1", "1", "2", "0" }));
    }

    // The POS's session configuration reaches the adapter through the lane's file.
    [Fact]
    public void SessionConfigurationRoundTripsThroughLaneFile() {
      LaneServices.CreateLaneDirectoryStructure(lane_);
      SessionConfiguration config = new SessionConfiguration();
      config.SetPINPadAddress("//127.0.0.1:20001");
      config.SetWindowsPrinter(null, 5, 10);
      config.SetAcknowledgements(true, TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(1.5));
      config.Items["Odd"] = "<a & b>";
      Assert.False(LaneServices.HasDynamicConfiguration(lane_, "P1"));
      LaneServices.WriteDynamicConfiguration(config, lane_, "P1");

      SessionConfiguration back = LaneServices.ReadDynamicConfiguration(lane_, "P1");
      Assert.Equal(config.Items, back.Items);
      Assert.Equal("", back.Items["Printer.PrinterName"]);
      Assert.Equal("1500", back.Items["Acknowledgement.FailureTimeout"]);

      LaneServices.ClearDynamicConfiguration(lane_, "P1");
      Assert.False(LaneServices.HasDynamicConfiguration(lane_, "P1"));
    }

    // IDs lose all whitespace; a POS ID holds 8 characters and a lane ID 40, longer ones are cut
    // and invalid, and a missing one takes its default.
    [Fact]
    public void PosAndLaneIdRules() {
      Assert.Equal("AB12", ValidationServices.NormalisePOSID(" A B\t12 "));
      Assert.Equal("12345678", ValidationServices.NormalisePOSID("123456789"));
      Assert.Equal("default", ValidationServices.NormalisePOSID(" \n"));
      Assert.Equal("default", ValidationServices.NormalisePOSID(null));
      Assert.True(ValidationServices.IsPOSIDValid("1234 5678"));
      Assert.False(ValidationServices.IsPOSIDValid("123456789"));
      Assert.True(ValidationServices.IsPOSIDValid(null));

      string forty = new string('L', 40);
      Assert.Equal(forty, ValidationServices.NormaliseLaneID(forty + "X"));
      Assert.Equal(Environment.MachineName, ValidationServices.NormaliseLaneID(" "));
      Assert.True(ValidationServices.IsLaneIDValid(forty + " "));
      Assert.False(ValidationServices.IsLaneIDValid(forty + "X"));
    }

    // Names that reach files and the wire: the adapter's data-file versions keep the file names,
    // and every result, account or mode name written with ToString parses back to its value.
    [Fact]
    public void EnumAliasesKeepFileNamesAndParseBack() {
      Assert.Equal("POS.P1.V295", LaneServices.GetLaneConfigName("P1", DataFileVersion.Version2));
      Assert.Equal("POS.P1", LaneServices.GetLaneConfigName("P1", DataFileVersion.Version0));
      Assert.Equal("Journal.P1.V295", LaneServices.GetLaneJournalName("P1", DataFileVersion.Version2));
      Assert.Equal(1, (int)AdapterInitResult.RestartRequired);

      foreach (Type type in new[] { typeof(TransactionResult), typeof(AccountType), typeof(ProcessingMode) }) {
        foreach (string name in Enum.GetNames(type)) {
          object value = type.GetField(name).GetValue(null);
          Assert.Equal(value, Enum.Parse(type, name));
          Assert.Equal(value, Enum.Parse(type, value.ToString()));
        }
      }
      // The adapter sets Approved where its session state tests Successful: one value.
      Assert.Equal(TransactionResult.Successful, (TransactionResult)Enum.Parse(typeof(TransactionResult), "Approved"));
    }
  }
}
