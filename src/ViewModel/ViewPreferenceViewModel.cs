/*
 * Binds the viewer-preference page of the settings UI to the print ticket held in the shared
 * SPDContext. Setting getters read their value from mContext.ticket on every access, and most
 * setters write it back, log and report a failed write through SPDPtErrMessage, then call
 * UpdatePrintTicket. UpdatePrintTicket revalidates conflicts, refreshes the ConflictList and hands
 * the new conflict flag to OnEventChangedPrintTicket subscribers. Choice lists are rebuilt on each
 * read of their Content property while mIsUpdateList is set, which makes the matching SelectedID
 * accessors use their cached index instead of the ticket. Labels come from the language manager by
 * resource number, and typed numbers are parsed and pushed back to a range bound before or after
 * they reach the ticket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Inherits OnPropertyChanged from ViewModelBase; the string names passed to it must match the
    /// public property names exactly, because a name that matches no property raises no error and
    /// simply leaves the bound control showing stale data.
    /// </summary>
    internal class ViewPreferenceViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared context supplying the print ticket (ticket) and localized strings (langMgr);
        /// every setting read and write goes through it, and this class keeps no copy of setting
        /// values beyond the index and page caches below.
        /// </summary>
        SPDContext mContext;
        /// <summary>
        /// Conflict list exposed through ConflictListView; it is created once here and only its
        /// contents change afterwards, through SetConflictFlag and PropertyUpdate.
        /// </summary>
        ConflictList mConflictListView;
        /// <summary>
        /// True only while a Content getter is rebuilding its list. In that window the SelectedID
        /// getters return the cached index field and the setters store the index without touching
        /// the ticket, so the temporary index shift made during a rebuild never reaches the ticket.
        /// </summary>
        bool mIsUpdateList = false;

        /// <summary>
        /// Cached selection index, read back only while mIsUpdateList is true; otherwise the getter
        /// derives the index from the ticket value. mZoomSelectedID, mPageLayoutSelectedID and
        /// mDuplexSelectedID work the same way.
        /// </summary>
        int mPageModeSelectedID;
        /// <summary>
        /// Backing collections for the combo boxes, first filled in the constructor and later
        /// refilled by the Content getters through AddViewContentList and RemoveAt.
        /// </summary>
        ObservableCollection<ViewContent> mPageModeList;
        int mZoomSelectedID;
        ObservableCollection<ViewContent> mZoomList;
        int mPageLayoutSelectedID;
        ObservableCollection<ViewContent> mPageLayoutList;
        /// <summary>
        /// Unlike the other indices this one is also written by its own getter, because the ticket
        /// stores only the range text and not which of the two choices is selected.
        /// </summary>
        int mPrintPageRangeSelectedID;
        /// <summary>
        /// Two fixed entries from resources 382 and 383; index 0 clears the page range in the
        /// ticket and index 1 shows the range text box.
        /// </summary>
        ObservableCollection<PrintPageRangeViewContent> mPrintPageRangeList;
        int mDuplexSelectedID;
        ObservableCollection<ViewContent> mDuplexList;
        /// <summary>
        /// Last explicit display page seen in the ticket; it stands in for the page number while
        /// the ticket holds -1 (end-page mode) and is written back when the end-page box is
        /// unchecked.
        /// </summary>
        int mDisplayPage = 1;   //表示ページの値は1スタートが基本　SPDのドライババグ対策

        /// <summary>
        /// Cached enabled state of the enforce check box, recomputed by the EnforceEnabled getter
        /// and read by EnforceEnabled_IsEnabledTextColor, so the color follows whatever
        /// EnforceEnabled last computed.
        /// </summary>
        bool mEnforceEnabled;


        /// <summary>
        /// Single-bit mask tested against the ticket's stored conflict flag by
        /// ViewerPreferenceConflictFlag; only this bit affects whether the enforce box is enabled.
        /// </summary>
        const Int64 SPDCCONFLICT_VIEWERPREFERENCE_BIT_FLAG = 0x400000000000;

        /// <summary>
        /// Needs a context whose ticket and langMgr are ready, since the lists are filled from them
        /// at once. The ConflictList is initialised with the viewer-preference manage list here,
        /// before any setter can call SetConflictFlag on it.
        /// </summary>
        public ViewPreferenceViewModel( SPDContext context )
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            this.mContext = context;
            this.mConflictListView = new ConflictList();
            this.mConflictListView.Init( this.mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.VIEWPREFERENCE));
            // Initial list contents; each later read of the matching Content property rebuilds
            // them from the same resource map.
            this.mPageModeList = SPDUtility.GetViewContentList(ParamDefResourceMap.PageMode, this.mContext);
            this.mZoomList = SPDUtility.GetViewContentList(ParamDefResourceMap.Zoom, this.mContext);
            this.mPageLayoutList = SPDUtility.GetViewContentList(ParamDefResourceMap.PageLayout, this.mContext);
            // These choices come from no resource map: only DisplayName is set, and the selection
            // is tied to the ticket by index in PrintPageRangeSelectedID rather than through a
            // Value.
            this.mPrintPageRangeList = new ObservableCollection<PrintPageRangeViewContent>() {
                new PrintPageRangeViewContent() { DisplayName = this.mContext.langMgr.LoadString(382) } ,
                new PrintPageRangeViewContent() { DisplayName = this.mContext.langMgr.LoadString(383) }   
            };
            this.mDuplexList = SPDUtility.GetViewContentList(ParamDefResourceMap.Duplex, this.mContext);
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// プロパティの更新をします。
        /// </summary>
        private void UpdatePrintTicket()
        {
            // Shared tail of the ticket-changing setters. The conflict flag starts at 0 and is
            // filled by ValidateConflict, then the same value goes to event subscribers first and
            // to the conflict list second; ConflictListView is announced last so the view re-reads
            // the refreshed list.
            Int64 conflictedFlag = 0;
            // ValidateConflict checks the ticket as a whole after the caller's Set, so the flag
            // reflects the state left by that write.
            this.mContext.ticket.ValidateConflict(ref conflictedFlag);

            OnEventChangedPrintTicketReceiver(conflictedFlag);
            this.mConflictListView.SetConflictFlag(conflictedFlag);
            this.mConflictListView.PropertyUpdate();
            OnPropertyChanged("ConflictListView");
        }

        /// <summary>
        /// プロパティの更新をします
        /// </summary>
        public void PropertyUpdateChildView()
        {
            // Public refresh for callers outside this class: it revalidates conflicts and
            // refreshes the conflict list as UpdatePrintTicket does, but raises neither
            // OnEventChangedPrintTicket nor a ConflictListView change notification.
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            Int64 conflictedFlag = 0;
            this.mContext.ticket.ValidateConflict(ref conflictedFlag);
            this.mConflictListView.SetConflictFlag(conflictedFlag);
            this.mConflictListView.PropertyUpdate();
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }


        /// <summary>
        /// Private backing delegate; the public event below only forwards add and remove to it with
        /// trace logging, and OnEventChangedPrintTicketReceiver raises it.
        /// </summary>
        private event Action<Int64> mOnEventChangedPrintTicket;
        /// <summary>
        /// Subscribers receive the conflict flag after each change made through this class's
        /// setters, since all of them end in UpdatePrintTicket; PropertyUpdateChildView does not
        /// raise it.
        /// </summary>
        public event Action<Int64> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket += value;
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            // The null-conditional call makes raising with no subscribers a no-op; each subscriber
            // receives the flag filled by ValidateConflict.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }


        public ConflictList ConflictListView
        {
            get
            {
                // Always the same instance assigned in the constructor.
                return this.mConflictListView;
            }
        }
        /// <summary>
        /// 表示ページのコントロールが連動無効、有効の判定を行います
        /// </summary>
        public Boolean IsEnableDisplayPageContent
        {
            get
            {
                // Derived from DisplayEndPageFlagContent, so each read goes to the ticket: a
                // display page of -1 disables the page-number controls and any other value enables
                // them. Its change is announced only from the DisplayEndPageFlagContent setter.
                Boolean IsEnableDisplayPageContent = !this.DisplayEndPageFlagContent;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", IsEnableDisplayPageContent);
                return IsEnableDisplayPageContent;
            }
        }
        /// <summary>
        /// ページ指定のテキストボックス表示設定
        /// </summary>
        public Visibility PrintPageRangeTextBox_Visibility
        {
            get
            {
                // Only index 1, the second choice (resource 383), shows the text box; index 0 and
                // any other value collapse it. Example: selecting the range choice sets index 1,
                // which gives Visible.
                Visibility PrintPageRangeTextBox_Visibility = this.mPrintPageRangeSelectedID == 1 ? Visibility.Visible : Visibility.Collapsed;

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PrintPageRangeTextBox_Visibility.ToString());
                return PrintPageRangeTextBox_Visibility;
            }
        }


        //ScrollViewerコントロールに表示するコンテンツ
        #region グループ見出し
        /// <summary>
        /// ビューワー設定のラベル
        /// </summary>
        public String ViewerSettingLabel
        {
            get
            {
                // Label getters like this one call LoadString with a fixed resource number on
                // every read and cache nothing.
                String ViewerSettingLabel = mContext.langMgr.LoadString(347);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", ViewerSettingLabel);
                return ViewerSettingLabel;
            }
        }

        /// <summary>
        /// 用紙ページ設定のラベル
        /// </summary>
        public String PrintSettingLabel
        {
            get
            {
                String PrintSettingLabel = mContext.langMgr.LoadString(348);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PrintSettingLabel);
                return PrintSettingLabel;
            }
        }
        #endregion
        #region ページ タブ コントロール表示コンテンツ
        /// <summary>
        /// ページタブ　ページモードコントロールのラベルを設定するプロパティ
        /// </summary>
        public String PageModeLabel {
            get {
                String PageModeLabel = mContext.langMgr.LoadString(349);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PageModeLabel);
                return PageModeLabel;
            }
        }
        /// <summary>
        /// ページタブ　ページモードコントロールのコンテンツ値を設定するプロパティ
        /// </summary>
        public ObservableCollection<ViewContent> PageModeContent
        {
            get
            {
                // Rebuilds the list without ever emptying it: fresh items are appended after the
                // old ones, the cached index is shifted by the number of new items, then the old
                // items are removed from the front. Example: 3 old items with index 1 cached; 3
                // new items are appended (6 in total), the index becomes 1 + 3 = 4, and once the 3
                // old items are removed the entry that was at 4 is at index 1 again. The shift
                // lands on the matching entry only when the new list has the same items in the
                // same order.
                mIsUpdateList = true;
                ObservableCollection<ViewContent> temp = SPDUtility.GetViewContentList(ParamDefResourceMap.PageMode, mContext);
                int count = this.mPageModeList.Count; //今までのリストの数
                SPDUtility.AddViewContentList(temp, ref this.mPageModeList);
                // With mIsUpdateList set, the getter returns the cached field and the setter only
                // stores the shifted index and raises PageModeSelectedID, so nothing is written to
                // the ticket.
                this.PageModeSelectedID = this.PageModeSelectedID + temp.Count();
                // Removing at index 0 exactly count times drops the old items and leaves only the
                // freshly built ones.
                for (int i = 0; i < count; i++)
                {
                    this.mPageModeList.RemoveAt(0);
                }
                
                // Cleared before returning so later selection changes from the view write to the
                // ticket again.
                mIsUpdateList = false;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", this.mPageModeList.Count.ToString());
                return mPageModeList;
            }
           
        }

        /// <summary>
        /// ページタブ　ページモードコントロールの選択IDを設定するプロパティ
        /// </summary>
        public int PageModeSelectedID
        {
            get
            {
                // Outside a rebuild the index is derived from the ticket: the stored PageMode
                // value is looked up by Value in mPageModeList. A failed Get is only logged, and a
                // value not in the list gives a negative index, which is logged and still returned
                // to the view.
                int SelectedID = 0;
                //IDの取得
                if (!mIsUpdateList)
                {
                    int value = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PAGEMODE;
                    Int64 RetValue = mContext.ticket.Get(key, ref value);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}" , RetValue.ToString());
                    }
                    // The lookup is by Value, so the index depends on the list's current order,
                    // which the append-then-remove rebuild keeps unchanged.
                    SelectedID = SPDUtility.GetIndexOfViewContent( mPageModeList , value );
                    if( SelectedID < 0 )
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
                    }
                }
                else
                {
                   // During a rebuild the ticket is bypassed so PageModeContent reads back the
                   // index it just cached.
                   SelectedID = mPageModeSelectedID;
                }

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", SelectedID.ToString());
                return SelectedID;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // The index is cached first so a rebuild in progress can read it back. Outside a
                // rebuild the index is used directly on mPageModeList to get the Value written
                // with a full conflict check, so it must lie within the list.
                mPageModeSelectedID = value;
                if (!mIsUpdateList)
                {
                    Int64 conflictedFlag = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PAGEMODE;
                    // A failed write is logged and shown through SPDPtErrMessage, and
                    // UpdatePrintTicket runs whether or not the Set succeeded.
                    Int64 RetValue = mContext.ticket.Set(key, mPageModeList[ value ].Value , ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL );
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", mPageModeList[value].Value.ToString(), RetValue.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, key, mPageModeList[value].Value, RetValue);
                    }
                    UpdatePrintTicket();
                }

                // Raised in both modes; outside a rebuild the view then re-reads the getter, which
                // reflects what the ticket holds after the Set.
                OnPropertyChanged("PageModeSelectedID");
            }
        }
        #endregion
        #region 表示ページ コントロール表示コンテンツ
        /// <summary>
        /// 表示ページタブ　表示ページ項目のラベルを設定するプロパティ
        /// </summary>
        public String DisplayPageLabel
        {
            get
            {
                String DisplayPageLabel = mContext.langMgr.LoadString(356);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", DisplayPageLabel);
                return DisplayPageLabel;
            }
        }

        /// <summary>
        /// 表示ページタブ　表示ページ項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public String DisplayPageContent
        {
            get
            {
                // DISPLAYPAGE is shared with DisplayEndPageFlagContent, where -1 means end-page
                // mode. In that mode the box shows mDisplayPage instead of -1; any other value is
                // shown as is and also cached. Example: ticket 12 returns "12" and caches 12;
                // after the end-page box is checked the ticket holds -1 and this still returns
                // "12".
                int value = 0;
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE;

                //表示ピン止めコンテンツの代入
                Int64 RetValue = mContext.ticket.Get(key, ref value);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                }

                if (value == -1)
                {
                    value = mDisplayPage;
                }
                else
                {
                    mDisplayPage = value;
                }

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value.ToString();
            }
            set
            {
                // Text that is not an int is not sent to the ticket, while the notification and
                // UpdatePrintTicket at the end still run, so the box re-reads the value the ticket
                // holds.
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value);
                //モードレスによる入力途中の値による通信による事前バリデーションチェックが出来ないため、ローカルで値チェックを行い　
                //入力値チェックが通った値だけPrintTicketに通知する
                int displayPageValue;
                Int64 conflictedFlag = 0;
                //無効入力はPrintTicketへ渡さない

                if ( int.TryParse(value , out displayPageValue) ) //整数変換可能チェック
                {
                    // A typed -1 becomes 1, so text input cannot put the ticket into end-page
                    // mode; only the DisplayEndPageFlagContent setter writes -1.
                    if (displayPageValue == -1)
                    {
                        displayPageValue = 1;       //表示ページ最小値の設定
                    }
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE;
                    // Written with a full conflict check; here displayPageValue can be any int
                    // except -1.
                    Int64 RetValue = mContext.ticket.Set(key, displayPageValue, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL );
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", displayPageValue.ToString(), RetValue.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, key, displayPageValue, RetValue);
                        // On a range error the nearer bound is written instead: OutOfRange_Min
                        // gives 1 and OutOfRange_Max gives 99999, the same limits as
                        // DisplayPageSliderMin and DisplayPageSliderMax. Other error codes get no
                        // second write.
                        if (RetValue == (long)ErrMsg.OutOfRange_Min)
                        {
                            this.mContext.ticket.Set(SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE, 1, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);        //範囲をこえると最小値をセット
                        }
                        else if (RetValue == (long)ErrMsg.OutOfRange_Max)
                        {
                            this.mContext.ticket.Set(SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE, 99999, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);       //範囲をこえると最大値をセット
                        }
                    }
                }
                // Raised even for unparsable input. mDisplayPage is not changed here; it picks up
                // the new page the next time the getter sees a value other than -1.
                OnPropertyChanged("DisplayPageContent");
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// 表示ページタブ　表示ページ項目スライダーのコンテンツ最小値を設定するプロパティ
        /// </summary>
        public int DisplayPageSliderMin
        {
            get
            {
                //最低値を設定
                int value = 1;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value);
                return value;
            }
        }
        /// <summary>
        /// 表示ページタブ　表示ページ項目スライダーのコンテンツ最大値を設定するプロパティ
        /// </summary>
        public double DisplayPageSliderMax
        {
            get
            {
                //最大値を設定
                double value = 99999;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value;
            }
        }
        /// <summary>
        /// 表示ページタブ　表示ページ項目テキストボックスのコンテンツ最大設定値を設定するプロパティ
        /// </summary>
        public int DisplayPageTextBoxMaxLen
        {
            get
            {
                // Length of the text box: "-1" has 2 characters and "99999" has 5, so the larger,
                // 5, is used.
                int min = (-1).ToString().Length; // value = -1のケタ数
                int max = (99999).ToString().Length; // value = 99999のケタ数
                int value = (min > max) ? min : max;//大きいケタ数を採用
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value;
            }
        }
        /// <summary>
        /// 表示ページタブ　最終ページチェックボックスのラベルを設定するプロパティ
        /// </summary>
        public String DisplayEndPageFlagLabel
        {
            get
            {
                String DisplayEndPageFlagLabel = mContext.langMgr.LoadString(653);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", DisplayEndPageFlagLabel);
                return DisplayEndPageFlagLabel;
            }
        }
        /// <summary>
        /// 表示ページタブ　最終ページチェックボックスのコンテンツ値を設定するプロパティ
        /// </summary>
        public Boolean DisplayEndPageFlagContent
        {
            get
            {
                // Reads the same DISPLAYPAGE setting as DisplayPageContent; the box is checked
                // only when the ticket holds -1, and any other value unchecks it.
                int value = 0;
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE;

                //終端ページ表示設定であれば、　True ,　それ以外なら　False に設定。
                Int64 RetValue = mContext.ticket.Get(key, ref value);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                }
                Boolean DisplayEndPageFlagContent = false;
                if (value == -1)
                {
                    DisplayEndPageFlagContent = true;
                }
                else
                {
                    DisplayEndPageFlagContent = false;
                }

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", DisplayEndPageFlagContent.ToString());
                return DisplayEndPageFlagContent;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                Int64 conflictedFlag = 0;
                // Checking writes -1; unchecking writes mDisplayPage, starting at 1. Example: page
                // 12 is shown and DisplayPageContent has cached it, the box is checked so the
                // ticket holds -1, and unchecking writes 12 back.
                int displayPageValue = 1;
                if (value)
                {
                    //チェックありなら-1の設定
                    displayPageValue = -1;
                }
                else
                {
                    //保持している表示ページを設定。
                    displayPageValue = mDisplayPage;                    
                }
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE;
                Int64 RetValue = mContext.ticket.Set(key, displayPageValue, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL );
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", displayPageValue.ToString(), RetValue.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, key, displayPageValue, RetValue);
                    // Same range fallback as the DisplayPageContent setter, here applied when the
                    // ticket rejects -1 or the restored page.
                    if (RetValue == (long)ErrMsg.OutOfRange_Min)
                    {
                        this.mContext.ticket.Set(SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE, 1, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);        //範囲をこえると最小値をセット
                    }
                    else if (RetValue == (long)ErrMsg.OutOfRange_Max)
                    {
                        this.mContext.ticket.Set(SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE, 99999, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);       //範囲をこえると最大値をセット
                    }
                }

                // IsEnableDisplayPageContent is derived from this property, so it is announced
                // here too and the page-number controls are disabled while the box is checked.
                OnPropertyChanged("DisplayEndPageFlagContent");
                OnPropertyChanged("IsEnableDisplayPageContent");
                UpdatePrintTicket();
            }
        }
        #endregion
        #region 画面表示　コントロール表示コンテンツ
        /// <summary>
        /// 画面表示　ズーム項目のラベルを設定するプロパティ
        /// </summary>
        public String ZoomLabel
        {
            get
            {
                // Label for the zoom combo box, loaded from resource 357 on every read.
                String ZoomLabel = mContext.langMgr.LoadString(357);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", ZoomLabel);
                return ZoomLabel;
            }
        }

        /// <summary>
        /// 画面表示　ズーム項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public ObservableCollection<ViewContent> ZoomContent
        {
            get
            {
                // Same append, shift and remove rebuild as PageModeContent, over the Zoom resource
                // map and mZoomList; mIsUpdateList keeps the shifted index from reaching the
                // ticket.
                mIsUpdateList = true;
                ObservableCollection<ViewContent> temp = SPDUtility.GetViewContentList(ParamDefResourceMap.Zoom, mContext);
                int count = this.mZoomList.Count; //今までのリストの数
                SPDUtility.AddViewContentList(temp, ref this.mZoomList);
                this.ZoomSelectedID = this.ZoomSelectedID + temp.Count();
                for (int i = 0; i < count; i++)
                {
                    this.mZoomList.RemoveAt(0);
                }

                mIsUpdateList = false;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", this.mZoomList.Count.ToString());
                return mZoomList;
            }

        }

        /// <summary>
        /// 画面表示　ズーム項目の選択IDを設定するプロパティ
        /// </summary>
        public int ZoomSelectedID
        {
            get
            {
                // Maps the ticket's Zoom value to its index in mZoomList, or returns the cached
                // mZoomSelectedID during a rebuild; a value missing from the list gives a negative
                // index that is logged and returned.
                int SelectedID = 0;
                //IDの取得
                if (!mIsUpdateList)
                {
                    int value = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_ZOOM;
                    Int64 RetValue = mContext.ticket.Get(key, ref value);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                    }
                    SelectedID = SPDUtility.GetIndexOfViewContent(mZoomList, value);
                    if (SelectedID < 0)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
                    }
                }
                else
                {
                    SelectedID = mZoomSelectedID;
                }

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", SelectedID.ToString());
                return SelectedID;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // Cached first for the rebuild case; outside a rebuild the index is used directly
                // on mZoomList to pick the Value to write, so it must lie within the list.
                mZoomSelectedID = value;
                if (!mIsUpdateList)
                {
                    Int64 conflictedFlag = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_ZOOM;
                    Int64 RetValue = mContext.ticket.Set(key, mZoomList[value].Value, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", mZoomList[value].Value.ToString(), RetValue.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, key, mZoomList[value].Value, RetValue);
                    }
                    // Runs after both a successful and a failed Set, so the conflict list always
                    // reflects the ticket after the attempt.
                    UpdatePrintTicket();
                }

                OnPropertyChanged("ZoomSelectedID");
            }
        }
        #endregion
        #region レイアウト　コントロール表示コンテンツ
        /// <summary>
        /// レイアウト　ページレイアウト項目のラベルを設定するプロパティ
        /// </summary>
        public String PageLayoutLabel
        {
            get
            {
                String PageLayoutLabel = mContext.langMgr.LoadString(373);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PageLayoutLabel);
                return PageLayoutLabel;
            }
        }

        /// <summary>
        /// レイアウト　ページレイアウト項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public ObservableCollection<ViewContent> PageLayoutContent
        {
            get
            {
                // Same rebuild as PageModeContent, over the PageLayout resource map and
                // mPageLayoutList.
                mIsUpdateList = true;
                ObservableCollection<ViewContent> temp = SPDUtility.GetViewContentList(ParamDefResourceMap.PageLayout, mContext);
                int count = this.mPageLayoutList.Count; //今までのリストの数
                SPDUtility.AddViewContentList(temp, ref this.mPageLayoutList);
                this.PageLayoutSelectedID = this.PageLayoutSelectedID + temp.Count();
                for (int i = 0; i < count; i++)
                {
                    this.mPageLayoutList.RemoveAt(0);
                }

                mIsUpdateList = false;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", this.mPageLayoutList.Count.ToString());
                return mPageLayoutList;
            }

        }

        /// <summary>
        /// レイアウト　ページレイアウト項目の選択IDを設定するプロパティ
        /// </summary>
        public int PageLayoutSelectedID
        {
            get
            {
                // Ticket PageLayout value mapped to its index in mPageLayoutList outside a
                // rebuild, cached index during one; a missing value is logged and its negative
                // index returned.
                int SelectedID = 0;
                //IDの取得
                if (!mIsUpdateList)
                {
                    int value = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PAGELAYOUT;
                    Int64 RetValue = mContext.ticket.Get(key, ref value);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                    }
                    SelectedID = SPDUtility.GetIndexOfViewContent(mPageLayoutList, value);
                    if (SelectedID < 0)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
                    }
                }
                else
                {
                    SelectedID = mPageLayoutSelectedID;
                }

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", SelectedID.ToString());
                return SelectedID;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // Cached first; outside a rebuild mPageLayoutList[value].Value is written with a
                // full conflict check, so the index must be within the list.
                mPageLayoutSelectedID = value;
                if (!mIsUpdateList)
                {
                    Int64 conflictedFlag = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PAGELAYOUT;
                    Int64 RetValue = mContext.ticket.Set(key, mPageLayoutList[value].Value, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", mPageLayoutList[value].Value.ToString(), RetValue.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, key, mPageLayoutList[value].Value, RetValue);
                    }
                    UpdatePrintTicket();
                }

                OnPropertyChanged("PageLayoutSelectedID");
            }
        }
        #endregion
        #region ページ範囲　コントロール表示コンテンツ
        /// <summary>
        /// ページ範囲　ページ範囲のラベルを設定するプロパティ
        /// </summary>
        public String PrintPageRangeLabel
        {
            get
            {
                // Label for the page-range choice, resource 381.
                String PrintPageRangeLabel = this.mContext.langMgr.LoadString(381);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PrintPageRangeLabel);
                return PrintPageRangeLabel;
            }
        }

        /// <summary>
        /// ページ範囲　ページ範囲のコンテンツ値を設定するプロパティ
        /// </summary>
        public ObservableCollection<PrintPageRangeViewContent> PrintPageRangeContent
        {
            get
            {
                // Rebuilt by hand because the element type differs: the two fixed choices are
                // recreated from resources 382 and 383, appended with Add, the cached index is
                // shifted by 2, and the two old entries are removed from the front. Example: index
                // 1 cached becomes 3 during the rebuild, the new range entry, which is back at
                // index 1 after two removals.
                mIsUpdateList = true;
                ObservableCollection<PrintPageRangeViewContent> temp = 
                            new ObservableCollection<PrintPageRangeViewContent>() {
                                new PrintPageRangeViewContent() {DisplayName = this.mContext.langMgr.LoadString( 382 ) } ,       //"すべて" 
                                new PrintPageRangeViewContent() {DisplayName = this.mContext.langMgr.LoadString( 383 ) }        //"範囲を指定"
                            };
                int count = this.mPrintPageRangeList.Count; //今までのリストの数
                foreach (PrintPageRangeViewContent add in temp) //addの中にはページ範囲の選択肢が入る
                {
                    this.mPrintPageRangeList.Add(add);
                }
                // This read uses the cached field because mIsUpdateList is set; the setter then
                // only stores the shifted index and raises its three notifications.
                this.PrintPageRangeSelectedID = this.PrintPageRangeSelectedID + temp.Count();//現在の選択状態を取得
                for (int i = 0; i < count; i++)
                {
                    this.mPrintPageRangeList.RemoveAt(0);
                }
               
                mIsUpdateList = false;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", this.mPrintPageRangeList.Count.ToString());
                return mPrintPageRangeList;
            }

        }

        /// <summary>
        /// ページ範囲　ページ範囲項目の選択IDを設定するプロパティ
        /// </summary>
        public int PrintPageRangeSelectedID
        {
            get
            {
                // The ticket holds only the range text: a non-empty string always selects index 1,
                // while an empty string keeps the cached index, so choosing index 1 before any
                // text is typed stays selected. The result is cached and
                // PrintPageRangeTextBox_Visibility is announced on each read so the text box
                // follows the choice.
                int SelectedID = 0;
                //IDの取得
                if (!mIsUpdateList)
                {
                    string value = "";
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_PRINTSETTING_SELECTLINE;
                    Int64 RetValue = mContext.ticket.Get(key, ref value);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                    }
                    if( value == "" )
                    {
                        SelectedID = this.mPrintPageRangeSelectedID;
                    }
                    else
                    {
                        SelectedID = 1;
                    }
                   
                }
                else
                {
                    SelectedID = this.mPrintPageRangeSelectedID;
                }

                this.mPrintPageRangeSelectedID = SelectedID;
                this.OnPropertyChanged("PrintPageRangeTextBox_Visibility");
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", SelectedID.ToString());
                return SelectedID;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // Only index 0 writes to the ticket, clearing the range text to an empty string;
                // index 1 writes nothing and leaves any existing text for the text box to show.
                // UpdatePrintTicket still runs for both outside a rebuild.
                this.mPrintPageRangeSelectedID = value;
                if (!mIsUpdateList)
                {
                    this.mPrintPageRangeSelectedID = value;
                    if( this.mPrintPageRangeSelectedID == 0)
                    {
                        Int64 conflictedFlag = 0;
                        SettingIdentifier key = SettingIdentifier.SPD_SETTING_PRINTSETTING_SELECTLINE;
                        Int64 RetValue = mContext.ticket.Set(key, "", ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL );
                        if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                        {
                            Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", "", RetValue.ToString());
                            SPDPtErrMessage.OutputMessage(mContext, key, "", RetValue);
                        }
                    }
                    UpdatePrintTicket();
                }
                // These let the view re-read the selection, show or hide the text box, and refresh
                // the range text, which after index 0 is empty.
                OnPropertyChanged("PrintPageRangeSelectedID");
                OnPropertyChanged("PrintPageRangeTextBox_Visibility");
                OnPropertyChanged("PrintPageRangeTextContent");
            }
        }
        /// <summary>
        /// 「範囲を指定」選択時のテキスト入力コンテンツを設定するプロパティ
        /// </summary>
        public String PrintPageRangeTextContent
        {
            get
            {
                // Returns the range string as stored; an empty string here is also what makes
                // PrintPageRangeSelectedID keep its cached index.
                string value = "";
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_PRINTSETTING_SELECTLINE;
                Int64 RetValue = mContext.ticket.Get(key, ref value);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                }
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value );
                return value;
            }
            set
            {
                // The text goes to the ticket as typed with no local parsing; the ticket's Set
                // does the checking, and its errors are logged and shown. Writing a non-empty
                // string makes the next read of PrintPageRangeSelectedID return 1.
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value);
                Int64 conflictedFlag = 0;
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_PRINTSETTING_SELECTLINE;
                Int64 RetValue = mContext.ticket.Set(key, value, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, RetValue.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, key, value, RetValue);
                }

                OnPropertyChanged("PrintPageRangeTextContent");
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 「範囲を指定」選択時のテキスト入力テキストボックスの最大設定値を設定するプロパティ
        /// </summary>
        public int PrintPageRangeTextBoxMaxLen
        {
            get
            {
                //TextBoxのMaxLength指定が入力最大字数制限となる
                int value = 256;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value;
            }
        }
        /// <summary>
        /// 「範囲を指定」選択時のテキスト入力　補足記述のラベルを設定するプロパティ
        /// </summary>
        public String PrintPageRangeDescript
        {
            get
            {
                // Hint text for the range box, resource 526.
                String PrintPageRangeDescript = mContext.langMgr.LoadString(526);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PrintPageRangeDescript);
                return PrintPageRangeDescript;
            }
        }
        #endregion
        #region 用紙 タブ　コントロール表示コンテンツ
        /// <summary>
        /// 用紙　印刷部数項目のラベルを設定するプロパティ
        /// </summary>
        public String NumCopiesLabel
        {
            get
            {
                String NumCopiesLabel = mContext.langMgr.LoadString(384);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", NumCopiesLabel);
                return NumCopiesLabel;
            }
        }

        /// <summary>
        /// 用紙　印刷部数項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public String NumCopiesContent
        {
            get
            {
                // Returns the stored copy count as text with no local clamping.
                int value = 0;

                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES;
                Int64 RetValue = mContext.ticket.Get(key, ref value);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                }
                // 1 ～ 5の範囲なのでLimitは設定しない

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value.ToString();
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value);
                string numCopiesValue = value;

                int print_copies;
                Int64 conflictedFlag = 0;

                // Text that is not an int is ignored, though the notification and
                // UpdatePrintTicket still run. Values below 1 are replaced by 1 without checking
                // the Set result; other values go to the ticket, and on a range error the bound is
                // written instead.
                if( int.TryParse( numCopiesValue , out print_copies ) )
                {
                    // Serves as the minimum both for inputs below 1 and for the OutOfRange_Min
                    // fallback.
                    int COPIES_DEFAULT_VALUE = 1;
                    if ( print_copies < COPIES_DEFAULT_VALUE )	//１より小さい値を入力時　初期値（１）をセット
                    {                        
                        mContext.ticket.Set(SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES, COPIES_DEFAULT_VALUE, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                    }
                    else
                    {
                        SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES;
                        Int64 RetValue = mContext.ticket.Set(key, print_copies, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL );
                        if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                        {
                            Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", print_copies.ToString(), RetValue.ToString());
                            SPDPtErrMessage.OutputMessage(mContext, key, print_copies, RetValue);
                            // Examples: "0" or "-2" become 1 through the branch above; "9" is
                            // written as 9, and if the ticket answers OutOfRange_Max, 5 is written
                            // instead, matching NumCopiesSliderMax.
                            if (RetValue == (long)ErrMsg.OutOfRange_Min)
                            {
                                this.mContext.ticket.Set(SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES, COPIES_DEFAULT_VALUE, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);        //範囲をこえると最小値をセット
                            }
                            else if (RetValue == (long)ErrMsg.OutOfRange_Max)
                            {
                                this.mContext.ticket.Set(SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES, 5, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);       //範囲をこえると最大値をセット
                            }
                        }
                    }
                }
                // Raised even when nothing was written, so the box re-reads the ticket value.
                OnPropertyChanged("NumCopiesContent");
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// 用紙　印刷部数項目スライダーのコンテンツ最小値を設定するプロパティ
        /// </summary>
        public int NumCopiesSliderMin
        {
            get
            {
                //最低値を設定
                int value = 0;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value;
            }
        }
        /// <summary>
        /// 用紙　印刷部数項目スライダーのコンテンツ最大値を設定するプロパティ
        /// </summary>
        public double NumCopiesSliderMax
        {
            get
            {
                //最大値を設定
                double value = 5;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value;
            }
        }
        /// <summary>
        /// 用紙　印刷部数項目テキストボックスのコンテンツ最大設定値を設定するプロパティ
        /// </summary>
        public int NumCopiesTextBoxMaxLen
        {
            get
            {
                // Both "0" and "5" are one character long, so the text box takes a single digit.
                int min = 0.ToString().Length; // value = 0のケタ数
                int max = 5.ToString().Length; // value = 5のケタ数
                int value = (min > max) ? min : max;//大きいケタ数を採用
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                return value;
            }
        }
        /// <summary>
        /// 用紙　両面印刷の項目のラベルを設定するプロパティ
        /// </summary>
        public String DuplexLabel
        {
            get
            {
                // Label for the duplex combo box, resource 385.
                String DuplexLabel = mContext.langMgr.LoadString(385);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", DuplexLabel);
                return DuplexLabel;
            }
        }

        /// <summary>
        /// 用紙　両面印刷の項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public ObservableCollection<ViewContent> DuplexContent
        {
            get
            {
                // Same rebuild as PageModeContent, over the Duplex resource map and mDuplexList.
                this.mIsUpdateList = true;
                ObservableCollection<ViewContent> temp = SPDUtility.GetViewContentList(ParamDefResourceMap.Duplex, mContext);
                int count = this.mDuplexList.Count; //今までのリストの数
                SPDUtility.AddViewContentList(temp, ref this.mDuplexList);
                this.DuplexSelectedID = this.DuplexSelectedID + temp.Count();
                for (int i = 0; i < count; i++)
                {
                    this.mDuplexList.RemoveAt(0);
                }

                this.mIsUpdateList = false;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", this.mDuplexList.Count.ToString());
                return mDuplexList;
            }

        }

        /// <summary>
        /// 用紙　両面印刷のの項目の選択IDを設定するプロパティ
        /// </summary>
        public int DuplexSelectedID
        {
            get
            {
                // Ticket Duplex value mapped to its index in mDuplexList outside a rebuild, cached
                // mDuplexSelectedID during one; a value not found gives a logged negative index.
                int SelectedID = 0;
                //IDの取得
                if (!this.mIsUpdateList)
                {
                    int value = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DUPLEX;
                    Int64 RetValue = mContext.ticket.Get(key, ref value);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                    }
                    SelectedID = SPDUtility.GetIndexOfViewContent(mDuplexList, value);
                    if (SelectedID < 0)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
                    }
                }
                else
                {
                    SelectedID = mDuplexSelectedID;
                }

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", SelectedID.ToString());
                return SelectedID;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // Cached first; outside a rebuild mDuplexList[value].Value is written with a full
                // conflict check, so the index must lie within the list.
                this.mDuplexSelectedID = value;
                if (! this.mIsUpdateList)
                {
                    Int64 conflictedFlag = 0;
                    SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_DUPLEX;
                    Int64 RetValue = mContext.ticket.Set(key, this.mDuplexList[value].Value, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                    if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                    {
                        Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}" , this.mDuplexList[value].Value.ToString() , RetValue.ToString() );
                        SPDPtErrMessage.OutputMessage(mContext, key, this.mDuplexList[value].Value, RetValue);
                    }
                    this.UpdatePrintTicket();
                }
                OnPropertyChanged("DuplexSelectedID");
            }
        }
       
        /// <summary>
        /// 用紙　印刷スケーリング項目のラベルを設定するプロパティ
        /// </summary>
        public String PrintScalingLabel
        {
            get
            {
                String PrintScalingLabel = mContext.langMgr.LoadString(390);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PrintScalingLabel);
                return PrintScalingLabel;
            }
        }
        
        /// <summary>
        /// 用紙　印刷スケーリング項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public Boolean PrintScalingContent
        {
            get
            {
                // Inverted mapping: a stored 1 unchecks the box and every other value, including
                // 0, checks it; the setter writes 0 for checked and 1 for unchecked, so the two
                // round-trip.
                int value = 0;

                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_AUTOROTATIONSCALING;
                Int64 RetValue = mContext.ticket.Get(key, ref value);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                }

                // 値が1ならFalseでセット
                Boolean PrintScalingContent = value == 1 ? false : true;

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PrintScalingContent.ToString());
                return PrintScalingContent;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                Int64 conflictedFlag = 0;

                // Setting stored as 0 or 1, the inverse of the check state.
                int printScalingvalue = value ? 0 : 1;// チェック以外なら1でセット
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_AUTOROTATIONSCALING;
                Int64 RetValue = mContext.ticket.Set(key, printScalingvalue, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", printScalingvalue.ToString(), RetValue.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, key, printScalingvalue, RetValue);
                }
                //印刷スケーリングのチェックをしていない場合、プリンタ設定を利用チェックは外す
                if (!value)
                {
                    // Goes through the EnforceContent setter, which writes 0 to the enforce
                    // setting, raises its own notification and runs UpdatePrintTicket itself, so
                    // unchecking scaling calls UpdatePrintTicket twice.
                    this.EnforceContent = false;
                    // This false is provisional: the EnforceEnabled getter, run when the
                    // notification below is handled, recomputes it from the enforce, conflict and
                    // scaling states.
                    this.mEnforceEnabled = false;
                }
                // Re-checked both ways, so checking scaling again enables the box again.
                OnPropertyChanged("EnforceEnabled");
                OnPropertyChanged("PrintScalingContent");
                UpdatePrintTicket();
           }
        }

        /// <summary>
        /// 用紙　プリンタ設定を利用項目のラベルを設定するプロパティ
        /// </summary>
        public String EnforceLabel
        {
            get
            {
                String EnforceLabel = mContext.langMgr.LoadString(391);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", EnforceLabel);
                return EnforceLabel;
            }
        }

        /// <summary>
        /// 用紙　プリンタ設定を利用項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public Boolean EnforceContent
        {
            get
            {
                // Plain mapping, unlike scaling: 0 unchecks and any other value checks; the setter
                // writes 1 for checked and 0 for unchecked.
                int value = 0;
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_AUTOROTATIONENFORCEENABLE;
                Int64 RetValue = mContext.ticket.Get(key, ref value);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", RetValue.ToString());
                }

                Boolean EnforceContent = value == 0 ? false : true;

                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", EnforceContent.ToString());
                return EnforceContent;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                Int64 conflictedFlag = 0;
                
                int printEnforcevalue = value ? 1 : 0;
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_AUTOROTATIONENFORCEENABLE;
                Int64 RetValue = mContext.ticket.Set(key, printEnforcevalue, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", printEnforcevalue.ToString(), RetValue.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, key, printEnforcevalue, RetValue);
                }

                OnPropertyChanged("EnforceContent");
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// プリンタ設定を利用のチェックボックスの利用可否を制御するプロパティ
        /// </summary>
        public Boolean EnforceEnabled
        {
            get
            {
                // Order matters: a checked enforce box stays enabled even when the conflict bit is
                // set or scaling is unchecked; otherwise a set conflict bit or unchecked scaling
                // disables it, and only with neither is it enabled. Each condition is read live
                // from the ticket. Example: enforce 0, conflict bit clear, scaling checked gives
                // true.
                if (this.EnforceContent)
                {
                    //「プリンタ設定を利用」チェックボックスの活性状態を [活性]にセットする
                    this.mEnforceEnabled = true;
                }
                else if (this.ViewerPreferenceConflictFlag)
                {
                    //「プリンタ設定を利用」チェックボックスの活性状態を [非活性]にセットする
                    this.mEnforceEnabled = false;
                }
                else if (!this.PrintScalingContent)
                {
                    //「プリンタ設定を利用」チェックボックスの活性状態を [非活性]にセットする
                    this.mEnforceEnabled = false;
                }
                else
                {
                    //「プリンタ設定を利用」チェックボックスの活性状態を [活性]にセットする
                    this.mEnforceEnabled = true;
                }
                // The color property reads mEnforceEnabled, so it is announced here after the
                // field holds the new state.
                this.OnPropertyChanged("EnforceEnabled_IsEnabledTextColor");
                return this.mEnforceEnabled;
            }
        }
        /// <summary>
        /// 「プリンタ設定を利用」テキストコントールのテキストカラーを制御するプロパティ。
        /// </summary>
        public String EnforceEnabled_IsEnabledTextColor
        {
            get
            {
                // Depends on EnforceEnabled having been read first; until then mEnforceEnabled
                // holds its default false and the text is Gray.
                String EnforceEnabled_IsEnabledTextColor = mEnforceEnabled ? "Black" : "Gray";
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", EnforceEnabled_IsEnabledTextColor.ToString());
                return EnforceEnabled_IsEnabledTextColor;
            }
        }
        /// <summary>
        /// ビューア設定コンフリクトフラグ
        /// </summary>
        Boolean ViewerPreferenceConflictFlag
        {
            get
            {
                // Reads the conflict flag stored in the ticket rather than running
                // ValidateConflict, and tests only the SPDCCONFLICT_VIEWERPREFERENCE_BIT_FLAG bit
                // with IsOnBitFlag; a failed read is logged and the test still runs on
                // intConflictFlag. Used only by EnforceEnabled.
                Int64 intConflictFlag = 0;
                Int64 result = mContext.ticket.GetConflictFlag(ref intConflictFlag);
                if (result != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString() );
                }
                
                return SPDUtility.IsOnBitFlag(SPDCCONFLICT_VIEWERPREFERENCE_BIT_FLAG , intConflictFlag);
            }
        }
        /// <summary>
        /// PDFページサイズに合わせて用紙選択項目のラベルを設定するプロパティ
        /// </summary>
        public String PickTrayByPDFSizeLabel
        {
            get
            {
                // Label for the paper-select-by-PDF-size box, resource 392.
                String PickTrayByPDFSizeLabel = mContext.langMgr.LoadString(392);
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", PickTrayByPDFSizeLabel);
                return PickTrayByPDFSizeLabel;
            }
        }
        /// <summary>
        /// PDFページサイズに合わせて用紙選択項目のコンテンツ値を設定するプロパティ
        /// </summary>
        public Boolean PickTrayByPDFSizeContent
        {
            get
            {
                // Inverted like PrintScalingContent: a stored 1 unchecks the box and any other
                // value checks it.
                int value = 0;

                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PAPERSELECTBYPDFPAGESIZEENABLE;
                Int64 RetValue = mContext.ticket.Get(key, ref value);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}" , RetValue.ToString());
                }

                Boolean result = (value == 1) ? false : true;
                Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", result);
                return result;
            }
            set
            {
                 Int64 conflictedFlag = 0;
                
                // Checked writes 0 and unchecked writes 1, so the getter reads the same state
                // back; a failed write is logged and reported before UpdatePrintTicket revalidates
                // conflicts.
                int printPaperValue = value ? 0 : 1;
                SettingIdentifier key = SettingIdentifier.SPD_SETTING_VIEWERPREFERENCE_PAPERSELECTBYPDFPAGESIZEENABLE;
                Int64 RetValue = mContext.ticket.Set(key, printPaperValue, ref conflictedFlag, CheckTarget.SPD_CHECKTARGET_ALL);
                if (RetValue != SPDUILib.Error.SPDCRTN_NOERROR)
                {
                    Log.ERROR(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", printPaperValue.ToString(), RetValue.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, key, printPaperValue, RetValue);
                }

                OnPropertyChanged("PickTrayByPDFSizeContent");
                UpdatePrintTicket();
            }
        }
        #endregion

    }
}
