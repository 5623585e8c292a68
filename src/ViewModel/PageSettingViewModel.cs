/*
 * Binds the page and layout settings screen to the print ticket held in the shared context object:
 * paper size, orientation, margin and scale. The constructor builds one sorted list of selectable
 * paper sizes. It takes them from the printer's capabilities and from the system form list, and
 * records the display name that printer-specific sizes are written under. Each getter reads the
 * ticket afresh. Each setter writes the ticket, raises change notifications, refreshes the layout
 * preview and then runs conflict validation, which updates the conflict list and informs
 * subscribers of the print-ticket event. Standard versus user-defined mode is never stored; it is
 * worked out on each read from whether the ticket's current size matches a list entry.
 */
using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// 画面【ページ/レイアウト設定】のビューモデル
    /// </summary>
    class PageSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// コンテキストオブジェクト
        /// </summary>
        private SPDContext mContext;
        /// <summary>
        /// 画面【競合リスト】のビュー
        /// </summary>
        private ConflictList mConflictListView;
        /// <summary>
        /// 画面【レイアウトプレビュー】のビュー
        /// </summary>
        private LayoutPreview mLayoutPreviewView;
        /// <summary>
        /// 機器固有用紙サイズ表示名
        /// </summary>
        private string mDisplayCustomPrinterName;
        /// <summary>
        /// 選択中の用紙サイズコンテンツIndex
        /// </summary>
        private int mSelectedIndexPaper;
        /// <summary>
        /// 標準用紙サイズ表示候補
        /// </summary>
        private ObservableCollection<PageMediaSizeViewContent> mPageMediaSizeList;

        /// <summary>
        /// 画面【ページ/レイアウト設定】のビューモデルのコンストラクタ
        /// </summary>
        /// <param name="context">コンテキストオブジェクト</param>
        /// <param name="layoutPreviewView">画面【レイアウトプレビュー】のビュー</param>
        public PageSettingViewModel(SPDContext context, LayoutPreview layoutPreviewView)
        {
            // Builds the conflict list view and the paper size list once. Every later paper size
            // lookup and index works against the list built here, so entries added to the ticket's
            // capabilities after construction are not offered until a new view model is made.
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            this.mContext = context;
            this.mLayoutPreviewView = layoutPreviewView;
            this.mConflictListView = new ConflictList();
            // The conflict list is initialised with the items managed by the page setting
            // navigation. UpdatePrintTicket and PropertyUpdateChildView later push conflict flags
            // into this same instance.
            this.mConflictListView.Init(this.mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.PAGESETTING));

            ObservableCollection<PageMediaSizeViewContent> originalPageMediaSizeList = new ObservableCollection<PageMediaSizeViewContent>();
            // PrintCapabilitiesから標準用紙サイズ情報取得
            List<SkyPageMediaSize> pageMediaSizeList;
            // The ticket fills the out list with every page media size its capabilities report,
            // including the entry that stands for a printer-specific size.
            mContext.ticket.GetPageMediaSizeList(out pageMediaSizeList);
            Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintCapabilities PageMediaSize List have {0} Element", pageMediaSizeList.Count.ToString());
            // The entry named OPTION_CUSTOM_PRINTNAME is not offered as a choice; only its display
            // name is kept. If no such entry exists, mDisplayCustomPrinterName stays null, and it
            // is still passed by the user-defined size setters.
            foreach (var item in pageMediaSizeList)
            {
                // 用紙サイズ一覧画面に表示する用紙サイズ情報を作成
                if (item.name == Define.OPTION_CUSTOM_PRINTNAME)
                {
                    // 機器固有用紙サイズを取得
                    mDisplayCustomPrinterName = item.displayName;
                }
                else
                {
                    // Keeps only sizes whose width and height both lie in 1100..3276700 inclusive.
                    // Those are the same bounds that the width and height sliders show as
                    // 1.1..3276.7 after division by 1000, and that the setters fall back to on
                    // min/max errors.
                    if (1100 <= item.height && item.height <= 3276700 && 1100 <= item.width && item.width <= 3276700)
                    {
                        // Printer entries keep their own media size name and their unrounded width
                        // and height, so a named ticket size is later matched by PageMediaSizeName
                        // alone.
                        originalPageMediaSizeList.Add(new PageMediaSizeViewContent()
                        {
                            DisplayName = item.displayName,
                            PageMediaSizeName = item.name,
                            Width = item.width,
                            Height = item.height,
                        });
                    }
                }
            }

            // システムから標準用紙サイズ情報取得
            List<FORM_INFO_1> sysPageMediaSizeList = SPDUtility.GetSystemPageMediaSizes(mContext.printerName);
            // A null result is treated as a failed system query. An error message is shown with
            // resource string 564, and the list then holds only the printer entries gathered
            // above.
            if (sysPageMediaSizeList != null)
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "System PageMediaSize List have {0} Element", sysPageMediaSizeList.Count.ToString());
                foreach (var item in sysPageMediaSizeList)
                {
                    // System forms are filtered with the same inclusive 1100..3276700 range as the
                    // printer entries.
                    if (1100 <= item.Size.height && item.Size.height <= 3276700 && 1100 <= item.Size.width && item.Size.width <= 3276700)
                    {
                        // A form is skipped when an entry already in the list has exactly the same
                        // width and height as the form's unrounded size. Sizes that differ only by
                        // a few units are therefore both kept.
                        if (!originalPageMediaSizeList.Any(p => p.Width == item.Size.width && p.Height == item.Size.height))
                        {
                            // Both sides are rounded to the nearest hundred before storing. For
                            // example, a width of 210058 has tens digit 5, so it becomes 2100 *
                            // 100 + 100 = 210100.
                            int w1 = RoundOffNaturalNum(item.Size.width, 2);
                            int h1 = RoundOffNaturalNum(item.Size.height, 2);
                            // System entries all share the custom option name. The getters
                            // therefore match them by display name plus width and height, and
                            // selecting one writes a custom size carrying the form's name.
                            originalPageMediaSizeList.Add(new PageMediaSizeViewContent()
                            {
                                DisplayName = item.pName,
                                PageMediaSizeName = Define.OPTION_CUSTOM_PRINTNAME,
                                Width = w1,
                                Height = h1,
                            });
                        }
                    }
                }
            }
            else
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "GetSystemPageMediaSizes Error");
                SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(564));
            }

            // The list is sorted by display name using the default string comparer. All indexes
            // exchanged through PaperSizeSelectedID refer to positions in this sorted order.
            this.mPageMediaSizeList = new ObservableCollection<PageMediaSizeViewContent>(originalPageMediaSizeList.OrderBy(n => n.DisplayName));


            Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "All PageMediaSize List have {0} Element", mPageMediaSizeList.Count.ToString());

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 四捨五入
        /// </summary>
        /// <param name="num"></param>
        /// <param name="digit"></param>
        /// <returns></returns>
        private static int RoundOffNaturalNum(int num, int digit)
        {
            // Rounds a non-negative integer to a multiple of 10^digit, deciding on the digit one
            // place lower, which is the character at index Length - digit. Negative input is
            // returned unchanged.
            if (num < 0) return num;
            int result = num;
            string str_num = num.ToString();
            int st_len = str_num.Length;
            // With digit <= 0, or with fewer characters than digit (for example 7 with digit 2),
            // there is no deciding digit and the number is returned as is.
            if (digit <= 0 || st_len < digit) return result;
            int v_loc = st_len - digit;
            // The deciding digit is taken from the decimal string, so this works on the
            // 10^(digit-1) place. With digit 2 that is the tens digit.
            if (int.Parse(str_num.Substring(v_loc, 1)) >= 5)
            {
                // Here the number has exactly digit characters, so rounding up yields 10^digit
                // alone. For example, 57 with digit 2 gives 100.
                if (v_loc == 0)
                {
                    result = (int)Math.Pow(10, (double)digit);
                }
                else
                {
                    // Keeps the leading part and adds one unit of 10^digit. For example, 209999
                    // with digit 2 gives 2099 * 100 + 100 = 210000.
                    result = int.Parse(str_num.Substring(0, v_loc)) * ((int)Math.Pow(10, (double)digit)) + ((int)Math.Pow(10, (double)digit));
                }
            }
            else
            {
                if (v_loc == 0)
                {
                    // A number of exactly digit characters whose leading digit is below 5 rounds
                    // down to 0, for example 42 with digit 2.
                    result = 0;
                }
                else
                {
                    // Drops the last digit places. For example, 297039 with digit 2 has tens digit
                    // 3, so it gives 2970 * 100 = 297000.
                    result = int.Parse(str_num.Substring(0, v_loc)) * ((int)Math.Pow(10, (double)digit));
                }
            }
            return result;
        }
        /// <summary>
        /// PrintTicket競合確認処理
        /// </summary>
        private void UpdatePrintTicket()
        {
            // Validates the whole ticket and gets back the first conflicting setting, starting
            // from 0. That value is passed to event subscribers before the conflict list is
            // flagged and refreshed. The final notification makes bindings re-read
            // ConflictListView. Every setter calls this last, after the ticket write and the
            // preview refresh.
            long firstConflictedSetting = 0;
            mContext.ticket.ValidateConflict(ref firstConflictedSetting);
            this.OnEventChangedPrintTicketReceiver(firstConflictedSetting);
            mConflictListView.SetConflictFlag(firstConflictedSetting);
            mConflictListView.PropertyUpdate();
            this.OnPropertyChanged("ConflictListView");
        }
        /// <summary>
        /// 子ビューの更新処理
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Runs the same validation and conflict list refresh as UpdatePrintTicket, but without
            // raising OnEventChangedPrintTicket and without a ConflictListView property
            // notification. Callers outside this class use it to resync the child view.
            long firstConflictedSetting = 0;
            mContext.ticket.ValidateConflict(ref firstConflictedSetting);
            mConflictListView.SetConflictFlag(firstConflictedSetting);
            mConflictListView.PropertyUpdate();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// プリントチケット更新通知のハンドラ定義
        /// </summary>
        private event Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// プリントチケット更新通知コールバック登録、解除処理
        /// </summary>
        public event Action<long> OnEventChangedPrintTicket
        {
            // The public event forwards subscriptions to the private backing event, so only this
            // class can raise it, through OnEventChangedPrintTicketReceiver.
            add
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                this.mOnEventChangedPrintTicket += value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                this.mOnEventChangedPrintTicket -= value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// プリントチケット更新通知受領処理
        /// </summary>
        /// <param name="conflictedFlag"></param>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // With no subscribers the backing delegate is null, so the check prevents a
            // NullReferenceException when the ticket changes before anyone subscribes.
            if (this.mOnEventChangedPrintTicket != null)
            {
                this.mOnEventChangedPrintTicket(conflictedFlag);
            }

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        /*********************************************************/
        /*と、いうかここからプロパティ*/
        /*********************************************************/

        /// <summary>
        /// 競合リスト画面のビューモデル取得処理
        /// </summary>
        public ConflictList ConflictListView
        {
            get
            {
                // Returns the instance created in the constructor; it is never replaced, so
                // bindings keep the same object.
                return this.mConflictListView;
            }
        }
        /*共通*/
        /// <summary>
        /// 標準用紙サイズコンテンツの使用可否取得処理
        /// </summary>
        public bool IsEnableStandardPaperSizeContent
        {
            get
            {
                // Simply mirrors StandardPaperSizeContent. Each read therefore repeats the four
                // ticket reads, and it may rewrite PAPER_NAME as that getter does.
                bool isEnableStandardPaperSizeContent = this.StandardPaperSizeContent ? true : false;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", isEnableStandardPaperSizeContent);
                return isEnableStandardPaperSizeContent;
            }
        }
        /// <summary>
        /// 標準用紙サイズコンテンツの文字色取得処理
        /// </summary>
        public string IsEnableStandardPaperSizeContentTextColor
        {
            get
            {
                // Returns a colour name string rather than a brush: "Black" when standard size
                // selection is enabled and "Gray" otherwise.
                string isEnableStandardPaperSizeContentTextColor = this.IsEnableStandardPaperSizeContent ? "Black" : "Gray";
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", isEnableStandardPaperSizeContentTextColor.ToString());
                return isEnableStandardPaperSizeContentTextColor;
            }
        }
        /// <summary>
        /// 用紙サイズコンテンツ幅高さの使用可否取得処理
        /// </summary>
        public bool IsEnablePaperSizeWidthHeightContent
        {
            get
            {
                // The inverse of StandardPaperSizeContent: width and height editing is enabled
                // only while the ticket's size matches no list entry.
                bool isEnablePaperSizeWidthHeightContent = this.StandardPaperSizeContent ? false : true;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", isEnablePaperSizeWidthHeightContent);
                return isEnablePaperSizeWidthHeightContent;
            }
        }
        /*ビューモデル毎*/
        /// <summary>
        /// 【ページ設定】ラベル取得処理
        /// </summary>
        public string PageSettingLabel
        {
            get
            {
                // Labels come from the language manager by resource id and are re-read on every
                // get, so a language switch shows up after a property notification.
                string pageSettingLabel = this.mContext.langMgr.LoadString(160);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", pageSettingLabel);
                return pageSettingLabel;
            }
        }
        /// <summary>
        /// 【レイアウト設定】ラベル取得処理
        /// </summary>
        public string LayoutSettingLabel
        {
            get
            {
                string layoutSettingLabel = this.mContext.langMgr.LoadString(168);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", layoutSettingLabel);
                return layoutSettingLabel;
            }
        }
        /// <summary>
        /// 標準用紙サイズラベル取得処理
        /// </summary>
        public string StandardPaperSizeLabel
        {
            get
            {
                string standardPaperSizeLabel = this.mContext.langMgr.LoadString(161);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", standardPaperSizeLabel);
                return standardPaperSizeLabel;
            }
        }
        /// <summary>
        /// 標準用紙サイズコンテンツ取得処理
        /// </summary>
        public bool StandardPaperSizeContent
        {
            get
            {
                // Reads the media size name, paper name, width and height from the ticket. A
                // failed read is only logged, so the comparison below uses whatever value the
                // variable holds, starting from the empty string or 0.
                string pageMediaSizeName = "";
                long result = this.mContext.ticket.Get(SettingIdentifier.PAGE_MEDIA_SIZE, ref pageMediaSizeName);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSize Error,{0}", result.ToString());
                }
                string paperName = "";
                result = this.mContext.ticket.Get(SettingIdentifier.PAPER_NAME, ref paperName);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PaperName Error,{0}", result.ToString());
                }
                int pageMediaSizeWidth = 0;
                result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, ref pageMediaSizeWidth);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeWidth Error,{0}", result.ToString());
                }
                int pageMediaSizeHeight = 0;
                result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, ref pageMediaSizeHeight);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeHeight Error,{0}", result.ToString());
                }

                // ret stays true while no list entry matches the ticket. The result returned is
                // its negation: true means the ticket holds one of the listed sizes.
                bool ret = true;
                foreach (var paperSize in this.mPageMediaSizeList)
                {
                    // For a custom ticket size, an entry matches only when its display name, width
                    // and height all equal the ticket's. There is no break here, so the loop runs
                    // on, but any single match already sets ret to false.
                    if (pageMediaSizeName == Define.OPTION_CUSTOM_PRINTNAME)
                    {
                        if (paperSize.DisplayName == paperName && paperSize.Width == pageMediaSizeWidth && paperSize.Height == pageMediaSizeHeight)
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        // For a named ticket size, a match by media size name also writes that
                        // entry's display name into PAPER_NAME. Reading this property can
                        // therefore change the ticket, and the loop stops at the first match.
                        if (pageMediaSizeName == paperSize.PageMediaSizeName)
                        {
                            long status = 0;
                            this.mContext.ticket.Set(SettingIdentifier.PAPER_NAME, paperSize.DisplayName, ref status,CheckTarget.ALL);
                            ret = false;
                            break;
                        }
                    }
                }
                // Equivalent to !ret. For example, a ticket holding a named size that is present
                // in the list gives ret false and returns true.
                bool standardPaperSizeContent = ret ? false : true;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", standardPaperSizeContent.ToString());
                return standardPaperSizeContent;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // Only true acts. A false value writes nothing and raises no notifications.
                if (value == true)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                    long status = 0;
                    // Writes the entry at mSelectedIndexPaper, which PaperSizeSelectedID's getter
                    // sets. If that getter has not run yet the field is still 0, so entry 0 is
                    // used. With an empty list, indexing entry 0 throws
                    // ArgumentOutOfRangeException.
                    status = mContext.ticket.SetPageMediaSize(
                        this.mPageMediaSizeList[this.mSelectedIndexPaper].DisplayName,
                        this.mPageMediaSizeList[this.mSelectedIndexPaper].Width,
                        this.mPageMediaSizeList[this.mSelectedIndexPaper].Height,CheckTarget.ALL);
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Set PaperName:{0},Width:{1},Height:{2}",
                        this.mPageMediaSizeList[this.mSelectedIndexPaper].DisplayName,
                        this.mPageMediaSizeList[this.mSelectedIndexPaper].Width,
                        this.mPageMediaSizeList[this.mSelectedIndexPaper].Height);

                    if (status != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0}", status.ToString());
                    }
                    // Width, height and the enable flags all depend on the size just written, so
                    // each is re-notified, not just this property.
                    this.OnPropertyChanged("StandardPaperSizeContent");
                    this.OnPropertyChanged("PaperSizeWidthContent");
                    this.OnPropertyChanged("PaperSizeHeightContent");
                    this.OnPropertyChanged("IsEnableStandardPaperSizeContent");
                    this.OnPropertyChanged("IsEnableStandardPaperSizeContentTextColor");
                    this.OnPropertyChanged("IsEnablePaperSizeWidthHeightContent");
                    mLayoutPreviewView.PropertyUpdate();
                    // The preview is refreshed before conflict validation, and validation runs
                    // last so the conflict list reflects the new size.
                    UpdatePrintTicket();
                }
            }
        }
        /// <summary>
        /// 標準用紙サイズリスト取得処理
        /// </summary>
        public ObservableCollection<PageMediaSizeViewContent> PaperSizeContent
        {
            get
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "List has {0} Element", this.mPageMediaSizeList.Count.ToString());
                return this.mPageMediaSizeList;
            }
        }
        /// <summary>
        /// 標準用紙サイズSelect取得処理
        /// </summary>
        public int PaperSizeSelectedID
        {
            get
            {
                // Runs the same ticket reads and matching as StandardPaperSizeContent, but counts
                // positions to produce the index of the matching entry. It also records that index
                // for the StandardPaperSizeContent setter.
                string pageMediaSizeName = "";
                long result = this.mContext.ticket.Get(SettingIdentifier.PAGE_MEDIA_SIZE, ref pageMediaSizeName);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSize Error,{0}", result.ToString());
                }
                string paperName = "";
                result = this.mContext.ticket.Get(SettingIdentifier.PAPER_NAME, ref paperName);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PaperName Error,{0}", result.ToString());
                }
                int pageMediaSizeWidth = 0;
                result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, ref pageMediaSizeWidth);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeWidth Error,{0}", result.ToString());
                }
                int pageMediaSizeHeight = 0;
                result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, ref pageMediaSizeHeight);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeHeight Error,{0}", result.ToString());
                }
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PageMediaSize:{0},PaperName:{1},Width]{2},Height:{3}", pageMediaSizeName, paperName, pageMediaSizeWidth.ToString(), pageMediaSizeHeight.ToString());
                // Starts at 0 and is incremented once for each entry that does not match. On a
                // match, the break leaves it pointing at that entry.
                int selectedIndex = 0;
                foreach (var paperSize in this.mPageMediaSizeList)
                {
                    // For a custom ticket size, the first entry equal in display name, width and
                    // height wins. For example, if the third entry matches, the loop stops with
                    // selectedIndex 2.
                    if (pageMediaSizeName == Define.OPTION_CUSTOM_PRINTNAME)
                    {
                        if (paperSize.DisplayName == paperName && paperSize.Width == pageMediaSizeWidth && paperSize.Height == pageMediaSizeHeight)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (pageMediaSizeName == paperSize.PageMediaSizeName)
                        {
                            long status = 0;
                            // As in StandardPaperSizeContent, a named match also writes the
                            // entry's display name into PAPER_NAME before the index is returned.
                            this.mContext.ticket.Set(SettingIdentifier.PAPER_NAME, paperSize.DisplayName, ref status, CheckTarget.ALL);
                            break;
                        }
                    }
                    selectedIndex++;
                }
                // When nothing matches, the ISOA4 entry is chosen, or the first entry when the list
                // has none. The loop keeps the last ISOA4 entry if there are several.
                if (selectedIndex >= this.mPageMediaSizeList.Count)
                {
                    selectedIndex = 0;
                    for (int i = 0; i < this.mPageMediaSizeList.Count; i++)
                    {
                        if (this.mPageMediaSizeList[i].PageMediaSizeName == "ISOA4")
                        {
                            selectedIndex = i;
                        }
                    }
                }
                // Storing the index here is what lets the StandardPaperSizeContent setter later
                // write the entry currently shown as selected.
                mSelectedIndexPaper = selectedIndex;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", selectedIndex.ToString());
                return selectedIndex;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                long status = 0;
                // value indexes the sorted list directly and is not range-checked. An index
                // outside 0..Count-1 throws before anything is written to the ticket.
                status = mContext.ticket.SetPageMediaSize(
                    this.mPageMediaSizeList[value].DisplayName,
                    this.mPageMediaSizeList[value].Width,
                    this.mPageMediaSizeList[value].Height, CheckTarget.ALL);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Set PaperName:{0},Width:{1},Height:{2}",
                    this.mPageMediaSizeList[value].DisplayName,
                    this.mPageMediaSizeList[value].Width,
                    this.mPageMediaSizeList[value].Height);

                if (status != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0}", status.ToString());
                }
                // Re-notifying PaperSizeSelectedID makes the binding re-read the getter, which
                // recomputes the index from the ticket and stores it in mSelectedIndexPaper.
                this.OnPropertyChanged("PaperSizeSelectedID");
                this.OnPropertyChanged("PaperSizeWidthContent");
                this.OnPropertyChanged("PaperSizeHeightContent");
                this.OnPropertyChanged("IsEnableStandardPaperSizeContent");
                this.OnPropertyChanged("IsEnableStandardPaperSizeContentTextColor");
                this.OnPropertyChanged("IsEnablePaperSizeWidthHeightContent");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// ユーザー定義用紙サイズラベル取得処理
        /// </summary>
        public string UserDefinePaperSizeLabel
        {
            get
            {
                string userDefinePaperSizeLabel = this.mContext.langMgr.LoadString(162);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", userDefinePaperSizeLabel);
                return userDefinePaperSizeLabel;
            }
        }
        /// <summary>
        /// ユーザー定義用紙サイズコンテンツ取得処理
        /// </summary>
        public bool UserDefinePaperSizeContent
        {
            get
            {
                // Uses the same matching loop as StandardPaperSizeContent, including the
                // PAPER_NAME write on a named match, but returns ret without negation. The two
                // properties are therefore always opposite for the same ticket state.
                string pageMediaSizeName = "";
                long result = this.mContext.ticket.Get(SettingIdentifier.PAGE_MEDIA_SIZE, ref pageMediaSizeName);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSize Error,{0}", result.ToString());
                }
                string paperName = "";
                result = this.mContext.ticket.Get(SettingIdentifier.PAPER_NAME, ref paperName);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PaperName Error,{0}", result.ToString());
                }
                int pageMediaSizeWidth = 0;
                result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, ref pageMediaSizeWidth);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeWidth Error,{0}", result.ToString());
                }
                int pageMediaSizeHeight = 0;
                result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, ref pageMediaSizeHeight);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeHeight Error,{0}", result.ToString());
                }

                bool ret = true;
                foreach (var paperSize in this.mPageMediaSizeList)
                {
                    if (pageMediaSizeName == Define.OPTION_CUSTOM_PRINTNAME)
                    {
                        if (paperSize.DisplayName == paperName && paperSize.Width == pageMediaSizeWidth && paperSize.Height == pageMediaSizeHeight)
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        if (pageMediaSizeName == paperSize.PageMediaSizeName)
                        {
                            long status = 0;
                            this.mContext.ticket.Set(SettingIdentifier.PAPER_NAME, paperSize.DisplayName, ref status,CheckTarget.ALL);
                            ret = false;
                            break;
                        }
                    }
                }
                // Equivalent to ret: true when no list entry matches the ticket, meaning the size
                // is user-defined.
                bool userDefinePaperSizeContent = ret ? true : false;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", userDefinePaperSizeContent.ToString());
                return userDefinePaperSizeContent;
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                if (value == true)
                {
                    // Switching to user-defined mode keeps the ticket's current width and height
                    // and rewrites them under the printer-specific display name found in the
                    // constructor. A read failure leaves 0 in the variable, and that 0 is then
                    // written.
                    int pageMediaWidth = 0;
                    long result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, ref pageMediaWidth);
                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeWidth Error,{0}", result.ToString());
                    }
                    int pageMediaHeight = 0;
                    result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, ref pageMediaHeight);
                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get PageMediaSizeHeight Error,{0}", result.ToString());
                    }
                    result = mContext.ticket.SetPageMediaSize(
                        mDisplayCustomPrinterName,
                        pageMediaWidth, pageMediaHeight,CheckTarget.ALL);
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Set PaperName:{0},Width:{1},Height:{2}", this.mDisplayCustomPrinterName, pageMediaWidth, pageMediaHeight);

                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0}", result.ToString());
                    }
                }
                // These notifications and the refresh sit outside the if, so unlike the standard
                // setter they run for false as well.
                this.OnPropertyChanged("UserDefinePaperSizeContent");
                this.OnPropertyChanged("PaperSizeWidthContent");
                this.OnPropertyChanged("PaperSizeHeightContent");
                this.OnPropertyChanged("IsEnableStandardPaperSizeContent");
                this.OnPropertyChanged("IsEnableStandardPaperSizeContentTextColor");
                this.OnPropertyChanged("IsEnablePaperSizeWidthHeightContent");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 用紙サイズ幅ラベル取得処理
        /// </summary>
        public string PaperSizeWidthLabel
        {
            get
            {
                string paperSizeWidthLabel = this.mContext.langMgr.LoadString(163);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", paperSizeWidthLabel);
                return paperSizeWidthLabel;
            }
        }
        /// <summary>
        /// 用紙サイズ幅コンテンツ取得処理
        /// </summary>
        public string PaperSizeWidthContent
        {
            get
            {
                // The ticket value is divided by 1000 and formatted with one decimal in the
                // current culture. For example, 210000 shows as "210.0". A failed read shows
                // "0.0".
                int pageMediaSizeWidth = 0;
                long result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, ref pageMediaSizeWidth);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                double dPageMediaSizeWidth = pageMediaSizeWidth / 1000.0;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", dPageMediaSizeWidth.ToString("F1"));
                return dPageMediaSizeWidth.ToString("F1");
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                // The current height is read back as formatted text, because the ticket is always
                // written with width and height together through SetPageMediaSize.
                string vPaperSizeHeightContent = this.PaperSizeHeightContent;

                if (double.TryParse(value, out double ret))
                {
                    double valuePP = ret;

                    if (double.TryParse(vPaperSizeHeightContent, out double ret2))
                    {
                        double valueHeightPP = ret2;

                        // Both values are cut to one decimal and scaled back by 1000, with
                        // truncation rather than rounding. For example, "210.07" gives (int)2100.7
                        // = 2100, then 2100 * 100 = 210000. Text that fails to parse skips the
                        // write, but the notifications below still run.
                        int retValueW = ((int)(valuePP * 10)) * 100;
                        int retValueH = ((int)(valueHeightPP * 10)) * 100;
                        // Writes the pair under the printer-specific display name, so editing a
                        // dimension always leaves the ticket holding a custom size.
                        long result = mContext.ticket.SetPageMediaSize(mDisplayCustomPrinterName, retValueW, retValueH, CheckTarget.ALL);

                        if (result != (long)PrintTicketReturnValue.NO_ERROR)
                        {
                            Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", retValueW.ToString(), result.ToString());
                            SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, retValueW, result);

                            long setResult = 0;
                            // On a below-minimum or above-maximum result, only the width is forced
                            // to the 1100 or 3276700 limit; the height is left as it was.
                            if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MIN)
                            {
                                mContext.ticket.Set(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, 1100, ref setResult,CheckTarget.ALL);
                            }
                            else if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX)
                            {
                                mContext.ticket.Set(SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH, 3276700, ref setResult,CheckTarget.ALL);
                            }
                        }
                    }
                }
                // Raised even when parsing failed, so the text box re-reads the ticket and shows
                // the value actually stored.
                this.OnPropertyChanged("PaperSizeWidthContent");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 用紙サイズ幅スライダー下限値取得処理
        /// </summary>
        public double PaperSizeWidthSliderMin
        {
            get
            {
                // 1.1 equals the 1100 lower limit divided by 1000, the same scale the width text
                // uses.
                double minValue = 1.1;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", minValue.ToString());
                return minValue;
            }
        }
        /// <summary>
        /// 用紙サイズ幅スライダー上限値取得処理
        /// </summary>
        public double PaperSizeWidthSliderMax
        {
            get
            {
                // 3276.7 equals the 3276700 upper limit divided by 1000.
                double maxValue = 3276.7;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", maxValue.ToString());
                return maxValue;
            }
        }
        /// <summary>
        /// ページ/レイアウト設定用紙サイズ幅欄最大桁数取得処理
        /// </summary>
        public int PaperSizeWidthTextBoxMaxLen
        {
            get
            {
                // Takes the longer of the two formatted bounds. With a one-character decimal
                // separator, "1.1" has 3 characters and "3276.7" has 6, so the result is 6.
                int strMinLen = 1.1.ToString("F1").Length;
                int strMaxLen = 3276.7.ToString("F1").Length;

                int max = strMinLen > strMaxLen ? strMinLen : strMaxLen;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", max.ToString());
                return max;
            }
        }
        /// <summary>
        /// 用紙サイズ高さラベル取得処理
        /// </summary>
        public string PaperSizeHeightLabel
        {
            get
            {
                string paperSizeHeightLabel = this.mContext.langMgr.LoadString(164);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", paperSizeHeightLabel);
                return paperSizeHeightLabel;
            }
        }
        /// <summary>
        /// 用紙サイズ高さコンテンツ取得処理
        /// </summary>
        public string PaperSizeHeightContent
        {
            get
            {

                // The height is shown like the width: the ticket value divided by 1000 with one
                // decimal. For example, 297000 shows as "297.0".
                int pageMediaSizeHeight = 0;
                long result = this.mContext.ticket.Get(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, ref pageMediaSizeHeight);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                double dPageMediaSizeHeight = pageMediaSizeHeight / 1000.0;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", dPageMediaSizeHeight.ToString("F1"));
                return dPageMediaSizeHeight.ToString("F1");
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);

                // This mirrors the width setter: the current width text is parsed first, and the
                // height is taken from value. If either fails to parse, nothing is written.
                if (double.TryParse(this.PaperSizeWidthContent, out double ret))
                {
                    double valuePP = ret;

                    if (double.TryParse(value, out double ret2))
                    {
                        double valueHeightPP = ret2;

                        // Truncation works as in the width setter. For example, "297.09" gives
                        // 2970 * 100 = 297000.
                        int retValueW = ((int)(valuePP * 10)) * 100;
                        int retValueH = ((int)(valueHeightPP * 10)) * 100;

                        long result = mContext.ticket.SetPageMediaSize(mDisplayCustomPrinterName, retValueW, retValueH,CheckTarget.ALL);

                        // On a min or max result, only the height is reset to 1100 or 3276700,
                        // after the error message is shown.
                        if (result != (long)PrintTicketReturnValue.NO_ERROR)
                        {
                            Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", retValueH.ToString(), result.ToString());
                            SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, retValueH, result);

                            long setResult = 0;
                            if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MIN)
                            {
                                mContext.ticket.Set(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, 1100, ref setResult, CheckTarget.ALL);
                            }
                            else if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX)
                            {
                                mContext.ticket.Set(SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT, 3276700, ref setResult, CheckTarget.ALL);
                            }
                        }
                    }
                }
                this.OnPropertyChanged("PaperSizeHeightContent");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 用紙サイズ高さスライダー下限値取得処理
        /// </summary>
        public double PaperSizeHeightSliderMin
        {
            get
            {
                // Uses the same 1.1 lower bound as the width slider, from 1100 / 1000.
                double minValue = 1.1;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", minValue.ToString());
                return minValue;
            }
        }
        /// <summary>
        /// 用紙サイズ高さスライダー上限値取得処理
        /// </summary>
        public double PaperSizeHeightSliderMax
        {
            get
            {
                // Uses the same 3276.7 upper bound as the width slider.
                double maxValue = 3276.7;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", maxValue.ToString());
                return maxValue;
            }
        }
        /// <summary>
        /// ページ/レイアウト設定用紙サイズ高さ欄最大桁数取得処理
        /// </summary>
        public int PaperSizeHeightTextBoxMaxLen
        {
            get
            {
                // This is computed like the width limit and gives 6 with a one-character decimal
                // separator.
                int strMinLen = 1.1.ToString("F1").Length;
                int strMaxLen = 3276.7.ToString("F1").Length;

                int max = strMinLen > strMaxLen ? strMinLen : strMaxLen;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", max.ToString());
                return max;
            }
        }
        /// <summary>
        /// 用紙サイズ単位ラベル取得処理
        /// </summary>
        public string PaperSizeUnit
        {
            get
            {
                // Resource string 171 is also used for MarginUnit, so paper size and margin show
                // the same unit text.
                string unit = this.mContext.langMgr.LoadString(171);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", unit);
                return unit;
            }
        }
        /// <summary>
        /// 印刷の向きラベル取得処理
        /// </summary>
        public string OrientationLabel
        {
            get
            {
                string orientationLabel = this.mContext.langMgr.LoadString(165);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", orientationLabel);
                return orientationLabel;
            }
        }
        /// <summary>
        /// 縦ラベル取得処理
        /// </summary>
        public string PaperOrientationPortraitLabel
        {
            get
            {
                string paperOrientationPortraitLabel = this.mContext.langMgr.LoadString(166);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", paperOrientationPortraitLabel);
                return paperOrientationPortraitLabel;
            }
        }
        /// <summary>
        /// 縦取得処理
        /// </summary>
        public bool PaperOrientationPortrait
        {
            get
            {
                int paperOrientationPortrait = 0;
                // The value is read as an int and compared with PageOrientation.PORTRAIT. Any
                // other value, including the 0 left by a failed read unless that is PORTRAIT's
                // value, returns false.
                long result = this.mContext.ticket.Get(SettingIdentifier.PAGE_ORIENTATION, ref paperOrientationPortrait);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", paperOrientationPortrait.ToString());
                if (paperOrientationPortrait == (int)PageOrientation.PORTRAIT)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // Only true writes PORTRAIT. A false value writes nothing but still notifies,
                // refreshes the preview and revalidates.
                if (value == true)
                {
                    long setResult = 0;
                    long result = mContext.ticket.Set(SettingIdentifier.PAGE_ORIENTATION, (int)PageOrientation.PORTRAIT, ref setResult,CheckTarget.ALL);
                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", ((int)PageOrientation.PORTRAIT).ToString(), result.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.PAGE_ORIENTATION, (int)PageOrientation.PORTRAIT, result);
                    }
                }
                this.OnPropertyChanged("PaperOrientationPortrait");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 横ラベル取得処理
        /// </summary>
        public string PaperOrientationLandscapeLabel
        {
            get
            {
                string paperOrientationLandscapeLabel = this.mContext.langMgr.LoadString(167);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", paperOrientationLandscapeLabel);
                return paperOrientationLandscapeLabel;
            }
        }
        /// <summary>
        /// 横取得処理
        /// </summary>
        public bool PaperOrientationLandscape
        {
            get
            {
                int paperOrientationLandscape = 0;
                // This reads the same ticket setting as PaperOrientationPortrait, so at most one
                // of the two returns true for a given ticket value.
                long result = this.mContext.ticket.Get(SettingIdentifier.PAGE_ORIENTATION, ref paperOrientationLandscape);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", paperOrientationLandscape.ToString());
                if (paperOrientationLandscape == (int)PageOrientation.LANDSCAPE)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // Only true writes LANDSCAPE. On failure the error message is shown, and the
                // ticket value is not reset here.
                if (value == true)
                {
                    long setResult = 0;
                    long result = mContext.ticket.Set(SettingIdentifier.PAGE_ORIENTATION, (int)PageOrientation.LANDSCAPE, ref setResult,CheckTarget.ALL);
                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", ((int)PageOrientation.LANDSCAPE).ToString(), result.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.PAGE_ORIENTATION, (int)PageOrientation.LANDSCAPE, result);
                    }
                }
                this.OnPropertyChanged("PaperOrientationLandscape");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 【余白】ラベル、取得処理
        /// </summary>
        public string MarginLabel
        {
            get
            {
                // Unlike the other labels, this one is returned without a debug log.
                return this.mContext.langMgr.LoadString(169);
            }
        }
        /// <summary>
        /// 余白コンテンツ取得処理
        /// </summary>
        public string MarginContent
        {
            get
            {

                int margin = 0;
                // The ticket stores the margin in tenths of the displayed unit. For example, 125
                // shows as "12.5", and 0 shows as "0.0".
                long result = this.mContext.ticket.Get(SettingIdentifier.MARGIN_DOUBLE, ref margin);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                double marginD = 0;
                if (margin == 0)
                {
                    marginD = 0;
                }
                else
                {
                    marginD = margin / 10.0;
                }
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", marginD.ToString("F1"));
                return marginD.ToString("F1");
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long setResult = 0;
                if (double.TryParse(value, out double ret))
                {
                    // Multiplies by 10 and truncates. For example, "12.34" gives 123 and "0.05"
                    // gives 0. Text that fails to parse writes nothing.
                    int margin = (int)(ret * 10);
                    long result = mContext.ticket.Set(SettingIdentifier.MARGIN_DOUBLE, margin, ref setResult, CheckTarget.ALL);
                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", margin.ToString(), result.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.MARGIN_DOUBLE, margin, result);

                        // The same min/max result codes as for the paper size clamp the margin to
                        // 0 or 9999. 9999 is the ticket form of the 999.9 slider maximum.
                        if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MIN)
                        {
                            mContext.ticket.Set(SettingIdentifier.MARGIN_DOUBLE, 0, ref setResult,CheckTarget.ALL);
                        }
                        else if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX)
                        {
                            mContext.ticket.Set(SettingIdentifier.MARGIN_DOUBLE, 9999, ref setResult,CheckTarget.ALL);
                        }
                    }
                }

                this.OnPropertyChanged("MarginContent");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 余白スライダー下限値取得処理
        /// </summary>
        public double MarginSliderMin
        {
            get
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 0);
                // Returns 0, matching the 0 the setter falls back to on a below-minimum result.
                return 0;
            }
        }
        /// <summary>
        /// 余白スライダー上限値取得処理
        /// </summary>
        public double MarginSliderMax
        {
            get
            {
                // 999.9 is the display form of the ticket value 9999 used as the upper fallback.
                double maxValue = 999.9;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", maxValue.ToString());
                return maxValue;
            }
        }
        /// <summary>
        /// ページ/レイアウト設定余白欄最大桁数取得処理
        /// </summary>
        public int MarginTextBoxMaxLen
        {
            get
            {
                // The lower bound adds no length here, so the result is the length of "999.9",
                // which is 5 with a one-character decimal separator.
                int strMinLen = 0;
                int strMaxLen = 999.9.ToString("F1").Length;

                int max = strMinLen > strMaxLen ? strMinLen : strMaxLen;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", max.ToString());
                return max;
            }
        }
        /// <summary>
        /// 余白単位ラベル取得処理
        /// </summary>
        public string MarginUnit
        {
            get
            {
                string unit = this.mContext.langMgr.LoadString(171);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", unit);
                return unit;
            }
        }
        /// <summary>
        /// 【拡大/縮小】ラベル取得処理
        /// </summary>
        public string ScaleLabel
        {
            get
            {
                string scaleLabel = this.mContext.langMgr.LoadString(170);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", scaleLabel);
                return scaleLabel;
            }
        }
        /// <summary>
        /// 拡大コンテンツ取得処理
        /// </summary>
        public string ScaleContent
        {
            get
            {
                int scaleContent = 0;
                // Scale is stored and shown as a plain integer with no unit conversion. A failed
                // read shows "0".
                long result = this.mContext.ticket.Get(SettingIdentifier.SCALING, ref scaleContent);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", scaleContent.ToString());
                return scaleContent.ToString();
            }
            set
            {
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long setResult = 0;
                // Only whole numbers parse. For example, "12.5" fails int.TryParse, so nothing is
                // written, but the notifications below still fire.
                if (int.TryParse(value, out int ret))
                {
                    long result = mContext.ticket.Set(SettingIdentifier.SCALING, ret, ref setResult, CheckTarget.ALL);
                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", ret.ToString(), result.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.SCALING, ret, result);
                        // Below-minimum and above-maximum results clamp the scale to 1 or 1000,
                        // the same limits as ScaleSliderMin and ScaleSliderMax.
                        if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MIN)
                        {
                            mContext.ticket.Set(SettingIdentifier.SCALING, 1, ref setResult,CheckTarget.ALL);
                        }
                        else if (result == (long)PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX)
                        {
                            mContext.ticket.Set(SettingIdentifier.SCALING, 1000, ref setResult,CheckTarget.ALL);
                        }
                    }
                }
                this.OnPropertyChanged("ScaleContent");
                mLayoutPreviewView.PropertyUpdate();
                UpdatePrintTicket();
            }
        }
        /// <summary>
        /// 拡大/縮小スライダー下限値取得処理
        /// </summary>
        public int ScaleSliderMin
        {
            get
            {
                // 1 matches the value the setter falls back to on a below-minimum result.
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 1.ToString());
                return 1;
            }
        }
        /// <summary>
        /// 拡大/縮小スライダー上限値取得処理
        /// </summary>
        public double ScaleSliderMax
        {
            get
            {
                // The maximum is typed as double while the minimum is int; both hold whole
                // numbers, matching the setter's 1000 fallback.
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 1000.ToString());
                return 1000;
            }
        }
        /// <summary>
        /// ページ/レイアウト設定拡大/縮小欄最大桁数取得処理
        /// </summary>
        public int ScaleTextBoxMaxLen
        {
            get
            {
                // "1" has 1 character and "1000" has 4, so the text box allows 4 characters.
                int strMinLen = 1.ToString().Length;
                int strMaxLen = 1000.ToString().Length;

                int max = strMinLen > strMaxLen ? strMinLen : strMaxLen;
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", max.ToString());
                return max;
            }
        }
        /// <summary>
        /// 拡大/縮小単位ラベル取得処理
        /// </summary>
        public string ScaleUnit
        {
            get
            {
                // The scale unit uses its own resource string, 172, separate from the 171 shared
                // by paper size and margin.
                string unit = this.mContext.langMgr.LoadString(172);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", unit);
                return unit;
            }
        }
    }
}
