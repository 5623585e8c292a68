// Stands in for the printer-extension host's event source (IPrinterExtensionManager and
// IPrinterExtensionEvent of the Windows print spooler's printer-extension COM server). The real
// host raises an event each time the spooler asks the extension to show the printing preferences
// of a queue; this stand-in raises one PrintPreferences event for the queue of its queue folder
// (Host/QueueFolder.cs).
using System;
using System.Threading;
using PrinterExtensionComAPI.COMTypes;
using PrinterExtensionComAPI.Host;

namespace PrinterExtensionComAPI.COMWrappers
{
    /// <summary>
    /// Initialize, subscribe OnDriverEvent, then EnableEvents; DisableEvents stops the events.
    /// </summary>
    public class SyvaVelManager
    {
        private QueueFolder mFolder = null;

        private SyvaVelEventArgs mPendingEvent = null;

        private volatile bool mEnabled = false;

        /// <summary>
        /// Raised on the synchronisation context of the EnableEvents caller (when it has one,
        /// else on a thread-pool thread).
        /// </summary>
        public event EventHandler<SyvaVelEventArgs> OnDriverEvent;

        /// <summary>
        /// Finds the queue folder (QueueFolder.GetFolderPath).
        /// </summary>
        public void Initialize()
        {
            mFolder = new QueueFolder(QueueFolder.GetFolderPath());
        }

        /// <summary>
        /// Reads the queue of the folder now (a missing or unreadable file throws here) and
        /// raises one PrintPreferences event for it once the caller's context runs it.
        /// The stand-in serves its one queue whatever the driver id.
        /// </summary>
        public void EnableEvents(Guid printerDriverId)
        {
            if (mFolder == null)
            {
                throw new InvalidOperationException("Initialize has not been called.");
            }

            mPendingEvent = mFolder.CreateEvent(SyvaVelReason.PrintPreferences);
            mEnabled = true;

            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(RaiseEvent, null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(RaiseEvent);
            }
        }

        /// <summary>
        /// No event is raised after this call.
        /// </summary>
        public void DisableEvents()
        {
            mEnabled = false;
        }

        private void RaiseEvent(object state)
        {
            SyvaVelEventArgs eventArgs = Interlocked.Exchange(ref mPendingEvent, null);
            EventHandler<SyvaVelEventArgs> handler = OnDriverEvent;
            if (mEnabled && eventArgs != null && handler != null)
            {
                handler(this, eventArgs);
            }
        }
    }
}
