using System.IO;
using System.Text;
using SPDUILib.PrintTicket;
using SyvaVel.LangResource;
using SyvaVel.Model;
using SyvaVel.ViewModel;
using Xunit;

namespace SyvaVel.Tests
{
    /// <summary>
    /// What the output, standard, time-stamp and UI-setting pages run below their view models (which hold WPF
    /// types): SPDUtility's version and standard changes, the licence-password encryption, and the ticket import
    /// with the conflict message SPDPtErrMessage builds for it.
    /// </summary>
    public class PreferencePagesTests
    {
        private static string Data(string name)
        {
            return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        /// <summary>
        /// The context the pages get: the test ticket pair and no language DLL (every label is "").
        /// </summary>
        private static SPDContext Context()
        {
            SPDPrintTicket ticket = new SPDPrintTicket();
            long err = 0;
            using (Stream printTicket = File.OpenRead(Data("PrintTicket.xml")))
            using (Stream capabilities = File.OpenRead(Data("PrintCapabilities.xml")))
            {
                Assert.Equal(0, ticket.Initialize(printTicket, capabilities, true, ref err));
            }
            return new SPDContext() { ticket = ticket, langMgr = new LanguageManager(), printCapabilities = File.OpenRead(Data("PrintCapabilities.xml")) };
        }

        [Fact]
        public void PdfVersionChangeIsWrittenWhereTheVersionListReadsIt()
        {
            SPDContext context = Context();
            string version = "";
            // BaseSettingViewModel.PDFVersionSelected: list value 3 (1.6) allows the ticket's encryption level 0.
            Assert.True(SPDUtility.ActionOnChangedPDFVersion(context, 3));
            context.ticket.Get(SettingIdentifier.PDFVersion, ref version);
            Assert.Equal("1.6", version);
            Assert.Equal(3, SPDUtility.GetUIPDFVersion(version));
        }

        [Fact]
        public void StandardChangeIsWrittenAndAStandardOutOfRangeIsRefused()
        {
            SPDContext context = Context();
            int standard = -1;
            // StandardViewModel writes through ActionOnChangedStandard and reads the setting back as STANDARD.
            Assert.True(SPDUtility.ActionOnChangedStandard(context, 2));
            context.ticket.Get(SettingIdentifier.STANDARD, ref standard);
            Assert.Equal(2, standard);

            Assert.False(SPDUtility.ActionOnChangedStandard(context, 8));
            context.ticket.Get(SettingIdentifier.STANDARD, ref standard);
            Assert.Equal(2, standard);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(7)]
        public void LicencePasswordDecryptsOnlyWithTheSaltLengthStoredBesideIt(int salt)
        {
            // As TimeStampViewModel.TimeStampPasswordContent stores it: the text in TIMESTAMPLICENSEPASSWORD,
            // the salt length in TIMESTAMPCODE.
            string password = "licence-pass";
            StringBuilder encrypted = new StringBuilder(60);
            int length = 0;
            Assert.True(SPDUtility.EncryptString(password, password.Length, encrypted, ref length, salt));
            string stored = encrypted.ToString();
            Assert.NotEqual(password, stored);

            StringBuilder decrypted = new StringBuilder(60);
            length = 0;
            Assert.True(SPDUtility.DecryptString(stored, stored.Length, decrypted, ref length, salt));
            Assert.Equal(password, decrypted.ToString());

            decrypted = new StringBuilder(60);
            length = 0;
            SPDUtility.DecryptString(stored, stored.Length, decrypted, ref length, salt == 0 ? 3 : 0);
            Assert.NotEqual(password, decrypted.ToString());
        }

        [Fact]
        public void PdfVersionAgainstEncryptionLevelShowsOneRowOnTheBasePagesConflictList()
        {
            SPDContext context = Context();
            long err = 0;
            long flag = 0;
            // The list BaseSettingViewModel gives its conflict view, fed with the ticket's flag as the page does.
            ConflictListViewModel list = new ConflictListViewModel(context, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.BASESETTING));
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.PDFVersion, "1.4", ref err));
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.EncryptLevel, 2, ref err));
            context.ticket.ValidateConflict(ref flag);
            list.SetConflictFlag(flag);
            Assert.Equal(SettingIdentifier.PageSelect, Assert.Single(list.ConflictList).item);

            Assert.Equal(0, context.ticket.Set(SettingIdentifier.EncryptLevel, 0, ref err));
            context.ticket.ValidateConflict(ref flag);
            list.SetConflictFlag(flag);
            Assert.Empty(list.ConflictList);
        }

        [Fact]
        public void ImportedTicketIsValidatedForItsMessageAndABrokenFileKeepsTheTicket()
        {
            SPDContext context = Context();
            long count = 0;
            long flag = 0;
            // An exported ticket holding a setting these capabilities do not define (UISettingViewModel.OnImportButton).
            string exported = File.ReadAllText(Data("PrintTicket.xml")).Replace("</psf:PrintTicket>",
                "<psf:ParameterInit name=\"spd:NumberingFlg\"><psf:Value xsi:type=\"xsd:integer\">1</psf:Value></psf:ParameterInit></psf:PrintTicket>");
            context.printCapabilities.Seek(0, SeekOrigin.End);
            using (Stream file = new MemoryStream(Encoding.UTF8.GetBytes(exported)))
            {
                Assert.Equal(0, context.ticket.Import(file, context.printCapabilities, ref count));
            }
            Assert.Equal(9, count);
            context.ticket.ValidateConflict(ref flag);
            // Bit 48: the import's "conflicts to correct" branch; the message lists the one setting ("･area:item").
            Assert.Equal(0x0001000000000000L, flag);
            Assert.Equal("･:\r\n", SPDPtErrMessage.CreateMsgForConflictedFlag(context, flag));

            long err = 0;
            int transparency = 0;
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.L_WATERMARK_TRANSPARENT, 55, ref err));
            using (Stream file = new MemoryStream(Encoding.UTF8.GetBytes("<notATicket/>")))
            {
                Assert.NotEqual(0, context.ticket.Import(file, context.printCapabilities, ref count));
            }
            context.ticket.Get(SettingIdentifier.L_WATERMARK_TRANSPARENT, ref transparency);
            Assert.Equal(55, transparency);
        }
    }
}
