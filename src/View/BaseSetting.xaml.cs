/*
 * Hosts a settings panel whose logic lives in a BaseSettingViewModel built from the shared
 * SPDContext. Every public member logs entry and exit, then hands the call to that view model.
 * Init must run before any other member, including adding a handler to OnEventChangedPrintTicket,
 * because mViewModel stays null until then and each call would throw a NullReferenceException. The
 * print-ticket change event is relayed: the view model raises it into a private receiver, which
 * re-raises it to this control's own subscribers. The link to the view model exists only while at
 * least one subscriber is attached.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System.Reflection;
using System.Windows.Controls;

namespace SyvaVel.View
{
    /// <summary>
    /// BaseSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class BaseSetting : UserControl
    {
        /// <summary>
        /// ViewModel class
        /// </summary>
        private BaseSettingViewModel mViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseSetting()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            
            InitializeComponent();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Initialize class.
        /// </summary>
        /// <param name="context"></param>
        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // A new view model is built on every call and becomes the binding source for the XAML
            // through DataContext.
            mViewModel = new BaseSettingViewModel(context);
            // Set DataContext To View
            this.DataContext = mViewModel;

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Call PropertyUpdate on ViewModel.
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mViewModel.PropertyUpdate();
            // The view model's own properties are refreshed before its child views are asked to
            // refresh.
            mViewModel.PropertyUpdateChildView();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Call Imported on ViewModel.
        /// </summary>
        public void Imported()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mViewModel.Imported();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Check if invalid value.
        /// And set mInvalidColor to invalid element
        /// </summary>
        /// <returns></returns>
        public long CheckInvalidValue()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            
            long result = 0;
            // The view model's code is returned unchanged; this control adds no meaning of its own
            // to it.
            result = mViewModel.CheckInvalidValue();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        /// <summary>
        /// Declare event of "Changed PrinTicket"
        /// </summary>
        public event System.Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // Only the first subscriber hooks the receiver onto the view model. With two
                // handlers added, the view model still holds one reference to
                // OnEventChangedPrintTicketReceiver, so each change reaches each handler once, not
                // twice.
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }

                mOnEventChangedPrintTicket += value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                mOnEventChangedPrintTicket -= value;

                // The field becomes null only once the last handler is gone, and only then is the
                // receiver unhooked, so the view model stops calling into this control.
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// Event listener of "Changed PrinTicket"
        /// </summary>
        /// <param name="e"></param>
        private event System.Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// Receives the view model's event and passes conflictedFlag unchanged to every attached
        /// handler. The null-conditional call makes it do nothing when none are attached.
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Pass Event arg to Window
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
