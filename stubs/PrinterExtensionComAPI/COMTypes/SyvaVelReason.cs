// Stands in for the printer-extension host's event reasons (PRINTER_EXTENSION_REASON_* of the
// Windows printerextension.h).
using System;

namespace PrinterExtensionComAPI.COMTypes
{
    /// <summary>
    /// Why the host raised an event (SyvaVelEventArgs.ReasonId).
    /// </summary>
    public class SyvaVelReason
    {
        /// <summary>
        /// The user opened the printing preferences.
        /// </summary>
        public static readonly Guid PrintPreferences = new Guid("EC8F261F-267C-469F-B5D6-3933023C29CC");

        /// <summary>
        /// The driver raised an event.
        /// </summary>
        public static readonly Guid DriverEvent = new Guid("23BB1328-63DE-4293-915B-A6A23D929ACB");
    }
}
