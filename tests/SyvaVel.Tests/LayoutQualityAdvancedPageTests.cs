/*
 * Tests that the layout preview, output image and advanced pages' view models read from and write
 * into a print ticket built from the test XML files, and that compression, font and region
 * settings take the values their lists offer and refuse one outside them. Each test builds a fresh
 * SPDContext through Context and changes settings through a view model or the ticket. Most then
 * read the result back through Saved, so a value only passes if it survives a Save and Import
 * round trip. Context and Saved read the same capabilities file from the Data folder beside the
 * test binary.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// The layout preview, output image and advanced pages' view models over SPDContext and the Data ticket;
    /// for the pages whose view models hold a WPF type (image and PDF object compression, embedded fonts), the
    /// settings they write, against the capabilities.
    /// </summary>
    public class LayoutQualityAdvancedPageTests
    {
        private static Stream Data(string name)
        {
            // Paths resolve against the application base directory, so the Data files must sit in
            // the output folder; File.OpenRead throws if one is absent.
            return File.OpenRead(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", name));
        }

        /// <summary>
        /// advancedUI is stored as the queue's AdvancedUI value; the advance test ORs
        /// QueueProperties flags into it to choose which fields the page shows. LogFlag 2 is the
        /// value the advance test expects LogFlagContent to keep.
        /// </summary>
        private static SPDContext Context(int advancedUI)
        {
            SPDPrintTicket ticket = new SPDPrintTicket();
            long err = 0;
            using (Stream printTicket = Data("PrintTicket.xml"))
            using (Stream capabilities = Data("PrintCapabilities.xml"))
            {
                // The using blocks close both streams as soon as Initialize returns.
                Assert.Equal(0, ticket.Initialize(printTicket, capabilities, true, ref err));
            }
            PrinterPropertyBag bag = new PrinterPropertyBag();
            bag.SetInt(QueueProperties.AdvancedUI, advancedUI);
            bag.SetInt(QueueProperties.LogFlag, 2);
            bag.SetString(QueueProperties.LogPath, "");
            return new SPDContext() { ticket = ticket, langMgr = new LanguageManager(), queuePropBag = new SPDQueuePropertyBag(bag) };
        }

        /// <summary>
        /// The ticket as written by Save and read back by Import.
        /// </summary>
        private static SPDPrintTicket Saved(SPDPrintTicket ticket)
        {
            Stream saved = null;
            Assert.Equal(0, ticket.Save(ref saved));
            // Save leaves the stream positioned after what it wrote, so it is rewound for Import
            // to read from the start.
            saved.Seek(0, SeekOrigin.Begin);
            SPDPrintTicket imported = new SPDPrintTicket();
            long count = 0;
            using (Stream capabilities = Data("PrintCapabilities.xml"))
            {
                // Importing against the same capabilities makes the round trip check that saved
                // values are still accepted; count is filled but not checked.
                Assert.Equal(0, imported.Import(saved, capabilities, ref count));
            }
            return imported;
        }

        [Fact]
        public void LayoutPreviewDrawsTheTicketPageFittedToTheView()
        {
            SPDContext context = Context(0);
            long err = 0;
            // MARGIN_DOUBLE 100 becomes the 10 mm margin and SCALING 50 the half-size image below;
            // the image then sits 297 + (594 − 277) / 2 = 455.5 from the left and (420 − 190) / 2
            // = 115 from the top.
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.PAGE_ORIENTATION, (int)PageOrientation.LANDSCAPE, ref err));
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.MARGIN_DOUBLE, 100, ref err));
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.SCALING, 50, ref err));
            LayoutPreviewViewModel preview = new LayoutPreviewViewModel(context);

            // A4 landscape (297 x 210 mm) in a 1188 x 420 view: 2 units a millimetre, centred across.
            preview.NotifyLayoutPreviewControlSize(1188, 420);
            // Height limits the scale: 420 / 210 = 2 while 1188 / 297 = 4, so the paper is 594 x
            // 420 and its left edge is (1188 − 594) / 2 = 297.
            Assert.Equal(new[] { 297.0, 0, 594, 420 }, new[] { preview.PaperLeft, preview.PaperTop, preview.PaperWidth, preview.PaperHeight });
            // 10 mm margin on each side (20 units), then half of what is left, in the middle of the paper.
            Assert.Equal(new[] { 455.5, 115, 277, 190 }, new[] { preview.ImageLeft, preview.ImageTop, preview.ImageWidth, preview.ImageHeight });
        }

        /// <summary>
        /// Each row names a static List&lt;ResourceMap&gt; field of ParamDefResourceMap, read by
        /// reflection; a null map marks a free-number field, where only the default is tried.
        /// outOfRange is a value the setting must refuse.
        /// </summary>
        [Theory]
        [InlineData(SettingIdentifier.COMPRESSIONCOLORIMAGE, "ColorCompressionMethod", 5)]
        [InlineData(SettingIdentifier.COMPRESSIONMONOIMAGE, "MonoCompressionMethod", 6)]
        [InlineData(SettingIdentifier.COMPRESSIONIMAGEDOWNSAMPLE, "DownsamplingMethod", 4)]
        [InlineData(SettingIdentifier.IMAGECOMPRESSION_COLOR_COMPRESSION_QUALITY, null, 101)]
        [InlineData(SettingIdentifier.IMAGECOMPRESSION_DOWNSAMPLING_RESOLUTION, null, 2401)]
        [InlineData(SettingIdentifier.COMPRESSIONCOMPRESSDOCSTRUCTURE, "PDFObjectCompressionType", 3)]
        [InlineData(SettingIdentifier.SettingIdentifier_EmbedFontsType, "EmbeddedFontsType", 4)]
        [InlineData(SettingIdentifier.SettingIdentifier_OptimizeRegion, "OptimizeRegion", 2)]
        public void EveryValueAPageListsIsSavedAndOutOfRangeIsRefused(SettingIdentifier id, string map, int outOfRange)
        {
            SPDPrintTicket ticket = Context(0).ticket;
            long err = 0;
            int value = 0;
            // Text fields: the view's fallback when the ticket holds nothing is the capabilities' default.
            List<int> values = map == null
                ? new List<int> { id == SettingIdentifier.IMAGECOMPRESSION_COLOR_COMPRESSION_QUALITY ? (int)DefaultValue.ColorCompressionQuality : (int)DefaultValue.DownsamplingDPI }
                : ((List<ResourceMap>)typeof(ParamDefResourceMap).GetField(map).GetValue(null)).Select(m => m.Value).ToList();
            // A fresh ticket must already hold one of the values the page lists.
            Assert.Equal(0, ticket.Get(id, ref value));
            Assert.Contains(value, values);

            // Each listed value is read back from a saved and imported copy, not from the ticket
            // it was set on.
            foreach (int listed in values)
            {
                Assert.Equal(0, ticket.Set(id, listed, ref err));
                Assert.Equal(0, Saved(ticket).Get(id, ref value));
                Assert.Equal(listed, value);
            }
            // Every row expects PAGE_MEDIA_SIZE_SIZE_ERROR_MAX as the refusal code, whatever the
            // setting.
            Assert.Equal((long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX, ticket.Set(id, outOfRange, ref err));
            ticket.Get(id, ref value);
            // The ticket still holds the last value the loop wrote, so a refused Set leaves the
            // setting unchanged.
            Assert.Equal(values.Last(), value);
        }

        [Fact]
        public void OutputImageRangeGoesIntoTheSavedTicket()
        {
            SPDContext context = Context(0);
            OutputImageViewModel outputImage = new OutputImageViewModel(context);

            // Assigning the property alone writes the ticket; nothing else is called before the
            // read-back.
            outputImage.ImagingRangeContent = "1-3,5";

            string range = "";
            Assert.Equal(0, Saved(context.ticket).Get(SettingIdentifier.IMAGING_RANGE, ref range));
            Assert.Equal("1-3,5", range);
        }

        [Fact]
        public void AdvancePageWritesTheTicketKeepsQueueValuesAndChecksShownPaths()
        {
            // Logging is not among the three flags, which is why LogVisibility is Collapsed and
            // the log path goes unchecked below.
            SPDContext context = Context(QueueProperties.AdvanceResolution | QueueProperties.AdvancePostProcess | QueueProperties.AdvanceTempFolder);
            AdvanceViewModel advance = new AdvanceViewModel(context);
            Assert.Equal("Visible", advance.PrinterResolutionVisibility);
            Assert.Equal("Collapsed", advance.LogVisibility);

            // The resolution is picked by its position in PrinterResolutionContent, as a selection
            // index rather than a value.
            advance.PrinterResolutionSelected = advance.PrinterResolutionContent.Select(c => c.Value).ToList().IndexOf(1200);
            int resolution = 0;
            Assert.Equal(0, Saved(context.ticket).Get(SettingIdentifier.Resolution, ref resolution));
            Assert.Equal(1200, resolution);

            // A missing post-processing program and temporary folder are flagged; an existing folder is not.
            string missing = Path.Combine(Path.GetTempPath(), "missing-" + System.Guid.NewGuid());
            // The same nonexistent path goes into both fields; INVALID_CHECK_LIST_PATH is set
            // alongside each field's own bit.
            advance.PostProcessingContent = missing;
            advance.TempPathContent = missing;
            Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_POSTPROCESSING | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_TEMPOUTPUTPATH, advance.CheckInvalidValue());
            // A real folder clears only the temporary-path bit.
            advance.TempPathContent = Path.GetTempPath();
            advance.LogPathContent = missing;
            // The log folder is not shown (AdvancedUI), so it is not checked.
            Assert.Equal(SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_POSTPROCESSING, advance.CheckInvalidValue());

            // Queue values stay outside the ticket: a log level that is no number is not kept.
            advance.LogFlagContent = "x";
            // After the rejected text, the property still shows the queue's LogFlag of 2 set in
            // Context.
            Assert.Equal("2", advance.LogFlagContent);
            int status = -1;
            // status starts at -1 so the write on a change shows. The method returns false until
            // ArchiveContent changes, then true with Define.SetArchiveEnabled.
            Assert.False(advance.IsArchiveEnabledChange(ref status));
            advance.ArchiveContent = true;
            Assert.True(advance.IsArchiveEnabledChange(ref status));
            Assert.Equal(Define.SetArchiveEnabled, status);
        }
    }
}
