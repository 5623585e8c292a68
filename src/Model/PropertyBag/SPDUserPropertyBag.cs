/*
 * Exposes the per-user "LanguagePath" string entry of a printer property bag and can give it an
 * initial value. The constructor hands the bag to the accessor and also keeps it in its own field
 * for InitUserPropBag. That method tries to read the entry and, if the read throws, writes an
 * empty string under the same key.
 */
using System;
using System.Text;
using PrinterExtensionComAPI.COMTypes;
using System.Reflection;


namespace SyvaVel.Model.PropertyBag
{
    public class SPDUserPropertyBag
    {
        #region Properties
        private class LanguagePathProperty : StringPropertyBag
        {
            public LanguagePathProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = "LanguagePath";

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        private ISPDPrinterPropertyBag mPropBag;

        /// <summary>
        /// Unlike the queue accessors, this property has a setter, so callers can replace the
        /// accessor after construction.
        /// </summary>
        public StringPropertyBag LanguagePath { get; set; }
        #endregion

        public SPDUserPropertyBag(ISPDPrinterPropertyBag bag)
        {
            Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

            LanguagePath = new LanguagePathProperty(bag);
            mPropBag = bag;

            Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// The method returns true whenever it returns at all; if the fallback SetString throws,
        /// that exception is not caught and reaches the caller.
        /// </summary>
        public bool InitUserPropBag()
        {
           try
           {
                // This calls the bag directly, not the LanguagePath accessor, because the accessor
                // would catch the exception and return null, and then the fallback would never
                // run.
                mPropBag.GetString("LanguagePath");
           }

           catch(Exception)
           {
                /* Set default Value to Registry */
                mPropBag.SetString("LanguagePath", "");
           }

           return true;
        }
    }
}
