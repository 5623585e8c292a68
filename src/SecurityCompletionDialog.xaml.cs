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
        SPDContext mContext = null;

        string mFilePath = null;

        /// <summary>
        /// Stays false unless the dialog is closed with OK, so any other close counts as not OK.
        /// </summary>
        private bool mIsCloseReasonOK = false;

        /// <summary>Print Schema framework namespace of the ticket file's elements</summary>
        private static readonly System.Xml.Linq.XNamespace psfNs = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        /// <summary>Prefix of the print-ticket library's own names (spd:DocumentSecurity and its options)</summary>
        private const string skyNs = "spd";

        /// <summary>
        /// Built-in PrintCapabilities (there is no queue at print time): the document-security feature, so that the
        /// ticket file's security type, password and recipients can be read and written.
        /// </summary>
        private const string mDummyPrintCapabilities =
            "<psf:PrintCapabilities xmlns:psf=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework\"" +
            " xmlns:psk=\"http://schemas.microsoft.com/windows/2003/08/printing/printschemakeywords\"" +
            " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"" +
            " xmlns:spd=\"urn:syvavel:printing:settings\" version=\"1\">" +
            "<psf:Feature name=\"spd:DocumentSecurity\">" +
            "<psf:Property name=\"psf:SelectionType\"><psf:Value xsi:type=\"xsd:QName\">psk:PickOne</psf:Value></psf:Property>" +
            "<psf:Option name=\"spd:None\" />" +
            "<psf:Option name=\"spd:Password\">" +
            "<psf:ScoredProperty name=\"spd:UserPasswordString\"><psf:Value xsi:type=\"xsd:string\"></psf:Value></psf:ScoredProperty>" +
            "<psf:ScoredProperty name=\"spd:SL\"><psf:Value xsi:type=\"xsd:integer\">0</psf:Value></psf:ScoredProperty>" +
            "</psf:Option>" +
            "<psf:Option name=\"spd:PKI\">" +
            "<psf:ScoredProperty name=\"spd:Recipients\"><psf:Value xsi:type=\"xsd:string\"></psf:Value></psf:ScoredProperty>" +
            "</psf:Option>" +
            "</psf:Feature>" +
            "</psf:PrintCapabilities>";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="printerName">printer of the job</param>
        /// <param name="filePath">ticket file to complete</param>
        public SecurityCompletionDialog(string printerName, string filePath)
        {
            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();
            mFilePath = filePath;

            SyvaVel.Model.Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
