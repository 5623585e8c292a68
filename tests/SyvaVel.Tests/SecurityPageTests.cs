/*
 * Tests the security pages against a print ticket from PrintTicketTests.Load. They cover the
 * password page comparing a typed user password with the ticket's encrypted owner password, the
 * conflict rule tying the encryption level to the PDF version, and the permission choices written
 * as bits into PDFSecurity. The PKIManagerTests part checks that recipient data written to the
 * ticket switches the encryption type to PKI and decodes back. That part uses mPki, mRecipient and
 * Permission from the class's other part. Each test builds its own ticket, so no ticket state
 * carries between tests.
 */
using System.Collections.ObjectModel;
using System.Linq;
using SPDUILib.PrintTicket;
using SyvaVel.LangResource;
using SyvaVel.Model;
using SyvaVel.ViewModel;
using Xunit;
using RecipientInfo = SyvaVel.Model.RecipientInfo;

namespace SyvaVel.Tests
{
    /// <summary>
    /// Security pages over the Data ticket pair: the forms the pages write and the print-time
    /// password page reads, the encryption level rule and the permission bits.
    /// </summary>
    public class SecurityPageTests
    {
        /// <summary>
        /// Gives each test a new ticket and language manager, so settings written by one test never
        /// reach another.
        /// </summary>
        private static SPDContext Context()
        {
            return new SPDContext { ticket = PrintTicketTests.Load(), langMgr = new LanguageManager() };
        }

        [Fact]
        public void PrintTimePasswordRulesAgainstTheTicketsOwnerPassword()
        {
            SPDContext context = Context();
            // Set reports problems both through its return value, which the asserts require to be
            // 0, and through err.
            long err = 0;
            // As the password page writes them: both passwords encrypted with the salt length SL.
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.DOCUMENT_SECURITY_LEVEL, 5, ref err));
            // The owner password is encrypted with the same length 5 written as the level just
            // above, so the page can later compare against it.
            Assert.Equal(0, context.ticket.Set(SettingIdentifier.OWNER_PASSWORD, SPDUtility.EncryptPassword("owner", 5), ref err));
            // The page is built only after the owner password is in the ticket, so its comparisons
            // see that password.
            SecurityCompletionPasswordViewModel page = new SecurityCompletionPasswordViewModel(context);

            page.UserPasswordString = "user";
            page.ConfirmPasswordString = "usr";
            // "user" against "usr" must not match; the second assignment makes them equal.
            Assert.False(page.IsSameUserAndConfirmPassword());
            page.ConfirmPasswordString = "user";
            Assert.True(page.IsSameUserAndConfirmPassword());
            // Matching confirm text does not make the user password equal the owner password
            // "owner".
            Assert.False(page.IsSameUserAndOwnerPassword());

            // What the completion dialog copies into UserPasswordString and SL: the user password under the same length.
            string stored = "";
            int level = 0;
            // Assigning UserPasswordString has already written the password into the ticket, with
            // no explicit save step.
            context.ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, ref stored);
            context.ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_LEVEL, ref level);
            Assert.NotEqual("user", stored);
            Assert.Equal("user", SPDUtility.DecryptPassword(stored, level));
            Assert.Equal(5, level);

            page.UserPasswordString = "owner";
            // The typed plain text is matched against the owner password stored encrypted under
            // level 5.
            Assert.True(page.IsSameUserAndOwnerPassword());

            // Clearing the password stores an empty string rather than an encrypted form of it.
            page.UserPasswordString = "";
            context.ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, ref stored);
            Assert.Equal("", stored);
        }

        /// <summary>
        /// Version 1.5 allows level 0, 1.6 allows 1, and 1.7 allows 2.
        /// </summary>
        [Theory]
        [InlineData("1.5", 0)]
        [InlineData("1.6", 1)]
        [InlineData("1.7", 2)]
        public void EncryptionLevelAboveWhatThePDFVersionAllowsConflicts(string version, int allowed)
        {
            SPDPrintTicket ticket = PrintTicketTests.Load();
            long err = 0;
            long flag = 0;
            // The version string is turned into the UI version form before being mapped to its
            // highest allowed level.
            Assert.Equal(allowed, SPDUtility.GetEncryptLevelByPDFVersion(SPDUtility.GetUIPDFVersion(version)));
            ticket.Set(SettingIdentifier.PDFVersion, version, ref err);

            // The security page's ENCRYPTION_LEVEL is the EncryptLevel the rule and SPDUtility read.
            ticket.Set(SettingIdentifier.ENCRYPTION_LEVEL, allowed, ref err);
            // A flag of 0 means no conflict at the allowed level.
            ticket.ValidateConflict(ref flag);
            Assert.Equal(0, flag);
            // For 1.7 the allowed level 2 is the top, so no higher level is tried.
            if (allowed < 2)
            {
                // For 1.5 this writes level 1; Set does not refuse it, and the next read confirms
                // the value is stored.
                ticket.Set(SettingIdentifier.ENCRYPTION_LEVEL, allowed + 1, ref err);
                int level = 0;
                ticket.Get(SettingIdentifier.EncryptLevel, ref level);
                Assert.Equal(allowed + 1, level);
                ticket.ValidateConflict(ref flag);
                // Only bit 0 is required; other conflict bits are not checked.
                Assert.NotEqual(0, flag & 1L);
            }
        }

        [Fact]
        public void PasswordPermissionChoicesAreWrittenAsBits()
        {
            SPDContext context = Context();
            // The page reads its initial choices from the ticket's PDFSecurity bits.
            SecurityPasswordPermissionViewModel page = new SecurityPasswordPermissionViewModel(context);
            // Capabilities default Define.DEFAULT_PERMISSION: faithful print, editing without assembly.
            Assert.Equal((int)PrintDefinition.FaithfulPrint, page.PrintPermissionSelectedID);
            Assert.Equal((int)EditDefinition.FontsColorsUsingTools, page.EditPermissionSelectedID);

            // Each assignment writes the bits at once, which the read below depends on.
            page.CopyPermissionContent = false;
            page.AccessibilityPermissionContent = false;
            page.PrintPermissionSelectedID = (int)PrintDefinition.LowResolutionPrint;
            page.EditPermissionSelectedID = (int)EditDefinition.FormFields;
            int bits = 0;
            context.ticket.Get(SettingIdentifier.PDFSecurity, ref bits);
            // The bits are read as int and handled as unsigned by the permission helpers.
            uint p = (uint)bits;
            Assert.Equal((int)PrintDefinition.LowResolutionPrint, SPDPermissionUtility.GetPrintPermissionIndex(p));
            Assert.Equal((int)EditDefinition.FormFields, SPDPermissionUtility.GetEditPermissionIndex(p));
            // GetAccessibilityPermission returns a nullable result, hence .Value.
            Assert.False(SPDPermissionUtility.GetAccessibilityPermission(p).Value);

            // Copy forces accessibility on; a new page reads the choices back.
            page.CopyPermissionContent = true;
            // A second page on the same context must rebuild its choices from the stored bits
            // alone.
            SecurityPasswordPermissionViewModel again = new SecurityPasswordPermissionViewModel(context);
            Assert.Equal((int)EditDefinition.FormFields, again.EditPermissionSelectedID);
            Assert.True(again.AccessibilityPermissionContent.Value);

            // A refreshed list pushes -1 into both choices: the bits stay.
            again.PrintPermissionSelectedID = -1;
            again.EditPermissionSelectedID = -1;
            Assert.Equal((int)PrintDefinition.LowResolutionPrint, again.PrintPermissionSelectedID);
            Assert.Equal((int)EditDefinition.FormFields, again.EditPermissionSelectedID);
        }
    }

    /// <summary>
    /// The PKI page's recipients in the ticket, on the stores of PKIManagerTests.
    /// </summary>
    public partial class PKIManagerTests
    {
        [Fact]
        public void RecipientsWrittenToTheTicketSelectPKIAndDecodeBack()
        {
            SPDPrintTicket ticket = PrintTicketTests.Load();
            long err = 0;
            int type = 0;
            // A freshly loaded ticket starts with the password type.
            ticket.Get(SettingIdentifier.ENCRYPTION, ref type);
            Assert.Equal((int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD, type);

            // Single throws unless exactly one certificate in the MY store has the recipient's
            // serial number.
            RecipientInfo mine = mPki.GetSystemRecipients(CertStore.MY).Single(r => r.SerialNo == mRecipient.SerialNumber);
            mine.Permission = Permission;
            string data = mPki.GetStorePrintTicketRecipientsData(new ObservableCollection<RecipientInfo> { mine });
            // Writing recipient data changes ENCRYPTION to PKI as a side effect.
            Assert.Equal(0, ticket.Set(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, data, ref err));
            ticket.Get(SettingIdentifier.ENCRYPTION, ref type);
            Assert.Equal((int)PKIRecipientsPassword.SECURITY_TYPE_PKI, type);

            string back = "";
            ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, ref back);
            // Assert.Single fails unless exactly one recipient decodes, and returns it.
            RecipientInfo decoded = Assert.Single(mPki.DecodePrintTicketRecipients(back));
            Assert.Equal(mRecipient.SerialNumber, decoded.SerialNo);
            Assert.Equal(Permission, decoded.Permission);

            // Back to the password type: the Data capabilities offer no "none" option.
            Assert.Equal(0, ticket.Set(SettingIdentifier.ENCRYPTION, (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD, ref err));
            // Setting 0 returns non-zero, and the type stays as password.
            Assert.NotEqual(0, ticket.Set(SettingIdentifier.ENCRYPTION, 0, ref err));
            ticket.Get(SettingIdentifier.ENCRYPTION, ref type);
            Assert.Equal((int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD, type);
        }
    }
}
