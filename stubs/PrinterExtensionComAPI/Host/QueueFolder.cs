// Stands in for the printer queue, its property bags, print ticket and capabilities that the
// Windows print spooler hands to a printer extension: here they are files in one folder.
using System;
using System.IO;
using System.Text;
using PrinterExtensionComAPI.COMWrappers;

namespace PrinterExtensionComAPI.Host
{
    /// <summary>
    /// A queue folder: QueueName.txt (the queue name, first line), QueueProperties.txt,
    /// DriverProperties.txt, UserProperties.txt (property bags, see PrinterPropertyBag),
    /// PrintTicket.xml and PrintCapabilities.xml. Request.txt receives the request's outcome.
    /// </summary>
    public class QueueFolder
    {
        /// <summary>
        /// Environment variable that names the queue folder.
        /// </summary>
        public const string FolderVariable = "SYVAVEL_PRINTEREXTENSION_DIR";

        /// <summary>
        /// The queue folder when the variable is not set: this folder beside the program.
        /// </summary>
        public const string DefaultFolderName = "PrinterExtension";

        public const string QueueNameFile = "QueueName.txt";
        public const string QueuePropertiesFile = "QueueProperties.txt";
        public const string DriverPropertiesFile = "DriverProperties.txt";
        public const string UserPropertiesFile = "UserProperties.txt";
        public const string PrintTicketFile = "PrintTicket.xml";
        public const string PrintCapabilitiesFile = "PrintCapabilities.xml";
        public const string RequestFile = "Request.txt";

        private readonly string mPath;

        public QueueFolder(string path)
        {
            mPath = path;
        }

        /// <summary>
        /// The folder named by SYVAVEL_PRINTEREXTENSION_DIR, else PrinterExtension beside the program.
        /// </summary>
        public static string GetFolderPath()
        {
            string path = Environment.GetEnvironmentVariable(FolderVariable);
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultFolderName);
            }
            return path;
        }

        /// <summary>
        /// The queue's name: the first line of QueueName.txt.
        /// </summary>
        public string ReadQueueName()
        {
            return File.ReadAllLines(Path.Combine(mPath, QueueNameFile), Encoding.UTF8)[0].Trim();
        }

        /// <summary>
        /// The queue property bag, written back to QueueProperties.txt on every Set.
        /// </summary>
        public PrinterPropertyBag LoadQueueProperties()
        {
            return PrinterPropertyBag.Load(Path.Combine(mPath, QueuePropertiesFile));
        }

        /// <summary>
        /// Reads the queue, its bags, ticket and capabilities, and makes the event for them.
        /// </summary>
        public SyvaVelEventArgs CreateEvent(Guid reasonId)
        {
            PrinterQueue queue = new PrinterQueue(ReadQueueName(), LoadQueueProperties());
            PrintSchemaTicket ticket = PrintSchemaTicket.Load(Path.Combine(mPath, PrintTicketFile), Path.Combine(mPath, PrintCapabilitiesFile));

            return new SyvaVelEventArgs(
                reasonId,
                queue,
                ticket,
                PrinterPropertyBag.Load(Path.Combine(mPath, DriverPropertiesFile)),
                PrinterPropertyBag.Load(Path.Combine(mPath, UserPropertiesFile)),
                new PrinterExtensionRequest(Path.Combine(mPath, RequestFile)),
                IntPtr.Zero,
                true);
        }
    }
}
