/*
 * Runs the PKI recipient code against the current user's real certificate stores. The constructor
 * adds a test CA to Root, a key-less copy of the recipient to My and a self-signed certificate to
 * AddressBook, and Dispose removes them in reverse order. Each test finds the recipient as listed
 * from My and gives it a permission mask. It then sends the recipient through the print-ticket
 * string encoding, the PKCS#7 envelope or the verifier and checks what comes back. The certificate
 * files are read from a Data folder beside the test binaries.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using SyvaVel.LangResource;
using SyvaVel.Model;
using Xunit;
using RecipientInfo = SyvaVel.Model.RecipientInfo;

namespace SyvaVel.Tests
{
    /// <summary>
    /// PKI recipients (src/Model/PKIManager.cs over SPDCertLib) on the current user's stores: a test CA in Root,
    /// the recipient it issued (key in Data/pki-recipient.pfx) in My, an untrusted self-signed certificate in
    /// AddressBook. Each test adds them and removes them again.
    /// </summary>
    public partial class PKIManagerTests : IDisposable
    {
        /// <summary>
        /// Two SKYP flags are ORed into one mask, and the tests expect this exact value after each
        /// round trip.
        /// </summary>
        private const uint Permission = (uint)(SKYP.SKYP_MFPTOKENP_PRINT_BW | SKYP.SKYP_MFPTOKENP_SCAN_LOCAL);

        private readonly X509Certificate2 mCa = new X509Certificate2(DataPath("pki-ca.cer"));
        private readonly X509Certificate2 mRecipient = new X509Certificate2(DataPath("pki-recipient.pfx"), "test");
        private readonly X509Certificate2 mUntrusted = new X509Certificate2(DataPath("pki-untrusted.cer"));
        /// <summary>
        /// Most tests use this manager, built with a null context. The test of the missing
        /// certificate builds its own manager with a context.
        /// </summary>
        private readonly PKIManager mPki = new PKIManager(null);

        public PKIManagerTests()
        {
            UseStore(StoreName.Root, s => s.Add(mCa));
            // A certificate built from RawData alone has no private key, so My holds only the
            // public certificate. mRecipient keeps the key it loaded from the pfx.
            UseStore(StoreName.My, s => s.Add(new X509Certificate2(mRecipient.RawData)));
            UseStore(StoreName.AddressBook, s => s.Add(mUntrusted));
        }

        public void Dispose()
        {
            UseStore(StoreName.AddressBook, s => s.Remove(mUntrusted));
            UseStore(StoreName.My, s => s.Remove(mRecipient));
            UseStore(StoreName.Root, s => s.Remove(mCa));
        }

        [Fact]
        public void RecipientsRoundTripThroughTheTicketString()
        {
            // Single throws if My lists the recipient zero times or more than once. The test then
            // fails here, before any encoding.
            RecipientInfo mine = mPki.GetSystemRecipients(CertStore.MY).Single(r => r.SerialNo == mRecipient.SerialNumber);
            mine.Permission = Permission;

            string ticket = mPki.GetStorePrintTicketRecipientsData(new ObservableCollection<RecipientInfo> { mine });
            // The recipient is encoded into the ticket string and decoded again. The test expects
            // one entry, taken from My, with OwnerFlag 1 and Status 0.
            RecipientInfo back = Assert.Single(mPki.DecodePrintTicketRecipients(ticket));

            Assert.Equal(mRecipient.SerialNumber, back.SerialNo);
            Assert.Equal(mine.Issuer, back.Issuer);
            Assert.Equal("SyvaVel Test Recipient", back.Name);
            Assert.Equal(Permission, back.Permission);
            Assert.Equal(1, back.OwnerFlag);
            Assert.Equal(0, back.Status);
        }

        [Fact]
        public void RecipientWhoseCertificateIsGoneIsLeftOutAndTheOthersAreKept()
        {
            // As the PKI page holds it: with the window's context, whose language names the unknown user.
            PKIManager pki = new PKIManager(new SPDContext { langMgr = new LanguageManager() });
            RecipientInfo mine = pki.GetSystemRecipients(CertStore.MY).Single(r => r.SerialNo == mRecipient.SerialNumber);
            mine.Permission = Permission;
            // A second entry in the ticket's form whose certificate no listed store holds (as one removed since).
            string gone = Convert.ToBase64String(mUntrusted.IssuerName.RawData) + "," + Convert.ToBase64String(mUntrusted.GetSerialNumber()) + ",0," + Permission;
            ObservableCollection<RecipientInfo> opened = pki.DecodePrintTicketRecipients(
                pki.GetStorePrintTicketRecipientsData(new ObservableCollection<RecipientInfo> { mine }) + ";" + gone);
            // Decoding keeps both entries. Only encoding the opened list again drops the entry
            // whose certificate is gone, which leaves one.
            Assert.Equal(2, opened.Count);

            // OK writes the opened list back; the next open still has the recipient whose certificate is there.
            RecipientInfo kept = Assert.Single(pki.DecodePrintTicketRecipients(pki.GetStorePrintTicketRecipientsData(opened)));
            Assert.Equal(mRecipient.SerialNumber, kept.SerialNo);
        }

        [Fact]
        public void Pkcs7ObjectOpensWithTheRecipientsKey()
        {
            RecipientInfo mine = mPki.GetSystemRecipients(CertStore.MY).Single(r => r.SerialNo == mRecipient.SerialNumber);
            mine.Permission = Permission;

            // recipientCount is set to 1 to match the one-item list.
            string data = mPki.CreatePKISecurityData(new PKCS7CREATEPARAM { recipientCount = 1 }, new ObservableCollection<RecipientInfo> { mine });

            EnvelopedCms envelope = new EnvelopedCms();
            envelope.Decode(Convert.FromBase64String(data));
            // Only mRecipient carries the private key loaded from the pfx, so the decryption uses
            // it.
            envelope.Decrypt(envelope.RecipientInfos[0], new X509Certificate2Collection(mRecipient));
            // The mask is expected as four bytes starting at offset 20 of the decrypted content,
            // read in the machine's byte order.
            Assert.Equal(Permission, BitConverter.ToUInt32(envelope.ContentInfo.Content, 20));
        }

        [Fact]
        public unsafe void UntrustedSelfSignedCertificateIsNotListedAndVerifiesInvalid()
        {
            Assert.DoesNotContain(mPki.GetSystemRecipients(CertStore.ADDRESSBOOK), r => r.SerialNo == mUntrusted.SerialNumber);

            uint status = 0, reason = 0;
            RecipientInfo mine = mPki.GetSystemRecipients(CertStore.MY).Single(r => r.SerialNo == mRecipient.SerialNumber);
            // The recipient issued by the CA added to Root is expected to verify. The status and
            // reason variables are used again by the second Verify call.
            Assert.Equal((int)RESULT.RESULT_OK, mPki.Verify(mine, ref status, ref reason));

            byte[] issuer = mUntrusted.IssuerName.RawData;
            byte[] serial = mUntrusted.GetSerialNumber();
            // The arrays are pinned so the raw pointers stored in RecipientInfo stay valid while
            // Verify reads them. The finally block frees the pins even when an assertion fails.
            GCHandle pinIssuer = GCHandle.Alloc(issuer, GCHandleType.Pinned);
            GCHandle pinSerial = GCHandle.Alloc(serial, GCHandleType.Pinned);
            try
            {
                RecipientInfo untrusted = new RecipientInfo
                {
                    IssuerByte = (byte*)pinIssuer.AddrOfPinnedObject(),
                    IssuerByteSize = issuer.Length,
                    SerialNoByte = (byte*)pinSerial.AddrOfPinnedObject(),
                    SerialNoByteSize = serial.Length
                };
                Assert.Equal((int)RESULT.RESULT_NG, mPki.Verify(untrusted, ref status, ref reason));
                // The reason is expected to name the chain check as the one that failed.
                Assert.Equal((uint)CheckFlagParam.CERTCHECK_CHAIN, reason);
            }
            finally
            {
                pinIssuer.Free();
                pinSerial.Free();
            }
        }

        private static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        /// <summary>
        /// Opens the named current-user store read-write for a single action, then closes it. Each
        /// call opens the store again.
        /// </summary>
        private static void UseStore(StoreName name, Action<X509Store> action)
        {
            X509Store store = new X509Store(name, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            action(store);
            store.Close();
        }
    }
}
