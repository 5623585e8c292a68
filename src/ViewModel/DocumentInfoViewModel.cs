/*
 * Backs the document-information page. It exposes title, author, subject and keyword text fields
 * and a metadata checkbox, each read from and written to the print ticket in the shared
 * SPDContext, plus localized captions. Every setter writes through ticket.Set, reports a failing
 * result, re-raises its own PropertyChanged and then runs UpdatePrintTicket. That step revalidates
 * conflicts, raises OnEventChangedPrintTicket with the resulting flag, and pushes the same flag
 * into the ConflictList child view created in the constructor. PropertyUpdateChildView lets an
 * outside caller refresh that child view through the same validation without raising the event.
 */
using SPDUILib.PrintTicket;
using SyvaVel.Model;
using SyvaVel.View;
using System.Reflection;
using System;

namespace SyvaVel.ViewModel
{
    class DocumentInfoViewModel : ViewModelBase
    {
        #region Member

        private SPDContext mContext;

        /// <summary>
        /// 競合子View
        /// </summary>
        private ConflictList mConflictListView;

        #endregion

        #region Constructor
        public DocumentInfoViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            this.mContext = context;

            //競合リストの個別化対応
            mConflictListView = new ConflictList();
            // Hands the child view the context and the managed-setting list looked up for the
            // DOCUMENTINFO navigation entry.
            mConflictListView.Init(mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.DOCUMENTINFO));
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #endregion

        #region Method

        /// <summary>
        /// Mask tested against the ticket's stored conflict flag in IsEnableMetadataCheckBox. When
        /// SPDUtility.IsOnBitFlag reports it as on, the metadata checkbox is disabled.
        /// </summary>
        private const long SPDCCONFLICT_INFO_BIT_FLAG = 0x0000007E00000000;


        /// <summary>
        /// 競合チェック+ConflictList更新を行い、
        /// PropertyChangedを発火させ、表示反映を行う
        /// </summary>
        private void UpdatePrintTicket()
        {
            // ValidateConflict writes the conflict flag into this local through the ref argument.
            // The local keeps 0 if the call does not write to it.
            long tmpconflict = 0;
            mContext.ticket.ValidateConflict(ref tmpconflict);
            // Event subscribers receive the fresh flag before the child view is updated.
            OnEventChangedPrintTicketReceiver(tmpconflict);

            //競合リストの個別対応
            mConflictListView.SetConflictFlag(tmpconflict);
            // The flag is stored first, then the child view is asked to refresh. The final
            // OnPropertyChanged re-announces the ConflictListView property to bindings on this
            // view model.
            mConflictListView.PropertyUpdate();
            OnPropertyChanged("ConflictListView");
        }

        /// <summary>
        /// MW側からの呼び出しでプロパティUpdateをかけるのをここ経由にする
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Runs the same validation and child refresh as UpdatePrintTicket, but raises neither
            // OnEventChangedPrintTicket nor a ConflictListView change. Subscribers therefore hear
            // nothing from this path.
            long tmpconflict = 0;
            mContext.ticket.ValidateConflict(ref tmpconflict);
            mConflictListView.SetConflictFlag(tmpconflict);
            mConflictListView.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region イベント受信
        private event Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// The explicit accessors only add tracing around combining and removing handlers on the
        /// private delegate. Adding the same handler twice makes it run twice, as with normal
        /// delegate combination.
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
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The null-conditional call makes raising the event with no subscribers a no-op.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region Property

        /// <summary>
        /// ConflictListViewが子ビューで独立して実装したので、
        /// View側からは独立したもので競合処理を行えるようにつくる
        /// </summary>
        public ConflictList ConflictListView
        {
            get
            {
                return mConflictListView;
            }
        }

        /// <summary>ドキュメント情報</summary>
        public string DocumentInfoLabel
        {
            get
            {
                // Captions in this class are fetched by resource id from the context's language
                // manager on every read.
                string documentInfo = mContext.langMgr.LoadString(309);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", documentInfo);
                return documentInfo;
            }
        }
        /// <summary>タイトル</summary>
        public string TitleLabel
        {
            get
            {
                string title = mContext.langMgr.LoadString(310);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", title);
                return title;
            }
        }
        /// <summary>タイトル欄</summary>
        public string TitleContent
        {
            get
            {
                // If Get returns nonzero, the code logs the error and still returns whatever the
                // local holds after the call. The binding therefore always receives a value from
                // this getter.
                string titleContent = "";
                long ret = mContext.ticket.Get(SettingIdentifier.SI_DOCINFO_TITLE, ref titleContent);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", titleContent);
                return titleContent;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictStatus = 0;
                // A nonzero return is logged with the rejected text, then handed to
                // SPDPtErrMessage.OutputMessage together with the setting id and the value.
                long ret = mContext.ticket.Set(SettingIdentifier.SI_DOCINFO_TITLE, value, ref conflictStatus, CheckTarget.FULL);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, ret.ToString());
                    //スペックダイアログ
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.SI_DOCINFO_TITLE, value, ret);
                }
                // This is raised even after a failed Set. Because the getter reads back from the
                // ticket, the text box then shows what the ticket holds rather than the typed
                // text. UpdatePrintTicket afterwards revalidates conflicts for the new ticket
                // state.
                OnPropertyChanged("TitleContent");
                UpdatePrintTicket();
            }
        }
        /// <summary>タイトル欄のテキストボックス最大文字数</summary>
        public int TitleTextBoxMaxLen
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 256.ToString());
                // This is a fixed limit for the title box; the author, subject and keyword boxes
                // return the same 256.
                return 256;
            }
        }
        /// <summary>起案者</summary>
        public string AuthorLabel
        {
            get
            {
                string author = mContext.langMgr.LoadString(311);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", author);
                return author;
            }
        }
        /// <summary>起案者欄</summary>
        public string AuthorContent
        {
            get
            {
                string authorContent = "";
                long ret = mContext.ticket.Get(SettingIdentifier.SI_DOCINFO_AUTHOR, ref authorContent);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", authorContent);
                return authorContent;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictStatus = 0;
                // Uses the same write, error-dialog and refresh sequence as the title setter,
                // applied to the author setting.
                long ret = mContext.ticket.Set(SettingIdentifier.SI_DOCINFO_AUTHOR, value, ref conflictStatus, CheckTarget.FULL);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, ret.ToString());
                    //スペックダイアログ
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.SI_DOCINFO_AUTHOR, value, ret);
                }
                OnPropertyChanged("AuthorContent");
                UpdatePrintTicket();
            }
        }
        /// <summary>起案者欄のテキストボックス最大文字数</summary>
        public int AuthorTextBoxMaxLen
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 256.ToString());
                return 256;
            }
        }
        /// <summary>件名</summary>
        public string SubjectLabel
        {
            get
            {
                string subject = mContext.langMgr.LoadString(312);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", subject);
                return subject;
            }
        }
        /// <summary>件名欄</summary>
        public string SubjectContent
        {
            get
            {
                string subjectContent = "";
                long ret = mContext.ticket.Get(SettingIdentifier.SI_DOCINFO_SUBJECT, ref subjectContent);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", subjectContent);
                return subjectContent;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictStatus = 0;
                // Uses the same sequence as the title setter, applied to the subject setting.
                long ret = mContext.ticket.Set(SettingIdentifier.SI_DOCINFO_SUBJECT, value, ref conflictStatus, CheckTarget.FULL);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, ret.ToString());
                    //スペックダイアログ
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.SI_DOCINFO_SUBJECT, value, ret);
                }
                OnPropertyChanged("SubjectContent");
                UpdatePrintTicket();
            }
        }
        /// <summary>件名欄のテキストボックス最大文字数</summary>
        public int SubjectTextBoxMaxLen
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 256.ToString());
                return 256;
            }
        }
        /// <summary>キーワード</summary>
        public string KeywordLabel
        {
            get
            {
                string keyword = mContext.langMgr.LoadString(313);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", keyword);
                return keyword;
            }
        }
        /// <summary>キーワード欄</summary>
        public string KeywordContent
        {
            get
            {
                string keywordContent = "";
                long ret = mContext.ticket.Get(SettingIdentifier.SI_DOCINFO_KEYWORD, ref keywordContent);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", keywordContent);
                return keywordContent;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictStatus = 0;
                // Uses the same sequence as the title setter, applied to the keyword setting.
                long ret = mContext.ticket.Set(SettingIdentifier.SI_DOCINFO_KEYWORD, value, ref conflictStatus, CheckTarget.FULL);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, ret.ToString());
                    //スペックダイアログ
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.SI_DOCINFO_KEYWORD, value, ret);
                }
                OnPropertyChanged("KeywordContent");
                UpdatePrintTicket();
            }
        }
        /// <summary>キーワード欄のテキストボックス最大文字数</summary>
        public int KeywordsTextBoxMaxLen
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 256.ToString());
                return 256;
            }
        }
        /// <summary>付加情報を保存する</summary>
        public bool MetadataCheckBox
        {
            get
            {
                int metadataCheckBoxStatus = 0;
                long ret = mContext.ticket.Get(SettingIdentifier.SI_METADATA, ref metadataCheckBoxStatus);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }
                // Only bits 16 to 23 (mask 0xff0000) decide the checkbox state, and other bits are
                // ignored. For example, 0x00010000 and 0x00ff0000 both read as checked, while
                // 0x0000ffff reads as unchecked.
                if ((metadataCheckBoxStatus & 0xff0000) == 0)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "False");
                    return false;
                }
                else
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "True");
                    return true;
                }

            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                long conflictStatus = 0;
                long ret;
                int metadataCheckBoxStatus = 0;
                //Ticketから現状のビットごと保持しておく。
                mContext.ticket.Get(SettingIdentifier.SI_METADATA, ref metadataCheckBoxStatus);
                if (value)
                {
                    // Checking turns on the whole byte. For example, 0x00000001 becomes
                    // 0x00ff0001.
                    metadataCheckBoxStatus |= 0xff0000;
                }
                else
                {
                    // The unchecked cast truncates the 64-bit literal to the int 0xff00ffff, so
                    // only that byte is cleared. For example, 0x00ff0001 becomes 0x00000001.
                    metadataCheckBoxStatus &= unchecked((int)0xffffffffff00ffff);
                }
                // The whole word, with the other bits taken from the earlier Get, is written back
                // so that only the checkbox byte changes.
                ret = mContext.ticket.Set(SettingIdentifier.SI_METADATA, metadataCheckBoxStatus, ref conflictStatus, CheckTarget.FULL);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", metadataCheckBoxStatus.ToString(), ret.ToString());
                    //スペックダイアログ
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.SI_METADATA, metadataCheckBoxStatus, ret);
                }
                // The getter is re-read from the ticket, so a rejected change shows the stored
                // state. Conflicts are then revalidated.
                OnPropertyChanged("MetadataCheckBox");
                UpdatePrintTicket();
            }
        }
        /// <summary>付加情報を保存する</summary>
        public string MetadataText
        {
            get
            {
                string metadataText = mContext.langMgr.LoadString(314);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", metadataText);
                return metadataText;
            }
        }
        /// <summary>
        /// 付加情報を保存する：設定できるかどうか
        /// </summary>
        public bool IsEnableMetadataCheckBox
        {
            get
            {
                //検証エンジンの結果を見る
                long conflictFlag = 0;
                // This reads the conflict flag stored in the ticket rather than running
                // ValidateConflict. After a failed read, the local is still tested as the call
                // left it.
                long ret = mContext.ticket.GetConflictFlag(ref conflictFlag);
                if (ret != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }
                if (SPDUtility.IsOnBitFlag(SPDCCONFLICT_INFO_BIT_FLAG, conflictFlag))
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "False");
                    return false;
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "True");
                return true;
            }

        }
        /// <summary>
        /// 付加情報をテキスト色変化
        /// 灰色、黒色
        /// </summary>
        public string Metadata_IsEnabledTextColor
        {
            get
            {
                // This re-evaluates IsEnableMetadataCheckBox, so each read queries the ticket
                // again. The text is Gray exactly when that property returns false.
                var metadata_IsEnableTextColor = IsEnableMetadataCheckBox ? "Black" : "Gray";
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", metadata_IsEnableTextColor.ToString());
                return metadata_IsEnableTextColor;
            }
        }
        #endregion
    }
}
