namespace SPDUILib.PrintTicket
{
    /// <summary>
    /// One psk:PageMediaSize option of the capabilities (SPDPrintTicket.GetPageMediaSizeList).
    /// </summary>
    public class SkyPageMediaSize
    {
        /// <summary>Option name without prefix, e.g. "ISOA4"; "CustomMediaSize" is the device's custom size.</summary>
        public string name;

        /// <summary>psk:DisplayName of the option, else its name.</summary>
        public string displayName;

        /// <summary>psk:MediaSizeWidth in microns; 0 when the option takes it from a parameter.</summary>
        public int width;

        /// <summary>psk:MediaSizeHeight in microns; 0 when the option takes it from a parameter.</summary>
        public int height;
    }
}
