// Stands in for the printer-extension host's printer queue (IPrinterQueue of the Windows
// print spooler's printer-extension COM server).
using PrinterExtensionComAPI.COMTypes;

namespace PrinterExtensionComAPI.Host
{
    /// <summary>
    /// A queue: its name and its property bag.
    /// </summary>
    public class PrinterQueue : ISPDPrinterQueue
    {
        private readonly ISPDPrinterPropertyBag mProperties;

        public PrinterQueue(string name, ISPDPrinterPropertyBag properties)
        {
            Name = name;
            mProperties = properties;
        }

        public string Name { get; }

        public ISPDPrinterPropertyBag GetProperties()
        {
            return mProperties;
        }
    }
}
