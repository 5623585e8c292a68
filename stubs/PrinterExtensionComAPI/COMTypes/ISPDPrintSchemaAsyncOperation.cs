// Stands in for the printer-extension host's asynchronous print-ticket operation
// (IPrintSchemaAsyncOperation and its completion event of the Windows printer-extension COM server).
using System;

namespace PrinterExtensionComAPI.COMTypes
{
    /// <summary>
    /// A validate or commit operation; Completed is raised on another thread once Start has run it.
    /// </summary>
    public interface ISPDPrintSchemaAsyncOperation
    {
        event EventHandler<SPDPrintSchemaAsyncOperationEventArgs> Completed;

        void Start();
    }

    /// <summary>
    /// Result of an asynchronous print-ticket operation.
    /// </summary>
    public class SPDPrintSchemaAsyncOperationEventArgs : EventArgs
    {
        public SPDPrintSchemaAsyncOperationEventArgs(int hResult, ISPDPrintSchemaTicket printTicket)
        {
            HResultOperation = hResult;
            PrintTicket = printTicket;
        }

        /// <summary>
        /// HRESULT of the operation (validate: 0x40001 S_PT_NO_CONFLICT when the ticket is valid).
        /// </summary>
        public int HResultOperation { get; }

        /// <summary>
        /// The ticket the operation produced (validate: the validated ticket), or null on failure.
        /// </summary>
        public ISPDPrintSchemaTicket PrintTicket { get; }
    }
}
