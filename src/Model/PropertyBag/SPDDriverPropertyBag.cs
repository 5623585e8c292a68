/*
 * Exposes the driver version entry of a printer property bag as a string accessor that only reads.
 * The nested subclass fixes the key to "DriverVersion" and overrides Set, so only Get ever reaches
 * the bag.
 */
using PrinterExtensionComAPI.COMTypes;
using System.Reflection;
namespace SyvaVel.Model.PropertyBag
{
    public class SPDDriverPropertyBag
    {
        #region Properties
        private class DriverVersionProperty : StringPropertyBag
        {
            public DriverVersionProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = "DriverVersion";

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }

            /// <summary>
            /// Writes are refused: this override never calls the base Set and always returns -1
            /// without touching the bag.
            /// </summary>
            public override int Set(string val)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");

                return -1;
            }
        }

        /// <summary>
        /// The property is typed as the base StringPropertyBag, but calling Set on it still runs
        /// the refusing override.
        /// </summary>
        public StringPropertyBag DriverVersion { get; }
        #endregion

        public SPDDriverPropertyBag(ISPDPrinterPropertyBag bag)
        {
            Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

            DriverVersion = new DriverVersionProperty(bag);

            Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
        }

        private SPDDriverPropertyBag()
        {

        }
    }
}
