/*
 * Tests the watermark view models for transparency, image and PDF against a ticket initialized
 * from the XML files in the Data folder. Each test builds its own context, and the image size
 * limit can be set per context. The tests check clamping and refusal of transparency and scale
 * values, height fitting from a new image's aspect ratio, and the bit flags CheckInvalidValue
 * returns for missing, oversized, non-image or locked files.
 */
using System;
using System.IO;
using PrinterExtensionComAPI.Host;
using SPDUILib.PrintTicket;
using SyvaVel.LangResource;
using SyvaVel.Model;
using SyvaVel.Model.PropertyBag;
using SyvaVel.ViewModel;
using Xunit;

namespace SyvaVel.Tests
{
    /// <summary>
    /// The watermark view models that hold no WPF type (transparency, image, PDF) over an SPDContext whose
    /// ticket comes from Data/PrintTicket.xml + Data/PrintCapabilities.xml.
    /// </summary>
    public class WatermarkPageTests
    {
        /// <summary>
        /// Data files are resolved beside the test binaries, so the working directory does not
        /// matter.
        /// </summary>
        private static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        /// <summary>
        /// imageMaxSize goes into the queue property bag's ImageMaxSize; the oversize test passes
        /// 10 to trip the limit.
        /// </summary>
        private static SPDContext Context(int imageMaxSize = 10485760)
        {
            SPDContext context = new SPDContext();
            context.ticket = new SPDPrintTicket();
            context.langMgr = new LanguageManager();
            context.queuePropBag = new SPDQueuePropertyBag(new PrinterPropertyBag());
            context.queuePropBag.ImageMaxSize.Set(imageMaxSize);
            long err = 0;
            using (Stream printTicket = File.OpenRead(DataPath("PrintTicket.xml")))
            using (Stream capabilities = File.OpenRead(DataPath("PrintCapabilities.xml")))
            {
                // Initialize must return 0; otherwise the ticket would hold no settings to test
                // against.
                Assert.Equal(0, context.ticket.Initialize(printTicket, capabilities, true, ref err));
            }
            return context;
        }

        [Fact]
        public void TransparencyOutOfRangeIsClampedAndNotANumberKeepsTheValue()
        {
            SPDContext context = Context();
            WatermarkTransparentViewModel viewModel = new WatermarkTransparentViewModel(context);
            int raised = 0;
            // Counts events so the test can show that every assignment raises one, including the
            // rejected one.
            viewModel.OnEventChangedPrintTicket += flag => raised++;

            // 150 is above 100 and is clamped to 100.
            viewModel.CAContent = "150";
            Assert.Equal("100", viewModel.CAContent);
            // A non-number leaves the previous value, 100.
            viewModel.CAContent = "x";
            Assert.Equal("100", viewModel.CAContent);
            viewModel.CAContent = "35";
            Assert.Equal("35", viewModel.CAContent);
            // Three assignments give three events, so even the rejected "x" raised one.
            Assert.Equal(3, raised);
        }

        [Fact]
        public void NewImageFitsTheWatermarkHeightToItsAspectRatio()
        {
            SPDContext context = Context();
            WatermarkImageViewModel viewModel = new WatermarkImageViewModel(context);
            bool sizeChanged = false;
            viewModel.OnEventChangedWatermarkImageSize += () => sizeChanged = true;

            // watermark.png is 4 x 1 pixels; the width stays 1000.
            viewModel.ImageWmFilePathContent = DataPath("watermark.png");

            int height = 0;
            context.ticket.Get(SettingIdentifier.WmImageHeight, ref height);
            Assert.Equal(250, height);
            Assert.True(sizeChanged);
            // The path is kept exactly as given.
            Assert.Equal(DataPath("watermark.png"), viewModel.ImageWmFilePathContent);
        }

        [Fact]
        public void ImageCheckFlagsMissingOversizedAndNonImageFiles()
        {
            // The temp file exists but holds text, so only the image-format check can fail.
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "not an image");
            try
            {
                WatermarkImageViewModel viewModel = new WatermarkImageViewModel(Context());
                viewModel.ImageWmFilePathContent = DataPath("watermark.png");
                // 0 means no flag is set.
                Assert.Equal(0, viewModel.CheckInvalidValue());

                viewModel.ImageWmFilePathContent = DataPath("missing.png");
                // A missing file sets two bits together: the general path flag and the
                // image-watermark path flag.
                Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_IMAGEWATERMARKPATH, viewModel.CheckInvalidValue());

                viewModel.ImageWmFilePathContent = text;
                Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_NOT_IMAGE_IMAGEWATERMARK, viewModel.CheckInvalidValue());

                // With a limit of 10, the same image now fails only the size check.
                WatermarkImageViewModel small = new WatermarkImageViewModel(Context(10));
                small.ImageWmFilePathContent = DataPath("watermark.png");
                Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_OVERSIZE_IMAGEWATERMARK, small.CheckInvalidValue());
            }
            finally
            {
                // The temp file is deleted even when an assert fails.
                File.Delete(text);
            }
        }

        [Fact]
        public void PDFCheckFlagsMissingFileAndPasswordsThatDoNotOpenIt()
        {
            WatermarkPDFViewModel viewModel = new WatermarkPDFViewModel(Context());
            viewModel.PDFWmFilePathContent = DataPath("missing.pdf");
            // A missing file again sets both the general and the PDF-specific path flags.
            Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_PDFWATERMARKPATH, viewModel.CheckInvalidValue());

            viewModel.PDFWmFilePathContent = DataPath("protected.pdf");
            // protected.pdf cannot be opened without a password, so an empty or wrong password
            // gives the same flag.
            Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_INVALID_PDFWATERMARKPASS, viewModel.CheckInvalidValue());
            viewModel.PDFWmPasswordContent = "wrong";
            Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_INVALID_PDFWATERMARKPASS, viewModel.CheckInvalidValue());

            // Stored encrypted, shown as the placeholder, decrypted for the check.
            viewModel.PDFWmPasswordContent = "watermark-user";
            // The getter returns the placeholder text, not the password, yet the check still opens
            // the file, so it decrypts the stored value.
            Assert.Equal(Define.DmyPasswordText, viewModel.PDFWmPasswordContent);
            Assert.Equal(0, viewModel.CheckInvalidValue());
        }

        [Fact]
        public void PDFScaleOverTheMaximumIsRefusedAndTheOldValueStays()
        {
            WatermarkPDFViewModel viewModel = new WatermarkPDFViewModel(Context());

            viewModel.PDFWmScaleContent = "250";
            viewModel.PDFWmScaleContent = "500";
            // 500 is over the maximum, so the earlier 250 stays.
            Assert.Equal("250", viewModel.PDFWmScaleContent);
        }
    }
}
