/*
 * Backs a print-ticket font-embedding settings view by keeping two font-family lists, fonts left
 * out and fonts embedded, and by mirroring an embedding type (all, none, region-optimized, custom)
 * and two options to and from mContext.ticket. Imported, run once through InitFontList, fills both
 * lists from the installed system fonts and the ticket; the type and region setters move fonts
 * between the lists and write the ticket; SetPrintTicetFontList encodes the embedded list back
 * into the ticket. The ticket holds PostScript names while the lists show family names, so each
 * direction maps names through SPDUtility.GetSystemFontList. Most ticket writes are followed by
 * UpdatePrintTicket, which validates conflicts, raises OnEventChangedPrintTicket and refreshes
 * ConflictListView. mIsUpdateList decides whether the selection properties talk to the ticket or
 * only to their fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using SPDUILib.PrintTicket;

using SyvaVel.Model;
using SyvaVel.View;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// ビューモデルクラス（フォント）
    /// </summary>
    /// <remarks>
    /// 親：SyvaVel\ViewModel\TopViewModel.cs
    /// 子：SyvaVel\View\EmbeddedFont.xaml
    /// 補足：埋め込み設定の設定値を取得し、表示する権利を提供する。
    /// </remarks>
    public class EmbeddedFontViewModel : ViewModelBase
    {

        /// <summary>
        /// Shared ticket, language manager and settings source for every property below; the
        /// constructor stores it and nothing replaces it later.
        /// </summary>
        private SPDContext mContext;
        /// <summary>
        /// Conflict panel for this page, created once in the constructor and refreshed after each
        /// validation in UpdatePrintTicket and PropertyUpdateChildView.
        /// </summary>
        private ConflictList mConflictListView;

        /// <summary>
        /// Guard for InitFontList, so the system font scan in Imported runs only on its first call.
        /// </summary>
        private bool mIsInitedFontList = false;

        /// <summary>
        /// Holds an index into mEmbedFontsTypeList, not a ticket value; the type getter and setter
        /// compare it directly with EmbedFontsType members.
        /// </summary>
        private int mEmbedFontsTypeSelectedID;
        private ObservableCollection<ViewContent> mEmbedFontsTypeList;

        /// <summary>
        /// Index into mOptimizeRegionList; the setter uses it to pick the ticket value, and
        /// GetNotEmbeddedFontData reads the getter to build its section key.
        /// </summary>
        private int mOptimizeRegionSelectedID;
        private ObservableCollection<ViewContent> mOptimizeRegionList;

        /// <summary>
        /// Cleared whenever the type setter runs with mIsUpdateList true, and set again only for
        /// CustomSetting; the type getter needs it false before it can report NoEmbed.
        /// </summary>
        private bool mIsFontTypeCustom = true;

        private ObservableCollection<FontDisplayName> mSelectedFonts = new ObservableCollection<FontDisplayName>();
        private ObservableCollection<FontDisplayName> mSelectedEmbedFonts = new ObservableCollection<FontDisplayName>();
        /// <summary>
        /// Built once at construction from the printer extension directory; GetNotEmbeddedFontData
        /// reads the whole file on each call.
        /// </summary>
        private string mNotEnbeddedFontFilePath = SPDUtility.GetPrinterExtensionDir() + @"\NonEmbeddedFonts.dat";
        /// <summary>
        /// When false, the two SelectedID properties only read and write their fields and skip the
        /// ticket; the two Content getters clear it while they rebuild their lists and set it back
        /// before returning.
        /// </summary>
        private bool mIsUpdateList = true;

        /// <summary>
        /// Families not embedded; SortFontList clears and refills this same instance, so a bound
        /// view keeps the same collection object.
        /// </summary>
        private ObservableCollection<FontDisplayName> mFontDisplayNameList = new ObservableCollection<FontDisplayName>();
        /// <summary>
        /// Families to embed; SetPrintTicetFontList turns these back into PostScript names for the
        /// ticket.
        /// </summary>
        private ObservableCollection<FontDisplayName> mEmbeddedFontDisplayNameList = new ObservableCollection<FontDisplayName>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="context">コンテキスト</param>
        public EmbeddedFontViewModel(SPDContext context)
        {
            // The context has to be stored before the conflict list and Init use it.
            mContext = context;
            // The conflict list is initialised with only the settings that belong to the embedded
            // font page.
            mConflictListView = new ConflictList();
            mConflictListView.Init(mContext,
                ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.EMBEDDEDFONT));
            // Init fills only the two option lists; the font lists stay empty until InitFontList
            // or Imported runs.
            this.Init();
        }


        /// <summary>
        /// ビューの初期化
        /// </summary>
        private void Init()
        {
            // A failure here is only logged, which leaves the option lists unset for the Content
            // getters that read their Count.
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                // Both lists are the first items that EmbeddedFontsTypeContent and
                // OptimizeRegionContent later replace.
                this.mEmbedFontsTypeList = SPDUtility.GetViewContentList(
                    ParamDefResourceMap.EmbeddedFontsType, mContext);

                this.mOptimizeRegionList = SPDUtility.GetViewContentList(
                    ParamDefResourceMap.OptimizeRegion, mContext);

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
        }

        /// <summary>
        /// データのインポート
        /// </summary>
        public void Imported()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            try
            {
                // Both lists are cleared first, so calling Imported again rebuilds them from
                // scratch and adds nothing twice.
                this.mEmbeddedFontDisplayNameList.Clear();
                this.mFontDisplayNameList.Clear();

                // Every installed family starts in the not-embedded list; the branches below then
                // move some or all of them.
                ObservableCollection<FontData> fontList = SPDUtility.GetSystemFontList();

                foreach (var item in fontList)
                {
                    FontDisplayName fdn = new FontDisplayName()
                    {
                        FontName = item.FontFamilyName
                    };
                    this.mFontDisplayNameList.Add(fdn);
                }

                // These Get calls fill the fields with raw ticket values; the branches compare
                // those values with EmbedFontsType before the getters turn them into list indexes.
                mContext.ticket.Get(SettingIdentifier.SettingIdentifier_EmbedFontsType, ref this.mEmbedFontsTypeSelectedID);

                mContext.ticket.Get(SettingIdentifier.SettingIdentifier_OptimizeRegion, ref this.mOptimizeRegionSelectedID);

                // Each of the All and OptimizeRegion branches moves fonts with the same helper the
                // type setter uses, so loading and user changes yield the same split.
                if (this.mEmbedFontsTypeSelectedID == (int)EmbedFontsType.EmbedFontsType_All)
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "EmbedFontType : All.");
                    this.SetAllEmbedFontList();
                }
                else if (this.mEmbedFontsTypeSelectedID == (int)EmbedFontsType.EmbedFontsType_OptimizeRegion)
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "EmbedFontType : OptimezeRegion.");
                    this.SetOptimizeRegionFontList();
                }
                else
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "EmbedFontType : Custom.");
                    // Returns null when the ticket has no list, reading fails or decoding yields
                    // nothing; all three cases are handled the same way below.
                    StringBuilder decodedData = GetPrintTicketFontList();
                    if (decodedData == null)        // チケットのフォントデータ無し
                    {
                        // JISグリフの差し替え、バックスラッシュの埋め込みが無効 場合
                        Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "No FontData in PrintTicket.");
                        // With no font list and both options off, the page is shown as NoEmbed; if
                        // either option is on, the type stays Custom with nothing embedded.
                        if (!(this.EmbedDifferentJISGlyphContent || this.EmbedBackslashContent))
                        {
                            // Clearing the flag lets the type getter's NoEmbed rule apply later.
                            this.mIsFontTypeCustom = false;
                            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "EmbedFontType : NoEmbedFont.");
                            this.mEmbedFontsTypeSelectedID = (int)EmbedFontsType.EmbedFontsType_NoEmbed;
                        }

                    }
                    else
                    {
                        // チケットのフォントデータ有り
                        ObservableCollection<FontDisplayName> embedFontList =
                            this.GetFontList(decodedData.ToString());

                        // A family is embedded when any of its PostScript faces, vertical ones
                        // included, is in the ticket list; the break adds each family only once.
                        foreach (FontData systemFont in fontList)
                        {
                            // to support vertical writing faces
                            foreach (string font in systemFont.PostScriptName)
                            {
                                if (embedFontList.Count(x => x.FontName == font) > 0)
                                {
                                    FontDisplayName fdn = new FontDisplayName()
                                    {
                                        FontName = systemFont.FontFamilyName
                                    };
                                    this.mEmbeddedFontDisplayNameList.Add(fdn);
                                    break;
                                }
                            }
                        }


                        // 「フォント名」リスト => 「埋め込みフォント」リストに追加したフォントを削除
                        int idx = 0;
                        // Each embedded family is removed from the other list; idx follows the
                        // inner loop's position, and the break right after RemoveAt ends that
                        // enumeration before the changed collection is iterated again.
                        foreach (FontDisplayName eFont in this.mEmbeddedFontDisplayNameList)
                        {
                            foreach (FontDisplayName fFont in this.mFontDisplayNameList)
                            {
                                // Only the first entry with a matching name is removed, so a
                                // family listed twice in the font list leaves one copy behind.
                                if (eFont.FontName == fFont.FontName)
                                {
                                    mFontDisplayNameList.RemoveAt(idx);
                                    break;
                                }
                                idx++;
                            }
                            idx = 0;
                        }
                    }
                }

                // Sorting rebuilds both lists as new FontDisplayName objects, so items held from
                // before this call no longer belong to either list.
                this.mFontDisplayNameList = SortFontList(this.mFontDisplayNameList);
                this.mEmbeddedFontDisplayNameList = SortFontList(this.mEmbeddedFontDisplayNameList);

            }
            catch (Exception e)
            {
                // Any exception leaves the lists as far as they got and is only logged; callers
                // are not told.
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// フォントリストの初期化
        /// </summary>
        public void InitFontList()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
            // Later calls do nothing, so refreshing from the ticket after the first load needs
            // Imported directly.
            if (this.mIsInitedFontList)
            {
                return;
            }

            // The flag is set only after Imported returns; since Imported catches its own
            // exceptions, even a failed load marks the lists as initialised.
            this.Imported();

            this.mIsInitedFontList = true;
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
        }

        /// <summary>
        /// プリントチケットの更新
        /// </summary>
        private void UpdatePrintTicket()
        {
            // Validation reports conflicts with the current ticket as a 64-bit flag, passed on
            // unchanged to listeners and to the conflict list.
            Int64 conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);

            // Listeners are told before the conflict list is refreshed.
            OnEventChangedPrintTicketReceiver(conflictedFlag);

            this.mConflictListView.SetConflictFlag(conflictedFlag);
            this.mConflictListView.PropertyUpdate();

            // Notifying ConflictListView makes a bound view re-read the same ConflictList instance
            // after its internal update.
            this.OnPropertyChanged("ConflictListView");
        }

        /// <summary>
        /// ビューのプロパティ更新
        /// </summary>
        public void PropertyUpdateChildView()
        {
            // Same validation and conflict refresh as UpdatePrintTicket, but neither the event nor
            // the ConflictListView notification is raised, so a parent can refresh this page
            // without its listeners being called back.
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            Int64 conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);

            this.mConflictListView.SetConflictFlag(conflictedFlag);
            this.mConflictListView.PropertyUpdate();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// プリントチケットが上書きされた時のイベント
        /// </summary>
        public event Action<Int64> OnEventChangedPrintTicket
        {
            // The accessors only log and forward to the private event below, so subscribers gather
            // there.
            add
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                mOnEventChangedPrintTicket += value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                mOnEventChangedPrintTicket -= value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Backing delegate for the public event; OnEventChangedPrintTicketReceiver is the only
        /// place that invokes it.
        /// </summary>
        private event Action<Int64> mOnEventChangedPrintTicket;

        /// <summary>
        /// プリントチケットが上書きされた時のイベントレシーバー
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // With no subscribers the delegate is null and the call is skipped.
            if (mOnEventChangedPrintTicket != null) mOnEventChangedPrintTicket(conflictedFlag);
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// ビュー：競合設定一覧
        /// </summary>
        public ConflictList ConflictListView
        {
            get
            {
                // Always the instance made in the constructor; refreshes change its contents, not
                // the reference.
                return this.mConflictListView;
            }
        }

        /////////////////////////////////////////EmbeddedFontsType//////////////////////////////////////////////////
        /// <summary>
        /// ラベル：フォント
        /// </summary>
        public string EmbeddedFontsTypeLabel
        {
            get
            {
                // Each label is loaded from the language manager on every read, so a language
                // change shows after the next notification.
                return mContext.langMgr.LoadString(LANG_MANAGER_IDS.EMBEDDEDFONTS_EMBEDFONTSTYPE_LABEL);
            }
        }
        /// <summary>
        /// リスト：フォント
        /// </summary>
        public ObservableCollection<ViewContent> EmbeddedFontsTypeContent
        {
            get
            {
                // While the flag is false the SelectedID assignment below only stores the index
                // and raises notifications, without reading or writing the ticket.
                mIsUpdateList = false;

                // A fresh list is built on every read, so each binding refresh replaces the
                // entries.
                ObservableCollection<ViewContent> viewList =
                    SPDUtility.GetViewContentList(ParamDefResourceMap.EmbeddedFontsType, mContext);

                // The old count is saved before the new entries are added, because exactly that
                // many are removed from the front afterwards.
                int ejectLine = mEmbedFontsTypeList.Count;
                SPDUtility.AddViewContentList(viewList, ref mEmbedFontsTypeList);

                // The stored index is shifted by the new entry count. With three old entries and
                // index 1, it becomes 4 while old and new entries coexist, and removing the three
                // leading entries leaves the matching entry back at position 1 when the new
                // entries follow the old ones.
                this.EmbeddedFontsTypeSelectedID += viewList.Count();

                for (int i = 0; i < ejectLine; i++)
                {
                    mEmbedFontsTypeList.RemoveAt(0);
                }
                // The flag is set back so the next SelectedID read goes to the ticket again.
                mIsUpdateList = true;
                return this.mEmbedFontsTypeList;
            }
        }
        /// <summary>
        /// チケット：フォント
        /// </summary>
        public int EmbeddedFontsTypeSelectedID
        {
            get
            {
                int retIndex = 0;
                // Outside a list rebuild the selection comes from the ticket on every read, not
                // from the field.
                if (mIsUpdateList)
                {
                    int eValue = 0;
                    Int64 eFlag = mContext.ticket.Get(SettingIdentifier.SettingIdentifier_EmbedFontsType, ref eValue);
                    // Any non-zero result from the read is shown as CustomSetting instead of the
                    // value read.
                    if (eFlag != 0)
                    {
                        eValue = (int)EmbedFontsType.EmbedFontsType_CustomSetting;
                    }
                    // Turns the ticket value into its position in mEmbedFontsTypeList; that
                    // position is then compared with EmbedFontsType members.
                    retIndex = SPDUtility.GetIndexOfViewContent(this.mEmbedFontsTypeList, eValue);
                    if (eFlag < 0)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", eValue.ToString());
                    }
                    // The ticket has no NoEmbed value, so NoEmbed is derived: a Custom index with
                    // no embedded fonts, both options off and mIsFontTypeCustom cleared is
                    // reported as NoEmbed.
                    if (retIndex == (int)EmbedFontsType.EmbedFontsType_CustomSetting &&
                        this.mEmbeddedFontDisplayNameList.Count == 0 &&
                        this.EmbedDifferentJISGlyphContent == false &&
                        this.EmbedBackslashContent == false &&
                        this.mIsFontTypeCustom == false)
                    {
                        retIndex = (int)EmbedFontsType.EmbedFontsType_NoEmbed;
                    }
                    // Reading the type while it is All moves every font to the embedded list and
                    // sets both options again; OptimizeRegionVisibility, MoveFontButtonVisibility
                    // and IsEnableFontOption all read this getter, so each of them can do that.
                    if (retIndex == (int)EmbedFontsType.EmbedFontsType_All)
                    {
                        this.SetAllEmbedFontList();
                    }
                    // The field is refreshed so rebuild mode and the setter start from the last
                    // index read.
                    mEmbedFontsTypeSelectedID = retIndex;
                }
                else
                {
                    retIndex = mEmbedFontsTypeSelectedID;
                }
                return retIndex;
            }
            set
            {
                // Negative indexes, which a cleared selection can report, are dropped without
                // storing or notifying.
                if (value < 0)
                {
                    return;
                }

                this.mEmbedFontsTypeSelectedID = value;
                // In rebuild mode only the field is stored and notifications raised; the ticket
                // and font lists are left alone.
                if (mIsUpdateList)
                {
                    // Any type chosen here clears the custom marker; only CustomSetting sets it
                    // back below.
                    this.mIsFontTypeCustom = false;
                    if (value == (int)EmbedFontsType.EmbedFontsType_All)
                    {
                        this.SetAllEmbedFontList();
                    }
                    // バグ修正 #15543 
                    else if (value == (int)EmbedFontsType.EmbedFontsType_NoEmbed)
                    {
                        // PrintTicketに変更する
                        // チケット値にNoEmbedがないため、CustomSettingに変更してから値を設定する（仕様）
                        this.mEmbedFontsTypeSelectedID = (int)EmbedFontsType.EmbedFontsType_CustomSetting;
                        // Every embedded font moves back, and both options are switched off
                        // through their setters, each of which writes the ticket and runs
                        // UpdatePrintTicket.
                        this.SetNoEmbedFontList();
                    }
                    else if (value == (int)EmbedFontsType.EmbedFontsType_OptimizeRegion)
                    {
                        this.SetOptimizeRegionFontList();
                    }
                    else if (value == (int)EmbedFontsType.EmbedFontsType_CustomSetting)
                    {
                        // OptimizeRegion moves fonts through the region file and CustomSetting
                        // keeps the lists as they are, leaving the user to move fonts.
                        this.mIsFontTypeCustom = true;
                    }

                    Int64 rtnFlag = 0;
                    // The ticket value written is the Value of the list entry at the stored index,
                    // so NoEmbed writes the CustomSetting entry's value.
                    Int64 rtnFlag2 = mContext.ticket.Set(SettingIdentifier.SettingIdentifier_EmbedFontsType,
                       this.mEmbedFontsTypeList[this.mEmbedFontsTypeSelectedID].Value, ref rtnFlag, CheckTarget.CheckAllSlot);
                    if (rtnFlag2 != 0)
                    {
                        // A non-zero result is reported to the user; the field and the lists keep
                        // their new state anyway.
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.SettingIdentifier_EmbedFontsType,
                            this.mEmbedFontsTypeList[this.mEmbedFontsTypeSelectedID].Value, rtnFlag2);
                    }

                    // Runs after the ticket write so the conflict check sees the new type.
                    this.UpdatePrintTicket();
                }
                
                // The properties that depend on the type are notified as well, since their getters
                // derive from the selection and the lists.
                this.OnPropertyChanged("EmbeddedFontsTypeSelectedID");
                this.OnPropertyChanged("IsEnableFontOption");
                this.OnPropertyChanged("FontOption_IsEnabledTextColor");
                this.OnPropertyChanged("OptimizeRegionVisibility");
                this.OnPropertyChanged("MoveFontButtonVisibility");
                this.OnPropertyChanged("FontListContent");
                this.OnPropertyChanged("EmbeddedFontListContent");
            }
        }
        /// <summary>
        /// フォントすべて「埋め込みフォント」リスト
        /// </summary>
        private void SetAllEmbedFontList()
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                // Fonts move as the same objects; once the font list is empty, repeat calls add
                // nothing, but both options are written again.
                foreach (FontDisplayName font in this.mFontDisplayNameList)
                {
                    this.mEmbeddedFontDisplayNameList.Add(font);
                }

                this.mFontDisplayNameList.Clear();

                // Going through the setters writes each option to the ticket and validates
                // conflicts, so All always embeds both extras.
                this.EmbedDifferentJISGlyphContent = true;
                this.EmbedBackslashContent = true;
                this.OnPropertyChanged("EmbedDifferentJISGlyphContent");
                this.OnPropertyChanged("EmbedBackslashContent");
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
        }

        /// <summary>
        /// フォントすべて「フォント」リスト
        /// </summary>
        private void SetNoEmbedFontList()
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                // The reverse of SetAllEmbedFontList: every embedded font returns to the font list
                // and both options are switched off in the ticket.
                foreach (FontDisplayName font in this.mEmbeddedFontDisplayNameList)
                {
                    this.mFontDisplayNameList.Add(font);
                }

                this.mEmbeddedFontDisplayNameList.Clear();
                this.EmbedDifferentJISGlyphContent = false;
                this.EmbedBackslashContent = false;
                this.OnPropertyChanged("EmbedDifferentJISGlyphContent");
                this.OnPropertyChanged("EmbedBackslashContent");
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
        }

        /////////////////////////////////////////EmbeddedFontsSetting//////////////////////////////////////////////////
        /// <summary>
        /// ラベル：フォント設定
        /// </summary>
        public string EmbeddedFontsSettingLabel
        {
            get
            {
                return mContext.langMgr.LoadString(LANG_MANAGER_IDS.EMBEDDEDFONTS_EMBEDFONTSSETTING_LABEL);
            }
        }
        /////////////////////////////////////////OptimizeRegion//////////////////////////////////////////////////
        /// <summary>
        /// ラベル：地域最適化フォント
        /// </summary>
        public string OptimizeRegionLabel
        {
            get
            {
                return mContext.langMgr.LoadString(LANG_MANAGER_IDS.EMBEDDEDFONTS_OPTIMIZEREGION_LABEL);
            }
        }
        /// <summary>
        /// プロパティ：地域最適化コンボボックスの活性化
        /// </summary>
        public Visibility OptimizeRegionVisibility
        {
            get
            {
                // Visible only for OptimizeRegion; reading the type can itself move fonts when the
                // type is All.
                if (this.EmbeddedFontsTypeSelectedID ==
                    (int)EmbedFontsType.EmbedFontsType_OptimizeRegion)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// リスト：地域最適化フォント
        /// </summary>
        public ObservableCollection<ViewContent> OptimizeRegionContent
        {
            get
            {
                // Same rebuild as EmbeddedFontsTypeContent: in rebuild mode the index assignment
                // skips the ticket and only shifts the stored position.
                mIsUpdateList = false;

                ObservableCollection<ViewContent> viewList =
                    SPDUtility.GetViewContentList(ParamDefResourceMap.OptimizeRegion, mContext);

                int ejectLine = mOptimizeRegionList.Count;
                SPDUtility.AddViewContentList(viewList, ref mOptimizeRegionList);

                // With rebuild mode on, this adds the new entry count to the stored index so it
                // survives removal of the old leading entries.
                this.OptimizeRegionSelectedID += viewList.Count();

                for (int i = 0; i < ejectLine; i++)
                {
                    this.mOptimizeRegionList.RemoveAt(0);
                }
                mIsUpdateList = true;
                return this.mOptimizeRegionList;
            }
        }
        /// <summary>
        /// チケット：地域最適化フォント
        /// </summary>
        public int OptimizeRegionSelectedID
        {
            get
            {
                int retIndex = 0;
                // Outside a rebuild the index is looked up from the ticket value on every read;
                // unlike the type getter, a failed read is not replaced with a default.
                if (mIsUpdateList)
                {
                    int eValue = 0;
                    Int64 eFlag =
                        mContext.ticket.Get(SettingIdentifier.SettingIdentifier_OptimizeRegion, ref eValue);
                    retIndex = SPDUtility.GetIndexOfViewContent(this.mOptimizeRegionList, eValue);
                    if (eFlag < 0)
                    {
                        Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", eValue.ToString());
                    }
                }
                else
                {

                    retIndex = this.mOptimizeRegionSelectedID;
                }

                return retIndex;
            }
            set
            {
                // Unlike the type setter there is no negative check; the value is used directly as
                // a list index below.
                this.mOptimizeRegionSelectedID = value;

                if (mIsUpdateList)
                {
                    Int64 rtnFlag = 0;

                    // The Value at this list position is what the ticket stores.
                    Int64 rtnFlag2 = mContext.ticket.Set(SettingIdentifier.SettingIdentifier_OptimizeRegion,
                        this.mOptimizeRegionList[value].Value, ref rtnFlag, CheckTarget.CheckAllSlot);
                    
                    if (rtnFlag2 != 0)
                    {
                        SPDPtErrMessage.OutputMessage(
                            mContext, SettingIdentifier.SettingIdentifier_OptimizeRegion, this.mOptimizeRegionList[value].Value, rtnFlag2);
                    }
                    else
                    {
                        // Fonts are redistributed only when the ticket accepted the region,
                        // because SetOptimizeRegionFontList reads the region back through
                        // OptimizeRegionSelectedID.
                        this.SetOptimizeRegionFontList();
                    }
                    this.UpdatePrintTicket();
                }
              
                // Both font lists are notified because SetOptimizeRegionFontList may have replaced
                // their contents.
                this.OnPropertyChanged("OptimizeRegionSelectedID");
                this.OnPropertyChanged("FontListContent");
                this.OnPropertyChanged("EmbeddedFontListContent");
            }
        }

        /////////////////////////////////////////EmbedDifferentJISGlyph//////////////////////////////////////////////////
        /// <summary>
        /// ラベル：JISグリフの差し替え
        /// </summary>
        public string EmbedDifferentJISGlyphLabel
        {
            get
            {
                return mContext.langMgr.LoadString(LANG_MANAGER_IDS.EMBEDDEDFONTS_EMBEDDIFFERENTJISGLYPH_LABEL);
            }
        }
        /// <summary>
        /// プロパティ：JISグリフの差し替え
        /// </summary>
        public bool EmbedDifferentJISGlyphContent
        {
            get
            {
                int eValue = 0;
                mContext.ticket.Get(SettingIdentifier.SettingIdentifier_EmbedDifferentJISGlyph, ref eValue);
                // Only a stored 1 counts as on; 0, any other value or a failed read gives false.
                if (eValue != 1)
                {
                    return false;
                }

                return true;
            }
            set
            {
                Int64 rtnFlag = 0;
                int setValue = 0;
                // true is written as 1 and false as 0, matching what the getter accepts.
                if (value == true)
                {
                    setValue = 1;
                }
                Int64 rtnFlag2 = mContext.ticket.Set(SettingIdentifier.SettingIdentifier_EmbedDifferentJISGlyph, setValue, ref rtnFlag, CheckTarget.CheckAllSlot);
                // A rejected write is reported, and the change notification and conflict check
                // still run.
                if (rtnFlag2 != 0)
                {
                    SPDPtErrMessage.OutputMessage(
                        mContext, SettingIdentifier.SettingIdentifier_EmbedDifferentJISGlyph, setValue, rtnFlag2);
                }
                this.OnPropertyChanged("EmbedDifferentJISGlyphContent");
                // Every option change re-validates conflicts and raises OnEventChangedPrintTicket.
                this.UpdatePrintTicket();
            }
        }
        /////////////////////////////////////////EmbedBackslash//////////////////////////////////////////////////
        /// <summary>
        /// ラベル：バックスラッシュの埋め込み
        /// </summary>
        public string EmbedBackslashLabel
        {
            get
            {
                return mContext.langMgr.LoadString(LANG_MANAGER_IDS.EMBEDDEDFONTS_EMBEDBACKSLASH_LABEL);
            }
        }
        /// <summary>
        /// プロパティ：バックスラッシュの埋め込み
        /// </summary>
        public bool EmbedBackslashContent
        {
            get
            {
                int eValue = 0;
                mContext.ticket.Get(SettingIdentifier.SettingIdentifier_EmbedBackSlash, ref eValue);
                // Same 1-means-on rule as the JIS glyph option.
                if (eValue != 1)
                {
                    return false;
                }

                return true;
            }
            set
            {
                Int64 rtnFlag = 0;
                int setValue = 0;
                if (value == true)
                {
                    setValue = 1;
                }
                // Written with the same 1/0 mapping and CheckAllSlot as the JIS glyph option.
                Int64 rtnFlag2 = mContext.ticket.Set(SettingIdentifier.SettingIdentifier_EmbedBackSlash, setValue, ref rtnFlag, CheckTarget.CheckAllSlot);
                if (rtnFlag2 != 0)
                {
                    SPDPtErrMessage.OutputMessage(
                        mContext, SettingIdentifier.SettingIdentifier_EmbedBackSlash, setValue, rtnFlag2);
                }
                this.OnPropertyChanged("EmbedBackslashContent");
                this.UpdatePrintTicket();
            }
        }

        /////////////////////////////////////////FontList//////////////////////////////////////////////////
        /// <summary>
        /// ラベル：フォント
        /// </summary>
        public string FontListLabel
        {
            get
            {
                return mContext.langMgr.LoadString(LANG_MANAGER_IDS.EMBEDDEDFONTS_FONTLIST_LABEL);
            }
        }
        /// <summary>
        /// プロパティ：フォント
        /// </summary>
        public ObservableCollection<FontDisplayName> FontListContent
        {
            get
            {
                // The getter returns the live collection that the move helpers change in place.
                return this.mFontDisplayNameList;
            }
            set
            {
                // SortFontList empties and refills the incoming collection and returns it, so the
                // assigned collection itself becomes this field, sorted, with new item objects.
                this.mFontDisplayNameList = SortFontList(value);
                this.OnPropertyChanged("FontListContent");
            }
        }

        /////////////////////////////////////////EmbeddedFontList//////////////////////////////////////////////////
        /// <summary>
        /// ラベル：埋め込みフォント
        /// </summary>
        public string EmbeddedFontListLabel
        {
            get
            {
                return mContext.langMgr.LoadString(LANG_MANAGER_IDS.EMBEDDEDFONTS_EMBEDDEDFONTLIST_LABEL);
            }
        }
        /// <summary>
        /// プロパティ：埋め込みフォント
        /// </summary>
        public ObservableCollection<FontDisplayName> EmbeddedFontListContent
        {
            get
            {
                return this.mEmbeddedFontDisplayNameList;
            }
            set
            {
                // Same sort-in-place rule as FontListContent.
                this.mEmbeddedFontDisplayNameList = SortFontList(value);
                this.OnPropertyChanged("EmbeddedFontListContent");
            }
        }

        /////////////////////////////////////////MoveFontButton//////////////////////////////////////////////////

        public Visibility MoveFontButtonVisibility
        {
            get
            {
                // Hidden rather than Collapsed, so in WPF the buttons keep their layout space when
                // not shown.
                if (this.EmbeddedFontsTypeSelectedID ==
                    (int)EmbedFontsType.EmbedFontsType_CustomSetting)
                {
                    return Visibility.Visible;
                }
                return Visibility.Hidden;
            }
        }

        /////////////////////////////////////////FontOption//////////////////////////////////////////////////
        /// <summary>
        /// プロパティ：フォントオプションの活性状態
        /// </summary>
        public bool IsEnableFontOption
        {
            get
            {
                int eFontType = this.EmbeddedFontsTypeSelectedID;

                // Options are editable only for Custom and OptimizeRegion; All forces both on and
                // NoEmbed forces both off.
                if ((eFontType == (int)EmbedFontsType.EmbedFontsType_CustomSetting) || (eFontType == (int)EmbedFontsType.EmbedFontsType_OptimizeRegion))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// プロパティ：フォントオプションの活性時の色
        /// </summary>
        public string FontOption_IsEnabledTextColor
        {
            get
            {
                // Derived from IsEnableFontOption, so it changes whenever the type does; the type
                // setter notifies both.
                string str = this.IsEnableFontOption ? "Black" : "Gray";
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", str.ToString());

                return str;
            }
        }

        /// <summary>
        /// 選択されているフォント
        /// </summary>
        public ObservableCollection<FontDisplayName> SelectedFonts
        {
            get
            {
                return this.mSelectedFonts;
            }
            set
            {
                // The whole collection is replaced, not merged, and a change notification follows.
                this.mSelectedFonts = value;
                this.OnPropertyChanged("SelectedFonts");
            }
        }

        /// <summary>
        /// 選択されているフォント
        /// </summary>
        public ObservableCollection<FontDisplayName> SelectedEmbedFonts
        {
            get
            {
                return this.mSelectedEmbedFonts;
            }
            set
            {
                // Replaced the same way as SelectedFonts.
                this.mSelectedEmbedFonts = value;
                this.OnPropertyChanged("SelectedEmbedFonts");
            }
        }

        /// <summary>
        /// プリントチケットにフォントリストのセット
        /// </summary>
        /// <returns>true or false</returns>
        public bool SetPrintTicetFontList()
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                // For All and OptimizeRegion nothing is written here; the ticket keeps whatever
                // list it already has, and true is returned.
                if (this.EmbeddedFontsTypeSelectedID == (int)EmbedFontsType.EmbedFontsType_All ||
                    this.EmbeddedFontsTypeSelectedID == (int)EmbedFontsType.EmbedFontsType_OptimizeRegion)
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "FontType : All or Region.");
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
                    return true;
                }

                //「すべてのフォント」、「地域最適化フォント」以外が選択された場合
                Int64 rtnFlag = 0;

                // An empty embedded list writes an empty string, which GetPrintTicketFontList
                // later reads as no font data; no conflict check follows this write.
                if (this.mEmbeddedFontDisplayNameList.Count == 0)
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "No Embed Font");
                    mContext.ticket.Set(SettingIdentifier.SettingIdentifier_EmbedFontList, "", ref rtnFlag, CheckTarget.CheckAllSlot);
                    return true;
                }

                // 古いチケットを初期化（そのまま消すとフォントが残ってしまうため）
                List<string> fontList = new List<string>();

                // Each embedded family is expanded into all of its PostScript faces, vertical ones
                // included, because the ticket list is keyed by PostScript name.
                foreach (FontData systemFont in SPDUtility.GetSystemFontList())
                {
                    if (this.mEmbeddedFontDisplayNameList.Count(x => x.FontName == systemFont.FontFamilyName) > 0)
                    {
                        // to support vertical writing faces
                        foreach (var font in systemFont.PostScriptName)
                        {
                            fontList.Add(font);
                        }

                    }
                }

                string Newline = "\n";
                string Footer = "%%";

                // get bytesize of font name
                var ascii = new ASCIIEncoding();
                // The buffer gives each name 256 bytes, plus one spare 256-byte slot and 2 bytes
                // for the footer; with 2 names it is 770 bytes.
                byte[] srcByte = new byte[(fontList.Count + 1) * 256 + 2];

                int startIdx = 0, len = 0;

                foreach (string font in fontList)
                {
                    // ASCII writes one byte per character, so len is both the byte count and the
                    // number of characters copied.
                    len = ascii.GetByteCount(font);
                    ascii.GetBytes(font, 0, len, srcByte, startIdx);
                    startIdx += len;

                    // Each name ends with a newline, which GetFontList uses as the separator when
                    // the list is read back.
                    ascii.GetBytes(Newline, 0, 1, srcByte, startIdx);    // add Newline
                    startIdx++;
                }

                // Footer
                ascii.GetBytes(Footer, 0, 2, srcByte, startIdx);

                // The whole buffer is turned into a string, so the unused tail stays as NUL
                // characters and srcStr.Length equals the buffer size. Names Abc and De give Abc,
                // newline, De, newline, %% and then NUL characters.
                string srcStr = Encoding.ASCII.GetString(srcByte);

                StringBuilder encodedData = null;

                int encodedLength = 0;

                // The first call gets a null builder and its reported length drives the size
                // check; above Define.FONT_LIST_MAX the user sees an error and false is returned.
                // If this call returns false, the check is skipped.
                if (SPDCore.SPDEncodeFilter(srcStr, srcStr.Length, encodedData, ref encodedLength) && encodedLength > Define.FONT_LIST_MAX)
                {
                    SPDUtility.ShowErrorMessage(mContext, "Too Many Font Size!!");
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "FontData Too Many = [{0}].", encodedLength);
                    return false;
                }

                // The builder is made with the reported length as capacity before the second call
                // fills it.
                encodedData = new StringBuilder(encodedLength);

                // If the second call fails, the ticket keeps its previous list, yet the conflict
                // check still runs and true is returned.
                if (SPDCore.SPDEncodeFilter(srcStr, srcStr.Length, encodedData, ref encodedLength))
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "Set EmbedFontData to PrintTicket.");
                    mContext.ticket.Set(SettingIdentifier.SettingIdentifier_EmbedFontList,
                        encodedData.ToString(), ref rtnFlag, CheckTarget.CheckAllSlot);
                }

                this.UpdatePrintTicket();
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
                return true;
            }
            catch (Exception e)
            {
                // Exceptions are logged and turn into false.
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
            return false;
        }

        /// <summary>
        /// フォントリストの取得
        /// </summary>
        /// <param name="fontString">フォントの文字列</param>
        /// <returns>フォントリスト</returns>
        private ObservableCollection<FontDisplayName> GetFontList(string fontString)
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
                ObservableCollection<FontDisplayName> list = new ObservableCollection<FontDisplayName>();

                // Each entry is copied through a 257-character buffer; a longer entry makes CopyTo
                // throw, and the catch returns null.
                char[] tmpData = new char[256 + 1];
                int nextIndex = 0;
                int footerIndex = 0;

                do
                {
                    // Only text that ends with a newline becomes an entry. For A, newline, B,
                    // newline, %% the loop yields A and B and stops at the footer, which has no
                    // newline after it.
                    footerIndex = fontString.IndexOf('\n', nextIndex);

                    if (footerIndex == -1)
                    {
                        break;
                    }

                    // An empty line produces an entry with an empty name.
                    fontString.CopyTo(nextIndex, tmpData, 0, (footerIndex - nextIndex));

                    list.Add(new FontDisplayName() { FontName = new string(tmpData, 0, footerIndex - nextIndex) });

                    // The search resumes just after the newline, so each separator is used once.
                    nextIndex = footerIndex + 1;
                } while (footerIndex != -1);

                // Sorting gives the entries alphabetical order; duplicates are kept.
                list = this.SortFontList(list);
                
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
                return list;
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
            // Null is returned only after an exception; empty input gives an empty list.
            return null;
        }

        /// <summary>
        /// フォントリストのソート
        /// </summary>
        /// <param name="fontList">フォントリスト</param>
        /// <returns>フォントリスト</returns>
        private ObservableCollection<FontDisplayName> SortFontList(ObservableCollection<FontDisplayName> fontList)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
            // Names are sorted as strings with the default comparer, so duplicates stay and only
            // FontName is carried over.
            List<string> sortList = new List<string>();

            foreach (var item in fontList)
            {
                sortList.Add(item.FontName);
            }

            sortList.Sort();
            // The incoming collection is emptied and refilled rather than replaced, so callers get
            // back the same instance they passed.
            fontList.Clear();

            foreach (var item in sortList)
            {
                fontList.Add(new FontDisplayName() { FontName = item });
            }
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            return fontList;
        }

        /// <summary>
        /// OptimizeRegionFontListをセット
        /// </summary>
        private void SetOptimizeRegionFontList()
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
                // 初期化処理
                ObservableCollection<FontDisplayName> checkFontList = new ObservableCollection<FontDisplayName>();
                // Families named in the region file stay out of the embedded list; every other
                // font is embedded.
                ObservableCollection<FontDisplayName> optimizeRegionFontList = this.GetOptimizeRegionFontList();
                // Null means an exception inside GetOptimizeRegionFontList; a missing region
                // section or file data gives an empty list, so everything is embedded.
                if (optimizeRegionFontList == null)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Error GetOptimizeRegionFontList().");
                    return;
                }

                // FontListのコピー
                foreach (FontDisplayName font in this.mFontDisplayNameList)
                {
                    // Fonts from both lists are pooled, so the result does not depend on the split
                    // before the call.
                    checkFontList.Add(font);
                }

                // EmbedFontListのコピー
                foreach (FontDisplayName font in this.mEmbeddedFontDisplayNameList)
                {
                    checkFontList.Add(font);
                }

                this.mFontDisplayNameList.Clear();
                this.mEmbeddedFontDisplayNameList.Clear();

                // A region family lands in the font list only if it is among the pooled fonts, so
                // entries for fonts not installed are ignored.
                foreach (FontDisplayName targetFont in optimizeRegionFontList)
                {
                    foreach (FontDisplayName font in checkFontList)
                    {
                        if (font.FontName == targetFont.FontName)
                        {
                            // The region list's own FontDisplayName objects are added, not the
                            // pooled ones.
                            this.mFontDisplayNameList.Add(targetFont);
                            break;
                        }
                    }
                }

                int idx = 0;
                // Each font list family is taken out of the pool; what remains becomes the
                // embedded list. With fonts A, B and C and region family B, the font list is B and
                // the embedded list is A and C.
                foreach (FontDisplayName eFont in this.mFontDisplayNameList)
                {
                    foreach (FontDisplayName fFont in checkFontList)
                    {
                        if (eFont.FontName == fFont.FontName)
                        {
                            // Only the first pooled entry with that name is removed, and the break
                            // ends the inner loop before the changed pool is iterated again.
                            checkFontList.RemoveAt(idx);
                            break;
                        }
                        idx++;
                    }
                    idx = 0;
                }

                // The pool becomes the embedded list object itself, so the previous embedded
                // collection instance is no longer used.
                this.mEmbeddedFontDisplayNameList = SortFontList(checkFontList);
                this.mFontDisplayNameList = SortFontList(this.mFontDisplayNameList);
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
        }

        /// <summary>
        /// 地域最適化フォントリストの取得
        /// </summary>
        /// <returns>地域最適化フォントリスト</returns>
        private ObservableCollection<FontDisplayName> GetOptimizeRegionFontList()
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
                // 初期化処理
                ObservableCollection<FontDisplayName> checkFontList = new ObservableCollection<FontDisplayName>();

                // Null here means reading the file threw; an empty string means the region's
                // section or its footer was not found.
                string fontStr = this.GetNotEmbeddedFontData();
                if (fontStr == null)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Error GetNotEmbeddedFontData.");
                    return checkFontList;
                }

                // The section text is newline-separated PostScript names ending in %%, the same
                // layout SetPrintTicetFontList builds.
                checkFontList = this.GetFontList(fontStr);

                //変換用のList作成
                ObservableCollection<FontDisplayName> convFontList = new ObservableCollection<FontDisplayName>();
                // PostScript names are mapped back to family names; a family is added once even
                // when several of its faces match.
                foreach (FontData systemFont in SPDUtility.GetSystemFontList())
                {
                    // to support vertical faces
                    foreach (var font in systemFont.PostScriptName)
                    {
                        if (checkFontList.Count(x => x.FontName == font) > 0)
                        {
                            FontDisplayName fdn = new FontDisplayName() { FontName = systemFont.FontFamilyName };
                            convFontList.Add(fdn);
                            break;
                        }

                    }

                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
                return convFontList;
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
            return null;
        }

        /// <summary>
        /// 非埋め込みフォントテーブルを取得
        /// </summary>
        /// <returns>非埋め込みフォントデータ</returns>
        private string GetNotEmbeddedFontData()
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
                string notEmbedData = "";
                using (StreamReader sr = new StreamReader(this.mNotEnbeddedFontFilePath))
                {
                    string file = sr.ReadToEnd();

                    // The section key is the region index in square brackets, read from
                    // OptimizeRegionSelectedID, which reads the ticket outside a rebuild.
                    string searchKeyStr = "[" + this.OptimizeRegionSelectedID.ToString() + "]";

                    int startIndex = file.IndexOf(searchKeyStr);
                    // A missing section gives an empty string rather than null, so callers see no
                    // fonts instead of an error.
                    if (startIndex == -1)
                    {
                        return notEmbedData;
                    }
                    //検索キーとなる文字列の末尾文字は"]"なので4を加算
                    startIndex += 4;

                    // The section runs to the first %% after the key, so the next section's
                    // entries are not included.
                    int endIndex = file.IndexOf("%%", startIndex);
                    if (endIndex == -1)
                    {
                        return notEmbedData;
                    }
                    // The end moves past the two footer characters so the footer is part of the
                    // result; GetFontList then drops it because no newline follows it.
                    endIndex += 2;//FooterCodeは"%%"で固定

                    // For a key such as [3], adding 4 moved the start past the three key
                    // characters and one more character, and the result runs from there up to and
                    // including %%.
                    notEmbedData = file.Substring(startIndex, endIndex - startIndex);
                }
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
                return notEmbedData;
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
            // Null only after an exception, such as the file being absent.
            return null;
        }

        /// <summary>
        /// プリントチケットから埋め込みフォントテーブルを取得
        /// </summary>
        /// <returns>埋め込み済みフォントデータ</returns>
        private StringBuilder GetPrintTicketFontList()
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Start.");

                string printTicketFontData = "";
                // A non-zero result from reading the list counts as no data, the same as an empty
                // list.
                if (mContext.ticket.Get(SettingIdentifier.SettingIdentifier_EmbedFontList,
                    ref printTicketFontData) != 0)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "Error Get FontList from PrintTicket.");
                    return null;
                }

                // An empty string is what SetPrintTicetFontList writes when nothing is embedded.
                if (printTicketFontData == "")
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "PrintTicket No Embed FontData.");
                    return null;
                }

                StringBuilder decodedData = null;
                int decodedLength = 0;
                // First decode call with a null builder, used for its reported length; a failed
                // call or a zero length means there is nothing to use.
                if (!SPDCore.SPDDecodeFilter(printTicketFontData, printTicketFontData.Length, decodedData, ref decodedLength) || decodedLength == 0)
                {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "Font Decode Error 1.");
                    return null;
                }
                // The builder's capacity is the reported length, and the second call fills it.
                decodedData = new StringBuilder(decodedLength);

                if (!SPDCore.SPDDecodeFilter(printTicketFontData, printTicketFontData.Length, decodedData, ref decodedLength) || decodedLength == 0)
                {

                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "Font Decode Error 2.");
                    return null;
                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "End.");
                // The decoded text is the newline-separated PostScript list that Imported passes
                // to GetFontList.
                return decodedData;
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Exception : {0}", e.ToString());
            }
            return null;
        }
    }
}
