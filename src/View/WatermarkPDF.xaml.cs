/*
 * Code-behind for a PDF watermark settings panel that binds to a WatermarkPDFViewModel, keeps the
 * last text of its scale and page-number boxes, and relays the view model's print-ticket change
 * notification. Init must come first: it creates the view model, sets it as the DataContext and
 * seeds the two mBefore fields from the ticket as plain integer strings. On each edit, the
 * text-changed handlers pass those fields by reference to SPDUtility.TextChanged_UnsignedInt32. A
 * PasswordBox handler selects all of the box's content only when it holds Define.DmyPasswordText.
 * The remaining public methods delegate to the view model, and the event attaches one receiver to
 * the view model only while it has subscribers.
 */
namespace SyvaVel.View
{
    using System;
    using SPDUILib.PrintTicket;
    using System.Windows;
    using System.Windows.Controls;
    using SyvaVel.Model;
    using SyvaVel.ViewModel;
    using System.Reflection;

    /// <summary>
    /// WatermarkPDF.xaml の相互作用ロジック
    /// WatermarkPDF.xaml Interaction logic
    /// </summary>
    public partial class WatermarkPDF : UserControl
    {
        /// <summary>
        /// Null until Init runs, and every other public member and the event accessors rely on it
        /// being set.
        /// </summary>
        private WatermarkPDFViewModel mViewModel;
        /// <summary>
        /// Previous texts of the scale and page-number boxes, handed by reference to the SPDUtility
        /// helper so it can read and replace them.
        /// </summary>
        private string mBeforePDFWmScale = "";
        private string mBeforePDFPageNum = "";
        /// <summary>
        /// コンストラクタ
        /// Constructor
        /// </summary>
        public WatermarkPDF()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 初期化
        /// Init
        /// </summary>
        /// <param name="context">アダプタで作成したものを引数にする</param>
        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mViewModel = new WatermarkPDFViewModel(context);
            this.DataContext = this.mViewModel;

            // Both values are shown unscaled, so a ticket scale of 150 appears as 150 and page
            // number 3 appears as 3.
            int value = 0;
            context.ticket.Get(SettingIdentifier.WATERMARK_PDF_SCALE, ref value);
            mBeforePDFWmScale = value.ToString();

            context.ticket.Get(SettingIdentifier.WATERMARK_PDF_PAGE_NUMBER, ref value);
            mBeforePDFPageNum = value.ToString();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Viewのプロパティ更新メソッド
        /// View propety update method
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // View model properties are refreshed before its child views.
            mViewModel.PropertyUpdate();
            mViewModel.PropertyUpdateChildView();
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// インポート時の更新処理
        /// Update function at import
        /// </summary>
        public void Imported()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Only the view model is told about the import; mBeforePDFWmScale and
            // mBeforePDFPageNum are not reseeded here.
            mViewModel.Imported();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 設定値チェック
        /// check settings function
        /// </summary>
        public Int64 CheckInvalidValue()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The Int64 flag is passed back unchanged from the view model.
            Int64 downlevelFlag = mViewModel.CheckInvalidValue();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return downlevelFlag;
        }

        #region パスワード PasswordBox

        /// <summary>
        ///全選択
        /// Select all
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        public void SelectAll(object sender, object e)
        {
            // The cast uses sender rather than e.Source, so this must be attached directly to a
            // PasswordBox or it throws InvalidCastException. The e argument is not used.
            PasswordBox tex = (PasswordBox)sender;
            // The content is selected only when the password equals Define.DmyPasswordText
            // exactly; any other password is left as it is.
            if (tex.Password == Define.DmyPasswordText)
                tex.SelectAll();
        }
        #endregion    //パスワード PasswordBox  // PasswordBox

        #region テキストボックス Textbox

        private void PDFWmScale_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Both boxes use TextChanged_UnsignedInt32 with their own mBefore field, which matches
            // the integer strings Init stored.
            TextBox tex = (TextBox)e.Source;
            SPDUtility.TextChanged_UnsignedInt32(ref tex, ref mBeforePDFWmScale);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void PDFWmPageNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            TextBox tex = (TextBox)e.Source;
            SPDUtility.TextChanged_UnsignedInt32(ref tex, ref mBeforePDFPageNum);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion    //テキストボックス Textbox  // Textbox

        #region 親子関係のイベント Parent-child event
        private event Action<Int64> mOnEventChangedPrintTicket;
        /// <summary>
        /// プリントチケット更新要求
        /// Update print ticket request
        /// </summary>
        public event Action<Int64> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // The first subscriber hooks the receiver onto the view model; later subscribers
                // only join the local delegate.
                if (null == mOnEventChangedPrintTicket)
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

                // The last removal unhooks the receiver so the view model no longer calls back
                // into this control.
                if (null == mOnEventChangedPrintTicket)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// プリントチケット更新要求ハンドラ
        /// Update print ticket request handler
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Forwards the view model's Int64 flag unchanged to subscribers, if any remain.
            if (null != this.mOnEventChangedPrintTicket)
            {
                this.mOnEventChangedPrintTicket(conflictedFlag);
            }

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion    //親子関係のイベント Parent-child event  // Parent-child event
    }
}
