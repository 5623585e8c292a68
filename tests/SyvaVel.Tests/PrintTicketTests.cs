/*
 * Checks the print-ticket library against the test ticket and capabilities pair: range and option
 * checks, conflict flags, the page-size list and save/import round trips. Every test starts from
 * its own ticket from Load, so no state carries from one test to the next. A return code of 0
 * means success. The tests read values back with Get after each call to show that a refused Set,
 * SetPageMediaSize or Check leaves the ticket as it was.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SPDUILib.PrintTicket;
using SyvaVel.Model;
using Xunit;

namespace SyvaVel.Tests
{
    /// <summary>
    /// SPDUILib.PrintTicket against the Data/PrintTicket.xml + Data/PrintCapabilities.xml pair, through the
    /// program's SPDUtility and SPDPtErrMessage where they reach the rule.
    /// </summary>
    public class PrintTicketTests
    {
        /// <summary>
        /// Print schema framework namespace, used to find the Feature and Option elements in the
        /// saved ticket XML.
        /// </summary>
        private static readonly XNamespace mPsf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        /// <summary>
        /// Opens a file in the Data folder beside the test binaries; the caller owns and disposes
        /// the stream.
        /// </summary>
        private static Stream Data(string name)
        {
            return File.OpenRead(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", name));
        }

        /// <summary>
        /// Internal so that other test classes can build their tickets the same way. The assert
        /// stops the test here if the data pair fails to initialise, instead of failing later at
        /// some unrelated Get.
        /// </summary>
        internal static SPDPrintTicket Load()
        {
            SPDPrintTicket ticket = new SPDPrintTicket();
            long err = 0;
            using (Stream printTicket = Data("PrintTicket.xml"))
            using (Stream capabilities = Data("PrintCapabilities.xml"))
            {
                // Both input streams are disposed as soon as Initialize returns, so the ticket
                // must not need them afterwards.
                Assert.Equal(0, ticket.Initialize(printTicket, capabilities, true, ref err));
            }
            return ticket;
        }

        [Fact]
        public void ImageWatermarkSizeFollowsAspectRatioWithinCapabilities()
        {
            SPDPrintTicket ticket = Load();
            int height = 0;
            // Watermark behind the page, sized by the image: the height follows the width (1000) and the ratio.
            Assert.True(SPDUtility.AdjustImageWatermarkSize(ref ticket, true, 0.5));
            ticket.Get(SettingIdentifier.WmImageHeight, ref height);
            // Width 1000 × ratio 0.5 = height 500.
            Assert.Equal(500, height);

            // 20000 is over the capabilities' maximum (10000): refused, the height stays.
            Assert.False(SPDUtility.AdjustImageWatermarkSize(ref ticket, true, 20));
            ticket.Get(SettingIdentifier.WmImageHeight, ref height);
            // Still 500 from the first call, so the refused call wrote nothing.
            Assert.Equal(500, height);
        }

        [Fact]
        public void SetValueIsReadBackAndMissingValueIsCapabilitiesDefault()
        {
            SPDPrintTicket ticket = Load();
            long err = 0;
            int value = -1;
            // Get returns 0 and fills 100 even though the test never set SCALING.
            Assert.Equal(0, ticket.Get(SettingIdentifier.SCALING, ref value));
            Assert.Equal(100, value);

            // This call passes an explicit check target. The read below goes through a different
            // identifier and still sees 40.
            Assert.Equal(0, ticket.Set(SettingIdentifier.L_WATERMARK_TRANSPARENT, 40, ref err, CheckTarget.PRINT_TICKET_CHECK_SETTING_ALL_VALUE));
            // The transparency view reads the setting the view model writes under its other name.
            Assert.Equal(0, ticket.Get(SettingIdentifier.kWatermarkTransparentChecked, ref value));
            Assert.Equal(40, value);

            // Neither the ticket nor the capabilities hold it: an error, and the value stays.
            Assert.NotEqual(0, ticket.Get(SettingIdentifier.THREADS, ref value));
            // The failed Get does not overwrite its ref argument, so it still holds 40 from the
            // read before.
            Assert.Equal(40, value);
        }

        /// <summary>
        /// 101 is one above the accepted range and -1 is one below it. Each must return its own
        /// code, MAX or MIN.
        /// </summary>
        [Theory]
        [InlineData(101, (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX)]
        [InlineData(-1, (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MIN)]
        public void OutOfRangeIsRefusedAndValueKept(int set, long code)
        {
            SPDPrintTicket ticket = Load();
            long err = 0;
            int value = 0;
            // The return code itself carries the error, and the test compares it with the expected
            // enum value.
            Assert.Equal(code, ticket.Set(SettingIdentifier.L_WATERMARK_TRANSPARENT, set, ref err));
            ticket.Get(SettingIdentifier.L_WATERMARK_TRANSPARENT, ref value);
            // 20 is the transparency the loaded ticket already holds, unchanged after either
            // refused Set.
            Assert.Equal(20, value);
        }

        [Fact]
        public void OptionNotOfferedIsRefused()
        {
            SPDPrintTicket ticket = Load();
            long err = 0;
            int value = -1;
            // 2 is psk:ReversePortrait, which the capabilities do not list; the program shows message 551 for it.
            long rc = ticket.Set(SettingIdentifier.PAGE_ORIENTATION, 2, ref err, CheckTarget.ALL);
            // GetRcid maps the setting, its text value and the return code to a message id. It is
            // called here with no context.
            Assert.Equal(551, SPDPtErrMessage.GetRcid(null, SettingIdentifier.PAGE_ORIENTATION, "2", rc));
            ticket.Get(SettingIdentifier.PAGE_ORIENTATION, ref value);
            // The refused orientation is not written, so the ticket keeps portrait.
            Assert.Equal((int)PageOrientation.PORTRAIT, value);
        }

        [Fact]
        public void PageMediaSizeListComesFromCapabilitiesAndSizeIsRangeChecked()
        {
            SPDPrintTicket ticket = Load();
            List<SkyPageMediaSize> list;
            ticket.GetPageMediaSizeList(out list);
            // Names come back in the order the capabilities list them, and the custom size counts
            // as an entry.
            Assert.Equal(new[] { "ISOA4", "ISOA5", "CustomMediaSize" }, list.Select(m => m.name));
            Assert.Equal("A5", list[1].displayName);
            // A5 is 148 × 210 mm, so sizes here are in micrometres.
            Assert.Equal(148000, list[1].width);
            Assert.Equal(210000, list[1].height);

            string name = "";
            // The display name "A5" with A5's size selects the ISOA5 entry, and Get reads back the
            // option name, not the display name.
            Assert.Equal(0, ticket.SetPageMediaSize("A5", 148000, 210000, CheckTarget.ALL));
            ticket.Get(SettingIdentifier.PAGE_MEDIA_SIZE, ref name);
            Assert.Equal("ISOA5", name);
            // The width 3276800 is over the custom size maximum, so the call is refused and ISOA5
            // stays selected.
            Assert.Equal((long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX, ticket.SetPageMediaSize("Custom", 3276800, 1100, CheckTarget.ALL));
            ticket.Get(SettingIdentifier.PAGE_MEDIA_SIZE, ref name);
            Assert.Equal("ISOA5", name);
        }

        [Fact]
        public void EncryptionLevelAbovePdfVersionConflicts()
        {
            SPDPrintTicket ticket = Load();
            long err = 0;
            long flag = -1;
            string version = "";
            // Encryption level 2 against the loaded version 1.7 raises no conflict. The flag
            // starts at -1, so reading 0 shows ValidateConflict wrote it.
            Assert.Equal(0, ticket.Set(SettingIdentifier.EncryptLevel, 2, ref err, CheckTarget.Base));
            ticket.ValidateConflict(ref flag);
            Assert.Equal(0, flag);

            // Check reports the conflict the version would cause and writes nothing.
            long checkedFlag = 0;
            // Check returns 0 but fills a non-zero flag for the conflict the value would cause.
            // The version read back afterwards is still 1.7.
            Assert.Equal(0, ticket.Check(SettingIdentifier.StandardType, "1.4", CheckTarget.Final, ref checkedFlag));
            Assert.NotEqual(0, checkedFlag);
            ticket.Get(SettingIdentifier.PDFVersion, ref version);
            Assert.Equal("1.7", version);

            // Written under StandardType, the same identifier the program's conflict list reports
            // for the version bit.
            Assert.Equal(0, ticket.Set(SettingIdentifier.StandardType, "1.4", ref err, CheckTarget.Base));
            ticket.ValidateConflict(ref flag);
            long last = 0;
            // GetConflictFlag returns the flag that the last ValidateConflict computed.
            ticket.GetConflictFlag(ref last);
            Assert.Equal(flag, last);
            // The program reads the bit as the PDF version (PageSelect, written as StandardType).
            Assert.Equal(SettingIdentifier.StandardType, Assert.Single(SPDPtErrMessage.GetConflictedSettingList(flag)));
        }

        [Fact]
        public void SaveThenImportRoundTrips()
        {
            SPDPrintTicket ticket = Load();
            long err = 0;
            Assert.Equal(0, ticket.Set(SettingIdentifier.L_WATERMARK_TRANSPARENT, 55, ref err));
            Assert.Equal(0, ticket.Set(SettingIdentifier.PAGE_ORIENTATION, (int)PageOrientation.LANDSCAPE, ref err));
            // "Form 1" matches no display name in the list, so it is stored as CustomMediaSize
            // with its name kept in PAPER_NAME, as the import reads back.
            Assert.Equal(0, ticket.SetPageMediaSize("Form 1", 100000, 150000, CheckTarget.ALL));
            Assert.Equal(0, ticket.Set(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, "recipients", ref err));

            Stream saved = null;
            // Save creates the stream and hands it back through the ref argument, so saved can
            // start as null.
            Assert.Equal(0, ticket.Save(ref saved));
            // Save leaves the stream at its end, so it is rewound before each read, here and again
            // before Import.
            saved.Seek(0, SeekOrigin.Begin);
            // The /s dialog finds the security value by these raw names in the saved file.
            XElement root = XElement.Load(saved);
            Assert.Contains(root.Elements(mPsf + "Feature"), f => (string)f.Attribute("name") == "spd:DocumentSecurity"
                && (string)f.Element(mPsf + "Option").Attribute("name") == "spd:PKI");

            saved.Seek(0, SeekOrigin.Begin);
            SPDPrintTicket imported = new SPDPrintTicket();
            long count = 0;
            using (Stream capabilities = Data("PrintCapabilities.xml"))
            {
                // Import is called with the capabilities stream at its end, and the round trip
                // passes with it there.
                capabilities.Seek(0, SeekOrigin.End);
                Assert.Equal(0, imported.Import(saved, capabilities, ref count));
            }
            int value = 0;
            string text = "";
            imported.Get(SettingIdentifier.L_WATERMARK_TRANSPARENT, ref value);
            Assert.Equal(55, value);
            imported.Get(SettingIdentifier.PAGE_ORIENTATION, ref value);
            Assert.Equal((int)PageOrientation.LANDSCAPE, value);
            imported.Get(SettingIdentifier.PAGE_MEDIA_SIZE, ref text);
            // The custom size comes back as CustomMediaSize plus width, height and paper name,
            // each stored on its own.
            Assert.Equal("CustomMediaSize", text);
            imported.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, ref value);
            Assert.Equal(100000, value);
            imported.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, ref value);
            Assert.Equal(150000, value);
            imported.Get(SettingIdentifier.PAPER_NAME, ref text);
            Assert.Equal("Form 1", text);
            imported.Get(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, ref text);
            Assert.Equal("recipients", text);
        }
    }
}
