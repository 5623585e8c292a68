using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text;
using SPDUILib.PrintTicket;
using SyvaVel.LangResource;
using SyvaVel.Model;
using SyvaVel.ViewModel;
using Xunit;

namespace SyvaVel.Tests
{
    /// <summary>
    /// Print-time security (/s). The ticket file rewrite lives in the dialog (a Window, which Mono cannot
    /// load), so this goes through the print-ticket side: a ticket the security pages wrote, read as the dialog reads
    /// it, through the dialog's built-in capabilities.
    /// </summary>
    public class SecurityCompletionTests
    {
        /// <summary>
        /// SecurityCompletionDialog.mDummyPrintCapabilities, read from the program's metadata (the type itself
        /// cannot be loaded without WPF).
        /// </summary>
        private static string BuiltInCapabilities()
        {
            using (var pe = new PEReader(File.OpenRead(typeof(SPDContext).Assembly.Location)))
            {
                MetadataReader reader = pe.GetMetadataReader();
                TypeDefinition dialog = reader.TypeDefinitions.Select(reader.GetTypeDefinition)
                    .First(t => reader.GetString(t.Name) == "SecurityCompletionDialog");
                FieldDefinition field = dialog.GetFields().Select(reader.GetFieldDefinition)
                    .First(f => reader.GetString(f.Name) == "mDummyPrintCapabilities");
                BlobReader blob = reader.GetBlobReader(reader.GetConstant(field.GetDefaultValue()).Value);
                return blob.ReadUTF16(blob.Length);
            }
        }

        [Fact]
        public void TicketOfThePasswordPageIsCompletedThroughTheBuiltInCapabilities()
        {
            // As the security pages leave it: the password type, both passwords under the salt length SL.
            SPDPrintTicket pages = PrintTicketTests.Load();
            long err = 0;
            Assert.Equal(0, pages.Set(SettingIdentifier.ENCRYPTION, (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD, ref err));
            Assert.Equal(0, pages.Set(SettingIdentifier.DOCUMENT_SECURITY_LEVEL, 3, ref err));
            Assert.Equal(0, pages.Set(SettingIdentifier.OWNER_PASSWORD, SPDUtility.EncryptPassword("owner", 3), ref err));
            Stream saved = new MemoryStream();
            Assert.Equal(0, pages.Save(ref saved));
            saved.Seek(0, SeekOrigin.Begin);

            SPDPrintTicket ticket = new SPDPrintTicket();
            Assert.Equal(0, ticket.Initialize(saved, new MemoryStream(Encoding.UTF8.GetBytes(BuiltInCapabilities())), true, ref err));
            SPDContext context = new SPDContext { ticket = ticket, langMgr = new LanguageManager() };
            int type = 0;
            Assert.Equal(0, ticket.Get(SettingIdentifier.ENCRYPTION, ref type));
            Assert.Equal((int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD, type);

            // The print-time page: the owner password is recognised, a new user password is written under SL.
            SecurityCompletionPasswordViewModel page = new SecurityCompletionPasswordViewModel(context);
            page.UserPasswordString = "owner";
            Assert.True(page.IsSameUserAndOwnerPassword());
            page.UserPasswordString = "user";
            string password = "";
            Assert.Equal(0, ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, ref password));
            Assert.Equal("user", SPDUtility.DecryptPassword(password, 3));

            // The PKI type's recipients can be written too.
            Assert.Equal(0, ticket.Set(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, "data", ref err));
        }
    }
}
