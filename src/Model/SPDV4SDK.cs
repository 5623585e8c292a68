using System;
using System.Reflection;
using System.Runtime.InteropServices;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Exceptions;

namespace SyvaVel.Model
{
    /// <summary>
    /// The maker's PDF library, as far as the program uses it: opening a PDF file with a password. The PDF work is
    /// done by the PdfPig package.
    /// </summary>
    public static class SPDV4SDK
    {
        private const int SPDV4_SUCCESS = 0;
        private const int SPDV4_ERR_OPEN = 1;
        private const int SPDV4_ERR_PASSWORD = 2;

        /// <summary>
        /// Opens the PDF file with the first passwordLength characters of password (the user or the owner password).
        /// docObj receives the document handle for Close (IntPtr.Zero when the file does not open), needPassword a
        /// BOOL that tells whether the file is password-protected. Returns 0 when the document opens, else an error
        /// code (2: wrong password, 1: not a readable PDF).
        /// </summary>
        public static int Open(string path, string password, int passwordLength, IntPtr docObj, IntPtr needPassword)
        {
            Log.TRACE("SPDV4SDK", MethodBase.GetCurrentMethod().Name, "START");
            int result = SPDV4_SUCCESS;
            bool encrypted = false;
            IntPtr document = IntPtr.Zero;
            try
            {
                string text = password ?? "";
                string usedPassword = text.Substring(0, Math.Min(Math.Max(passwordLength, 0), text.Length));
                PdfDocument pdf = PdfDocument.Open(path, new ParsingOptions { Password = usedPassword });
                encrypted = pdf.IsEncrypted;
                document = GCHandle.ToIntPtr(GCHandle.Alloc(pdf));
            }
            catch (PdfDocumentEncryptedException e)
            {
                Log.ERROR("SPDV4SDK", MethodBase.GetCurrentMethod().Name, "Password: {0}", e.Message);
                encrypted = true;
                result = SPDV4_ERR_PASSWORD;
            }
            catch (Exception e)
            {
                Log.ERROR("SPDV4SDK", MethodBase.GetCurrentMethod().Name, "Open: {0}", e.Message);
                result = SPDV4_ERR_OPEN;
            }

            if (docObj != IntPtr.Zero)
            {
                Marshal.WriteIntPtr(docObj, document);
            }
            if (needPassword != IntPtr.Zero)
            {
                Marshal.WriteInt32(needPassword, encrypted ? 1 : 0);
            }
            Log.TRACE("SPDV4SDK", MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        /// <summary>
        /// Closes a document that Open returned.
        /// </summary>
        public static void Close(IntPtr doc)
        {
            Log.TRACE("SPDV4SDK", MethodBase.GetCurrentMethod().Name, "START");
            if (doc != IntPtr.Zero)
            {
                GCHandle handle = GCHandle.FromIntPtr(doc);
                (handle.Target as PdfDocument)?.Dispose();
                handle.Free();
            }
            Log.TRACE("SPDV4SDK", MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
