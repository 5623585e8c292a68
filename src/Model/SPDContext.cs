/*
 * Bundles the state one printer operation works with: printer and driver names, print ticket,
 * language manager, three property bags, the capabilities stream and a window handle, all as plain
 * public fields.
 */
using System;


using SyvaVel.Model.PropertyBag;
using SyvaVel.LangResource;
using SPDUILib.PrintTicket;
using System.IO;

namespace SyvaVel.Model
{
    public class SPDContext
    {
        public string printerName;
        public string driverName;
        public SPDPrintTicket ticket;
        public LanguageManager langMgr;        
        public SPDQueuePropertyBag queuePropBag;
        public SPDDriverPropertyBag driverPropBag;
        public SPDUserPropertyBag userPropBag;
        public Stream printCapabilities;
        public IntPtr hWindow;
    }
}
