// Stands in for the printer-extension host's print ticket and capabilities (IPrintSchemaTicket,
// IPrintSchemaCapabilities and IPrintSchemaAsyncOperation of the Windows print spooler's
// printer-extension COM server): the ticket XML held in memory and kept in its file on commit.
using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using PrinterExtensionComAPI.COMTypes;

namespace PrinterExtensionComAPI.Host
{
    /// <summary>
    /// A PrintCapabilities document.
    /// </summary>
    public class PrintSchemaCapabilities : ISPDPrintSchemaCapabilities
    {
        private readonly byte[] mXml;

        public PrintSchemaCapabilities(byte[] xml)
        {
            mXml = xml;
        }

        public Stream GetReadStream()
        {
            return new MemoryStream(mXml, false);
        }
    }

    /// <summary>
    /// A print ticket: GetWriteStream replaces its XML when the stream is disposed; ValidateAsync
    /// answers S_PT_NO_CONFLICT and a copy of the ticket when its XML is a psf:PrintTicket,
    /// E_PRINTTICKET_FORMAT otherwise; CommitAsync takes the given ticket's XML and writes it to
    /// the ticket's file.
    /// </summary>
    public class PrintSchemaTicket : ISPDPrintSchemaTicket
    {
        /// <summary>
        /// Print Schema framework namespace.
        /// </summary>
        public const string PsfNamespace = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        public const int S_OK = 0;
        public const int S_PT_NO_CONFLICT = 0x40001;
        public const int E_PRINTTICKET_FORMAT = unchecked((int)0x80040003);
        public const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly object mLock = new object();
        private readonly PrintSchemaCapabilities mCapabilities;
        private readonly string mFilePath;
        private byte[] mXml;

        /// <param name="filePath">file a commit writes; null keeps the ticket in memory only</param>
        public PrintSchemaTicket(byte[] xml, PrintSchemaCapabilities capabilities, string filePath)
        {
            mXml = xml;
            mCapabilities = capabilities;
            mFilePath = filePath;
        }

        /// <summary>
        /// Reads a ticket file and its capabilities file; commits write the ticket file.
        /// </summary>
        public static PrintSchemaTicket Load(string ticketFile, string capabilitiesFile)
        {
            return new PrintSchemaTicket(
                File.ReadAllBytes(ticketFile),
                new PrintSchemaCapabilities(File.ReadAllBytes(capabilitiesFile)),
                ticketFile);
        }

        public Stream GetReadStream()
        {
            lock (mLock)
            {
                return new MemoryStream(mXml, false);
            }
        }

        public Stream GetWriteStream()
        {
            return new TicketWriteStream(this);
        }

        public ISPDPrintSchemaCapabilities GetCapabilities()
        {
            return mCapabilities;
        }

        public ISPDPrintSchemaAsyncOperation ValidateAsync()
        {
            return new PrintSchemaAsyncOperation(() =>
            {
                byte[] xml;
                lock (mLock)
                {
                    xml = mXml;
                }

                XDocument document;
                try
                {
                    using (MemoryStream stream = new MemoryStream(xml, false))
                    {
                        document = XDocument.Load(stream);
                    }
                }
                catch (XmlException)
                {
                    return new SPDPrintSchemaAsyncOperationEventArgs(E_PRINTTICKET_FORMAT, null);
                }

                if (document.Root.Name != XName.Get("PrintTicket", PsfNamespace))
                {
                    return new SPDPrintSchemaAsyncOperationEventArgs(E_PRINTTICKET_FORMAT, null);
                }
                return new SPDPrintSchemaAsyncOperationEventArgs(S_PT_NO_CONFLICT, new PrintSchemaTicket(xml, mCapabilities, null));
            });
        }

        public ISPDPrintSchemaAsyncOperation CommitAsync(ISPDPrintSchemaTicket ticket)
        {
            return new PrintSchemaAsyncOperation(() =>
            {
                if (ticket == null)
                {
                    return new SPDPrintSchemaAsyncOperationEventArgs(E_INVALIDARG, null);
                }

                byte[] xml;
                using (Stream source = ticket.GetReadStream())
                using (MemoryStream copy = new MemoryStream())
                {
                    source.CopyTo(copy);
                    xml = copy.ToArray();
                }

                lock (mLock)
                {
                    if (mFilePath != null)
                    {
                        File.WriteAllBytes(mFilePath, xml);
                    }
                    mXml = xml;
                }
                return new SPDPrintSchemaAsyncOperationEventArgs(S_OK, this);
            });
        }

        private void Replace(byte[] xml)
        {
            lock (mLock)
            {
                mXml = xml;
            }
        }

        /// <summary>
        /// Collects what is written; disposing it replaces the ticket's XML.
        /// </summary>
        private class TicketWriteStream : MemoryStream
        {
            private PrintSchemaTicket mTicket;

            public TicketWriteStream(PrintSchemaTicket ticket)
            {
                mTicket = ticket;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && mTicket != null)
                {
                    mTicket.Replace(ToArray());
                    mTicket = null;
                }
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// Runs its operation on a thread-pool thread at Start and raises Completed there; an
    /// exception becomes the result's HRESULT.
    /// </summary>
    internal class PrintSchemaAsyncOperation : ISPDPrintSchemaAsyncOperation
    {
        private readonly Func<SPDPrintSchemaAsyncOperationEventArgs> mOperation;

        public PrintSchemaAsyncOperation(Func<SPDPrintSchemaAsyncOperationEventArgs> operation)
        {
            mOperation = operation;
        }

        public event EventHandler<SPDPrintSchemaAsyncOperationEventArgs> Completed;

        public void Start()
        {
            ThreadPool.QueueUserWorkItem(Run);
        }

        private void Run(object state)
        {
            SPDPrintSchemaAsyncOperationEventArgs result;
            try
            {
                result = mOperation();
            }
            catch (Exception e)
            {
                result = new SPDPrintSchemaAsyncOperationEventArgs(e.HResult, null);
            }

            EventHandler<SPDPrintSchemaAsyncOperationEventArgs> handler = Completed;
            if (handler != null)
            {
                handler(this, result);
            }
        }
    }
}
