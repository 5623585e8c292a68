using SyvaVel.Model;
using SyvaVel.ViewModel;
using System.Windows;
using SPDUILib;
using SPDUILib.PrintTicket;

namespace SyvaVel
{
    /// <summary>
    /// SecurityCompletionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SecurityCompletionDialog : Window
    {
        /// <summary>ViewModel</summary>
        private SecurityCompletionDialogViewModel mViewModel = null;

        /// <summary>印刷チケット設定</summary>
        SPDPrintTicket mPrintTicket = null;


        /// <summary>
        /// Driver context for this dialog; starts null, so anything reading it must allow for it
        /// not being set.
        /// </summary>
        SyvaVel.Model.SPDContext mContext = null;

        string mFilePath = null;

        /// <summary>
        /// Stays false unless the dialog is closed with OK, so any other close counts as not OK.
        /// </summary>
        private bool mIsCloseReasonOK = false;
    }
}
