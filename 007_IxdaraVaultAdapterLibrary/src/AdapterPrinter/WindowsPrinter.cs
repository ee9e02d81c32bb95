/*
 * Prints text through the System.Drawing printing pipeline, on the configured printer or on the
 * default printer when none is named. Print builds a nested PrintDocument for each job. Its
 * OnPrintPage draws as many whole lines as fit on each page in a fixed monospaced font and carries
 * the rest of the text to the next page. No status can be queried, so the printer always reports
 * Online.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using GardaZo.POD.Logging;

namespace Ixdara.Vault.AdapterLibrary.AdapterPrinter
{
    class WindowsPrinter : Printer
    {
        public WindowsPrinter(WindowsPrinterConfiguration config)
        {
            config_ = config;
        }

        public override PrinterStatus PrinterStatus
        {
            get
            {
                // No query is made of the printer or spooler, so callers always see Online.
                return PrinterStatus.Online;
            }
        }

        public override bool Print(string printImage, Common.PrintType printType, Ixdara.Vault.Common.TransactionResult result, string prefix)
        {
            bool status = false;

            log_.LogDebug("Windows printing started - {0},{1}", printType, result);

            try
            {
                using (PrintJob printJob = new PrintJob(printImage, config_))
                {
                    printJob.Print();
                    // printJob.Print() returns only after every page has been handed to the print
                    // system. Any exception is logged and gives false.
                    status = true;
                }

                log_.LogDebug("Windows printing complete");
            }
            catch (Exception ex)
            {
                log_.LogDebug("Windows printing failed - {0}", ex);
            }

            return status;
        }

        class PrintJob : PrintDocument
        {
            public PrintJob(string printImage, WindowsPrinterConfiguration config)
            {
                printImage_ = printImage;

                // No name keeps the default printer (Mono takes a null name as an invalid "").
                if (config.PrinterName != null)
                {
                    PrinterSettings.PrinterName = config.PrinterName;
                }
                // The configured margins are multiplied by four before use, so a LeftMargin of 5
                // becomes 20 in the page settings.
                DefaultPageSettings.Margins.Left = config.LeftMargin * 4;
                DefaultPageSettings.Margins.Top = config.TopMargin * 4;
            }

            protected override void OnPrintPage(PrintPageEventArgs e)
            {
                base.OnPrintPage(e);

                // The printable area is the paper size less the margins on each side.
                int height = DefaultPageSettings.PaperSize.Height - DefaultPageSettings.Margins.Top - DefaultPageSettings.Margins.Bottom;
                int width = DefaultPageSettings.PaperSize.Width - DefaultPageSettings.Margins.Left - DefaultPageSettings.Margins.Right;

                RectangleF paperRectangle = new RectangleF(DefaultPageSettings.Margins.Left, DefaultPageSettings.Margins.Top, width, height);
                // LineLimit counts only whole lines as fitting, so a line cut off at the bottom is
                // left for the next page instead of being drawn in part.
                StringFormat stringFormat = new StringFormat(StringFormatFlags.LineLimit);

                int charsPrintedOnPage;
                int linesPrintedOnPage;

                // MeasureString reports how many characters of the unprinted remainder fit in the
                // area. DrawString then draws that same remainder with the same format, clipped to
                // the rectangle.
                e.Graphics.MeasureString(printImage_.Substring(printPos_), font_, new SizeF(width, height), stringFormat, out charsPrintedOnPage, out linesPrintedOnPage);
                e.Graphics.DrawString(printImage_.Substring(printPos_), font_, Brushes.Black, paperRectangle, stringFormat);

                printPos_ += charsPrintedOnPage;
                // For example, a 3000-character image of which 1800 characters fit gives printPos_
                // 1800 and another page. The second page starts at character 1800 and ends the job
                // once the remainder fits.
                e.HasMorePages = (printPos_ < printImage_.Length);
                stringFormat.Dispose();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    font_.Dispose();
                }
                base.Dispose(disposing);
            }

            private string printImage_;
            private Font font_ = new Font("Courier New", 12F);
            /// <summary>
            /// Index of the first character not yet printed. It only grows, so each PrintJob serves
            /// a single print run.
            /// </summary>
            private int printPos_ = 0;
        }

        private WindowsPrinterConfiguration config_;
        private Logger log_ = new ClassLogger();
    }
}
