/*
 * Hosts a settings user control that builds its view model in Init, makes it the data context, and
 * relays four view-model events (advanced-view display, language change, import, export) to
 * outside subscribers. Each public event keeps its own private delegate and attaches one private
 * receiver to the matching view-model event only when the first outside handler is added. It
 * detaches that receiver once the last handler is removed, so the view model holds at most one
 * link back to this control per event. Init must run before PropertyUpdate or any event add or
 * remove, because all of them dereference the view model field.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
namespace SyvaVel.View
{
    /// <summary>
    /// UISetting.xaml の相互作用ロジック
    /// </summary>
    public partial class UISetting : UserControl
    {
        /// <summary>
        /// Set only by Init; it stays null until then, so calling PropertyUpdate or subscribing to
        /// any event first throws a NullReferenceException.
        /// </summary>
        private UISettingViewModel mViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public UISetting()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            this.InitializeComponent();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="context"></param>
        /// <param name="ownerWindow"></param>
        public void Init(SPDContext context, Window ownerWindow)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // A new view model replaces any earlier one on each call, but receivers already
            // attached to the old view model are not moved over, so handlers added before a second
            // Init keep listening to the old instance.
            this.mViewModel = new UISettingViewModel(context, ownerWindow);
            // Setting the DataContext is what lets the XAML bindings of this control resolve
            // against the view model.
            this.DataContext = this.mViewModel;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Update from Device
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Only passes the refresh on to the view model; this control keeps no state of its own
            // to update.
            this.mViewModel.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 画面の表示制御イベント
        /// </summary>
        private event Action<bool> mOnEventIsDisplayAdvanceView; // Delegate variable
        public event Action<bool> OnEventIsDisplayAdvanceView
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                // A null delegate here means no outside handler exists yet, so this is the only
                // point where the receiver is hooked to the view model; later handlers are just
                // chained, which keeps the view model from calling the receiver more than once per
                // raise.
                if (this.mOnEventIsDisplayAdvanceView == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventIsDisplayAdvanceView is null");
                    this.mViewModel.OnEventIsDisplayAdvanceView += this.OnEventIsDisplayAdvanceViewReceiver;
                }
                // Adding the same handler twice chains it twice, so it runs twice per raise and
                // needs two removes.
                this.mOnEventIsDisplayAdvanceView += value; // Operator
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                // Removing a handler that was never added leaves the delegate unchanged and does
                // not throw.
                this.mOnEventIsDisplayAdvanceView -= value;
                // When the last handler has gone, the delegate becomes null and the receiver is
                // detached, so the view model stops calling into this control. If the delegate was
                // already null, unsubscribing the receiver that is not attached does nothing.
                if (this.mOnEventIsDisplayAdvanceView == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventIsDisplayAdvanceView is null");
                    this.mViewModel.OnEventIsDisplayAdvanceView -= this.OnEventIsDisplayAdvanceViewReceiver;
                }
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Passes the view model's flag unchanged to every outside handler, in the order the
        /// handlers were added.
        /// </summary>
        private void OnEventIsDisplayAdvanceViewReceiver(bool bValue)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Distribution to Event of lead
            mOnEventIsDisplayAdvanceView?.Invoke(bValue); // Call Invoke
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 言語変更イベント
        /// </summary>
        private event Action mOnEventChangeLanguage; // Delegate variable
        public event Action OnEventChangeLanguage
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                // Same lazy-attach rule as the display event: the receiver goes onto the view
                // model only for the first outside handler.
                if (this.mOnEventChangeLanguage == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    this.mViewModel.OnEventChangeLanguage += this.OnEventChangeLanguageReceiver;
                }
                this.mOnEventChangeLanguage += value; // Operator
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                this.mOnEventChangeLanguage -= value;
                // Detaches from the view model only once no language handlers remain.
                if (this.mOnEventChangeLanguage == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    this.mViewModel.OnEventChangeLanguage -= this.OnEventChangeLanguageReceiver;
                }
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Raised by the view model with no arguments and relayed as is; the null check skips the
        /// call when every handler has been removed in the meantime.
        /// </summary>
        private void OnEventChangeLanguageReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Distribution to Event of lead
            mOnEventChangeLanguage?.Invoke(); // Call Invoke
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 設定インポートイベント
        /// </summary>
        private event Action mOnEventImport; // Delegate variable
        public event Action OnEventImport
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                // The import event follows the same first-handler attach rule as the other events.
                if (this.mOnEventImport == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventImport is null");
                    this.mViewModel.OnEventImport += this.OnEventImportReceiver;
                }
                this.mOnEventImport += value; // Operator
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                this.mOnEventImport -= value;
                // Detaches the import receiver from the view model when the last handler is
                // removed.
                if (this.mOnEventImport == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventImport is null");
                    this.mViewModel.OnEventImport -= this.OnEventImportReceiver;
                }
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Relays the view model's import request to the outside handlers, with no data in either
        /// direction.
        /// </summary>
        private void OnEventImportReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Distribution to Event of lead
            mOnEventImport?.Invoke(); // Call Invoke
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 設定エクスポートイベント
        /// </summary>
        private event Func<bool> mOnEventExport; // Delegate variable
        public event Func<bool> OnEventExport
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                // Unlike the other events, this one returns a value, so the view model gets an
                // answer back through the receiver below.
                if (this.mOnEventExport == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventExport is null");
                    this.mViewModel.OnEventExport += this.OnEventExportReceiver;
                }
                this.mOnEventExport += value; // Operator
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                this.mOnEventExport -= value;
                if (this.mOnEventExport == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventExport is null");
                    this.mViewModel.OnEventExport -= this.OnEventExportReceiver;
                }
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Returns the outside handlers' answer to the view model. With a multicast Func, every
        /// handler runs but only the last-added handler's bool is returned; for example, handlers
        /// returning true and then false yield false.
        /// </summary>
        private bool OnEventExportReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Holds the unwrapped result; the invoke produces a nullable bool because of the
            // null-conditional call, and the cast unwraps it.
            bool bRet;
            // Distribution to Event of lead
            bRet = (bool)(mOnEventExport?.Invoke()); // Call Invoke
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return bRet;
        }
    }
}
