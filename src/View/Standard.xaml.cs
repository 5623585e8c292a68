/*
 * Binds a UserControl to a StandardViewModel built from the shared SPD context, and relays the
 * view model's print-ticket change notification to this control's own subscribers. Init must run
 * before PropertyUpdate or any subscription to OnEventChangedPrintTicket, because both dereference
 * mViewModel. The custom event accessors hook the view model only while this control has at least
 * one outside handler, and they forward the long flag unchanged.
 */
using SyvaVel.Model;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using SyvaVel.ViewModel;

namespace SyvaVel.View
{
    /// <summary>
    /// Standard.xaml の相互作用ロジック
    /// </summary>
    public partial class Standard : UserControl
    {
        /// <summary>
        /// Null until Init. The event hook is attached to whichever instance is current when the
        /// first outside handler subscribes.
        /// </summary>
        private StandardViewModel mViewModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Standard()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 初期化関数
        /// </summary>
        /// <param name="context">SPD統合コンテキスト</param>
        public void Init(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // 各View部の値を保持するViewModelクラスを初期化する
            mViewModel = new StandardViewModel(context);
            // Viewの初期化
            this.DataContext = mViewModel;

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 各値の更新を行う。
        /// ※ PrintTicketの値をUISPDに即時反映するための独自メソッド
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // ViewModelに更新処理を依頼
            mViewModel.PropertyUpdate();
            // The view model's own properties are refreshed first, then its child views.
            mViewModel.PropertyUpdateChildView();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region イベント処理
        /// <summary>
        /// Backing delegate for the public event. A null value means no outside handler is
        /// registered.
        /// </summary>
        private event Action<long> mOnEventChangedPrintTicket;
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // 最初の登録時のみ実施
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    // ViewModelにイベント処理の登録を行う
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                // The view model hook is made only on the change from zero handlers to one, so
                // repeated subscriptions never attach the receiver twice.
                mOnEventChangedPrintTicket += value;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // The handler is removed before the null check, so the view model hook is dropped
                // exactly when the last outside handler leaves.
                mOnEventChangedPrintTicket -= value;
                // 最後の削除時のみ実施
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    // ViewModelからイベント処理の削除を行う
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Passes the view model's flag through unchanged. The null-conditional call skips
            // invocation when the list is empty.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #endregion イベント処理
    }
}
