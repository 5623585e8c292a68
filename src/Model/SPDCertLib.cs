using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SyvaVel.Model
{
    #region Enums

    /// <summary>
    /// Key usage a listed certificate must allow.
    /// </summary>
    public enum KeyUsage
    {
        /// <summary>The key can encrypt the content key (key encipherment), or the certificate names no key usage.</summary>
        UsedInEncryption = 1
    }

    /// <summary>
    /// Where the revocation check (CheckFlagParam.CERTCHECK_CRL) takes its revocation lists from.
    /// </summary>
    public enum CRLMode
    {
        /// <summary>Only the lists already cached on the machine; nothing is downloaded.</summary>
        CASHONLY = 1
    }

    /// <summary>
    /// The current user's certificate stores the library lists.
    /// </summary>
    public enum CertStore
    {
        /// <summary>The user's own certificates ("My").</summary>
        MY = 0,
        /// <summary>Other people's certificates ("AddressBook").</summary>
        ADDRESSBOOK = 1
    }

    /// <summary>
    /// Result codes of the certificate library.
    /// </summary>
    public enum RESULT
    {
        RESULT_OK = 0,
        RESULT_NG = -1
    }

    /// <summary>
    /// MFP token permission bits of a recipient. They lie above the low 16 bits, where the PDF permission bits of the
    /// same value live.
    /// </summary>
    public enum SKYP : uint
    {
        SKYP_MFPTOKENP_PRINT_NIFREE = 0x00010000,
        SKYP_MFPTOKENP_PRINT_LOCAL = 0x00020000,
        SKYP_MFPTOKENP_PRINT_BW = 0x00040000,
        SKYP_MFPTOKENP_PRINT_COLOR = 0x00080000,
        SKYP_MFPTOKENP_COPY_NIFREE = 0x00100000,
        SKYP_MFPTOKENP_COPY_LOCAL = 0x00200000,
        SKYP_MFPTOKENP_COPY_BW = 0x00400000,
        SKYP_MFPTOKENP_COPY_COLOR = 0x00800000,
        SKYP_MFPTOKENP_STORE_NIFREE = 0x01000000,
        SKYP_MFPTOKENP_STORE_LOCAL = 0x02000000,
        SKYP_MFPTOKENP_STORE_BW = 0x04000000,
        SKYP_MFPTOKENP_STORE_COLOR = 0x08000000,
        SKYP_MFPTOKENP_SCAN_NIFREE = 0x10000000,
        SKYP_MFPTOKENP_SCAN_LOCAL = 0x20000000,
        SKYP_MFPTOKENP_SCAN_BW = 0x40000000,
        SKYP_MFPTOKENP_SCAN_COLOR = 0x80000000
    }

    #endregion

    #region Structs

    /// <summary>
    /// Search settings: key usage, revocation list mode and the CheckFlagParam bits of the checks a certificate
    /// must pass.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SEARCH_INFO
    {
        public KeyUsage eKeyUsage;
        public CRLMode eCRLMode;
        public uint lCheckCertFlag;
    }

    /// <summary>
    /// Parameter of SPDEnumCert: the store and the search settings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ENUMCERT_PARAM
    {
        public CertStore tagCertStore;
        public SEARCH_INFO ptagSearchInfo;
    }

    /// <summary>
    /// DER bytes of a certificate's issuer name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct ISSUER_BLOB
    {
        public uint cbData;
        public int* nameData;
    }

    /// <summary>
    /// Serial number bytes of a certificate, least significant byte first (as CryptoAPI keeps them).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct SERIAL_BLOB
    {
        public uint cbData;
        public int* serialData;
    }

    /// <summary>
    /// Identifies one certificate by issuer and serial number.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_PARAM
    {
        public ISSUER_BLOB pwIssuer;
        public SERIAL_BLOB pwSerialNumber;
    }

    /// <summary>
    /// Parameter of SPDVerifyCert: the certificate and the search settings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VERIFY_PARAM
    {
        public CERT_PARAM ptagCertParam;
        public SEARCH_INFO ptagSearchInfo;
    }

    /// <summary>
    /// Display texts of a listed certificate, in the platform's default character set (Marshal.PtrToStringAuto).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct CERT_UI_INFO
    {
        public char* issuer;
        public char* certName;
        public char* serialNumber;
    }

    /// <summary>
    /// A Win32 FILETIME: 100-nanosecond ticks since 1601-01-01 UTC, split into two halves.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SPDFILETIME
    {
        public uint dwLowDateTime;
        public uint dwHighDateTime;
    }

    /// <summary>
    /// One record of the array SPDEnumCert returns.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SPD_CERT_INFO
    {
        public CERT_UI_INFO tagUIInfo;
        public ISSUER_BLOB tagIssuerBlob;
        public SERIAL_BLOB tagSerialNumberBlob;
        public SPDFILETIME tagNotAfter;
    }

    /// <summary>
    /// One recipient of the print ticket's recipient string: issuer and serial bytes, owner flag and permission.
    /// issuer is the issuer name as text (without terminator when the caller fills it; the library does not read it).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct SKYRECIPIENT_UI
    {
        public long* issuerByte;
        public byte issuerSize;
        public long* serialNumber;
        public byte serialNumberSize;
        public long* issuer;
        public byte isOwner;
        public uint p;
    }

    /// <summary>
    /// One recipient of the PKCS#7 security data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct SKYRECIPIENT_PKCS
    {
        public long* issuerByte;
        public byte issuerSize;
        public long* serialNumber;
        public byte serialNumberSize;
        public byte isOwner;
        public uint p;
    }

    /// <summary>
    /// Parameter of SPDCreatePKCS7Object.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PKCS7CREATEPARAM
    {
        /// <summary>Number of SKYRECIPIENT_PKCS records in the recipient array.</summary>
        public int recipientCount;
    }

    #endregion

    /// <summary>
    /// The maker's certificate library: lists the current user's certificates (stores "My" and "AddressBook"),
    /// verifies them, shows their details, turns recipients into the print ticket's recipient string and back, and
    /// builds the PKCS#7 (CMS EnvelopedData) objects for the chosen recipients. Out-parameters are pointer-sized
    /// slots that receive the address of a buffer the library owns; buffers of a handle live until SPDCertFinal.
    /// </summary>
    public static class SPDCertLib
    {
        /// <summary>
        /// Library error codes.
        /// </summary>
        public enum SPDMFPERR
        {
            SPD_SUCCEEDED = 0
        }

        // validateStatus of SPDVerifyCert
        private const uint VALIDATE_STATUS_VALID = 0;
        private const uint VALIDATE_STATUS_INVALID = 1;

        // Enveloped content: a 20-byte seed followed by the recipient's 4-byte permission value (the form of the PDF
        // public-key security handler), encrypted with AES-256-CBC.
        private const int SEED_LENGTH = 20;
        private const string OID_AES256_CBC = "2.16.840.1.101.3.4.1.42";

        private static readonly object mLock = new object();
        private static IntPtr mTicketRecipients = IntPtr.Zero;

        /// <summary>
        /// What one library handle owns.
        /// </summary>
        private class CertLibContext
        {
            public List<IntPtr> Buffers = new List<IntPtr>();

            public IntPtr Alloc(int size)
            {
                IntPtr p = Marshal.AllocCoTaskMem(Math.Max(size, 1));
                lock (Buffers)
                {
                    Buffers.Add(p);
                }
                return p;
            }

            public IntPtr Keep(IntPtr p)
            {
                lock (Buffers)
                {
                    Buffers.Add(p);
                }
                return p;
            }

            public IntPtr CopyBytes(byte[] bytes)
            {
                IntPtr p = Alloc(bytes.Length);
                Marshal.Copy(bytes, 0, p, bytes.Length);
                return p;
            }

            public void FreeAll()
            {
                lock (Buffers)
                {
                    foreach (IntPtr p in Buffers)
                    {
                        Marshal.FreeCoTaskMem(p);
                    }
                    Buffers.Clear();
                }
            }
        }

        #region Init / Final

        /// <summary>
        /// Opens a library handle; IntPtr.Zero on failure.
        /// </summary>
        public static IntPtr SPDCertInit()
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            IntPtr lib = GCHandle.ToIntPtr(GCHandle.Alloc(new CertLibContext()));
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
            return lib;
        }

        /// <summary>
        /// Frees every buffer of the handle and the handle itself.
        /// </summary>
        public static void SPDCertFinal(IntPtr lib)
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            CertLibContext context = GetContext(lib);
            if (context != null)
            {
                context.FreeAll();
                GCHandle.FromIntPtr(lib).Free();
            }
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
        }

        #endregion

        #region Enumerate / Verify / Detail

        /// <summary>
        /// Lists the certificates of the store in param (ENUMCERT_PARAM) whose key usage matches and that pass the
        /// checks of the search settings. certs receives the address of an SPD_CERT_INFO array, size its length in
        /// bytes.
        /// </summary>
        public static unsafe int SPDEnumCert(IntPtr lib, IntPtr param, IntPtr certs, ref uint size)
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                CertLibContext context = GetContext(lib);
                if (context == null || param == IntPtr.Zero || certs == IntPtr.Zero)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Argument.");
                    return (int)RESULT.RESULT_NG;
                }
                ENUMCERT_PARAM enumParam = *(ENUMCERT_PARAM*)param;

                List<X509Certificate2> found = ReadStore(enumParam.tagCertStore)
                    .Where(c => IsKeyUsageMatched(c, enumParam.ptagSearchInfo.eKeyUsage) &&
                                CheckCertificate(c, enumParam.ptagSearchInfo) == 0)
                    .ToList();

                int recordSize = sizeof(SPD_CERT_INFO);
                SPD_CERT_INFO* infos = (SPD_CERT_INFO*)context.Alloc(recordSize * found.Count);
                for (int i = 0; i < found.Count; i++)
                {
                    X509Certificate2 cert = found[i];
                    byte[] issuer = cert.IssuerName.RawData;
                    byte[] serial = cert.GetSerialNumber();
                    long notAfter = cert.NotAfter.ToFileTime();

                    infos[i].tagUIInfo.issuer = (char*)context.Keep(Marshal.StringToCoTaskMemAuto(cert.GetNameInfo(X509NameType.SimpleName, true)));
                    infos[i].tagUIInfo.certName = (char*)context.Keep(Marshal.StringToCoTaskMemAuto(cert.GetNameInfo(X509NameType.SimpleName, false)));
                    infos[i].tagUIInfo.serialNumber = (char*)context.Keep(Marshal.StringToCoTaskMemAuto(cert.SerialNumber));
                    infos[i].tagIssuerBlob.cbData = (uint)issuer.Length;
                    infos[i].tagIssuerBlob.nameData = (int*)context.CopyBytes(issuer);
                    infos[i].tagSerialNumberBlob.cbData = (uint)serial.Length;
                    infos[i].tagSerialNumberBlob.serialData = (int*)context.CopyBytes(serial);
                    infos[i].tagNotAfter.dwLowDateTime = (uint)(notAfter & 0xFFFFFFFF);
                    infos[i].tagNotAfter.dwHighDateTime = (uint)((ulong)notAfter >> 32);
                }

                Marshal.WriteIntPtr(certs, (IntPtr)infos);
                size = (uint)(recordSize * found.Count);
                Log.DEBUG("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Store:{0}, Count:{1}", enumParam.tagCertStore, found.Count);
                Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
                return (int)SPDMFPERR.SPD_SUCCEEDED;
            }
            catch (Exception e)
            {
                Log.FATAL("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        /// <summary>
        /// Verifies the certificate of param (VERIFY_PARAM), looked up in the MY and ADDRESSBOOK stores, with its
        /// search settings. validateStatus: 0 valid, 1 not valid. invalidReason: the CheckFlagParam bits of the
        /// failed checks (0 when the certificate is missing or its key usage does not match). certInfoSize: no
        /// record is returned, so 0. Returns RESULT_OK only for a valid certificate.
        /// </summary>
        public static unsafe int SPDVerifyCert(IntPtr lib, IntPtr param, ref uint validateStatus, ref uint invalidReason, ref uint certInfoSize)
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                validateStatus = VALIDATE_STATUS_INVALID;
                invalidReason = 0;
                certInfoSize = 0;
                if (GetContext(lib) == null || param == IntPtr.Zero)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Argument.");
                    return (int)RESULT.RESULT_NG;
                }
                VERIFY_PARAM verifyParam = *(VERIFY_PARAM*)param;

                X509Certificate2 cert = FindCertificate(verifyParam.ptagCertParam.pwIssuer.nameData, verifyParam.ptagCertParam.pwIssuer.cbData,
                                                        verifyParam.ptagCertParam.pwSerialNumber.serialData, verifyParam.ptagCertParam.pwSerialNumber.cbData);
                if (cert == null || !IsKeyUsageMatched(cert, verifyParam.ptagSearchInfo.eKeyUsage))
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Certificate Not Found.");
                    return (int)RESULT.RESULT_NG;
                }

                invalidReason = CheckCertificate(cert, verifyParam.ptagSearchInfo);
                if (invalidReason != 0)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Certificate:{0}, Reason:{1}", cert.Subject, invalidReason);
                    return (int)RESULT.RESULT_NG;
                }

                validateStatus = VALIDATE_STATUS_VALID;
                Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
                return (int)RESULT.RESULT_OK;
            }
            catch (Exception e)
            {
                Log.FATAL("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        /// <summary>
        /// Shows the system's certificate dialog, owned by hWnd, for the certificate of certParam (CERT_PARAM).
        /// </summary>
        public static unsafe int SPDShowDetailDialog(IntPtr lib, IntPtr hWnd, IntPtr certParam)
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                if (GetContext(lib) == null || certParam == IntPtr.Zero)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Argument.");
                    return (int)RESULT.RESULT_NG;
                }
                CERT_PARAM* cert = (CERT_PARAM*)certParam;
                X509Certificate2 found = FindCertificate(cert->pwIssuer.nameData, cert->pwIssuer.cbData, cert->pwSerialNumber.serialData, cert->pwSerialNumber.cbData);
                if (found == null)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Certificate Not Found.");
                    return (int)RESULT.RESULT_NG;
                }
                X509Certificate2UI.DisplayCertificate(found, hWnd);
                Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
                return (int)RESULT.RESULT_OK;
            }
            catch (Exception e)
            {
                Log.FATAL("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        #endregion

        #region Print ticket recipients

        /// <summary>
        /// Turns size bytes of SKYRECIPIENT_UI records into the print ticket's recipient string:
        /// "issuer,serial,owner,permission" per recipient, joined by ';' (issuer DER and serial bytes in Base64, owner
        /// and permission in decimal); a record without issuer or serial is left out. buffer receives the address of
        /// the narrow string (kept until the next call), count the number of recipients written.
        /// </summary>
        public static unsafe int SPDCreatePrintTicketRecipients(IntPtr recipientArray, int size, ref int count, IntPtr buffer)
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                if (buffer == IntPtr.Zero)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Argument.");
                    return (int)RESULT.RESULT_NG;
                }
                Marshal.WriteIntPtr(buffer, IntPtr.Zero);
                if (recipientArray == IntPtr.Zero || size < 0)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Argument.");
                    return (int)RESULT.RESULT_NG;
                }

                int recipientCount = 0;
                SKYRECIPIENT_UI* recipients = (SKYRECIPIENT_UI*)recipientArray;
                StringBuilder text = new StringBuilder();
                for (int i = 0; i < size / sizeof(SKYRECIPIENT_UI); i++)
                {
                    // A recipient whose certificate is no longer in the stores has no issuer or serial: not written.
                    if (recipients[i].issuerSize == 0 || recipients[i].serialNumberSize == 0)
                    {
                        continue;
                    }
                    if (recipientCount++ > 0)
                    {
                        text.Append(';');
                    }
                    text.Append(Convert.ToBase64String(CopyBytes(recipients[i].issuerByte, recipients[i].issuerSize)))
                        .Append(',').Append(Convert.ToBase64String(CopyBytes(recipients[i].serialNumber, recipients[i].serialNumberSize)))
                        .Append(',').Append(recipients[i].isOwner)
                        .Append(',').Append(recipients[i].p);
                }

                lock (mLock)
                {
                    if (mTicketRecipients != IntPtr.Zero)
                    {
                        Marshal.FreeCoTaskMem(mTicketRecipients);
                    }
                    mTicketRecipients = Marshal.StringToCoTaskMemAnsi(text.ToString());
                    Marshal.WriteIntPtr(buffer, mTicketRecipients);
                }
                count = recipientCount;
                Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
                return (int)RESULT.RESULT_OK;
            }
            catch (Exception e)
            {
                Log.FATAL("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        /// <summary>
        /// Reads the print ticket's recipient string (the form SPDCreatePrintTicketRecipients writes) back into
        /// SKYRECIPIENT_UI records; recipientInfo receives the array's address, size its length in bytes. The caller
        /// resolves the records against the stores. A malformed entry fails the whole string.
        /// </summary>
        public static unsafe int SPDDecodePrintTicketRecipients(IntPtr lib, IntPtr search, StringBuilder recipients, IntPtr recipientInfo, ref int size)
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                CertLibContext context = GetContext(lib);
                if (context == null || recipients == null || recipientInfo == IntPtr.Zero)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Argument.");
                    return (int)RESULT.RESULT_NG;
                }

                string[] entries = recipients.ToString().Split(';');
                SKYRECIPIENT_UI* records = (SKYRECIPIENT_UI*)context.Alloc(sizeof(SKYRECIPIENT_UI) * entries.Length);
                for (int i = 0; i < entries.Length; i++)
                {
                    string[] fields = entries[i].Split(',');
                    if (fields.Length != 4)
                    {
                        Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Recipient:{0}", entries[i]);
                        return (int)RESULT.RESULT_NG;
                    }
                    byte[] issuer = Convert.FromBase64String(fields[0]);
                    byte[] serial = Convert.FromBase64String(fields[1]);
                    if (issuer.Length == 0 || issuer.Length > byte.MaxValue || serial.Length == 0 || serial.Length > byte.MaxValue)
                    {
                        Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Recipient:{0}", entries[i]);
                        return (int)RESULT.RESULT_NG;
                    }

                    records[i].issuerByte = (long*)context.CopyBytes(issuer);
                    records[i].issuerSize = (byte)issuer.Length;
                    records[i].serialNumber = (long*)context.CopyBytes(serial);
                    records[i].serialNumberSize = (byte)serial.Length;
                    records[i].issuer = (long*)context.Keep(Marshal.StringToCoTaskMemAnsi(new X500DistinguishedName(issuer).Name));
                    records[i].isOwner = byte.Parse(fields[2]);
                    records[i].p = uint.Parse(fields[3]);
                }

                Marshal.WriteIntPtr(recipientInfo, (IntPtr)records);
                size = sizeof(SKYRECIPIENT_UI) * entries.Length;
                Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
                return (int)RESULT.RESULT_OK;
            }
            catch (Exception e)
            {
                Log.FATAL("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        #endregion

        #region PKCS#7

        /// <summary>
        /// Builds one PKCS#7 EnvelopedData object per recipient of the array (param: PKCS7CREATEPARAM with the
        /// record count), for the recipient's certificate from the MY or ADDRESSBOOK store. Each object encloses the
        /// same random 20-byte seed followed by the recipient's permission (4 bytes, little-endian). buffer receives
        /// the address of the narrow string of the objects' DER in Base64, joined by ',', length its length.
        /// </summary>
        public static unsafe int SPDCreatePKCS7Object(IntPtr lib, IntPtr param, IntPtr recipients, IntPtr buffer, ref int length)
        {
            Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "START");
            try
            {
                CertLibContext context = GetContext(lib);
                if (context == null || param == IntPtr.Zero || recipients == IntPtr.Zero || buffer == IntPtr.Zero)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Invalid Argument.");
                    return (int)RESULT.RESULT_NG;
                }
                PKCS7CREATEPARAM createParam = *(PKCS7CREATEPARAM*)param;
                if (createParam.recipientCount <= 0)
                {
                    Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "No Recipient.");
                    return (int)RESULT.RESULT_NG;
                }

                byte[] seed = new byte[SEED_LENGTH];
                using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(seed);
                }

                SKYRECIPIENT_PKCS* records = (SKYRECIPIENT_PKCS*)recipients;
                List<string> objects = new List<string>();
                for (int i = 0; i < createParam.recipientCount; i++)
                {
                    X509Certificate2 cert = FindCertificate(records[i].issuerByte, records[i].issuerSize, records[i].serialNumber, records[i].serialNumberSize);
                    if (cert == null)
                    {
                        Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Certificate Not Found:{0}", i);
                        return (int)RESULT.RESULT_NG;
                    }
                    byte[] content = seed.Concat(BitConverter.GetBytes(records[i].p)).ToArray();
                    EnvelopedCms envelope = new EnvelopedCms(new ContentInfo(content), new AlgorithmIdentifier(new Oid(OID_AES256_CBC)));
                    envelope.Encrypt(new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, cert));
                    objects.Add(Convert.ToBase64String(envelope.Encode()));
                }

                string data = string.Join(",", objects);
                Marshal.WriteIntPtr(buffer, context.Keep(Marshal.StringToCoTaskMemAnsi(data)));
                length = data.Length;
                Log.TRACE("SPDCertLib", MethodBase.GetCurrentMethod().Name, "END");
                return (int)RESULT.RESULT_OK;
            }
            catch (Exception e)
            {
                Log.FATAL("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        #endregion

        #region Helpers

        private static CertLibContext GetContext(IntPtr lib)
        {
            if (lib == IntPtr.Zero)
            {
                return null;
            }
            return GCHandle.FromIntPtr(lib).Target as CertLibContext;
        }

        private static unsafe byte[] CopyBytes(void* data, uint size)
        {
            byte[] bytes = new byte[(data == null) ? 0 : size];
            if (bytes.Length > 0)
            {
                Marshal.Copy((IntPtr)data, bytes, 0, bytes.Length);
            }
            return bytes;
        }

        /// <summary>
        /// The certificates of one of the current user's stores; an unreadable store lists nothing.
        /// </summary>
        private static List<X509Certificate2> ReadStore(CertStore store)
        {
            X509Store x509Store = new X509Store((store == CertStore.MY) ? StoreName.My : StoreName.AddressBook, StoreLocation.CurrentUser);
            try
            {
                x509Store.Open(OpenFlags.ReadOnly);
                return x509Store.Certificates.Cast<X509Certificate2>().ToList();
            }
            catch (CryptographicException e)
            {
                Log.ERROR("SPDCertLib", MethodBase.GetCurrentMethod().Name, "Store {0}: {1}", store, e.Message);
                return new List<X509Certificate2>();
            }
            finally
            {
                x509Store.Close();
            }
        }

        /// <summary>
        /// The certificate with this issuer name (DER) and serial number (least significant byte first), from the MY
        /// store, else the ADDRESSBOOK store; null when neither holds it.
        /// </summary>
        private static unsafe X509Certificate2 FindCertificate(void* issuer, uint issuerSize, void* serial, uint serialSize)
        {
            byte[] issuerBytes = CopyBytes(issuer, issuerSize);
            byte[] serialBytes = CopyBytes(serial, serialSize);
            return ReadStore(CertStore.MY).Concat(ReadStore(CertStore.ADDRESSBOOK))
                .FirstOrDefault(c => c.IssuerName.RawData.SequenceEqual(issuerBytes) && c.GetSerialNumber().SequenceEqual(serialBytes));
        }

        private static bool IsKeyUsageMatched(X509Certificate2 cert, KeyUsage keyUsage)
        {
            X509KeyUsageExtension extension = cert.Extensions.OfType<X509KeyUsageExtension>().FirstOrDefault();
            switch (keyUsage)
            {
                case KeyUsage.UsedInEncryption:
                    return extension == null || (extension.KeyUsages & X509KeyUsageFlags.KeyEncipherment) != 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs the checks of search.lCheckCertFlag; returns the CheckFlagParam bits of those that fail (0: passed).
        /// Validity time is the expiry check's; the chain check builds the chain to a trusted root; the CRL check asks
        /// for revocation from the cached lists (CRLMode.CASHONLY).
        /// </summary>
        private static uint CheckCertificate(X509Certificate2 cert, SEARCH_INFO search)
        {
            uint failed = 0;
            bool checkCrl = (search.lCheckCertFlag & CheckFlagParam.CERTCHECK_CRL) != 0;
            bool checkChain = (search.lCheckCertFlag & CheckFlagParam.CERTCHECK_CHAIN) != 0;

            if ((search.lCheckCertFlag & CheckFlagParam.CERTCHECK_EXPIRE) != 0)
            {
                DateTime now = DateTime.Now;
                if (now < cert.NotBefore || cert.NotAfter < now)
                {
                    failed |= CheckFlagParam.CERTCHECK_EXPIRE;
                }
            }

            if (checkCrl || checkChain)
            {
                X509Chain chain = new X509Chain();
                chain.ChainPolicy.RevocationMode = checkCrl ? X509RevocationMode.Offline : X509RevocationMode.NoCheck;
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid | X509VerificationFlags.IgnoreCtlNotTimeValid;
                if (!chain.Build(cert))
                {
                    X509ChainStatusFlags revocation = X509ChainStatusFlags.Revoked | X509ChainStatusFlags.RevocationStatusUnknown | X509ChainStatusFlags.OfflineRevocation;
                    X509ChainStatusFlags status = chain.ChainStatus.Aggregate(X509ChainStatusFlags.NoError, (all, s) => all | s.Status);
                    if (checkCrl && (status & revocation) != 0)
                    {
                        failed |= CheckFlagParam.CERTCHECK_CRL;
                    }
                    if (checkChain && ((status & ~revocation & ~X509ChainStatusFlags.NotTimeValid) != 0 || status == X509ChainStatusFlags.NoError))
                    {
                        failed |= CheckFlagParam.CERTCHECK_CHAIN;
                    }
                }
                chain.Reset();
            }
            return failed;
        }

        #endregion
    }
}
