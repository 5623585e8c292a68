// Stands in for the printer-extension host's request (IPrinterExtensionRequest of the Windows
// print spooler's printer-extension COM server): the caller answers it once.
namespace PrinterExtensionComAPI.COMTypes
{
    /// <summary>
    /// The request behind an event: completed after a commit, or cancelled.
    /// </summary>
    public interface ISPDPrinterExtensionRequest
    {
        void Complete();

        void Cancel(int hr, string logMessage);
    }
}
