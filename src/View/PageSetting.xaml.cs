/*
 * Hosts the page-setup panel, which binds to a view model built from the shared context and the
 * layout preview view, and guards four numeric text boxes. Init must run before PropertyUpdate or
 * any subscription to OnEventChangedPrintTicket, because both dereference mViewModel. Init also
 * seeds one last-accepted string per text box from the print ticket, scaling each stored integer
 * into the text format the box shows. Each TextChanged handler passes its box together with its
 * own string to an SPDUtility helper by ref, so the helper can both read the last accepted value
 * and replace it. The public event relays the view model's print-ticket notifications through a
 * private backing event. The receiver is attached to the view model on the first subscription and
 * detached when the last subscription is removed.
 */
namespace SyvaVel.View
{
    /***********************************************************************/
    /// <summary>
    /// ページ設定クラス
    /// </summary>
    /***********************************************************************/
    public partial class PageSetting : System.Windows.Controls.UserControl
    {
        /*******************************************************************/
        // メンバ変数
        /*******************************************************************/
        /// <summary>
        /// ビューモデル
        /// </summary>
        SyvaVel.ViewModel.PageSettingViewModel mViewModel;

        /// <summary>
        /// 用紙サイズ横幅(変更前)
        /// </summary>
        private string mBeforePageSizeWidth = "";

        /// <summary>
        /// 用紙サイズ縦幅(変更前)
        /// </summary>
        private string mBeforePageSizeHeight = "";

        /// <summary>
        /// 綴じ付け余白(変更前)
        /// </summary>
        private string mBeforeMargin = "";

        /// <summary>
        /// スケール(変更前)
        /// </summary>
        private string mBeforeScale = "";


        /*******************************************************************/
        // メソッド
        /*******************************************************************/

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PageSetting()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // 画面要素の初期化
            this.InitializeComponent();

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// ページ設定画面の初期化
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="layoutPreviewView">レイアウトプレビュー画面</param>
        public void Init(SyvaVel.Model.SPDContext context, SyvaVel.View.LayoutPreview layoutPreviewView)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // モデル、ビュー、ビューモデルのデータバインド
            mViewModel = new SyvaVel.ViewModel.PageSettingViewModel(context, layoutPreviewView);
            // The view model also receives layoutPreviewView, so the preview control is handed
            // over here rather than bound separately.
            DataContext = mViewModel;

            //  印刷属性更新に伴う、画面更新
            int beforeData = 0;
            // One int, beforeData, is reused for all four ticket reads, each passed by ref. Each
            // value is turned into a string before the next read overwrites it.
            context.ticket.Get((SPDUILib.PrintTicket.SettingIdentifier)SyvaVel.Model.TicketDefinitions.FLD_BEFORE_PAGE_SIZE_WIDTH, ref beforeData);
            // The width is stored as an integer in thousandths and shown with one decimal. For
            // example, 210000 / 1000.0 = 210.0 gives "210.0". "F1" formats with the current
            // culture's decimal separator.
            mBeforePageSizeWidth = ((double)beforeData / 1000.0).ToString("F1");
            context.ticket.Get((SPDUILib.PrintTicket.SettingIdentifier)SyvaVel.Model.TicketDefinitions.FLD_BEFORE_PAGE_SIZE_HEIGHT, ref beforeData);
            // The height uses the same thousandths scaling. For example, 297000 gives "297.0".
            mBeforePageSizeHeight = ((double)beforeData / 1000.0).ToString("F1");
            context.ticket.Get((SPDUILib.PrintTicket.SettingIdentifier)SyvaVel.Model.TicketDefinitions.FLD_MARGIN, ref beforeData);
            // The margin is stored in tenths, so it is divided by 10 instead of 1000. For example,
            // 125 gives "12.5".
            mBeforeMargin = ((double)beforeData / 10.0).ToString("F1");
            context.ticket.Get((SPDUILib.PrintTicket.SettingIdentifier)SyvaVel.Model.TicketDefinitions.FLD_SCALE, ref beforeData);
            // The scale is kept as a plain integer string, such as "100", which matches the
            // integer check used in Scale_TextChanged.
            mBeforeScale = beforeData.ToString();

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 状態のプロパティ更新
        /// </summary>
        public void PropertyUpdate()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // The view model's own properties are refreshed before those of its child views.
            mViewModel.PropertyUpdate();
            mViewModel.PropertyUpdateChildView();

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 用紙サイズ横幅TextChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void PaperSizeWidth_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            System.Windows.Controls.TextBox sourceTextBox = (System.Windows.Controls.TextBox)e.Source;
            // Each handler must pass its own last-accepted field. Passing another box's field
            // would restore or store the wrong value.
            SyvaVel.Model.SPDUtility.TextChanged_UnsignedDouble(ref sourceTextBox, ref mBeforePageSizeWidth);

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }
        /// <summary>
        /// 用紙サイズ縦幅TextChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void PaperSizeHeight_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            System.Windows.Controls.TextBox sourceTextBox = (System.Windows.Controls.TextBox)e.Source;
            // The height box follows the same unsigned-decimal rule as the width box, with its own
            // saved string.
            SyvaVel.Model.SPDUtility.TextChanged_UnsignedDouble(ref sourceTextBox, ref mBeforePageSizeHeight);

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 余白TextChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void Margin_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            System.Windows.Controls.TextBox sourceTextBox = (System.Windows.Controls.TextBox)e.Source;
            // The margin box is checked as an unsigned decimal, which matches the one-decimal text
            // seeded in Init.
            SyvaVel.Model.SPDUtility.TextChanged_UnsignedDouble(ref sourceTextBox, ref mBeforeMargin);

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 拡大縮小率TextChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void Scale_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            System.Windows.Controls.TextBox sourceTextBox = (System.Windows.Controls.TextBox)e.Source;
            // Scale uses the Int32 variant because Init seeds it as a whole number with no decimal
            // part.
            SyvaVel.Model.SPDUtility.TextChanged_UnsignedInt32(ref sourceTextBox, ref mBeforeScale);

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
                // model exactly once, when the first handler arrives.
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

                // Removing a handler that is not present leaves the delegate unchanged.
                mOnEventChangedPrintTicket -= value;
                // The delegate becomes null only after the last handler is removed. At that point
                // the view model is told to stop calling this control.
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

            // The guard avoids invoking a null delegate if the view model raises the event while
            // no handler is attached.
            if (mOnEventChangedPrintTicket != null)
            {
                // conflictedFlag is passed through unchanged from the view model to each
                // subscriber.
                mOnEventChangedPrintTicket(conflictedFlag);
            }

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }
    }
}
