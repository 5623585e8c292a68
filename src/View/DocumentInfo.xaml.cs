/*
 * Hosts a user control bound to a DocumentInfoViewModel that Init builds from the SPDContext it is
 * given. The control relays that view model's Int64 print-ticket change notifications to its own
 * subscribers. Init has to run before PropertyUpdate or any event subscription, because both use
 * the view model field that Init sets. The public event attaches the control's receiver to the
 * view model when the first outside subscriber arrives and detaches it when the last one leaves.
 */
using System;
using System.Windows.Controls;

using SyvaVel.Model;
using SyvaVel.ViewModel;


namespace SyvaVel.View
{
    /// <summary>
    /// DocumentInfo.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class DocumentInfo : UserControl
    {
        /// <summary>
        /// Set by Init and used by every later call, so it stays null until Init runs.
        /// </summary>
        private DocumentInfoViewModel mViewModel;

        public DocumentInfo()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // Each call builds a fresh view model and rebinds the control to it. A receiver
            // attached to an earlier view model stays on that old instance, so subscribe only
            // after the last Init.
            mViewModel = new DocumentInfoViewModel(context);
            this.DataContext = mViewModel;

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// プロパティの更新を行う
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // The view model refreshes its own properties before those of its child views, and
            // both calls throw if Init has not run.
            mViewModel.PropertyUpdate();

            mViewModel.PropertyUpdateChildView();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// イベント定義
        /// 　設定値が変更されたことを上位に通知する
        /// </summary>
        private event Action<Int64> mOnEventChangedPrintTicket;
        public event Action<Int64> OnEventChangedPrintTicket
        {
            // The receiver is attached only while the field is still null, that is, for the first
            // subscriber. The view model then holds this control's receiver rather than one link
            // per outside subscriber.
            add
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");

                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                mOnEventChangedPrintTicket += value;
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            // The view model link is dropped only once removal leaves the field null. Removing a
            // handler that was never added leaves the list as it was.
            remove
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");

                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// INCLDUE SPD FILE情報変更通知
        /// </summary>
        /// <param name="conflictedFlag"></param>
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            // Passes the view model's flag on unchanged; the null-conditional call skips raising
            // when the control has no subscribers.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
