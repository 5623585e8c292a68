/*
 * Hosts a WPF settings panel that binds to a view model created in Init and passes that view
 * model's print-ticket change notifications on to its own subscribers. Init must come before
 * PropertyUpdate and before any subscription to OnEventChangedPrintTicket, since both use
 * mViewModel. The public event wraps a private backing event in custom accessors. These attach
 * this control's receiver to the view model when the first handler arrives and detach it when the
 * last one leaves, so the control holds at most one subscription on the view model. The receiver
 * forwards the long flag unchanged to every current handler.
 */
namespace SyvaVel.View
{
    /***********************************************************************/
    /// <summary>
    /// PDFオブジェクト圧縮クラス
    /// </summary>
    /***********************************************************************/
    public partial class PDFObjectCompression : System.Windows.Controls.UserControl
    {
        /*******************************************************************/
        // メンバ変数
        /*******************************************************************/
        /// <summary>
        /// ビューモデル
        /// </summary>
        SyvaVel.ViewModel.PDFObjectCompressionViewModel mViewModel;


        /*******************************************************************/
        // メソッド
        /*******************************************************************/

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PDFObjectCompression()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // 画面要素の初期化
            this.InitializeComponent();

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// PDFオブジェクト圧縮画面の初期化
        /// </summary>
        /// <param name="context">コンテキスト</param>
        public void Init(SyvaVel.Model.SPDContext context)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // モデル、ビュー、ビューモデルのデータバインド
            mViewModel = new SyvaVel.ViewModel.PDFObjectCompressionViewModel(context);
            // Assigning DataContext points the XAML bindings at the view model created on the line
            // above.
            DataContext = mViewModel;

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 状態のプロパティ更新
        /// </summary>
        public void PropertyUpdate()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // The view model's own properties are refreshed first, then its child views'
            // properties, on every call.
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
                // The null check has to run before value is added; otherwise the first subscriber
                // would not attach the receiver to the view model.
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

                if (mOnEventChangedPrintTicket == null)
                {
                    SyvaVel.Model.Log.DEBUG(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    // This is reached only when the backing event has no handlers, so the receiver
                    // is added to the view model once, however many subscribers follow.
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                mOnEventChangedPrintTicket += value;

                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
            }
            remove
            {
                SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

                // Removing a handler that was never added leaves the delegate unchanged.
                mOnEventChangedPrintTicket -= value;
                // Only the removal of the last handler leaves the delegate null, and that is the
                // point at which the view model stops calling this control.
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

            // The check keeps the call safe if the view model raises the event while no handler is
            // attached.
            if (mOnEventChangedPrintTicket != null)
            {
                // The flag received from the view model is passed on without change.
                mOnEventChangedPrintTicket(conflictedFlag);
            }

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }
    }
}
