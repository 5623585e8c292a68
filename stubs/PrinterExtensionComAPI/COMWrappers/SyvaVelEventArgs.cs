// Stands in for the event data of the printer-extension host (IPrinterExtensionEventArgs of the
// Windows print spooler's printer-extension COM server).
using System;
using PrinterExtensionComAPI.COMTypes;

namespace PrinterExtensionComAPI.COMWrappers
{
    /// <summary>
    /// What an OnDriverEvent carries: the reason, the queue, its ticket, the driver and user bags,
    /// the request to answer and the window to show the dialog over.
    /// </summary>
    public class SyvaVelEventArgs : EventArgs
    {
        public SyvaVelEventArgs(
            Guid reasonId,
            ISPDPrinterQueue queue,
            ISPDPrintSchemaTicket printSchemaTicket,
            ISPDPrinterPropertyBag driverProperties,
            ISPDPrinterPropertyBag userProperties,
            ISPDPrinterExtensionRequest request,
            IntPtr windowParent,
            bool windowModal)
        {
            ReasonId = reasonId;
            Queue = queue;
            PrintSchemaTicket = printSchemaTicket;
            DriverProperties = driverProperties;
            UserProperties = userProperties;
            Request = request;
            WindowParent = windowParent;
            WindowModal = windowModal;
        }

        /// <summary>
        /// One of the SyvaVelReason values.
        /// </summary>
        public Guid ReasonId { get; }

        public ISPDPrinterQueue Queue { get; }

        public ISPDPrintSchemaTicket PrintSchemaTicket { get; }

        public ISPDPrinterPropertyBag DriverProperties { get; }

        public ISPDPrinterPropertyBag UserProperties { get; }

        public ISPDPrinterExtensionRequest Request { get; }

        /// <summary>
        /// Handle of the window that asked for the dialog (IntPtr.Zero: none).
        /// </summary>
        public IntPtr WindowParent { get; }

        public bool WindowModal { get; }
    }
}
