// Stands in for SPDUIUtil.exe, the driver's helper that changes a printer queue's settings (archive, log level,
// log folder) with administrator rights and answers by its exit code (SPDUtility.LaunchSPDUIUtil). This one works
// on the stand-in host's queue folder: the values go into its QueueProperties.txt, where the program reads the log
// level and folder at the next open, and where the archive state is kept.
using System;
using PrinterExtensionComAPI.Host;

namespace SPDUIUtil
{
    /// <summary>
    /// Arguments as the callers pass them: the operation bits (SPDUIUtilOperate) and the printer name; with an
    /// operation that sets, then the archive state, the log level and the log folder (MainWindowViewModel.ChangeAdvancedSetting).
    /// </summary>
    public static class Program
    {
        // SPDUIUtilOperate: the operations the program asks for
        private const int SPDOp_GetArchive = 1;
        private const int SPDOp_SetArchive = 2;
        private const int SPDOp_SetLogFlag = 8;
        private const int SPDOp_SetLogPath = 16;
        private const int SET_OPERATIONS = SPDOp_SetArchive | SPDOp_SetLogFlag | SPDOp_SetLogPath;

        /// <summary>
        /// The archive state in the queue's bag, as SPDOp_SetArchive gets it: Define.SetArchiveEnabled (1) on, 0 off.
        /// </summary>
        private const string Archive = "Archive";
        private const int SetArchiveEnabled = 1;

        /// <summary>
        /// Done; for SPDOp_GetArchive also "the archive is on" (Define.GetArchiveEnabled).
        /// </summary>
        private const int EXIT_OK = 0;
        private const int EXIT_ARCHIVE_DISABLED = 1;
        /// <summary>
        /// Bad arguments, another printer's name, a queue folder or bag that cannot be read or written.
        /// </summary>
        private const int EXIT_ERROR = 2;

        public static int Main(string[] args)
        {
            int operation = 0;
            int archive = 0;
            int logFlag = 0;
            if (args.Length < 2 || !int.TryParse(args[0], out operation) || operation == 0
                || (operation & ~(SPDOp_GetArchive | SET_OPERATIONS)) != 0
                || ((operation & SET_OPERATIONS) != 0
                    && (args.Length < 5 || !int.TryParse(args[2], out archive) || !int.TryParse(args[3], out logFlag))))
            {
                Console.Error.WriteLine("usage: SPDUIUtil <operation> <printer> [<archive> <log level> <log folder>]");
                return EXIT_ERROR;
            }

            try
            {
                QueueFolder folder = new QueueFolder(QueueFolder.GetFolderPath());
                if (folder.ReadQueueName() != args[1])
                {
                    Console.Error.WriteLine("No printer \"{0}\".", args[1]);
                    return EXIT_ERROR;
                }
                PrinterPropertyBag queue = folder.LoadQueueProperties();
                if ((operation & SPDOp_SetArchive) != 0)
                {
                    queue.SetInt(Archive, archive);
                }
                if ((operation & SPDOp_SetLogFlag) != 0)
                {
                    queue.SetInt("LogFlag", logFlag);
                }
                if ((operation & SPDOp_SetLogPath) != 0)
                {
                    queue.SetString("LogPath", args[4]);
                }
                if ((operation & SPDOp_GetArchive) != 0 && queue.GetInt(Archive) != SetArchiveEnabled)
                {
                    return EXIT_ARCHIVE_DISABLED;
                }
                return EXIT_OK;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return EXIT_ERROR;
            }
        }
    }
}
