using SyvaVel.Model;
using SyvaVel.Model.PropertyBag;
using SyvaVel.ViewModel;
using SPDUILib.PrintTicket;
using System;
using System.Windows;
using System.Windows.Interop;
using PrinterExtensionComAPI.COMWrappers;
using System.Printing;
using System.Linq.Expressions;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Controls;
using PrinterExtensionComAPI.COMTypes;

namespace SyvaVel
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// ViewModel class
        /// </summary>
        private MainWindowViewModel mViewModel;

        /// <summary>
        /// Context
        /// </summary>

        private SPDContext mContext;

        /// <summary>
        /// Printticket
        /// </summary>
        private SPDPrintTicket mPrintTicket;

        /// <summary>
        /// EventArgs from SPD
        /// </summary>
        private SyvaVelEventArgs mEventArgs;

        /// <summary>
        /// Init Language Path
        /// </summary>
        private string mInitLanguageFullPath;

        /// <summary>
        /// Close Reason
        /// </summary>
        private bool mIsCloseReasonOK;

        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            
            InitializeComponent();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// UI Intialize
        /// </summary>
        /// <param name="eArgs"></param>
        /// <returns></returns>
        public bool Init(
                        SyvaVelEventArgs eArgs
                        )
        {
            System.IO.Stream printTicketStream = null;
            System.IO.Stream capabilitiesStream = null;
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                long result = 0;
         
                mEventArgs = eArgs;

                // Get PrintTicket and Capabilities and initPrintTicket.
                printTicketStream = mEventArgs.PrintSchemaTicket.GetReadStream();
                capabilitiesStream = mEventArgs.PrintSchemaTicket.GetCapabilities().GetReadStream();

                // Create Queue Property

                SPDQueuePropertyBag queuePropBag = new SPDQueuePropertyBag(mEventArgs.Queue.GetProperties());
                // Create Driver Property
                SPDDriverPropertyBag driverPropBag = new SPDDriverPropertyBag(mEventArgs.DriverProperties);
                // Create User Property
                SPDUserPropertyBag userPropBag = new SPDUserPropertyBag(mEventArgs.UserProperties);
                // Create Printticket class
                mPrintTicket = new SPDPrintTicket();

                // A nonzero result is a failure. Init then returns false with mContext and
                // mViewModel still unset.
                if (mPrintTicket.Initialize(printTicketStream, capabilitiesStream, true, ref result) != 0)
                {
                    return false;
                }

                // Set Prnticket ignore not recommended conflict
                mPrintTicket.SetIgonoreNotRecommendConflict(true);

                // Create Start Context for ViewModel
                mContext = new SPDContext();
                mContext.printerName = mEventArgs.Queue.Name;

                using (var printserver = new PrintServer())
                // If the queue cannot be opened this throws, and the catch below returns false.
                using (PrintQueue printQueue = new PrintQueue(printserver, mContext.printerName))
                {
                    mContext.driverName = "";
                    if (printQueue != null)
                    {
                        mContext.driverName = printQueue.QueueDriver.Name;
                    }
                }
                mContext.ticket = mPrintTicket;
                mContext.langMgr = new LangResource.LanguageManager();
                mContext.queuePropBag = queuePropBag;
                mContext.driverPropBag = driverPropBag;
                mContext.userPropBag = userPropBag;
                // A fresh stream is taken for the context instead of reusing the one already given
                // to Initialize.
                mContext.printCapabilities = mEventArgs.PrintSchemaTicket.GetCapabilities().GetReadStream();

                WindowInteropHelper helper = new WindowInteropHelper(this);
                if(helper != null)
                {
                    // Creates the window handle before the window is shown, so the context carries
                    // a valid handle.
                    mContext.hWindow = helper.EnsureHandle();
                }

                // Also sets mInitLanguageFullPath, which OK later passes to ChangeAdvancedSetting.
                // Loaded before the view model is built from the context.
                SPDLoadLangResource();

                mViewModel = new MainWindowViewModel(mContext, this);
                
                // Set DataContext To View
                this.DataContext = mViewModel;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
                return true;
            }
            catch (Exception exp)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", exp.ToString());
                // Any exception during setup leaves exit code 101 and reports failure.
                System.Environment.ExitCode = 101;
                return false;
            }
            finally
            {
                // Initialize has read both streams; they are closed on every path.
                printTicketStream?.Dispose();
                capabilitiesStream?.Dispose();
            }
        }
        
        /// <summary>
        /// Event Listener
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // Dispatch is by x:Name, so these strings must match the names in MainWindow.xaml.
                switch (((Button)sender).Name)
                {
                    case "Cancel_Button":
                        Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Cancel Button Event");
                        CloseWindow();
                        break;

                    case "OK_Button":
                        // OK runs in a fixed order: check values, apply the advanced settings,
                        // save, write the ticket, then validate. Any failed step breaks out before
                        // anything is written, and the dialog stays open.
                        Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "OK Button Event");

                        // Check Paramter
                        if (!mViewModel.IsNoProblemValue())
                        {
                            Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Parameter Check Error.");
                            break;
                        }
                        
                        // Change language
                        if (!mViewModel.ChangeAdvancedSetting(mInitLanguageFullPath))
                        {
                            Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "ChangeAdvancedSetting Error.");
                            break;
                        }
                        
                        // Save Printticket
                        System.IO.Stream newPrintTicketStream = new System.IO.MemoryStream();
                        if (mPrintTicket.Save(ref newPrintTicketStream) != 0)
                        {
                            Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Save Error.");
                            break;
                        }

                        // Set Printticket to SPD API
                        using (var stream = mEventArgs.PrintSchemaTicket.GetWriteStream())
                        {
                            // Rewound so the whole saved ticket is read; after Save the position
                            // is at its end.
                            newPrintTicketStream.Seek(0, System.IO.SeekOrigin.Begin);
                            // Parsing as XML and saving into the write stream replaces the ticket
                            // contents. The using block closes the stream before ValidateAsync
                            // starts.
                            System.Xml.Linq.XElement.Load(newPrintTicketStream).Save(stream);
                        }

                        ISPDPrintSchemaAsyncOperation validateOperation =
                            mEventArgs.PrintSchemaTicket.ValidateAsync();

                        // The handler is attached before Start so a completion cannot be missed.
                        validateOperation.Completed += new EventHandler<SPDPrintSchemaAsyncOperationEventArgs>(ValidateCompleted);
                        validateOperation.Start();

                        break;
                }
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (Exception exp)
            {
                // Exceptions are logged and swallowed, leaving the dialog open.
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", exp.ToString());
            }
        }

        /// <summary>
        /// Event Listener of "Validate Completed on Async"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ValidateCompleted(object sender, SPDPrintSchemaAsyncOperationEventArgs e)
        {
            // 0x40001 (S_PT_NO_CONFLICT) and 0x40002 (S_PT_CONFLICT_RESOLVED) start the commit. Any
            // other result neither commits nor closes, so the dialog stays open and closing it
            // later cancels the request.
            if (e.HResultOperation == (int)HRESULT.S_PT_NO_CONFLICT || e.HResultOperation == 262146)
            {
                // Declare the 'commit' method to run on UI thread
                this.Dispatcher.Invoke(new Action(() => { CommitAsyncOperate(e.PrintTicket); }));
            }
        }

        /// <summary>
        /// Operate of "Commit on Asynchronous" 
        /// </summary>
        /// <param name="validatedTicket"></param>
        private void CommitAsyncOperate(ISPDPrintSchemaTicket validatedTicket)
        {
            // The ticket returned by validation is committed, not the one written in button_Click,
            // so any changes made by validation are kept.
            ISPDPrintSchemaAsyncOperation commitOperation = mEventArgs.PrintSchemaTicket.CommitAsync(validatedTicket);

            commitOperation.Completed += new EventHandler<SPDPrintSchemaAsyncOperationEventArgs>(CommitCompleted);
            commitOperation.Start();
        }

        /// <summary>
        /// Event Listener of "Commit Completed on Async"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommitCompleted(object sender, SPDPrintSchemaAsyncOperationEventArgs e)
        {
            // A failed commit saved nothing: the request stays open, and so does the dialog.
            if (e.HResultOperation < 0)
            {
                Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Commit Error,{0}", e.HResultOperation);
                return;
            }

            // Declare the 'complete' method to run on UI thread
            this.Dispatcher.Invoke(new Action(() => mEventArgs.Request.Complete()));

            // Must be set before CloseWindow so that WindowClosing does not cancel the request
            // that was just completed.
            mIsCloseReasonOK = true;

            CloseWindow();
        }

        /// <summary>
        /// Event Listener of "Cancel Request"
        /// </summary>
        private void CancelRequest()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Dialog Canceled.");

            if (mEventArgs != null)
            {
                mEventArgs.Request.Cancel(1, "Dialog User Cancel Closed.");
            }

            CloseWindow();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Close Window
        /// </summary>
        private void CloseWindow()
        {
            // BeginInvoke queues Close on the UI thread instead of closing inside the current
            // handler, so it can be called from the completion callbacks too.
            this.Dispatcher.BeginInvoke(new Action(() => Close()));
        }

        /// <summary>
        /// Event Listener of "Window Closing"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosing(object sender, EventArgs e)
        {
            Win32Api.SetForegroundWindow(mEventArgs.WindowParent);

            // Every close other than after a successful commit cancels the request, including the
            // Cancel button and the title-bar close.
            if (!mIsCloseReasonOK)
            {
                // If Close Reson is CLOSE BUTTON or CLOSE EVENT
                CancelRequest();
            }
        }

        /// <summary>
        /// Load UI resource.
        /// </summary>
        private void SPDLoadLangResource()
        {
            string langPath = "";

            // 1. If language was selected in previous
            //    print of the document set,
            //    use it.

            mContext.userPropBag.InitUserPropBag();
            langPath = mContext.userPropBag.LanguagePath.Get();
            if (System.IO.File.Exists(langPath))
            {
                mInitLanguageFullPath = langPath;
            }
            else
            {
                // 2. In case of 1. does not match, set format preferred language.
                // A result of 0 means the ticket held a value; the path must still exist on disk.
                var result = mContext.ticket.Get(SettingIdentifier.Gd_PreferredLanguage, ref langPath);
                if (result == 0 && System.IO.File.Exists(langPath))
                {
                    mInitLanguageFullPath = langPath;
                }
                else
                {
                    // 3. In case of 1., 2. does not match, set format DriverLanguage language.
                    mInitLanguageFullPath = mContext.queuePropBag.DriverLanguage.Get();
                }
            }

            // Relative paths from any of the three sources are made absolute before loading.
            mInitLanguageFullPath = mContext.langMgr.ChangeRelativePathToAbsolutePath(mInitLanguageFullPath);
            SPDUtility.LoadLanguageWrapper(mContext.langMgr, mInitLanguageFullPath);
        }
    }

}
