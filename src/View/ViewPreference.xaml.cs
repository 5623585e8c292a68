/*
 * Shows the print preference screen, binds it to its view model, and guards three text boxes
 * (display page, print page range, copies) against invalid typing. Each box has a remembered last
 * accepted text: Init seeds these values from the print ticket, and each TextChanged handler
 * either accepts the new text or puts the remembered one back. PropertyUpdate refreshes the view
 * model and its child views, and one view-model event, the changed print ticket, is relayed
 * outward with the same lazy attach and detach as the other views. Init must run before
 * PropertyUpdate or event subscription.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using SPDUILib.PrintTicket;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace SyvaVel.View
{
    /// <summary>
    /// Setting Screen
    /// </summary>
    public partial class ViewPreference : UserControl
    {
        private ViewPreferenceViewModel mViewModel;

        /// <summary>
        /// These three fields hold the last text accepted for each box, so invalid input can be
        /// undone; they start empty until Init fills them from the ticket.
        /// </summary>
        private string mBeforeDisplayPage = "";
        private string mBeforePrintPageRange = "";
        private string mBeforeNumCopies = "";
        /// <summary>
        /// Constructor
        /// </summary>
        public ViewPreference()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            this.InitializeComponent();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="context"></param>
        public void Init(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            this.mViewModel = new ViewPreferenceViewModel(context);
            this.DataContext = this.mViewModel;

            // テキストボックスの値を保持
            int iTmp = 0;
            // Both number settings are read into one int scratch variable and converted to text
            // right after each read, so the text box handlers can compare against them as strings.
            context.ticket.Get(SettingIdentifier.id_DisplayFacePage, ref iTmp);
            mBeforeDisplayPage = iTmp.ToString();
            // The copies value comes from the same ticket object as the display page, through the
            // same ref pattern.
            context.ticket.Get(SettingIdentifier.id_NumCopies, ref iTmp);
            mBeforeNumCopies = iTmp.ToString();

            // 文字列なのでそのまま
            context.ticket.Get(SettingIdentifier.SPD_SETTING_PRINTSETTING_SELECTLINE, ref mBeforePrintPageRange);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Update from Device
        /// </summary>
        public void PropertyUpdate()
        {
            // Refreshes the view model itself first and then its child views, so child views can
            // see the updated values.
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            this.mViewModel.PropertyUpdate();
            this.mViewModel.PropertyUpdateChildView();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }


        /// <summary>
        /// Passes the box and its remembered text by reference to the shared unsigned-integer
        /// helper, which can change either one.
        /// </summary>
        private void DisplayPage_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox textBox = (TextBox)e.Source;
            SPDUtility.TextChanged_UnsignedInt32(ref textBox, ref mBeforeDisplayPage);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Accepts page-range text made of digits, commas, hyphens and dollar signs and rejects
        /// anything else. For example, "1-3,5" is reduced to "135" and passes, while "2a" keeps the
        /// letter, fails, and is replaced by the last accepted text.
        /// </summary>
        private void PrintPageRange_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox textBox = (TextBox)e.Source;
            string strText = textBox.Text;
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TextBox,{0}", textBox.Text);

            // 入力文字列が無ければ戻る
            if (strText == "")
            {
                // An empty box is accepted as the new remembered value, so clearing the field is
                // allowed and is not undone.
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TextBox is Empty");
                this.mBeforePrintPageRange = textBox.Text;
                return;
            }

            // 入力文字列のカンマかハイフンを消して判定
            strText = strText.Replace(",", "");
            // Removing the separators before matching means only digits are left to check; a box
            // holding only separators, such as "-", becomes empty and still passes because the
            // pattern allows zero digits.
            strText = strText.Replace("-", "");
            strText = strText.Replace("$", "");
            bool bRet = false;

            try
            {
                bRet = System.Text.RegularExpressions.Regex.IsMatch(strText, "^[0-9]*$");
            }
            catch
            {
                // Any exception from the match is treated as invalid input, which causes the
                // earlier text to be restored.
                bRet = false;
            }

            if (bRet == true)
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TryParse:OK");
                // 値の更新
                this.mBeforePrintPageRange = textBox.Text;
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TryParse:NG");
                // 整数なら更新、整数以外ならキャンセルで保持している値を格納
                if (textBox.Text != "")
                {
                    // Writing Text here raises TextChanged again; the restored text was accepted
                    // before, so that second pass accepts it and the handler does not loop.
                    textBox.Text = this.mBeforePrintPageRange;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Uses the same unsigned-integer helper as the display page box, with its own remembered
        /// copies text.
        /// </summary>
        private void NumCopies_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox textBox = (TextBox)e.Source;
            SPDUtility.TextChanged_UnsignedInt32(ref textBox, ref mBeforeNumCopies);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }


        /// <summary>
        /// Changed Ticket
        /// </summary>
        private event Action<long> mOnEventChangedPrintTicket; // Delegate variable
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                // The receiver is attached to the view model only when the first outside handler
                // arrives, so the view model holds one reference back to this control however many
                // handlers there are.
                if (this.mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    this.mViewModel.OnEventChangedPrintTicket += this.OnEventChangedPrintTicketReceiver;
                }
                this.mOnEventChangedPrintTicket += value; // Operator
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                this.mOnEventChangedPrintTicket -= value;
                // Detaches from the view model once the last ticket handler is removed.
                if (this.mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    this.mViewModel.OnEventChangedPrintTicket -= this.OnEventChangedPrintTicketReceiver;
                }
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Forwards the view model's long flag unchanged to each outside handler.
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Distribution to Event of lead
            this.mOnEventChangedPrintTicket?.Invoke(conflictedFlag); // Call Invoke
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
