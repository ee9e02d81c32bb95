using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Ixdara.Common.IFSF;
using Xunit;

namespace Tests {
  public class IFSFTests {
    // The adapter's SetConfig request as it goes over the wire, parsed on the terminal's side and
    // answered: the answer, parsed back by the adapter, is valid for that request only.
    [Fact]
    public void ParsedServiceRequestGeneratesResponseValidOnlyForIt() {
      IFSFServiceRequest sent = new IFSFServiceRequest("Administration", "POS1", "17");
      sent.AddPrivateData("Param SubRequestType", "SetConfig");
      sent.AddPrivateData("SetConfig PWLJOURNAL", "true");

      IFSFRequest received = IFSFMessage.Parse<IFSFRequest>(sent.GetXmlString());
      Assert.IsType<IFSFServiceRequest>(received);
      Assert.Equal("true", received.PrivateData["SetConfig PWLJOURNAL"]);

      IFSFServiceResponse answer = IFSFMessage.Parse<IFSFServiceResponse>(received.GenerateResponse("Success").GetXmlString());
      Assert.Equal("Success", answer.OverallResult);
      Assert.Equal("SetConfig", answer.PrivateData["Param SubRequestType"]);
      Assert.True(answer.IsValidResponseTo(sent));

      Assert.False(answer.IsValidResponseTo(new IFSFServiceRequest("Administration", "POS1", "18")));
    }

    // A purchase with tip, cash-out and sale items, built as the adapter builds it, reads back
    // the same on the terminal's side.
    [Fact]
    public void CardServiceRequestRoundTripsAmountsAndSaleItems() {
      AmountInfo amounts = new AmountInfo(75.00M);
      amounts.PaymentAmount = 50.00M;
      amounts.CashBackAmount = 20.00M;
      amounts.TipAmount = 5.00M;
      List<SaleItemInfo> items = new List<SaleItemInfo> {
        new SaleItemInfo("1", "FUEL", 40.00M, "LTR", 1.999M, 20.01M),
        new SaleItemInfo("3", "SHOP", 10.00M)
      };
      string xml = new IFSFCardServiceRequest("CardPayment", "POS1", "21", amounts, items).GetXmlString();

      IFSFCardServiceRequest parsed = IFSFMessage.Parse<IFSFCardServiceRequest>(xml);
      Assert.Equal("CardPayment", parsed.RequestType);
      Assert.Equal("21", parsed.RequestID);
      Assert.Equal(75.00M, parsed.AmountInfo.TotalAmount);
      Assert.Equal(50.00M, parsed.AmountInfo.PaymentAmount);
      Assert.Equal(20.00M, parsed.AmountInfo.CashBackAmount);
      Assert.Equal(5.00M, parsed.AmountInfo.TipAmount);
      Assert.Equal(2, parsed.SaleItems.Count);
      Assert.Equal("FUEL", parsed.SaleItems[0].ProductCode);
      Assert.Equal(1.999M, parsed.SaleItems[0].UnitPrice);
      Assert.Equal("3", parsed.SaleItems[1].ItemID);
      Assert.Null(parsed.SaleItems[1].Quantity);
      Assert.Null(parsed.OriginalSTAN);
    }

    // The terminal's approval of a cash-out, read back as the adapter reads it: parts left unset
    // (the tip) stay absent rather than zero.
    [Fact]
    public void CardServiceResponseCarriesApprovalBackToAdapter() {
      AmountInfo cash = new AmountInfo(20.00M);
      cash.CashBackAmount = 20.00M;
      IFSFCardServiceRequest request = new IFSFCardServiceRequest("CardPayment", "POS1", "22", cash, null);

      IFSFCardServiceRequest atTerminal = IFSFMessage.Parse<IFSFCardServiceRequest>(request.GetXmlString());
      IFSFCardServiceResponse approval = (IFSFCardServiceResponse)atTerminal.GenerateResponse("Success");
      approval.AmountInfo = atTerminal.AmountInfo;
      approval.AuthorisationInfo = new AuthorisationInfo("4111111111111111", "2812", "2024-05-06T07:08:09", "AB1234");
      approval.TerminalInfo = new TerminalInfo("000042");
      approval.CardValue = "4111111111111111=2812";

      IFSFResponse back = IFSFMessage.Parse<IFSFResponse>(approval.GetXmlString());
      IFSFCardServiceResponse csr = Assert.IsType<IFSFCardServiceResponse>(back);
      Assert.True(csr.IsValidResponseTo(request));
      Assert.Equal(20.00M, csr.AmountInfo.TotalAmount);
      Assert.Null(csr.AmountInfo.TipAmount);
      Assert.Equal("AB1234", csr.AuthorisationInfo.ApprovalCode);
      Assert.Equal("000042", csr.TerminalInfo.STAN);
      Assert.Equal("4111111111111111=2812", csr.CardValue);
      Assert.Null(csr.OriginalHeader);
    }

    // Parse picks the class from the root element and request type; what it cannot place, or
    // what is not the type asked for, throws.
    [Fact]
    public void ParseChoosesClassOrThrows() {
      string abortXml = new IFSFCardServiceAbortRequest("POS1", "23", "22").GetXmlString();
      IFSFCardServiceAbortRequest abort = Assert.IsType<IFSFCardServiceAbortRequest>(IFSFMessage.Parse<IFSFRequest>(abortXml));
      Assert.Equal("22", abort.OriginalRequestID);

      // A device request type without a class of its own can still be answered.
      IFSFDeviceRequest device = IFSFMessage.Parse<IFSFDeviceRequest>("<DeviceRequest RequestType='Beep' WorkstationID='POS1' RequestID='5' SequenceID='9' />");
      IFSFResponse formatError = IFSFMessage.Parse<IFSFResponse>(device.GenerateResponse("FormatError").GetXmlString());
      Assert.True(formatError.IsValidResponseTo(device));

      Assert.Throws<ApplicationException>(() => IFSFMessage.Parse<IFSFResponse>("<Unknown />"));
      Assert.Throws<InvalidCastException>(() => IFSFMessage.Parse<IFSFServiceResponse>(
        new IFSFCardServiceRequest("CardPayment", "POS1", "1", null, null).GenerateResponse("Success").GetXmlString()));
    }

    // Amounts on the wire use a point, and read the same under a culture whose separator is a comma.
    [Fact]
    public void AmountsReadTheSameUnderACommaCulture() {
      CultureInfo culture = CultureInfo.CurrentCulture;
      try {
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        IFSFDeviceInputResponse input = IFSFMessage.Parse<IFSFDeviceInputResponse>("<DeviceResponse RequestType='Input' WorkstationID='POS1' RequestID='5' OverallResult='Success'><Input InResult='Success'><InputValue><InNumber>12.50</InNumber></InputValue></Input></DeviceResponse>");
        Assert.Equal(12.50M, input.GetDecimalValue());
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<SaleItem ItemID='1'><ProductCode>FUEL</ProductCode><Amount>40.00</Amount></SaleItem>");
        Assert.Equal(40.00M, new SaleItemInfo(doc.DocumentElement).Amount);
      } finally {
        CultureInfo.CurrentCulture = culture;
      }
    }
  }
}
