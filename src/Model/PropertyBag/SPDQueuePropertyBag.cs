/*
 * Groups the queue-level entries of one printer property bag into typed accessors. Each private
 * nested class only fixes its key in its constructor, and reading and writing come unchanged from
 * IntPropertyBag or StringPropertyBag. Most keys come from QueueProperties constants, while
 * SerialPath uses a literal string. The constructor builds one accessor for each entry, all
 * sharing the same bag instance, and exposes them through get-only properties, so the accessors
 * stay fixed for the object's lifetime.
 */
using PrinterExtensionComAPI.COMTypes;
using System.Reflection;


namespace SyvaVel.Model.PropertyBag
{
    public class SPDQueuePropertyBag
    {
        /// <summary>
        /// Like the other nested classes, this one only sets the key; Get and Set are inherited, so
        /// a failure shows up as null or a nonzero HResult.
        /// </summary>
        private class DriverLanguageProperty : StringPropertyBag
        {
            public DriverLanguageProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.DriverLanguage;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// This key is the one given as a literal rather than a QueueProperties constant; changing
        /// the text changes which bag entry is read and written.
        /// </summary>
        private class SerialPathProperty : StringPropertyBag
        {
            public SerialPathProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = "SerialPath";

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// This entry is stored as a string, so a failed read returns null rather than -1.
        /// </summary>
        private class NotifyPrintResultProperty : StringPropertyBag
        {
            public NotifyPrintResultProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.NotifyPrintResult;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// This is an integer entry, so a failed read returns -1, which cannot be told apart from a
        /// stored -1.
        /// </summary>
        private class NotifyToUserProperty : IntPropertyBag
        {
            public NotifyToUserProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.NotifyToUser;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// The value is passed through as a plain int; no unit conversion or range check is applied
        /// here.
        /// </summary>
        private class MessageTimeoutProperty : IntPropertyBag
        {
            public MessageTimeoutProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.MessageTimeout;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// As with MessageTimeout, no bounds are enforced here, so any int a caller passes is
        /// written to the bag as is.
        /// </summary>
        private class PrinterExtensionTimeoutProperty : IntPropertyBag
        {
            public PrinterExtensionTimeoutProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.PrinterExtensionTimeout;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        private class ManufactureFlagProperty : IntPropertyBag
        {
            public ManufactureFlagProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.ManufactureFlag;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        private class AdvancedUIProperty : IntPropertyBag
        {
            public AdvancedUIProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.AdvancedUI;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// The int read here goes back to the caller unchanged, so any meaning given to particular
        /// values is decided elsewhere.
        /// </summary>
        private class LogFlagProperty : IntPropertyBag
        {
            public LogFlagProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.LogFlag;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// This path is kept as a string entry; the accessor does not check that the path exists or
        /// has a valid form.
        /// </summary>
        private class LogPathProperty : StringPropertyBag
        {
            public LogPathProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.LogPath;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// No limit is checked on Set, so a negative or zero size is written as is.
        /// </summary>
        private class ImageMaxSizeProperty : IntPropertyBag
        {
            public ImageMaxSizeProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.ImageMaxSize;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        private class ProductInfoProperty : StringPropertyBag
        {
            public ProductInfoProperty(ISPDPrinterPropertyBag propBag)
                : base(propBag)
            {
                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

                mPropName = QueueProperties.ProductInfo;

                Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// The properties are typed as the abstract base classes, so callers reach only Get and Set
        /// and never the nested classes that hold the keys.
        /// </summary>
        public StringPropertyBag DriverLanguage { get; }

        public StringPropertyBag SerialPath { get; }

        public StringPropertyBag NotifyPrintResult { get; }

        public IntPropertyBag NotifyToUser { get; }

        public IntPropertyBag MessageTimeout { get; }

        public IntPropertyBag PrinterExtensionTimeout { get; }

        public IntPropertyBag ManufactureFlag { get; }

        public IntPropertyBag AdvancedUI { get; }

        public IntPropertyBag LogFlag { get; }

        public StringPropertyBag LogPath { get; }

        public IntPropertyBag ImageMaxSize { get; }

        public StringPropertyBag ProductInfo { get; }

        /// <summary>
        /// Nothing is read or written here, and a null bag is not rejected; problems with the bag
        /// only surface at the first Get or Set, where they are logged and turned into return
        /// values.
        /// </summary>
        public SPDQueuePropertyBag(ISPDPrinterPropertyBag bag)
        {
            Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

            DriverLanguage = new DriverLanguageProperty(bag);
            SerialPath = new SerialPathProperty(bag);
            NotifyPrintResult = new NotifyPrintResultProperty(bag);
            NotifyToUser = new NotifyToUserProperty(bag);
            MessageTimeout = new MessageTimeoutProperty(bag);
            PrinterExtensionTimeout = new PrinterExtensionTimeoutProperty(bag);
            ManufactureFlag = new ManufactureFlagProperty(bag);
            AdvancedUI = new AdvancedUIProperty(bag);
            LogFlag = new LogFlagProperty(bag);
            LogPath = new LogPathProperty(bag);
            ImageMaxSize = new ImageMaxSizeProperty(bag);
            ProductInfo = new ProductInfoProperty(bag);

            Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Being private, this constructor ensures the object can only be created with a bag.
        /// </summary>
        private SPDQueuePropertyBag()
        {

        }
    }
}
