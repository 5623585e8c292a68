/*
 * Hosts a WPF settings panel whose bindings resolve against a view model built from the shared
 * context, and which filters what the user types into one range text box. Init must run before
 * PropertyUpdate, because PropertyUpdate calls into mViewModel, which stays null until Init
 * assigns it. Init also reads the ticket's stored range into mBeforeImagingRange. The TextChanged
 * handler treats that field as the last accepted text. It records each edit that becomes all
 * digits once commas, hyphens and dollar signs are removed, and it writes the recorded text back
 * over any other edit.
 */
namespace SyvaVel.View
{
    /***********************************************************************/
    /// <summary>
    /// 出力形式画面クラス
    /// </summary>
    /***********************************************************************/
    public partial class OutputImage : System.Windows.Controls.UserControl
    {
        /*******************************************************************/
        // メンバ変数
        /*******************************************************************/
        /// <summary>
        /// ビューモデル
        /// </summary>
        SyvaVel.ViewModel.OutputImageViewModel mViewModel;

        /// <summary>
        /// 見開き連結範囲(変更前)
        /// </summary>
        private string mBeforeImagingRange;

        /*******************************************************************/
        // メソッド
        /*******************************************************************/

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OutputImage()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // 画面要素のの初期化
            this.InitializeComponent();

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }


        /// <summary>
        /// 出力形式画面の初期化
        /// </summary>
        /// <param name="context">コンテキスト</param>
        public void Init(SyvaVel.Model.SPDContext context)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // モデル、ビュー、ビューモデルのデータバインド
            mViewModel = new SyvaVel.ViewModel.OutputImageViewModel(context);
            // Setting DataContext makes the XAML bindings read from the new view model. The next
            // step reads the ticket's range by ref into mBeforeImagingRange, which gives the
            // TextChanged handler a value to restore before any edit has been accepted.
            DataContext = mViewModel;

            //  印刷属性更新に伴う、画面更新
            context.ticket.Get((SPDUILib.PrintTicket.SettingIdentifier)SyvaVel.Model.TicketDefinitions.FLD_BEFORE_IMAGING_RANGE, ref mBeforeImagingRange);

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 状態のプロパティ更新
        /// </summary>
        public void PropertyUpdate()
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // mViewModel is only set by Init, so calling this first throws a
            // NullReferenceException.
            mViewModel.PropertyUpdate();

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 見開き連結範囲TextChanged
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">TextChangedEventArgs</param>
        private void ImagingRange_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "START");

            // The cast assumes the handler is attached to a TextBox; any other event source throws
            // InvalidCastException.
            System.Windows.Controls.TextBox sourceTextBox = (System.Windows.Controls.TextBox)e.Source;
            string textStr = sourceTextBox.Text;

            SyvaVel.Model.Log.DEBUG(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "TextBox,{0}", textStr);

            // Empty text is accepted and recorded, so clearing the box is never reverted. A later
            // invalid entry then restores the empty string.
            if (textStr == "")
            {
                // 何もしない
                SyvaVel.Model.Log.DEBUG(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "TextBox is Empty");
                mBeforeImagingRange = sourceTextBox.Text;
                return;
            }

            // Commas, hyphens and dollar signs are the allowed separators, so removing them leaves
            // only what must be digits. For example, "1-3,5" becomes "135" and is accepted, while
            // "1a" stays "1a" and is rejected.
            textStr = textStr.Replace(",", "");
            textStr = textStr.Replace("-", "");
            textStr = textStr.Replace("$", "");
            bool isMatch = false;
            try
            {
                // The pattern also matches an empty string, so input made only of separators, such
                // as "-,", is accepted.
                isMatch = System.Text.RegularExpressions.Regex.IsMatch(textStr, @"^[0-9]*$");
            }
            catch
            {
                // A failure during matching is handled the same as a non-digit entry, so the
                // previous text is restored.
                isMatch = false;
            }

            if (isMatch)
            {
                // 数字の場合
                SyvaVel.Model.Log.DEBUG(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "TryParse:OK");
                // The original text, separators included, is recorded rather than the stripped
                // copy, so a later restore gives back exactly what the user typed.
                mBeforeImagingRange = sourceTextBox.Text;
            }
            else
            {
                // 数字じゃない場合
                SyvaVel.Model.Log.DEBUG(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "TryParse:NG");
                // 変更前に値に戻す
                if (sourceTextBox.Text != "")
                {
                    // Assigning Text raises TextChanged again. When the restored text is empty or
                    // was accepted earlier, that nested call records it and returns without making
                    // another change.
                    sourceTextBox.Text = mBeforeImagingRange;
                }
            }


            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name, "END");
        }
    }
}
