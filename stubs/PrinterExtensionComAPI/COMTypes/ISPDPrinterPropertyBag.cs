// Stands in for the printer-extension host's property bag (IPrinterPropertyBag of the Windows
// print spooler's printer-extension COM server): typed values by name; a missing name throws.
namespace PrinterExtensionComAPI.COMTypes
{
    /// <summary>
    /// A property bag of a printer queue, of its driver or of its user.
    /// Every Get of a name the bag does not hold throws.
    /// </summary>
    public interface ISPDPrinterPropertyBag
    {
        int GetInt(string name);

        void SetInt(string name, int value);

        string GetString(string name);

        void SetString(string name, string value);

        byte[] GetBytes(string name);

        void SetBytes(string name, byte[] value);
    }
}
