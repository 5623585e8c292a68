// Stands in for the printer-extension host's print ticket (IPrintSchemaTicket of the Windows
// print spooler's printer-extension COM server) and its capabilities (IPrintSchemaCapabilities).
using System.IO;

namespace PrinterExtensionComAPI.COMTypes
{
    /// <summary>
    /// The PrintCapabilities document that goes with a print ticket.
    /// </summary>
    public interface ISPDPrintSchemaCapabilities
    {
        /// <summary>
        /// A new stream over the whole PrintCapabilities XML, positioned at its start.
        /// </summary>
        Stream GetReadStream();
    }

    /// <summary>
    /// The print ticket of the event: read, replaced, validated and committed.
    /// </summary>
    public interface ISPDPrintSchemaTicket
    {
        /// <summary>
        /// A new stream over the current PrintTicket XML, positioned at its start.
        /// </summary>
        Stream GetReadStream();

        /// <summary>
        /// A stream whose content replaces the ticket XML when it is disposed.
        /// </summary>
        Stream GetWriteStream();

        ISPDPrintSchemaCapabilities GetCapabilities();

        /// <summary>
        /// Validates the ticket; the result carries 0x40001 (S_PT_NO_CONFLICT) and the validated ticket.
        /// </summary>
        ISPDPrintSchemaAsyncOperation ValidateAsync();

        /// <summary>
        /// Stores the given (validated) ticket as this ticket.
        /// </summary>
        ISPDPrintSchemaAsyncOperation CommitAsync(ISPDPrintSchemaTicket ticket);
    }
}
