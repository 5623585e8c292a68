/*
 * Reads certificates from a native certificate library through a handle created once in the
 * constructor, turns them into RecipientInfo entries, and converts recipient lists to and from the
 * library's print-ticket string and a PKCS7 data string. Each public method follows the same
 * pattern: it fills a SEARCH_INFO or parameter struct from the instance settings, copies it into
 * CoTaskMem blocks, calls the library, and reads results back through pointer slots with
 * GetIntPtrPointer. Recipients keep raw pointers to issuer and serial blobs, and later calls pass
 * those pointers back to the library. Failures are logged and reported as null, an empty string or
 * RESULT_NG, not as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Linq;
using SyvaVel.LangResource;

namespace SyvaVel.Model {
    public class PKIManager {
        /// <summary>
        /// Native library handle from SPDCertInit. It is the first argument of every SPDCertLib
        /// call except SPDCreatePrintTicketRecipients.
        /// </summary>
        private IntPtr mCertLib;
        /// <summary>
        /// These three settings are set only in the constructor and copied into a fresh SEARCH_INFO
        /// by the enumerate, verify and decode paths, so all of them search with the same criteria.
        /// </summary>
        private KeyUsage mKeyUsage;
        private CRLMode mCRLMode;
        private uint mCheckFlag;
        private SPDContext mContext;

        /// <summary>
        /// Sets the default search criteria to encryption key usage, CRL mode CASHONLY, and both
        /// the expiry and chain checks combined as bit flags. It then opens the library handle. The
        /// context is kept only for its language manager, which supplies the unknown-user name.
        /// </summary>
        public PKIManager(SPDContext context) {
            this.mKeyUsage = KeyUsage.UsedInEncryption;
            this.mCRLMode = CRLMode.CASHONLY;
            this.mCheckFlag = CheckFlagParam.CERTCHECK_EXPIRE | CheckFlagParam.CERTCHECK_CHAIN;

            // Initialize.
            this.mCertLib = SPDCertLib.SPDCertInit();

            this.mContext = context;
        }

        /// <summary>
        /// Releases the library handle when the garbage collector finalizes the instance, so the
        /// handle stays open for the object's whole lifetime.
        /// </summary>
        ~PKIManager() {
            // Finalize.
            SPDCertLib.SPDCertFinal(this.mCertLib);
        }

        /// <summary>
        /// Enumerates one certificate store and returns one recipient per certificate, with every
        /// permission flag set. It returns null if allocation fails, if the library reports
        /// anything other than SPD_SUCCEEDED, or if an exception is thrown. The Issuer/Serial byte
        /// pointers it stores point into memory returned by the library, not into managed copies.
        /// </summary>
        public List<RecipientInfo> GetSystemRecipients(CertStore store) {
            try {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                List<RecipientInfo> recipients = new List<RecipientInfo>();
                int r = 0;
                uint count = 0;
                IntPtr pCertParam = IntPtr.Zero;
                IntPtr pCert = IntPtr.Zero;
                int loop = 0;

                // Byte stride of one record in the array the library returns. It is used both to
                // count records and to find each record's offset.
                int certInfoSize = Marshal.SizeOf(typeof(SPD_CERT_INFO));

                ENUMCERT_PARAM param = new ENUMCERT_PARAM();
                SEARCH_INFO search = new SEARCH_INFO();
                search.eKeyUsage = mKeyUsage;
                search.eCRLMode = mCRLMode;
                search.lCheckCertFlag = mCheckFlag;

                param.tagCertStore = store;
                param.ptagSearchInfo = search;

                // for param
                pCertParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(ENUMCERT_PARAM)));
                if (pCertParam == IntPtr.Zero) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Not Enough Memory 1");
                    return null;
                }
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure. Passing true would make the marshaller try to free whatever garbage
                // is there.
                Marshal.StructureToPtr(param, pCertParam, false);

                // for cert
                pCert = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "EnumCert Start.");
                // The code treats count as a byte length of the returned array, not as a record
                // count.
                r = SPDCertLib.SPDEnumCert(mCertLib, pCertParam, pCert, ref count);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "EnumCert Finish.");

                if (r != (int)SPDCertLib.SPDMFPERR.SPD_SUCCEEDED) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "EnumCert");
                    Marshal.FreeCoTaskMem(pCertParam);
                    Marshal.FreeCoTaskMem(pCert);
                    return null;
                }

                // Converts the byte length into a record count. For example, a count of 3 ×
                // certInfoSize gives 3 iterations. Any trailing bytes short of a full record are
                // dropped by the integer division.
                loop = (int)count / certInfoSize;

                unsafe {
                    // for enum cert info.
                    byte* pCertInfo = (byte*)GetIntPtrPointer(pCert);

                    for (int i = 0; i < loop; i++) {
                        RecipientInfo recipient = new RecipientInfo();
                        SPD_CERT_INFO certInfo = new SPD_CERT_INFO();

                        // Copies the i-th record out of the native array into a local struct,
                        // using offset i × certInfoSize.
                        Win32Api.CopyMemory((byte*)(&certInfo), &pCertInfo[i * certInfoSize], certInfoSize);

                        IntPtr pIssuer = new IntPtr((void*)certInfo.tagUIInfo.issuer);
                        IntPtr pName = new IntPtr((void*)certInfo.tagUIInfo.certName);
                        IntPtr pSerialNo = new IntPtr((void*)certInfo.tagUIInfo.serialNumber);

                        // The display strings are copied into managed strings now. PtrToStringAuto
                        // reads them as null-terminated wide strings on Windows.
                        recipient.Issuer = Marshal.PtrToStringAuto(pIssuer);
                        // Keeps the raw blob pointer and length as they are. Verify,
                        // ShowDetailDialog and the ticket builders later hand these same pointers
                        // back to the library.
                        recipient.IssuerByte = (byte*)certInfo.tagIssuerBlob.nameData;
                        recipient.IssuerByteSize = (int)certInfo.tagIssuerBlob.cbData;

                        recipient.Name = Marshal.PtrToStringAuto(pName);
                        recipient.SerialNo = Marshal.PtrToStringAuto(pSerialNo);
                        recipient.SerialNoByte = (byte*)certInfo.tagSerialNumberBlob.serialData;
                        recipient.SerialNoByteSize = (int)certInfo.tagSerialNumberBlob.cbData;

                        // Only certificates from the MY store are marked as owned (flag 1, shown
                        // as "O"). Every other store gives 0 and an empty string.
                        recipient.OwnerFlag = (short)((store == CertStore.MY) ? 1 : 0);
                        recipient.OwnerString = (recipient.OwnerFlag == 1) ? "O" : "";

                        // Converts the certificate's not-after time to local time. ExpiresDisplay
                        // then formats it with the current culture.
                        recipient.Expires = GetLocalExpiresTime(certInfo.tagNotAfter);

                        recipient.ExpiresDisplay = recipient.Expires.ToString();
                        // All sixteen flags are combined: the print, copy, store and scan groups
                        // each contribute four.
                        recipient.Permission = (uint)SKYP.SKYP_MFPTOKENP_PRINT_NIFREE |
                                               (uint)SKYP.SKYP_MFPTOKENP_PRINT_LOCAL |
                                               (uint)SKYP.SKYP_MFPTOKENP_PRINT_BW |
                                               (uint)SKYP.SKYP_MFPTOKENP_PRINT_COLOR |
                                               (uint)SKYP.SKYP_MFPTOKENP_COPY_NIFREE |
                                               (uint)SKYP.SKYP_MFPTOKENP_COPY_LOCAL |
                                               (uint)SKYP.SKYP_MFPTOKENP_COPY_BW |
                                               (uint)SKYP.SKYP_MFPTOKENP_COPY_COLOR |
                                               (uint)SKYP.SKYP_MFPTOKENP_STORE_NIFREE |
                                               (uint)SKYP.SKYP_MFPTOKENP_STORE_LOCAL |
                                               (uint)SKYP.SKYP_MFPTOKENP_STORE_BW |
                                               (uint)SKYP.SKYP_MFPTOKENP_STORE_COLOR |
                                               (uint)SKYP.SKYP_MFPTOKENP_SCAN_NIFREE |
                                               (uint)SKYP.SKYP_MFPTOKENP_SCAN_LOCAL |
                                               (uint)SKYP.SKYP_MFPTOKENP_SCAN_BW |
                                               (uint)SKYP.SKYP_MFPTOKENP_SCAN_COLOR;

                        // 0 marks a recipient backed by a known certificate.
                        // ConvertSkyRecipientUI2RecipientInfo uses 1 for one that was not found.
                        recipient.Status = 0;
                        recipients.Add(recipient);
                    }

                    // Both managed allocations are released before returning. The record array
                    // that the slot pointed to is left in place because the recipients' blob
                    // pointers still reference it.
                    Marshal.FreeCoTaskMem(pCert);
                    Marshal.FreeCoTaskMem(pCertParam);
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

                    return recipients;
                }
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds a certificate reference from the recipient's issuer and serial blobs and asks the
        /// library to verify it with the instance search settings. The library writes
        /// validateStatus and invalidReason through the ref parameters. The method returns
        /// RESULT_OK on success and RESULT_NG on any allocation failure, library error or
        /// exception.
        /// </summary>
        public int Verify(RecipientInfo recipient, ref uint validateStatus, ref uint invalidReason) {
            try {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                int r = 0;
                IntPtr pVerifyParam = IntPtr.Zero;
                IntPtr pCertParam = IntPtr.Zero;

                VERIFY_PARAM param = new VERIFY_PARAM();
                SEARCH_INFO search = new SEARCH_INFO();
                CERT_PARAM cert = new CERT_PARAM();

                IntPtr cIssuerBuffer = IntPtr.Zero;
                IntPtr cSerialBuffer = IntPtr.Zero;

                // These buffers are sized to the recipient's blob lengths and are freed on every
                // return path below.
                cIssuerBuffer = Marshal.AllocCoTaskMem(recipient.IssuerByteSize);
                cSerialBuffer = Marshal.AllocCoTaskMem(recipient.SerialNoByteSize);

                unsafe {
                    cert.pwIssuer.nameData = (int*)cIssuerBuffer.ToPointer();
                    cert.pwSerialNumber.serialData = (int*)cSerialBuffer.ToPointer();
                    // The blobs handed to the library point at the recipient's own issuer and
                    // serial bytes, so the recipient must still carry valid pointers from
                    // enumeration or decoding.
                    cert.pwIssuer.cbData = (uint)recipient.IssuerByteSize;
                    cert.pwIssuer.nameData = (int*)recipient.IssuerByte;
                    cert.pwSerialNumber.cbData = (uint)recipient.SerialNoByteSize;
                    cert.pwSerialNumber.serialData = (int*)recipient.SerialNoByte;
                }

                pCertParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(CERT_PARAM)));
                if (pCertParam == IntPtr.Zero) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "pCertParam Alloc Error.");
                    // free
                    Marshal.FreeCoTaskMem(cIssuerBuffer);
                    Marshal.FreeCoTaskMem(cSerialBuffer);
                    return (int)RESULT.RESULT_NG;
                }
                // memory copy
                Marshal.StructureToPtr(cert, pCertParam, false);

                search.eKeyUsage = mKeyUsage;
                search.eCRLMode = mCRLMode;
                search.lCheckCertFlag = mCheckFlag;

                // The certificate reference and search settings are embedded by value in
                // VERIFY_PARAM. pVerifyParam is the block the library actually receives.
                param.ptagCertParam = cert;
                param.ptagSearchInfo = search;

                pVerifyParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VERIFY_PARAM)));
                if (pVerifyParam == IntPtr.Zero) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "pVerifyParam Alloc Error.");
                    // free
                    Marshal.FreeCoTaskMem(cIssuerBuffer);
                    Marshal.FreeCoTaskMem(cSerialBuffer);
                    Marshal.FreeCoTaskMem(pCertParam);
                    return (int)RESULT.RESULT_NG;
                }
                Marshal.StructureToPtr(param, pVerifyParam, false);

                uint certInfoSize = 0;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Verify Start.");
                // certInfoSize is an out value that the library requires but that this method does
                // not use afterwards.
                r = SPDCertLib.SPDVerifyCert(mCertLib, pVerifyParam, ref validateStatus, ref invalidReason, ref certInfoSize);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Verify Finish.");

                // On failure the ref outputs keep whatever the library wrote, so callers can still
                // inspect them alongside RESULT_NG.
                if (r != (int)RESULT.RESULT_OK) {
                    // Free
                    Marshal.FreeCoTaskMem(cIssuerBuffer);     // Alloc
                    Marshal.FreeCoTaskMem(cSerialBuffer);       // Alloc
                    Marshal.FreeCoTaskMem(pVerifyParam);
                    Marshal.FreeCoTaskMem(pCertParam);
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Verify NG Certificate.");
                    return (int)RESULT.RESULT_NG;
                }

                // Free
                Marshal.FreeCoTaskMem(cIssuerBuffer);     // Alloc
                Marshal.FreeCoTaskMem(cSerialBuffer);   // Alloc
                Marshal.FreeCoTaskMem(pVerifyParam);
                Marshal.FreeCoTaskMem(pCertParam);

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

                return r;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        /// <summary>
        /// Opens the library's certificate detail dialog for one recipient, owned by the hWnd
        /// window. The certificate reference is built the same way as in Verify. It returns
        /// RESULT_OK or RESULT_NG, and every allocation is freed on each path.
        /// </summary>
        public int ShowDetailDialog(IntPtr hWnd, RecipientInfo recipient) {
            try {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                int r = 0;
                IntPtr pCertParam = IntPtr.Zero;
                CERT_PARAM cert = new CERT_PARAM();

                IntPtr cIssuerBuffer = IntPtr.Zero;
                IntPtr cSerialBuffer = IntPtr.Zero;

                cIssuerBuffer = Marshal.AllocCoTaskMem(recipient.IssuerByteSize);
                cSerialBuffer = Marshal.AllocCoTaskMem(recipient.SerialNoByteSize);

                unsafe {
                    cert.pwIssuer.nameData = (int*)cIssuerBuffer.ToPointer();
                    cert.pwSerialNumber.serialData = (int*)cSerialBuffer.ToPointer();
                    cert.pwIssuer.cbData = (uint)recipient.IssuerByteSize;
                    cert.pwIssuer.nameData = (int*)recipient.IssuerByte;
                    cert.pwSerialNumber.cbData = (uint)recipient.SerialNoByteSize;
                    cert.pwSerialNumber.serialData = (int*)recipient.SerialNoByte;
                }

                pCertParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(CERT_PARAM)));
                if (pCertParam == IntPtr.Zero) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "pCertParam Alloc Error.");
                    // free
                    Marshal.FreeCoTaskMem(cIssuerBuffer);
                    Marshal.FreeCoTaskMem(cSerialBuffer);
                    return (int)RESULT.RESULT_NG;
                }
                Marshal.StructureToPtr(cert, pCertParam, false);

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDShowDetailDialog Start");
                r = SPDCertLib.SPDShowDetailDialog(mCertLib, hWnd, pCertParam);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDShowDetailDialog Finish");

                if (r != (int)RESULT.RESULT_OK) {
                    // NG
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDShowDetailDialog Error.");
                    Marshal.FreeCoTaskMem(cIssuerBuffer);
                    Marshal.FreeCoTaskMem(cSerialBuffer);
                    Marshal.FreeCoTaskMem(pCertParam);
                    return (int)RESULT.RESULT_NG;
                }

                //  Free
                Marshal.FreeCoTaskMem(cIssuerBuffer);
                Marshal.FreeCoTaskMem(cSerialBuffer);
                Marshal.FreeCoTaskMem(pCertParam);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

                return r;       // OK
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return (int)RESULT.RESULT_NG;
            }
        }

        /// <summary>
        /// Parses a print-ticket recipient string into recipients by letting the library decode it
        /// into SKYRECIPIENT_UI records. Each record is then matched against the local stores. The
        /// null check distinguishes the results: a null argument gives null, an empty string gives
        /// an empty collection, and an allocation, library or conversion failure gives null.
        /// </summary>
        public ObservableCollection<RecipientInfo> DecodePrintTicketRecipients(string ptRecipients) {
            try {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                ObservableCollection<RecipientInfo> recipients = null;
                IntPtr pRecipientInfo = IntPtr.Zero;
                int recipientInfoSize = 0;
                int recipientInfoCount = 0;
                int r = 0;

                // Argument Check
                if (ptRecipients == null) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Argument Fail.");
                    return recipients;
                }

                recipients = new ObservableCollection<RecipientInfo>();

                if (ptRecipients.Equals("")) {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Blank Recipient List.");
                    return recipients;
                }

                SEARCH_INFO search = new SEARCH_INFO();
                search.eKeyUsage = mKeyUsage;
                search.eCRLMode = mCRLMode;
                search.lCheckCertFlag = mCheckFlag;

                IntPtr pSearch = IntPtr.Zero;
                pSearch = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(SEARCH_INFO)));
                Marshal.StructureToPtr(search, pSearch, false);

                // A StringBuilder is marshalled to the native call as a writable character buffer
                // holding the ticket text.
                StringBuilder ptRecipient = new StringBuilder(ptRecipients);

                // Pointer-sized slot: the library stores the address of its decoded record array
                // here.
                pRecipientInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
                if (pRecipientInfo == IntPtr.Zero) {
                    // free
                    Marshal.FreeCoTaskMem(pSearch);
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Alloc Error.");
                    return null;
                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDDecodePrintTicketRecipients Start");
                r = SPDCertLib.SPDDecodePrintTicketRecipients(mCertLib, pSearch, ptRecipient, pRecipientInfo, ref recipientInfoSize);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDDecodePrintTicketRecipients Finish");

                if (r != (int)RESULT.RESULT_OK) {
                    // free
                    Marshal.FreeCoTaskMem(pSearch);
                    Marshal.FreeCoTaskMem(pRecipientInfo);
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDDecodePrintTicketRecipients Error_2.");
                    return null;
                }

                // Count.
                recipientInfoCount = recipientInfoSize / Marshal.SizeOf(typeof(SKYRECIPIENT_UI));

                unsafe {
                    SKYRECIPIENT_UI* pSkyRecipient = (SKYRECIPIENT_UI*)GetIntPtrPointer(pRecipientInfo);

                    for (int i = 0; i < recipientInfoCount; i++) {
                        // Looks up the certificate in the local stores. If that throws, it returns
                        // null, the member accesses below then throw, and the outer catch returns
                        // null for the whole list.
                        RecipientInfo recipient = ConvertSkyRecipientUI2RecipientInfo(&pSkyRecipient[i]);

                        // The owner flag and permission come from the ticket entry and replace the
                        // values taken from the store match.
                        recipient.OwnerFlag = pSkyRecipient[i].isOwner;
                        recipient.OwnerString = (recipient.OwnerFlag == 1) ? "O" : "";

                        recipient.Permission = pSkyRecipient[i].p;
                        recipients.Add(recipient);
                    }
                }

                // Free
                Marshal.FreeCoTaskMem(pSearch);
                Marshal.FreeCoTaskMem(pRecipientInfo);
                pRecipientInfo = IntPtr.Zero;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

                return recipients;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Finds the local certificate whose issuer and serial bytes both equal those of a decoded
        /// ticket entry. The MY store is checked first, then the address book. When neither
        /// matches, it returns a placeholder with the localized unknown-user name, empty issuer and
        /// expiry, and Status 1. Permission is always taken from the entry. Any exception,
        /// including a null store list, yields null.
        /// </summary>
        private unsafe RecipientInfo ConvertSkyRecipientUI2RecipientInfo(SKYRECIPIENT_UI* pSkyRecipient) {
            try {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                RecipientInfo recipientInfo = new RecipientInfo();

                // Get SKYRECIPIENT.C
                var skyIssuerBytes = ConvertBytePtrToByteArray((byte*)pSkyRecipient->issuerByte, (int)pSkyRecipient->issuerSize);
                var skySerialBytes = ConvertBytePtrToByteArray((byte*)pSkyRecipient->serialNumber, (int)pSkyRecipient->serialNumberSize);

                // Get MY Store
                List<RecipientInfo> myCertificates = GetSystemRecipients(CertStore.MY);
                // Get Address Book Store
                List<RecipientInfo> addrCertificates = GetSystemRecipients(CertStore.ADDRESSBOOK);

                // A match needs both blobs equal in length and content. Any finds one, and Find
                // then returns the first such entry, so a duplicate certificate resolves to its
                // first occurrence.
                if (myCertificates.Any(x => (
                        ConvertBytePtrToByteArray(x.IssuerByte, x.IssuerByteSize).SequenceEqual(skyIssuerBytes) &&
                        ConvertBytePtrToByteArray(x.SerialNoByte, x.SerialNoByteSize).SequenceEqual(skySerialBytes))
                    )) {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exist MY Store");
                    recipientInfo = myCertificates.Find(x => (
                        ConvertBytePtrToByteArray(x.IssuerByte, x.IssuerByteSize).SequenceEqual(skyIssuerBytes) &&
                        ConvertBytePtrToByteArray(x.SerialNoByte, x.SerialNoByteSize).SequenceEqual(skySerialBytes))
                    );
                } else if (addrCertificates.Any(x => (
                        ConvertBytePtrToByteArray(x.IssuerByte, x.IssuerByteSize).SequenceEqual(skyIssuerBytes) &&
                        ConvertBytePtrToByteArray(x.SerialNoByte, x.SerialNoByteSize).SequenceEqual(skySerialBytes))
                    )) {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exist ADDRESSBOOK Store");
                    recipientInfo = addrCertificates.Find(x => (
                        ConvertBytePtrToByteArray(x.IssuerByte, x.IssuerByteSize).SequenceEqual(skyIssuerBytes) &&
                        ConvertBytePtrToByteArray(x.SerialNoByte, x.SerialNoByteSize).SequenceEqual(skySerialBytes))
                    );
                } else {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Not Found");
                    recipientInfo.Name = this.mContext.langMgr.LoadString((int)LanguageManager.StringIndexCode.UNKOWN_USER);
                    recipientInfo.Issuer = "";
                    recipientInfo.ExpiresDisplay = "";
                    recipientInfo.Status = 1;
                }
                recipientInfo.Permission = pSkyRecipient->p;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

                return recipientInfo;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Builds the print-ticket string for a recipient list by filling a SKYRECIPIENT_UI array
        /// and passing it to SPDCreatePrintTicketRecipients. A null list gives null, an empty list
        /// gives "", and an allocation failure, library error or exception gives null.
        /// </summary>
        public unsafe string GetStorePrintTicketRecipientsData(ObservableCollection<RecipientInfo> recipients) {
            try {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                int recipientInfoSize = 0;
                int recipientInfoCount = 0;
                int r = 0;
                IntPtr pSkyRecipientUIArray = IntPtr.Zero;
                IntPtr buf = IntPtr.Zero;
                string recipientListString = null;

                if (recipients == null) {
                    return null;
                }
                if (recipients.Count == 0) {
                    return "";
                }

                // Byte size of the array passed to the library. For example, 3 recipients occupy 3
                // × sizeof(SKYRECIPIENT_UI) bytes.
                recipientInfoSize = Marshal.SizeOf(typeof(SKYRECIPIENT_UI)) * recipients.Count;
                pSkyRecipientUIArray = Marshal.AllocCoTaskMem(recipientInfoSize);

                if (pSkyRecipientUIArray == IntPtr.Zero) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Alloc Error.");
                    return null;
                }

                SKYRECIPIENT_UI* pSkyRecipient = (SKYRECIPIENT_UI*)pSkyRecipientUIArray.ToPointer();
                int i = 0;
                // Each array slot is filled in collection order. The index i pairs every recipient
                // with its slot.
                foreach (var recipient in recipients) {
                    // allocate memory for issuer string.
                    pSkyRecipient[i].issuer = (long*)(void*)Marshal.AllocCoTaskMem(recipient.Issuer.Length);
                    ConvertStringToBytePtr((byte*)pSkyRecipient[i].issuer, recipient.Issuer, recipient.Issuer.Length);
                    pSkyRecipient[i].issuerByte = (long*)recipient.IssuerByte;
                    // The size fields hold a single byte, so a blob length above 255 keeps only
                    // its low 8 bits. For example, 300 is stored as 44.
                    pSkyRecipient[i].issuerSize = (byte)recipient.IssuerByteSize;
                    pSkyRecipient[i].serialNumber = (long*)recipient.SerialNoByte;
                    pSkyRecipient[i].serialNumberSize = (byte)recipient.SerialNoByteSize;
                    pSkyRecipient[i].isOwner = (byte)recipient.OwnerFlag;
                    pSkyRecipient[i].p = recipient.Permission;
                    i++;
                }

                buf = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDCreatePrintTicketRecipients Start");
                // The library receives the array and its byte size and stores the address of the
                // resulting string in buf.
                r = SPDCertLib.SPDCreatePrintTicketRecipients(pSkyRecipientUIArray, recipientInfoSize, ref recipientInfoCount, buf);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDCreatePrintTicketRecipients Finish");

                if (r != (int)RESULT.RESULT_OK) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDCreatePrintTicketRecipients Error_2.");
                }

                // Free
                i = 0;
                foreach (var recipient in recipients) {
                    Marshal.FreeCoTaskMem((IntPtr)pSkyRecipient[i].issuer);
                    i++;
                }
                Marshal.FreeCoTaskMem(pSkyRecipientUIArray);

                // A failed call wrote no string address into the output slot.
                if (r != (int)RESULT.RESULT_OK) {
                    Marshal.FreeCoTaskMem(buf);
                    return null;
                }

                // get
                sbyte* ansiPtr = (sbyte*)GetIntPtrPointer(buf);        // string of byte
                // Only the slot is freed: the string it points at belongs to the library.
                Marshal.FreeCoTaskMem(buf);

                // convert to string
                recipientListString = new string(ansiPtr);

                pSkyRecipientUIArray = IntPtr.Zero;
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

                return recipientListString;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Fills a SKYRECIPIENT_PKCS entry per recipient and asks the library to build a PKCS7
        /// object from param and that array, returning it as a string. Every failure path returns
        /// "": allocation errors, a library error, a non-positive length, a length above
        /// Define.PKI_LIST_MAX, and exceptions such as a null list.
        /// </summary>
        public unsafe string CreatePKISecurityData(PKCS7CREATEPARAM param, ObservableCollection<RecipientInfo> recipientList) {
            try {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                IntPtr pPkcs7RecipientInfo = IntPtr.Zero;
                // Array size is count × entry size. For example, 2 recipients need 2 ×
                // sizeof(SKYRECIPIENT_PKCS) bytes.
                pPkcs7RecipientInfo = Marshal.AllocCoTaskMem(recipientList.Count * Marshal.SizeOf(typeof(SKYRECIPIENT_PKCS)));
                if (pPkcs7RecipientInfo == IntPtr.Zero) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Alloc Error 1.");
                    return "";
                }

                string pkcs7Data = null;
                IntPtr pkcs7Buffer = IntPtr.Zero;
                IntPtr pPkcs7Param = IntPtr.Zero;

                int i = 0;

                SKYRECIPIENT_PKCS* pSkyRecipientPkcs = (SKYRECIPIENT_PKCS*)pPkcs7RecipientInfo.ToPointer();
                // Entries carry the recipient's blob pointers, not copies, so those pointers must
                // stay valid until the library call returns.
                foreach (var recipientInfo in recipientList) {
                    pSkyRecipientPkcs[i].issuerByte = (long*)recipientInfo.IssuerByte;
                    pSkyRecipientPkcs[i].serialNumber = (long*)recipientInfo.SerialNoByte;
                    pSkyRecipientPkcs[i].issuerSize = (byte)recipientInfo.IssuerByteSize;
                    pSkyRecipientPkcs[i].serialNumberSize = (byte)recipientInfo.SerialNoByteSize;
                    pSkyRecipientPkcs[i].isOwner = (byte)recipientInfo.OwnerFlag;
                    pSkyRecipientPkcs[i].p = recipientInfo.Permission;
                    i++;
                }

                pPkcs7Param = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(PKCS7CREATEPARAM)));
                if (pPkcs7Param == IntPtr.Zero) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Alloc Error 2.");
                    Marshal.FreeCoTaskMem(pPkcs7RecipientInfo);     // Free
                    return "";
                }
                Marshal.StructureToPtr(param, pPkcs7Param, false);

                int dataLen = 0;
                pkcs7Buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "--- CreatePKCS7Object Start ---");
                // The short-circuit means dataLen is checked only after a RESULT_OK return. A zero
                // or negative length counts as failure.
                if (SPDCertLib.SPDCreatePKCS7Object(mCertLib,
                                                pPkcs7Param,
                                                pPkcs7RecipientInfo,
                                                pkcs7Buffer, 
                                                ref dataLen) != (int)RESULT.RESULT_OK ||
                    dataLen <= 0) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "CreatePKCS7Object Error.");
                    pkcs7Data = "";
                } else if (dataLen > Define.PKI_LIST_MAX) {

                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "    CreatePKCS7Object PKI Data Over Size : {0}", dataLen);
                    pkcs7Data = "";
                } else {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "CreatePKCS7Object SUCCESS.");
                    // Reads the string address from the slot and copies the bytes up to the first
                    // zero into a managed string.
                    sbyte* ansiPtr = (sbyte*)GetIntPtrPointer(pkcs7Buffer);
                    pkcs7Data = new string(ansiPtr);
                }

                // Free
                Marshal.FreeCoTaskMem(pkcs7Buffer);
                Marshal.FreeCoTaskMem(pPkcs7RecipientInfo);     
                Marshal.FreeCoTaskMem(pPkcs7Param);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

                return pkcs7Data;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return "";
            }
        }

        /// <summary>
        /// Copies byteSize bytes from native memory into a new array. A size of 0 gives an empty
        /// array. It is used for value comparison of issuer and serial blobs.
        /// </summary>
        public unsafe byte[] ConvertBytePtrToByteArray(byte* pBytes, int byteSize) {
            byte[] bytes = new byte[byteSize];
            for (int i = 0; i < byteSize; i++) {
                bytes[i] = pBytes[i];
            }
            return bytes;
        }

        /// <summary>
        /// Copies size bytes from the array to the buffer. If size exceeds the array length, the
        /// index exception is logged and false is returned after a partial copy.
        /// </summary>
        private unsafe bool ConvertByteArrayToBytePtr(byte* buff, byte[] bytes, int size) {
            try {
                for (int i = 0; i < size; i++) {
                    buff[i] = bytes[i];
                }
                return true;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception:{0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Copies size bytes from the buffer and decodes them as UTF-8.
        /// </summary>
        private unsafe string ConvertBytePtrToString(byte* buff, int size) {
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++) {
                bytes[i] = *buff;
                ++buff;
            }
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// ASCII-encodes the string and copies the first size bytes into buff. A size larger than
        /// the encoded length throws inside the loop, which returns false after a partial copy.
        /// </summary>
        private unsafe bool ConvertStringToBytePtr(byte* buff, string str, int size) {
            try {
                byte[] bytes = Encoding.ASCII.GetBytes(str);
                for (int i = 0; i < size; i++) {
                    buff[i] = bytes[i];
                }
                return true;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception:{0}", e.ToString());
                return false;
            }
        }

        private byte[] ConvertIntPtrToByteArray(IntPtr ptr, int size) {
            try {
                byte[] buff = new byte[size];
                return buff;
            } catch (Exception e) {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception:{0}", e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Combines the two 32-bit halves into one 64-bit count of 100-ns ticks since 1601 UTC,
        /// then converts it to local time. For example, high 1 and low 5 give 4294967301 ticks.
        /// </summary>
        private DateTime GetLocalExpiresTime(SPDFILETIME fileTime) {
            ulong high = (ulong)fileTime.dwHighDateTime << 32;
            long low = fileTime.dwLowDateTime;

            return DateTime.FromFileTime((long)high + low);
        }

        /// <summary>
        /// Treats pointer as a slot holding an address, reads 8 bytes from it and returns that
        /// address. This is how the output slots filled by the library are followed to their data.
        /// </summary>
        private unsafe long* GetIntPtrPointer(IntPtr pointer) {
            long* ptr = (long*)pointer.ToPointer();
            return (long*)*ptr;
        }
    }
}
