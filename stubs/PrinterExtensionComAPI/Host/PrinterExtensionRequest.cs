// Stands in for the printer-extension host's request (IPrinterExtensionRequest of the Windows
// print spooler's printer-extension COM server), which tells the spooler how the dialog ended.
using System.IO;
using System.Text;
using PrinterExtensionComAPI.COMTypes;

namespace PrinterExtensionComAPI.Host
{
    /// <summary>
    /// Records the outcome in Outcome and writes it to a file:
    /// "Complete", or "Cancel 0x{hr:X8} {logMessage}".
    /// </summary>
    public class PrinterExtensionRequest : ISPDPrinterExtensionRequest
    {
        private readonly string mFilePath;

        /// <param name="filePath">file that receives the outcome; null keeps it in Outcome only</param>
        public PrinterExtensionRequest(string filePath)
        {
            mFilePath = filePath;
        }

        /// <summary>
        /// The recorded outcome; null while the request is open.
        /// </summary>
        public string Outcome { get; private set; }

        public void Complete()
        {
            Record("Complete");
        }

        public void Cancel(int hr, string logMessage)
        {
            Record(string.Format("Cancel 0x{0:X8} {1}", hr, logMessage));
        }

        private void Record(string outcome)
        {
            Outcome = outcome;
            if (mFilePath != null)
            {
                File.WriteAllText(mFilePath, outcome + "\n", new UTF8Encoding(false));
            }
        }
    }
}
