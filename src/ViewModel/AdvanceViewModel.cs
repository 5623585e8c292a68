using SyvaVel.Model;
using SPDUILib.PrintTicket;
using System.Collections.ObjectModel;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// 画面【詳細設定】のビューモデル
    /// Each item is shown as the queue's AdvancedUI bits say (QueueProperties.Advance*). The ticket holds
    /// Resolution, PostProcessing, TempOutputPath and Silent (driver mode); the log level and folder
    /// (queue LogFlag, LogPath) and the archive setting (read with SPDUIUtilOperate.SPDOp_GetArchive)
    /// live outside the ticket: the page keeps what the user chose, and the window writes it.
    /// </summary>
    public class AdvanceViewModel : ViewModelBase
    {
        /// <summary>
        /// コンテキストオブジェクト
        /// </summary>
        private SPDContext mContext;
        /// <summary>
        /// キューのAdvancedUI
        /// </summary>
        private int mAdvancedUI;
        /// <summary>
        /// プリンタ解像度の項目
        /// </summary>
        private ObservableCollection<ViewContent> mPrinterResolutionList;
        /// <summary>
        /// ドライバモードの項目
        /// </summary>
        private ObservableCollection<ViewContent> mDriverModeList;
        /// <summary>
        /// ログ出力レベル (キューのLogFlag、ユーザーの選択)
        /// </summary>
        private int mLogFlag;
        /// <summary>
        /// ログ出力先 (キューのLogPath、ユーザーの選択)
        /// </summary>
        private string mLogPath;
        /// <summary>
        /// アーカイブ設定 (開始時)
        /// </summary>
        private bool mInitArchive;
        /// <summary>
        /// アーカイブ設定 (ユーザーの選択)
        /// </summary>
        private bool mArchive;

        /// <summary>
        /// 画面【詳細設定】のビューモデルのコンストラクタ
        /// </summary>
        /// <param name="context">コンテキストオブジェクト</param>
        public AdvanceViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mContext = context;
            // Read once. The visibility of the items does not follow later changes to the queue.
            mAdvancedUI = mContext.queuePropBag.AdvancedUI.Get();
            mPrinterResolutionList = SPDUtility.GetViewContentList(ParamDefResourceMap.Resolution, mContext);
            mDriverModeList = SPDUtility.GetViewContentList(ParamDefResourceMap.Silent, mContext);
            mLogFlag = mContext.queuePropBag.LogFlag.Get();
            // A null path becomes "", so the checks below only need to compare against "".
            mLogPath = mContext.queuePropBag.LogPath.Get() ?? "";
            // The archive is read only where the page shows it (SPDUIUtil.exe; its exit code is the state).
            if (IsShown(QueueProperties.AdvanceDriverBehivor))
            {
                // The printer name is quoted so a name with spaces reaches SPDUIUtil.exe as one
                // argument.
                int archive = SPDUtility.LaunchSPDUIUtil(SPDUIUtilOperate.SPDOp_GetArchive + " \"" + mContext.printerName + "\"", false);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetArchive,{0}", archive.ToString());
                // Any exit code other than GetArchiveEnabled reads as off.
                mInitArchive = (archive == Define.GetArchiveEnabled);
            }
            // Both start equal, so IsArchiveEnabledChange reports no change until the user toggles
            // the box. When the item is hidden, both stay false.
            mArchive = mInitArchive;

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// AdvancedUIのビットが立っているか
        /// </summary>
        private bool IsShown(int bit)
        {
            return (mAdvancedUI & bit) != 0;
        }

        /// <summary>
        /// 表示状態 (Visibilityの名前)
        /// </summary>
        private string ShownAs(int bit)
        {
            return IsShown(bit) ? "Visible" : "Collapsed";
        }

        /// <summary>
        /// 読込ボタン押下時: 表示はPrintTicketから読み直す (PropertyUpdate)、キューの値は保持したまま
        /// </summary>
        public void Imported()
        {
            // Nothing is loaded here. Ticket-backed properties read the ticket on every get, and
            // the log and archive choices the user made are kept across an import.
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 不正値の確認: 表示中の後処理(読めるファイル)、ログ出力先と一時フォルダ(書けるフォルダ)
        /// </summary>
        /// <returns>INVALID_CHECK_LIST_PATH と該当するビット、無ければ0</returns>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            long result = 0;
            string postProcessing = PostProcessingContent;
            // Hidden items and empty paths are not checked. Only a path that is filled in and
            // shown must be readable or writable.
            if (IsShown(QueueProperties.AdvancePostProcess) && postProcessing != "" && !SPDUtility.HasPermission(postProcessing, SPDUtility.SPDRight.Read))
            {
                // The general path bit and the item's bit are always set together. Several items
                // may fail in one call, each adding its bit.
                result |= SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_POSTPROCESSING;
            }
            if (IsShown(QueueProperties.AdvanceLog) && mLogPath != "" && !SPDUtility.HasPermission(mLogPath, SPDUtility.SPDRight.Write))
            {
                result |= SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_LOGOUTPUTPATH;
            }
            string tempPath = TempPathContent;
            if (IsShown(QueueProperties.AdvanceTempFolder) && tempPath != "" && !SPDUtility.HasPermission(tempPath, SPDUtility.SPDRight.Write))
            {
                result |= SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_TEMPOUTPUTPATH;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", result.ToString());
            return result;
        }

        /// <summary>
        /// アーカイブ設定が変更されたか
        /// </summary>
        /// <param name="status">設定する値 (有効: Define.SetArchiveEnabled、無効: 0)</param>
        /// <returns>開始時から変更されていればtrue</returns>
        public bool IsArchiveEnabledChange(ref int status)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The status is set even when nothing changed, so the caller always gets the value of
            // the current choice.
            status = mArchive ? Define.SetArchiveEnabled : 0;
            bool change = (mArchive != mInitArchive);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0},{1}", change.ToString(), status.ToString());
            return change;
        }

        /// <summary>
        /// PrintTicketの文字列
        /// </summary>
        private string GetText(SettingIdentifier id)
        {
            // If Get leaves the text untouched on error, an empty string is returned.
            string text = "";
            long result = mContext.ticket.Get(id, ref text);
            if (result != (long)PrintTicketReturnValue.NO_ERROR)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0},{1}", id.ToString(), result.ToString());
            }
            return text;
        }

        /// <summary>
        /// PrintTicketに設定 (失敗はメッセージを出し、値は変わらない)
        /// </summary>
        private void SetValue(SettingIdentifier id, string text, int number, string propertyName)
        {
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1},{2}", id.ToString(), text, number.ToString());
            long err = 0;
            // A null text selects the numeric overload. Text setters pass value ?? "", so clearing
            // a text box writes "" rather than the number 0.
            long result = (text != null) ? mContext.ticket.Set(id, text, ref err, CheckTarget.ALL) : mContext.ticket.Set(id, number, ref err, CheckTarget.ALL);
            if (result != (long)PrintTicketReturnValue.NO_ERROR)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", id.ToString(), result.ToString());
                if (text != null)
                {
                    SPDPtErrMessage.OutputMessage(mContext, id, text, result);
                }
                else
                {
                    SPDPtErrMessage.OutputMessage(mContext, id, number, result);
                }
            }
            // Raised even when the set fails, so the view reads the ticket again and shows the
            // value that was kept.
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 一覧の選択位置: PrintTicketの値の項目 (無ければ負)
        /// </summary>
        private int GetSelected(SettingIdentifier id, ObservableCollection<ViewContent> list)
        {
            int value = 0;
            long result = mContext.ticket.Get(id, ref value);
            if (result != (long)PrintTicketReturnValue.NO_ERROR)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0},{1}", id.ToString(), result.ToString());
            }
            return SPDUtility.GetIndexOfViewContent(list, value);
        }

        #region プリンタ解像度
        /// <summary>
        /// プリンタ解像度の表示状態
        /// </summary>
        public string PrinterResolutionVisibility
        {
            get { return ShownAs(QueueProperties.AdvanceResolution); }
        }

        /// <summary>
        /// プリンタ解像度の項目
        /// </summary>
        public ObservableCollection<ViewContent> PrinterResolutionContent
        {
            get { return mPrinterResolutionList; }
        }

        /// <summary>
        /// プリンタ解像度の選択
        /// </summary>
        public int PrinterResolutionSelected
        {
            get { return GetSelected(SettingIdentifier.Resolution, mPrinterResolutionList); }
            set
            {
                // An index outside the list, such as -1 when the selection is cleared, is ignored,
                // and no change is raised.
                if (0 <= value && value < mPrinterResolutionList.Count)
                {
                    SetValue(SettingIdentifier.Resolution, null, mPrinterResolutionList[value].Value, "PrinterResolutionSelected");
                }
            }
        }
        #endregion

        #region 後処理
        /// <summary>
        /// 【後処理】ラベル
        /// </summary>
        public string PostProcessingLabel
        {
            get { return mContext.langMgr.LoadString(498); }
        }

        /// <summary>
        /// 後処理の表示状態
        /// </summary>
        public string PostProcessingVisibility
        {
            get { return ShownAs(QueueProperties.AdvancePostProcess); }
        }

        /// <summary>
        /// 後処理コマンド
        /// </summary>
        public string PostProcessingContent
        {
            get { return GetText(SettingIdentifier.PostProcessing); }
            set { SetValue(SettingIdentifier.PostProcessing, value ?? "", 0, "PostProcessingContent"); }
        }
        #endregion

        #region ログ
        /// <summary>
        /// ログの表示状態
        /// </summary>
        public string LogVisibility
        {
            get { return ShownAs(QueueProperties.AdvanceLog); }
        }

        /// <summary>
        /// ログ出力レベル (整数でない入力は保持しない)
        /// </summary>
        public string LogFlagContent
        {
            get { return mLogFlag.ToString(); }
            set
            {
                int logFlag;
                // Input that is negative or not an integer keeps the previous level. For example,
                // "abc" leaves 3, and the box shows 3 again.
                if (int.TryParse(value, out logFlag) && logFlag >= 0)
                {
                    mLogFlag = logFlag;
                }
                OnPropertyChanged("LogFlagContent");
            }
        }

        /// <summary>
        /// 【ログ出力先】ラベル
        /// </summary>
        public string LogPathLabel
        {
            get { return mContext.langMgr.LoadString(506); }
        }

        /// <summary>
        /// ログ出力先
        /// </summary>
        public string LogPathContent
        {
            get { return mLogPath; }
            set
            {
                mLogPath = value ?? "";
                OnPropertyChanged("LogPathContent");
            }
        }
        #endregion

        #region 一時フォルダ
        /// <summary>
        /// 【一時フォルダ】ラベル
        /// </summary>
        public string TempPathLabel
        {
            get { return mContext.langMgr.LoadString(509); }
        }

        /// <summary>
        /// 一時フォルダの表示状態
        /// </summary>
        public string TempPathVisibility
        {
            get { return ShownAs(QueueProperties.AdvanceTempFolder); }
        }

        /// <summary>
        /// 一時フォルダ
        /// </summary>
        public string TempPathContent
        {
            get { return GetText(SettingIdentifier.TempOutputPath); }
            set { SetValue(SettingIdentifier.TempOutputPath, value ?? "", 0, "TempPathContent"); }
        }
        #endregion

        #region ドライバモード、アーカイブ
        /// <summary>
        /// ドライバモードとアーカイブの表示状態
        /// </summary>
        public string DriverModeVisibility
        {
            get { return ShownAs(QueueProperties.AdvanceDriverBehivor); }
        }

        /// <summary>
        /// ドライバモードの項目
        /// </summary>
        public ObservableCollection<ViewContent> DriverModeContent
        {
            get { return mDriverModeList; }
        }

        /// <summary>
        /// ドライバモードの選択
        /// </summary>
        public int DriverModeSelected
        {
            get { return GetSelected(SettingIdentifier.Silent, mDriverModeList); }
            set
            {
                if (0 <= value && value < mDriverModeList.Count)
                {
                    SetValue(SettingIdentifier.Silent, null, mDriverModeList[value].Value, "DriverModeSelected");
                }
            }
        }

        /// <summary>
        /// アーカイブ設定 (ユーザーの選択)
        /// </summary>
        public bool ArchiveContent
        {
            get { return mArchive; }
            set
            {
                mArchive = value;
                OnPropertyChanged("ArchiveContent");
            }
        }
        #endregion
    }
}
