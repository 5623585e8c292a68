// Stands in for the printer-extension host's printer queue (IPrinterQueue of the Windows
// print spooler's printer-extension COM server).
namespace PrinterExtensionComAPI.COMTypes
{
    /// <summary>
    /// The printer queue an event is raised for.
    /// </summary>
    public interface ISPDPrinterQueue
    {
        /// <summary>
        /// Name of the printer queue.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The queue's property bag.
        /// </summary>
        ISPDPrinterPropertyBag GetProperties();
    }
}
