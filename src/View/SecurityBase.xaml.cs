/*
 * Hosts the security settings panel, which binds to a view model created in Init and sends each
 * public operation on to that view model. CheckSecuritySetting and SetPrintTicketRecipients catch
 * every exception, log it as FATAL and return false. A caller therefore sees the same false for
 * rejected input and for a failure. SetPrintTicketRecipients does real work only when the selected
 * security type is PKI, and then hands it to the view model's PKI child view. The public event
 * relays the view model's print-ticket notifications, attaching to the view model on the first
 * subscription and detaching after the last one is removed. Init must run first, since every other
 * member uses mViewModel.
 */
namespace SyvaVel.View
{
    /***********************************************************************/
    /// <summary>
    /// セキュリティ画面クラス
    /// </summary>
    /***********************************************************************/
	public partial class SecurityBase : System.Windows.Controls.UserControl
	{
        /*******************************************************************/
        // メンバ変数
        /*******************************************************************/
        /// <summary>
        /// ビューモデル
        /// </summary>
        SyvaVel.ViewModel.SecurityBaseViewModel mViewModel;

        /*******************************************************************/
        // メソッド
        /*******************************************************************/

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SecurityBase()
		{
			// Required to initialize variables
			this.InitializeComponent();
		}

        /// <summary>
        /// セキュリティ画面の初期化
        /// </summary>
        /// <param name="context">コンテキスト</param>
        public void Init(SyvaVel.Model.SPDContext context)
        {
            // モデル、ビュー、ビューモデルのデータバインド
            mViewModel = new SyvaVel.ViewModel.SecurityBaseViewModel(context);
            // Assigning DataContext makes the XAML bindings, child views included, read from the
            // new view model.
            DataContext = mViewModel;
        }

        /// <summary>
        /// インポート
        /// </summary>
        public void Imported()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "Start");
            // Unlike the two check methods, this has no exception handling, so anything the view
            // model throws reaches the caller.
            mViewModel.Imported();
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "End");
        }

        /// <summary>
        /// セキュリティ設定のチェック
        /// </summary>
        /// <returns>true:入力値に問題なし　false:入力値に問題あり</returns>
        public bool CheckSecuritySetting()
        {
            try
            {
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "Start");
                bool retVal = true;
                // The initial true is always overwritten by the view model's result.
                retVal = mViewModel.CheckSecuritySetting();
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "End");
                return retVal;
            }
            catch (System.Exception ex)
            {
                // Any exception, including a null mViewModel before Init, is logged and reported
                // as false. The End trace is skipped on this path.
                SyvaVel.Model.Log.FATAL(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 印刷チケット値 送り先設定
        /// </summary>
        /// <returns>true:入力値に問題なし　false:入力値に問題あり</returns>
        public bool SetPrintTicketRecipients()
        {
            try
            {
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "Start");
                bool retVal = true;
                // The selected ID is compared with the PKI constant cast to int, so the view model
                // exposes the type as a plain integer.
                if (mViewModel.SecurityTypeSelectedID == (int)SyvaVel.Model.PKIRecipientsPassword.SECURITY_TYPE_PKI)
                {
                    SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "SecurityType : PKI");
                    // The PKI child view writes the recipients, and its result becomes this
                    // method's return value.
                    retVal = mViewModel.SecurityPKIView.SetPrintTicketRecipients();
                }
                else
                {
                    // For every type other than PKI nothing is written, and retVal stays true.
                    SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "SecurityType : Not PKI");
                }
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "End");
                return retVal;
            }
            catch (System.Exception ex)
            {
                // A failure inside the PKI child view also ends up here, and the caller receives
                // false.
                SyvaVel.Model.Log.FATAL(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 状態ののプロパティ更新
        /// </summary>
        public void PropertyUpdate()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // The view model is refreshed before its child views on every call.
            mViewModel.PropertyUpdate();
            mViewModel.PropertyUpdateChildView();

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 印刷設定値変更通知
        /// </summary>
        private event System.Action<long> mOnEventChangedPrintTicket;

        /// <summary>
        /// 印刷設定値変更通知
        /// </summary>
        public event System.Action<long> OnEventChangedPrintTicket
        {
            add
            {
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

                // The check runs before value is added, so the receiver is attached to the view
                // model only when the first handler arrives.
                if (mOnEventChangedPrintTicket == null)
                {
                    SyvaVel.Model.Log.DEBUG(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                mOnEventChangedPrintTicket += value;

                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
            }
            remove
            {
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

                mOnEventChangedPrintTicket -= value;
                // Only the removal of the last handler leaves the delegate null, which triggers
                // detaching from the view model.
                if (mOnEventChangedPrintTicket == null)
                {
                    SyvaVel.Model.Log.DEBUG(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }

                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// 印刷設定値変更通知
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // The guard covers the case where the view model raises the event while this control
            // has no handlers.
            if (mOnEventChangedPrintTicket != null)
            {
                mOnEventChangedPrintTicket(conflictedFlag);
            }

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }
	}
}
