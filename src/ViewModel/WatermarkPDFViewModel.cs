using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using SPDUILib.PrintTicket;
using SyvaVel.Model;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// View model of the PDF watermark page: the PDF file, its password, the scale and the page number, all
    /// kept in mContext.ticket. The password is stored encrypted with a random salt length, kept beside it,
    /// as the time stamp page stores its licence password.
    /// </summary>
    internal class WatermarkPDFViewModel : ViewModelBase
    {
        #region メンバ変数
        private SPDContext mContext;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WatermarkPDFViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            PDFWmFilePathBrowseButtonCommand = new DelegateCommand(OnPDFWmFilePathBrowseButton);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region 公開関数
        /// <summary>
        /// The PDF page holds no child view: nothing to refresh beyond its own properties.
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// インポート: the page keeps nothing beside the ticket, so an import leaves nothing to reset.
        /// </summary>
        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 入力チェック: a missing file gives the PDF-path bits; a password that does not open the file gives
        /// the PDF-password bit (no password is needed for a file that is not protected); 0 means valid.
        /// </summary>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long invalidFlag = 0;
            string path = PDFWmFilePathContent;
            if (!File.Exists(path))
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "No Exist,{0}", path);
                invalidFlag |= SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_PDFWATERMARKPATH;
            }
            else
            {
                string password = GetPassword();
                int result = SPDUtility.CheckPDFPassword(password, path);
                if (result != 0 && !(password == "" && result == SPDUtility.INVALID_PASSWORD))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Password does not open,{0},{1}", path, result.ToString());
                    invalidFlag |= SPDPtErrMessage.INVALID_CHECK_LIST_INVALID_PDFWATERMARKPASS;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", invalidFlag.ToString());
            return invalidFlag;
        }
        #endregion

        #region 親子関係のイベント Parent-child event
        private event Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// プリントチケット更新要求
        /// </summary>
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// Validates the whole ticket after a change and passes the conflict flags on.
        /// </summary>
        private void UpdatePrintTicket()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region PDFファイル PDF file
        public string PDFWmFilePathLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(195);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }

        public string PDFWmFilePathContent
        {
            get
            {
                string path = "";
                long result = mContext.ticket.Get(SettingIdentifier.WATERMARK_PDF_PATH, ref path);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", path);
                return path;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictedFlag = 0;
                long result = mContext.ticket.Set(SettingIdentifier.WATERMARK_PDF_PATH, value, ref conflictedFlag, CheckTarget.DEFAULT);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.WATERMARK_PDF_PATH, value, result);
                }
                OnPropertyChanged("PDFWmFilePathContent");
                UpdatePrintTicket();
            }
        }

        public string PDFWmFilePathBrowseButtonContent
        {
            get
            {
                string label = mContext.langMgr.LoadString(485);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }

        public ICommand PDFWmFilePathBrowseButtonCommand { get; private set; }

        /// <summary>
        /// The chosen file goes through PDFWmFilePathContent.
        /// </summary>
        private void OnPDFWmFilePathBrowseButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    PDFWmFilePathContent = dialog.FileName;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region パスワード Password
        /// <summary>
        /// The getter never gives the stored text: the placeholder when a password is stored, else "". The
        /// setter encrypts a new password with a new salt length and stores both; "" clears it.
        /// </summary>
        public string PDFWmPasswordContent
        {
            get
            {
                string pass = "";
                long result = mContext.ticket.Get(SettingIdentifier.WATERMARK_PDF_PASSWORD, ref pass);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                return pass != "" ? Define.DmyPasswordText : "";
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "Pass Length:{0}", value.Length.ToString());
                long conflictedFlag = 0;
                int saltLength = SPDUtility.GetRandamNum(0, 8);
                string cipher = SPDUtility.EncryptPassword(value, saltLength);
                if (value != "" && cipher == "")
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "EncryptString Error");
                }
                long result = mContext.ticket.Set(SettingIdentifier.WATERMARK_PDF_PASSWORD, cipher, ref conflictedFlag, CheckTarget.DEFAULT);
                if (result == 0)
                {
                    // The salt length is written only with the ciphertext it belongs to.
                    result = mContext.ticket.Set(SettingIdentifier.WATERMARK_PDF_CODE, saltLength, ref conflictedFlag, CheckTarget.DEFAULT);
                }
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0}", result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.WATERMARK_PDF_PASSWORD, "", result);
                }
                OnPropertyChanged("PDFWmPasswordContent");
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// The stored password decrypted with its salt length; "" when none is stored.
        /// </summary>
        private string GetPassword()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            string cipher = "";
            int saltLength = 0;
            mContext.ticket.Get(SettingIdentifier.WATERMARK_PDF_PASSWORD, ref cipher);
            mContext.ticket.Get(SettingIdentifier.WATERMARK_PDF_CODE, ref saltLength);
            string password = SPDUtility.DecryptPassword(cipher, saltLength);
            if (cipher != "" && password == "")
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "DecryptString Error");
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return password;
        }
        #endregion

        #region 倍率・ページ番号 Scale, page number
        public string PDFWmScaleContent
        {
            get { return GetNumber(SettingIdentifier.WATERMARK_PDF_SCALE); }
            set
            {
                SetNumber(SettingIdentifier.WATERMARK_PDF_SCALE, value);
                OnPropertyChanged("PDFWmScaleContent");
            }
        }

        public string PDFWmPageNumContent
        {
            get { return GetNumber(SettingIdentifier.WATERMARK_PDF_PAGE_NUMBER); }
            set
            {
                SetNumber(SettingIdentifier.WATERMARK_PDF_PAGE_NUMBER, value);
                OnPropertyChanged("PDFWmPageNumContent");
            }
        }

        private string GetNumber(SettingIdentifier id)
        {
            int value = 0;
            long result = mContext.ticket.Get(id, ref value);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0},{1}", id.ToString(), result.ToString());
            }
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), value.ToString());
            return value.ToString();
        }

        /// <summary>
        /// Writes a whole number; text that is no number, or a value the ticket refuses (reported to the
        /// user), leaves the ticket as it was.
        /// </summary>
        private void SetNumber(SettingIdentifier id, string text)
        {
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), text);
            int value = 0;
            if (int.TryParse(text, out value))
            {
                long conflictedFlag = 0;
                long result = mContext.ticket.Set(id, value, ref conflictedFlag, CheckTarget.DEFAULT);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1},{2}", id.ToString(), value.ToString(), result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, id, value, result);
                }
            }
            UpdatePrintTicket();
        }
        #endregion
    }
}
