/*
 * Binds the timestamp page of a print ticket to a WPF view: most value properties read or write
 * one SettingIdentifier on mContext.ticket, and label properties load their text from
 * mContext.langMgr on each read. A typical setter converts the bound value, calls ticket.Set, logs
 * and reports a nonzero return code through SPDPtErrMessage, and raises PropertyChanged. It then
 * runs UpdatePrintTicket, which revalidates conflicts, passes the flags to
 * OnEventChangedPrintTicket subscribers and refreshes the ConflictList. The license file path
 * differs: edits stay in mTsLicenseFile and reach the ticket only when CheckInvalidValue calls
 * SetPrintTicketForFilePath, while ResetFilePath and Imported reload it. Combo-box lists are
 * rebuilt on each read under the shared mIsUpdateList flag, the time-zone difference is one signed
 * minute count split into hour and minute fields, and the imprint page number carries the
 * reverse-order choice in its sign.
 */
using SyvaVel.LangResource;
using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// View model for the timestamp settings page. It holds no copy of most settings; getters query
    /// the ticket every time they are read, so a binding refresh always shows what the ticket
    /// currently stores.
    /// </summary>
    internal class TimeStampViewModel : ViewModelBase
    {
        /// <summary>
        /// Fixed three-letter month names that ConvertDateFormat puts in place of the mth and MTH
        /// tokens. They are not loaded from the language manager, so every UI language shows the
        /// same month text in the preview.
        /// </summary>
        private static class SPDMONTH_TIMESTAMP
        {
            public static string JANUARY = "Jan";
            public static string FEBRUARY = "Feb";
            public static string MARCH = "Mar";
            public static string APRIL = "Apr";
            public static string MAY = "May";
            public static string JUNE = "Jun";
            public static string JULY = "Jul";
            public static string AUGUST = "Aug";
            public static string SEPTEMBER = "Sep";
            public static string OCTOBER = "Oct";
            public static string NOVEMBER = "Nov";
            public static string DECEMBER = "Dec";
        }

        /// <summary>
        /// Shared context: ticket is the store that every setting here is read from and written to,
        /// and langMgr supplies every label and dialog string.
        /// </summary>
        private SPDContext mContext;
        /// <summary>
        /// Conflict list shown on this page; each ValidateConflict result is pushed into it before
        /// its change notice is raised.
        /// </summary>
        private ConflictList mConflictListView;
        /// <summary>
        /// Last known reverse-order state. It is needed because a stored frame of 0 has no sign,
        /// and in that case ReverseOrderFlagContent returns this field unchanged.
        /// </summary>
        private bool mReverseOrderFlag;
        /// <summary>
        /// True only while one of the *Content list getters is rebuilding its collection. During
        /// that window the SelectedID getters return their cached index and the SelectedID setters
        /// skip the ticket write.
        /// </summary>
        private bool mIsUpdateList;
        /// <summary>
        /// Cached index for the imprint type combo box; read back only while mIsUpdateList is true.
        /// </summary>
        private int mImprintTypeSelectedID;
        /// <summary>
        /// Item collection bound to the imprint type combo box. The same collection is refreshed by
        /// ImprintTypeContent, and its items' Value fields are what gets written to the ticket.
        /// </summary>
        private ObservableCollection<ViewContent> mImprintTypeList;
        private int mImprintTransparencySelectedID;
        private ObservableCollection<ViewContent> mImprintTransparencyList;
        private int mTimeZoneSelectedID;
        private ObservableCollection<ViewContent> mTimeZoneList;
        private int mDateFormatSelectedID;
        private ObservableCollection<ViewContent> mDateFormatList;
        private int mTimeFormatSelectedID;
        private ObservableCollection<ViewContent> mTimeFormatList;
        private int mCreationPolicySelectedID;
        /// <summary>
        /// The cached SelectedID fields and list fields for transparency, time zone, date format,
        /// time format and creation policy follow the same pattern as the imprint type pair above.
        /// </summary>
        private ObservableCollection<ViewContent> mCreationPolicyList;

        /// <summary>
        /// License file path as edited in the view. It is loaded from TIMESTAMPLICENSEFILE by
        /// ResetFilePath and written back only in SetPrintTicketForFilePath, so the ticket can hold
        /// an older path until validation runs.
        /// </summary>
        private string mTsLicenseFile = "";

        /// <summary>
        /// The commands and lists are created before any binding can read them. ResetFilePath runs
        /// last, so the cached license path matches the ticket as it stands at construction.
        /// </summary>
        public TimeStampViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            mConflictListView = new ConflictList();
            // The conflict list is initialised with the local manage list for the TIMESTAMP
            // navigation entry, so it only covers this page's settings.
            mConflictListView.Init(this.mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.TIMESTAMP));

            this.TimeStampLicenseBrowseButtonCommand = new DelegateCommand(this.OnTimeStampLicenseBrowseButton);
            this.TimeStampCheckButtonCommand = new DelegateCommand(this.OnTimeStampCheckButton);
            this.TimeStampLogPathBrowseButtonCommand = new DelegateCommand(this.OnTimeStampLogPathBrowseButton);

            mImprintTypeList = SPDUtility.GetViewContentList(ParamDefResourceMap.ImprintType, this.mContext);
            mImprintTransparencyList = SPDUtility.GetViewContentList(ParamDefResourceMap.ImprintTransparency, this.mContext);
            mTimeZoneList = SPDUtility.GetViewContentList(ParamDefResourceMap.TimeZone, this.mContext);
            // The date and time lists use the local builders, which append a preview of the
            // current moment to each entry, instead of the plain SPDUtility list.
            mDateFormatList = GetViewContentListForDateFormat(this.mContext);
            mTimeFormatList = GetViewContentListForTimeFormat(this.mContext);
            mCreationPolicyList = SPDUtility.GetViewContentList(ParamDefResourceMap.CreationPolicy, this.mContext);

            ResetFilePath();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Shared tail of the setters. errorFlagRule starts at 0 and is filled by ValidateConflict;
        /// the same flags then go to event subscribers and to the conflict list, and the
        /// ConflictListView notice is raised last so the view reads the refreshed list.
        /// </summary>
        private void UpdatePrintTicket()
        {
            long errorFlagRule = 0;
            mContext.ticket.ValidateConflict(ref errorFlagRule);
            OnEventChangedPrintTicketReceiver(errorFlagRule);
            mConflictListView.SetConflictFlag(errorFlagRule);
            mConflictListView.PropertyUpdate();
            OnPropertyChanged("ConflictListView");
        }

        /// <summary>
        /// Performs the same conflict refresh as UpdatePrintTicket, but it neither raises
        /// OnEventChangedPrintTicket nor sends a property change notice. It is for callers that
        /// refresh this page from outside.
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            long errorFlagRule = 0;
            mContext.ticket.ValidateConflict(ref errorFlagRule);
            mConflictListView.SetConflictFlag(errorFlagRule);
            mConflictListView.PropertyUpdate();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Reloads the cached license path from the ticket, which discards any edit that has not
        /// yet been committed by SetPrintTicketForFilePath. If Get fails, the previous cached value
        /// is kept, because it is passed by ref.
        /// </summary>
        public void ResetFilePath()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext.ticket.Get(SettingIdentifier.TIMESTAMPLICENSEFILE, ref mTsLicenseFile);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// After an import only the cached license path needs reloading; every other property reads
        /// the ticket on each access.
        /// </summary>
        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            ResetFilePath();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Commits the cached license path and returns the error flags for it. When the print flag
        /// is not 1, nothing is checked or written and 0 is returned. When the flag is 1 and the
        /// path is unreadable or rejected, bits 1 and 16 are set, giving 17.
        /// </summary>
        public long SetPrintTicketForFilePath()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Path
            long errorFlagRule = 0;
            long errorFlag = 0;
            long eRule = 0;

            // FilePath
            errorFlag = 0;
            int printFlag = 0;
            // If Get fails, printFlag stays 0 and the license check is skipped, just as if
            // timestamps were off.
            mContext.ticket.Get(SettingIdentifier.TIMESTAMPPRINTFLAG, ref printFlag);
            if (printFlag == 1) // タイムスタンプが有効の場合、ライセンスファイルのチェックを行い、無効の場合、チェックしない
            {
                // A Read permission check on the cached path comes first, so an unreadable path is
                // never written to the ticket.
                bool pOcheck = SPDUtility.HasPermission(mTsLicenseFile, SPDUtility.SPDRight.Read);

                if (pOcheck) // 権限があるか
                {
                    // eRule is required by the Set signature but is not examined afterwards; only
                    // the return code decides success.
                    errorFlag = mContext.ticket.Set(SettingIdentifier.TIMESTAMPLICENSEFILE, mTsLicenseFile, ref eRule, CheckTarget.ONLY_VALUE_SET);
                }

                if (!pOcheck || errorFlag != 0) // Errorの場合
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "No Permission or No Exist,{0}",
                        mTsLicenseFile);
                    // errorFlagRule is 0 on entry, so this always yields 0 | 1 | 16 = 17.
                    errorFlagRule = errorFlagRule | 1L | 16L;
                }
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return errorFlagRule;
        }

        /// <summary>
        /// Validation entry point. Its result is exactly that of SetPrintTicketForFilePath, which
        /// means calling it also writes the license path to the ticket as a side effect.
        /// </summary>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            long errorFlagRule = SetPrintTicketForFilePath();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return errorFlagRule;
        }

        /// <summary>
        /// Each resource string is used both as the visible name and as the pattern for its own
        /// preview, and each item's Value is what DateFormatSelectedID matches against the ticket.
        /// </summary>
        public ObservableCollection<ViewContent> GetViewContentListForDateFormat(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            ObservableCollection<ViewContent> viewContentList = new ObservableCollection<ViewContent>();

            string temp = "";
            // A single DateTime.Now is taken before the loop, so every entry previews the same
            // moment even if the loop crosses a second or day boundary.
            DateTime dtNow = DateTime.Now;
            // Item order follows ParamDefResourceMap.DateFormat. The selected index is matched by
            // Value, not by position.
            foreach (ResourceMap map in ParamDefResourceMap.DateFormat)
            {
                temp = context.langMgr.LoadString(map.ResourceID);

                // For a resource string such as "dd-MTH-yyyy" in year 987, month 11, day 4, the
                // display name becomes "dd-MTH-yyyy (04-Nov-0987)".
                temp = temp + " (" + ConvertDateFormat(dtNow, temp) + ")";
                viewContentList.Add(new ViewContent { DisplayName = temp, Value = map.Value });
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return viewContentList;
        }

        /// <summary>
        /// Builds the time format list in the same way as the date format list, using
        /// ConvertTimeFormat for the preview, with Value carrying the ticket value for
        /// TimeFormatSelectedID.
        /// </summary>
        public ObservableCollection<ViewContent> GetViewContentListForTimeFormat(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            ObservableCollection<ViewContent> viewContentList = new ObservableCollection<ViewContent>();

            string temp = "";
            // One timestamp is shared by all entries so that their previews agree.
            DateTime dtNow = DateTime.Now;
            foreach (ResourceMap map in ParamDefResourceMap.TimeFormat)
            {
                temp = context.langMgr.LoadString(map.ResourceID);

                temp = temp + " (" + ConvertTimeFormat(dtNow, temp) + ")";
                viewContentList.Add(new ViewContent { DisplayName = temp, Value = map.Value });
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return viewContentList;
        }

        /// <summary>
        /// Replaces date tokens in baseString one after another. Each token is recognised only in
        /// all-lower or all-upper case, so "Yyyy" is left alone. The year is padded to four digits
        /// and month and day to two. Trace for "dd-MTH-yyyy", year 987, month 11, day 4: yyyy gives
        /// "dd-MTH-0987", MTH gives "dd-Nov-0987", and dd gives "04-Nov-0987".
        /// </summary>
        public string ConvertDateFormat(DateTime dt, string baseString)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            String str = baseString;

            String year = String.Format("{0:0000}", dt.Year);
            String month = String.Format("{0:00}", dt.Month);
            String monthString = "";
            // dt.Month is always between 1 and 12, so one case always matches and monthString is
            // never left empty.
            switch (dt.Month)
            {
                case 1: monthString = SPDMONTH_TIMESTAMP.JANUARY; break;
                case 2: monthString = SPDMONTH_TIMESTAMP.FEBRUARY; break;
                case 3: monthString = SPDMONTH_TIMESTAMP.MARCH; break;
                case 4: monthString = SPDMONTH_TIMESTAMP.APRIL; break;
                case 5: monthString = SPDMONTH_TIMESTAMP.MAY; break;
                case 6: monthString = SPDMONTH_TIMESTAMP.JUNE; break;
                case 7: monthString = SPDMONTH_TIMESTAMP.JULY; break;
                case 8: monthString = SPDMONTH_TIMESTAMP.AUGUST; break;
                case 9: monthString = SPDMONTH_TIMESTAMP.SEPTEMBER; break;
                case 10: monthString = SPDMONTH_TIMESTAMP.OCTOBER; break;
                case 11: monthString = SPDMONTH_TIMESTAMP.NOVEMBER; break;
                case 12: monthString = SPDMONTH_TIMESTAMP.DECEMBER; break;
            }
            String day = String.Format("{0:00}", dt.Day);

            str = str.Replace("yyyy", year);
            str = str.Replace("YYYY", year);
            // The numeric month "mm" is replaced before "mth". A pattern holding "mth" contains
            // only one m, so it is not touched by this step.
            str = str.Replace("mm", month);
            str = str.Replace("MM", month);
            str = str.Replace("mth", monthString);
            str = str.Replace("MTH", monthString);
            str = str.Replace("dd", day);
            str = str.Replace("DD", day);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            return str;
        }

        /// <summary>
        /// Replaces time tokens in baseString: hh gives the 24-hour value, ii the 12-hour value, mm
        /// the minute, ss the second and pp AM or PM. Trace for "ii:mm:ss pp" at 15:07:09: ii gives
        /// "03", then mm "07", then ss "09", then pp "PM", so the result is "03:07:09 PM".
        /// </summary>
        public string ConvertTimeFormat(DateTime dt, string baseString)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            String str = baseString;

            String hh = String.Format("{0:00}", dt.Hour);
            // Subtracting 12 from hours 12 to 23 maps the day onto 0 to 11, so hour 12 and hour 0
            // both give "00" and only pp tells them apart.
            String ii = String.Format("{0:00}", dt.Hour >= 12 ? dt.Hour - 12 : dt.Hour);
            String mm = String.Format("{0:00}", dt.Minute);
            String ss = String.Format("{0:00}", dt.Second);

            str = str.Replace("hh", hh);
            str = str.Replace("HH", hh);
            str = str.Replace("ii", ii);
            str = str.Replace("II", ii);
            str = str.Replace("mm", mm);
            str = str.Replace("MM", mm);
            str = str.Replace("ss", ss);
            str = str.Replace("SS", ss);
            // The marker comes from dt.Hour alone, with hours 12 to 23 giving PM. It is fixed
            // English text, not loaded from langMgr.
            str = str.Replace("pp", dt.Hour >= 12 ? "PM" : "AM");
            str = str.Replace("PP", dt.Hour >= 12 ? "PM" : "AM");

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            return str;
        }

        //プリントチケット値が変更された場合の通知用イベント
        //メインウィンドウのPreview描画処理通知用として作成
        private event Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// The custom accessors only add trace logging around subscription; handlers are kept in
        /// the private mOnEventChangedPrintTicket delegate.
        /// </summary>
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                this.mOnEventChangedPrintTicket += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }

            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                this.mOnEventChangedPrintTicket -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Receives the conflict flags from UpdatePrintTicket and passes them unchanged to
        /// subscribers, synchronously on the calling thread.
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // リスナーがいるか確認して存在した場合判定を呼び出しする
            if (this.mOnEventChangedPrintTicket != null)
            {
                this.mOnEventChangedPrintTicket(conflictedFlag);
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Bound conflict view. The instance never changes, so UpdatePrintTicket raises a notice
        /// for this property to make the view re-read the list's contents.
        /// </summary>
        public ConflictList ConflictListView
        {
            get { return mConflictListView; }
        }

        /// <summary>
        /// Shows the whole timestamp settings group only when the print flag is exactly 1. If Get
        /// fails, flag stays 0 and the group collapses. TimeStampFlagContent raises this notice
        /// when the flag changes.
        /// </summary>
        public Visibility TimeStampAllSetting_Visibility
        {
            get
            {
                int flag = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPPRINTFLAG, ref flag);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                Visibility visible = flag == 1 ? Visibility.Visible : Visibility.Collapsed;

                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, visible.ToString());
                return visible;
            }
        }

        /// <summary>
        /// Visible for every imprint type value other than 1, including when Get fails and flag
        /// stays 0. The ImprintTypeSelectedID setter raises this notice.
        /// </summary>
        public Visibility ImprintDetailSetting_Visibility
        {
            get
            {
                int flag = 0;

                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPIMPRINTTYPE, ref flag);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }

                Visibility visible = flag != 1 ? Visibility.Visible : Visibility.Collapsed;

                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, visible.ToString());
                return visible;
            }
        }

        /// <summary>
        /// Uses the same condition as ImprintDetailSetting_Visibility, so the two always show or
        /// hide together.
        /// </summary>
        public Visibility TimeStampDateSettingExpander_Visibility
        {
            get
            {
                int flag = 0;

                long returnCode = mContext.ticket.Get(SettingIdentifier.TIMESTAMPIMPRINTTYPE, ref flag);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                Visibility visible = (flag != 1) ? Visibility.Visible : Visibility.Collapsed;

                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, visible.ToString());
                return visible;
            }
        }

        /// <summary>
        /// Visible only when the stored time zone value is exactly 1; TimeZoneSelectedID raises
        /// this notice.
        /// </summary>
        public Visibility TimeSetting_Visibility
        {
            get
            {
                int flag = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPTIMEZONE, ref flag);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                Visibility visible = flag == 1 ? Visibility.Visible : Visibility.Collapsed;

                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, visible.ToString());
                return visible;
            }
        }

        /* Service Use Only */
        public string TimeStampServiceLabel
        {
            get
            {
                // Label getters load their text on every read, so a binding refresh picks up the
                // language manager's current strings.
                string serviceLabel = mContext.langMgr.LoadString(394);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", serviceLabel);

                return serviceLabel;
            }
        }

        /* Imprint Setting */
        public string ImprintSettingLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(395);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public string TimeStampDateTimeSettingLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(396);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public string TimeStampDetailSettingLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(484);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public string TimeStampFlagLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(393);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The ticket stores the flag as an integer: 1 reads as true, and any other value,
        /// including the 0 left by a failed Get, reads as false.
        /// </summary>
        public bool TimeStampFlagContent
        {
            get
            {
                int iflag = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPPRINTFLAG, ref iflag);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                bool flag = (iflag == 1) ? true : false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, flag.ToString());

                return flag;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                long eRule = 0;
                int iflag = value == true ? 1 : 0 ;
                // Any value not equal to 1 reads back as false, so writing only 1 or 0 keeps the
                // read and write sides consistent.
                long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPPRINTFLAG, iflag, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}",iflag.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPPRINTFLAG, iflag, returnCode);
                }

                // Inside a setter the current method name is "set_" plus the property name, so
                // stripping that prefix yields "TimeStampFlagContent". The other setters use the
                // same line to raise their own name.
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                // The visibility of the settings group depends on this flag, so it is refreshed
                // together with it, even when Set has failed.
                OnPropertyChanged("TimeStampAllSetting_Visibility");
                UpdatePrintTicket();
            }
        }

        public string TimeStampLicenseLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(397);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The getter returns the cached path, not the ticket value. The setter always stores what
        /// was typed so the view keeps it, warns when the file cannot be read, and does not write
        /// the ticket or run the conflict check; SetPrintTicketForFilePath commits it later.
        /// </summary>
        public string TimeStampLicenseContent
        {
            get
            {
                return mTsLicenseFile;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);

                mTsLicenseFile = value;

                // The same Read check runs again in SetPrintTicketForFilePath when the path is
                // committed, so a warning shown here is not the only gate.
                if (!SPDUtility.HasPermission(value, SPDUtility.SPDRight.Read))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "No Permission or No Exist,{0}",
                        value);
                    SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(561));
                }
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
            }
        }

        public string TimeStampLicenseBrowseButtonContent
        {
            get
            {
                string label = mContext.langMgr.LoadString(485);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Assigned once in the constructor; the private setter keeps the view from replacing it.
        /// </summary>
        public ICommand TimeStampLicenseBrowseButtonCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Any file name the dialog returns goes through TimeStampLicenseContent, so it gets the
        /// same permission check as typed input.
        /// </summary>
        private void OnTimeStampLicenseBrowseButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
            fd.Title = mContext.langMgr.LoadString(691);
            fd.Filter = mContext.langMgr.LoadString(695);
            // Cancelling or closing the dialog leaves the cached path unchanged.
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TimeStampLicenseContent = fd.FileName;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "FilePath,{0}",
                    fd.FileName);
            }
            // The dialog is disposed after both outcomes, because it is created anew on each
            // click.
            fd.Dispose();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public string TimeStampPasswordLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(398);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The getter never returns the stored password. Any non-empty stored value is replaced by
        /// a fixed placeholder and an empty one stays empty, so the view only learns whether a
        /// password exists. The setter encrypts the new text and stores it together with the key
        /// length used.
        /// </summary>
        public string TimeStampPasswordContent
        {
            get
            {
                string pass = "";

                long returnCode = mContext.ticket.Get(SettingIdentifier.TIMESTAMPLICENSEPASSWORD, ref pass);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get TimeStampLicensePassword Error,{0}", returnCode.ToString());
                }
                // Only the stored value's emptiness reaches the view; its contents are never
                // passed on.
                if (pass != "") pass = "CybetoPasswordString32";
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TimeStampLicensePassword Length:{0}",
                    pass);

                return pass;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "Pass Length:{0}",
                    value.Length.ToString());

                long eRule = 0;

                // A random key length is drawn for every write. It is handed to EncryptString and
                // then stored in TIMESTAMPCODE beside the encrypted text.
                int keyLength = SPDUtility.GetRandamNum(0, 8);
                int bufLength = 0;
                System.Text.StringBuilder outString = new StringBuilder(60);

                try
                {
                    // Empty input is stored as an empty string without encryption, which clears
                    // the password.
                    if (value == "")
                    {
                        outString.Append("");
                    }
                    else
                    {
                        // bufLength is passed by ref for EncryptString to fill but is not used
                        // afterwards. If EncryptString throws, the exception is logged and the
                        // write below runs with whatever outString holds.
                        SPDUtility.EncryptString(value, value.Length, outString, ref bufLength, keyLength);
                    }
                }
                catch (Exception ex)
                {
                    Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "Exception,{0}",
                    ex.ToString());
                }

                long returnCode = 0;
                returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPLICENSEPASSWORD, outString.ToString(), ref eRule, CheckTarget.ONLY_VALUE_SET);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set TimeStampLicensePassword Error,{0},{1}", value.Length.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPLICENSEPASSWORD, outString.ToString(), returnCode);
                }
                else
                {
                    // The key length is written only after the password write succeeds, so a
                    // failed password write leaves the previous code in place beside the previous
                    // password.
                    returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPCODE, keyLength, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if (returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set TimeStampLicenseSL Error,{0},{1}", keyLength.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPCODE, keyLength, returnCode);
                    }
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// Fixed input limit of 20 characters for the password box; the ticket applies its own
        /// checks on Set.
        /// </summary>
        public int TimeStampPasswordPasswordBoxMaxLen
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "20");
                return 20;
            }
        }

        public string TimeStampCheckButtonContent
        {
            get
            {
                string label = mContext.langMgr.LoadString(399);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public ICommand TimeStampCheckButtonCommand
        {
            get;
            private set;
        }

        private void OnTimeStampCheckButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            SPDUtility.ShowErrorMessage(mContext, "未実装です");

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public string ImprintTypeLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(400);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Rebuilds the list on each read so names follow the current language. With the flag
        /// raised, the new items are appended after the old ones and the selected index is moved
        /// forward by the number of new items; then the old items are removed from the front. With
        /// 3 old and 3 new items and index 1: append gives 6 items, index 4, and removing 3 leaves
        /// index 1 on the matching new item.
        /// </summary>
        public ObservableCollection<ViewContent> ImprintTypeContent
        {
            get
            {
                // While the flag is set, the SelectedID getter below returns the cached index and
                // its setter skips the ticket write, so the rebuild does not change the stored
                // setting.
                this.mIsUpdateList = true;
                ObservableCollection<ViewContent> objColl =
                    SPDUtility.GetViewContentList(ParamDefResourceMap.ImprintType,
                    this.mContext);

                int updateCount = this.mImprintTypeList.Count;
                SPDUtility.AddViewContentList(objColl, ref this.mImprintTypeList);
                // This goes through the property: the getter returns the cached
                // mImprintTypeSelectedID and the setter stores the sum. For this list the setter's
                // notifications and UpdatePrintTicket still run during the rebuild.
                this.ImprintTypeSelectedID += objColl.Count();
                for (int index = 0; index < updateCount; index++)
                {
                    // Old items are always at the front, so removing index 0 updateCount times
                    // deletes exactly the previous contents.
                    this.mImprintTypeList.RemoveAt(0);
                }

                this.mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "List have {0} Element",
                    this.mImprintTypeList.Count.ToString());
                return mImprintTypeList;
            }
        }

        /// <summary>
        /// Outside a rebuild the getter reads the stored imprint type and maps it to its list
        /// position by Value. A negative index is logged and returned unchanged. The setter
        /// requires value to be a valid index into mImprintTypeList, otherwise the indexer throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int ImprintTypeSelectedID
        {
            get
            {
                int matchedSelectedIndex = 0;
                if (this.mIsUpdateList == false)
                {
                    int imprintType = 0;
                    long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPIMPRINTTYPE, ref imprintType);
                    if (returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                    }
                    // The match is by Value, not by position, so the list order can differ from
                    // the numeric values stored in the ticket.
                    matchedSelectedIndex = SPDUtility.GetIndexOfViewContent(this.mImprintTypeList, imprintType);
                    if (matchedSelectedIndex < 0)
                    { // 不具合リスト内に取得した内容が存在しない
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", imprintType.ToString());
                    }
                }
                else
                {
                    matchedSelectedIndex = this.mImprintTypeSelectedID;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, matchedSelectedIndex.ToString());
                return matchedSelectedIndex;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                // The index is cached before the write so that a rebuild started later reads back
                // the last choice.
                this.mImprintTypeSelectedID = value;

                if (this.mIsUpdateList == false)
                {
                    long eRule = 0;
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPIMPRINTTYPE, this.mImprintTypeList[value].Value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mImprintTypeList[value].Value.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPIMPRINTTYPE, this.mImprintTypeList[value].Value, returnCode);
                    }
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                // Both the detail settings and the date settings expander depend on the imprint
                // type, so they are refreshed here even during a rebuild.
                OnPropertyChanged("ImprintDetailSetting_Visibility");
                OnPropertyChanged("TimeStampDateSettingExpander_Visibility");
                UpdatePrintTicket();
            }
        }
        public string ImprintTransparencyLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(404);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Follows the same append, shift and remove sequence as ImprintTypeContent, so the
        /// selection stays on the corresponding item while the transparency names are reloaded.
        /// </summary>
        public ObservableCollection<ViewContent> ImprintTransparencyContent
        {
            get
            {
                this.mIsUpdateList = true;
                // 透過率選択肢の設定項目
                ObservableCollection<ViewContent> objColl =
                    SPDUtility.GetViewContentList(ParamDefResourceMap.ImprintTransparency,
                    this.mContext);

                int updateCount = this.mImprintTransparencyList.Count;
                SPDUtility.AddViewContentList(objColl, ref this.mImprintTransparencyList);
                // Unlike the imprint type setter, this setter runs UpdatePrintTicket only outside
                // a rebuild, so a rebuild here triggers no conflict check.
                this.ImprintTransparencySelectedID += objColl.Count();
                for (int index = 0; index < updateCount; index++)
                {
                    this.mImprintTransparencyList.RemoveAt(0);
                }

                this.mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "List have {0} Element",
                    this.mImprintTransparencyList.Count.ToString());
                return this.mImprintTransparencyList;
            }
        }

        /// <summary>
        /// Maps the stored transparency value to a list index by Value outside a rebuild and
        /// returns the cached index during one. The setter requires a valid index into
        /// mImprintTransparencyList.
        /// </summary>
        public int ImprintTransparencySelectedID
        {
            get
            {
                int matchedSelectedIndex = 0;

                if (this.mIsUpdateList == false)
                {
                    int iTransparency = 0;
                    long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPTRANSPARENCY, ref iTransparency);
                    if (returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                    }
                    matchedSelectedIndex = SPDUtility.GetIndexOfViewContent(this.mImprintTransparencyList, iTransparency);
                    if (matchedSelectedIndex < 0)
                    { // 不具合リスト内に取得した内容が存在しない
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", iTransparency.ToString());
                    }
                }
                else
                {
                    matchedSelectedIndex = this.mImprintTransparencySelectedID;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, matchedSelectedIndex.ToString());
                return matchedSelectedIndex;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                this.mImprintTransparencySelectedID = value;

                if (this.mIsUpdateList == false)
                {
                    long eRule = 0;

                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPTRANSPARENCY, this.mImprintTransparencyList[value].Value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode !=0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mImprintTransparencyList[value].Value.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPTRANSPARENCY, this.mImprintTransparencyList[value].Value, returnCode);
                    }

                    // The conflict check runs only after a real ticket write, never during a list
                    // rebuild.
                    UpdatePrintTicket();
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
            }
        }

        public string NeedLinkableLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(409);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Stored as an integer flag: 1 reads as true and any other value as false, and the setter
        /// writes 1 or 0.
        /// </summary>
        public bool NeedLinkableContent
        {
            get
            {
                int needTimeStampLinkable = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPORGMATCHINGFLAG, ref needTimeStampLinkable);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                bool flag = (needTimeStampLinkable == 1) ? true : false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, flag.ToString());

                return flag;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                long eRule = 0;
                int iflag = value == true ? 1 : 0;
                long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPORGMATCHINGFLAG, iflag, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", iflag.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPORGMATCHINGFLAG, iflag, returnCode);
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public string ImprintPageLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(410);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// TIMESTAMPFRAME holds one signed number: its magnitude is the page and a negative sign
        /// means reverse order. The getter returns the magnitude only, so -3 shows as "3". The
        /// setter keeps the current sign: typing "5" while reverse order is on stores -5.
        /// </summary>
        public string ImprintPageContent
        {
            get
            {
                int frame = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPFRAME, ref frame);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                // The sign is dropped here because ReverseOrderFlagContent shows it separately.
                string str = (frame < 0) ? (-1 * frame).ToString() : frame.ToString();

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, str);

                return str;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);

                int correction = 1;
                // This reads the sign of the frame that is stored before the write, so the new
                // page keeps the existing direction.
                if (this.ReverseOrderFlagContent)
                {
                    correction = -1;
                }

                long eRule = 0;
                int iframe = 0;

                // Text that does not parse causes no write, but the notices and the conflict check
                // below still run.
                if (Int32.TryParse(value, out iframe))
                {
                    // Zero is replaced by 1 before the sign is applied, so the value sent from
                    // this path is never 0, and 0 would have no sign to hold the direction.
                    if (iframe == 0)
                    {
                        iframe = 1;
                    }
                    iframe = iframe * correction;
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPFRAME, iframe, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode !=0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", iframe.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPFRAME, iframe, returnCode);

                        // On a range error the value is clamped: below the minimum 1 is stored,
                        // above the maximum 99999. The return codes of these follow-up writes are
                        // not checked.
                        if(returnCode == (long)ErrMsg.OutOfRange_Min)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPFRAME, 1, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                        else if(returnCode == (long)ErrMsg.OutOfRange_Max)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPFRAME, 99999, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                    }
                }
                
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public int ImprintPageSliderMin
        {
            get
            {
                /* 1 or -99999(反転) */
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "1");
                return 1;
            }
        }

        public int ImprintPageSliderMax
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, 99999.ToString());
                return 99999;
            }
        }

        /// <summary>
        /// The length of "99999", which is 5, limits the text box to the widest allowed page
        /// number.
        /// </summary>
        public int ImprintPageTextBoxMaxLen
        {
            get
            {
                int max = 99999.ToString().Length;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, max.ToString());
                return max;
            }
        }

        public string ReverseOrderFlagLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(411);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The getter derives the flag from the frame's sign: -7 gives true, 7 gives false, and 0
        /// returns the cached mReverseOrderFlag, which starts as false. The setter reapplies the
        /// current page number with the new sign.
        /// </summary>
        public bool ReverseOrderFlagContent
        {
            get
            {
                int flag = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPFRAME, ref flag);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                if (flag < 0)
                {
                    this.mReverseOrderFlag = true;
                }
                else if (flag != 0)
                {
                    this.mReverseOrderFlag = false;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, this.mReverseOrderFlag.ToString());

                return this.mReverseOrderFlag;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                // The field is set before the write because a frame of 0 stays 0 when negated; the
                // getter then falls back to this field to report the choice.
                this.mReverseOrderFlag = value;

                int correction = 1;
                if (value)
                {
                    correction = -1;
                }

                long eRule = 0;
                int iframe = 0;

                // ImprintPageContent returns the magnitude as text, so the parsed page is never
                // negative; with -12 stored it gives 12, and turning reverse off then stores 12.
                if (Int32.TryParse(this.ImprintPageContent, out iframe))
                {
                    iframe = iframe * correction;
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPFRAME, iframe, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", iframe.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPFRAME, iframe, returnCode);

                        // Range clamps depend on the direction: below the minimum -99999 is
                        // stored, above the maximum 99999.
                        if(returnCode == (long)ErrMsg.OutOfRange_Min)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPFRAME, -99999, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                        else if(returnCode == (long)ErrMsg.OutOfRange_Max)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPFRAME, 99999, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                    }
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public string ImprintPointLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(412);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public string ImprintPointXLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(213);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The X position is stored as an integer and shown as its decimal text. The setter writes
        /// parsed input only and, on a range error, clamps to 0 or 99999.
        /// </summary>
        public string ImprintPointXContent
        {
            get
            {
                int distanceX = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPIMPRINTPOINTX, ref distanceX);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, distanceX.ToString());

                return distanceX.ToString();
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());

                int distanceX = 0;
                long eRule = 0;
                /* 判定はDLLが行うのでマイナスなどは入力されないが念の為 */
                if (Int32.TryParse(value, out distanceX))
                {

                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPIMPRINTPOINTX, distanceX, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode !=0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", distanceX.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPIMPRINTPOINTX, distanceX, returnCode);

                        // These follow-up writes pin the value to the nearest bound, and their
                        // return codes are not checked.
                        if(returnCode == (long)ErrMsg.OutOfRange_Min)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPIMPRINTPOINTX, 0, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                        else if(returnCode == (long)ErrMsg.OutOfRange_Max)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPIMPRINTPOINTX, 99999, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                    }
                }
                
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public int ImprintPointXSliderMin
        {
            get
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, 0.ToString());
                return 0;
            }
        }

        public int ImprintPointXSliderMax
        {
            get
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, 99999.ToString());
                return 99999;
            }
        }

        /// <summary>
        /// Takes the longer of the texts "0" and "99999", so the text box accepts 5 characters.
        /// </summary>
        public int ImprintPointXTextBoxMaxLen
        {
            get
            {
                int min = 0.ToString().Length;
                int max = 99999.ToString().Length;

                int length = (min > max) ? min : max;
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, length.ToString());
                return length;
            }
        }

        public string ImprintPointYLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(214);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }
        /// <summary>
        /// The Y position mirrors the X position: the same parsing, the same 0 to 99999 clamps and
        /// the same notices, applied to TIMESTAMPIMPRINTPOINTY.
        /// </summary>
        public string ImprintPointYContent
        {
            get
            {
                int distanceY = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPIMPRINTPOINTY, ref distanceY);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, distanceY.ToString());

                return distanceY.ToString();
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);

                int distanceY = 0;
                long eRule = 0;
                /* 判定はDLLが行うのでマイナスなどは入力されないが念の為 */
                if (Int32.TryParse(value, out distanceY))
                {
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPIMPRINTPOINTY, distanceY, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode !=0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", distanceY.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPIMPRINTPOINTY, distanceY, returnCode);
                        if(returnCode == (long)ErrMsg.OutOfRange_Min)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPIMPRINTPOINTY, 0, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                        else if(returnCode == (long)ErrMsg.OutOfRange_Max)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPIMPRINTPOINTY, 99999, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                    }
                }
                
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public int ImprintPointYSliderMin
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, 0.ToString());
                return 0;
            }
        }

        public int ImprintPointYSliderMax
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, 99999.ToString());
                return 99999;
            }
        }

        /// <summary>
        /// The text box limit is 5 characters, the length of "99999".
        /// </summary>
        public int ImprintPointYTextBoxMaxLen
        {
            get
            {
                int min = 0.ToString().Length;
                int max = 99999.ToString().Length;

                int length = (min > max) ? min : max;
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, length.ToString());
                return length;
            }
        }

        public string ImprintPointUnit
        {
            get
            {
                string label = mContext.langMgr.LoadString(171);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public string TimeZoneLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(413);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Same rebuild sequence as ImprintTypeContent. While the index is shifted, the setter
        /// skips both the ticket write and UpdatePrintTicket but still raises
        /// TimeSetting_Visibility.
        /// </summary>
        public ObservableCollection<ViewContent> TimeZoneContent
        {
            get
            {
                this.mIsUpdateList = true;
                ObservableCollection<ViewContent> objColl =
                    SPDUtility.GetViewContentList(ParamDefResourceMap.TimeZone,
                    this.mContext);

                int updateCount = this.mTimeZoneList.Count;
                SPDUtility.AddViewContentList(objColl, ref this.mTimeZoneList);
                this.TimeZoneSelectedID += objColl.Count();
                for (int index = 0; index < updateCount; index++)
                {
                    this.mTimeZoneList.RemoveAt(0);
                }

                this.mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "List have {0} Element",
                    this.mTimeZoneList.Count.ToString());
                return mTimeZoneList;
            }
        }

        /// <summary>
        /// Outside a rebuild the getter reads the stored time zone value and maps it to its list
        /// position by Value; a negative result is logged and returned. The setter requires a valid
        /// index into mTimeZoneList.
        /// </summary>
        public int TimeZoneSelectedID
        {
            get
            {
                int matchedSelectedIndex = 0;

                if (this.mIsUpdateList == false)
                {
                    int timeZone = 0;
                    long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPTIMEZONE, ref timeZone);
                    if (returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                    }
                    matchedSelectedIndex = SPDUtility.GetIndexOfViewContent(this.mTimeZoneList, timeZone);
                    if (matchedSelectedIndex < 0)
                    { // 不具合リスト内に取得した内容が存在しない
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", timeZone.ToString());
                    }
                }
                else
                {
                    matchedSelectedIndex = this.mTimeZoneSelectedID;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, matchedSelectedIndex.ToString());

                return matchedSelectedIndex;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                this.mTimeZoneSelectedID = value;

                if (this.mIsUpdateList == false)
                {
                    long eRule = 0;
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEZONE, this.mTimeZoneList[value].Value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mTimeZoneList[value].Value.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPTIMEZONE, this.mTimeZoneList[value].Value, returnCode);
                    }

                    UpdatePrintTicket();
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                // TimeSetting_Visibility depends on the stored time zone value, so it is refreshed
                // after every selection.
                OnPropertyChanged("TimeSetting_Visibility");
            }
        }

        public string TimeDefferenceLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(437);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The getter divides the stored signed minutes by 60, truncating toward zero, and prefixes
        /// positive hours with "+": 330 gives "+5" and -570 gives "-9". The setter combines the
        /// typed hour with the current minute text and writes the total in minutes.
        /// </summary>
        public string TimeZoneDifferenceHourContent
        {
            get
            {
                int timeZone = 0;
                long returnCode = mContext.ticket.Get(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, ref timeZone);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                
                //[分]->[時]
                int tempHour = 0;
                if (timeZone != 0)
                {
                    tempHour = timeZone / 60;
                }
                // Only positive hours get a "+"; negative hours already carry "-" from ToString
                // and zero shows as "0".
                string hour = (tempHour > 0) ? "+" + tempHour.ToString() : tempHour.ToString();

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, tempHour.ToString());

                return hour;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                
                int tempHour = 0;
                // Input that does not parse leaves the ticket unchanged and raises no notices.
                if (!Int32.TryParse(value, out tempHour))
                {
                    return;
                }

                long eRule = 0;

                //時分をまとめて[分]にする
                int setMin = 60 * tempHour;

                int totalMinutes = 0;

                //マイナス時、分はマイナスの値にする
                if (setMin < 0)
                {
                    // The minute text is always the decimal form of a value from 0 to 59, so
                    // Int32.Parse succeeds. For a negative hour it is subtracted so that both
                    // parts share the sign: hour "-9" with minute "30" gives -540 - 30 = -570.
                    totalMinutes = setMin - Int32.Parse(this.TimeZoneDifferenceMinuteContent);
                }
                else
                {
                    // Hour 0 or above adds the minutes: hour "+5" with minute "30" gives 300 + 30
                    // = 330.
                    totalMinutes = setMin + Int32.Parse(this.TimeZoneDifferenceMinuteContent);
                }

                long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, totalMinutes, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", totalMinutes.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, totalMinutes, returnCode);
                    // On a range error the difference is clamped to -720 or 840 minutes, that is
                    // -12 hours or +14 hours.
                    if(returnCode == (long)ErrMsg.OutOfRange_Min)
                    {
                        mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, -720, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    }
                    else if(returnCode == (long)ErrMsg.OutOfRange_Max)
                    {
                        mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, 840, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    }
                }
                
                // Both text fields derive from the same stored minutes, so both are refreshed
                // after either one changes.
                OnPropertyChanged("TimeZoneDifferenceMinuteContent");
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public int TimeZoneDifferenceHourTextBoxMaxLen
        {
            get
            {
                /* +-  hhh */
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "3");
                return 3;
            }
        }

        /// <summary>
        /// The getter returns the remainder of the absolute minutes, from 0 to 59: 330 and -570
        /// both give "30". The setter limits its input to 0 to 59 and adds it to the current hour
        /// with that hour's sign.
        /// </summary>
        public string TimeZoneDifferenceMinuteContent
        {
            get
            {
                int timeZone = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, ref timeZone);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }

                int tempMinute;
                if (timeZone > 0)
                {
                    tempMinute = timeZone % 60;
                }
                else if (timeZone < 0)
                {
                    tempMinute = (timeZone * -1) % 60;
                }
                else
                {
                    tempMinute = timeZone;
                }
                
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, tempMinute.ToString());
                return tempMinute.ToString();
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                
                int tempMinute;
                if (!Int32.TryParse(value, out tempMinute))
                {
                    return;
                }

                // Values of 60 or more become 59, and values of 0 or less, including negative
                // input, become 0.
                if (tempMinute >= 60) tempMinute = 59;
                if (tempMinute <= 0) tempMinute = 0;

                long eRule = 0;
                
                // The hour getter may return text with a leading "+", which Int32.Parse accepts;
                // for example, with 330 stored, typing "45" gives 300 + 45 = 345.
                int setMin = 60 * Int32.Parse(this.TimeZoneDifferenceHourContent);

                int totalMinutes = 0;
                
                if (setMin < 0)
                {
                    totalMinutes = setMin - tempMinute;
                }
                else
                {
                    totalMinutes = setMin + tempMinute;
                }
                long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, totalMinutes, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", totalMinutes.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, totalMinutes, returnCode);
                    if(returnCode == (long)ErrMsg.OutOfRange_Min)
                    {
                        // These clamps use the same -720 and 840 minute bounds as the hour setter.
                        mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, -720, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    }
                    else if(returnCode == (long)ErrMsg.OutOfRange_Max)
                    {
                        mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEZONEDIFFERENCE, 840, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    }
                }
                
                OnPropertyChanged("TimeZoneDifferenceHourContent");
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public int TimeZoneDifferenceMinuteTextBoxMaxLen
        {
            get
            {
                /* mm */
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "2");
                return 2;
            }
        }

        public string DateFormatLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(438);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Same rebuild sequence as ImprintTypeContent. The new items come from
        /// GetViewContentListForDateFormat, so each read also refreshes the previews to the current
        /// date.
        /// </summary>
        public ObservableCollection<ViewContent> DateFormatContent
        {
            get
            {
                this.mIsUpdateList = true;
                ObservableCollection<ViewContent> objColl =
                    GetViewContentListForDateFormat(this.mContext);
                int updateCount = this.mDateFormatList.Count;
                SPDUtility.AddViewContentList(objColl, ref this.mDateFormatList);
                this.DateFormatSelectedID += objColl.Count();
                for (int index = 0; index < updateCount; index++)
                {
                    this.mDateFormatList.RemoveAt(0);
                }
                this.mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "List have {0} Element",
                    this.mDateFormatList.Count.ToString());
                return mDateFormatList;
            }
        }

        /// <summary>
        /// Outside a rebuild the getter maps the stored date format value to a list index by Value;
        /// during a rebuild it returns the cached index. The setter requires a valid index into
        /// mDateFormatList and runs UpdatePrintTicket only after a real write.
        /// </summary>
        public int DateFormatSelectedID
        {
            get
            {
                int matchedSelectedIndex = 0;

                if (this.mIsUpdateList == false)
                {
                    int dateFormat = 0;
                    long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPDATEFORMAT, ref dateFormat);
                    if (returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                    }
                    matchedSelectedIndex = SPDUtility.GetIndexOfViewContent(this.mDateFormatList, dateFormat);
                    if (matchedSelectedIndex < 0)
                    { // 不具合リスト内に取得した内容が存在しない
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", dateFormat.ToString());
                    }
                }
                else
                {
                    matchedSelectedIndex = this.mDateFormatSelectedID;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, matchedSelectedIndex.ToString());
                return matchedSelectedIndex;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                this.mDateFormatSelectedID = value;

                if (this.mIsUpdateList == false)
                {
                    long eRule = 0;
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPDATEFORMAT, this.mDateFormatList[value].Value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mDateFormatList[value].Value.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPDATEFORMAT, this.mDateFormatList[value].Value, returnCode);
                    }

                    UpdatePrintTicket();
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
            }
        }

        public string TimeFormatLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(454);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Same rebuild sequence as DateFormatContent, with previews regenerated to the current
        /// time on every read.
        /// </summary>
        public ObservableCollection<ViewContent> TimeFormatContent
        {
            get
            {
                this.mIsUpdateList = true;
                ObservableCollection<ViewContent> objColl =
                    GetViewContentListForTimeFormat(this.mContext);
                int updateCount = this.mTimeFormatList.Count;
                SPDUtility.AddViewContentList(objColl, ref this.mTimeFormatList);
                this.TimeFormatSelectedID += objColl.Count();
                for (int index = 0; index < updateCount; index++)
                {
                    this.mTimeFormatList.RemoveAt(0);
                }
                this.mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "List have {0} Element",
                    this.mTimeFormatList.Count.ToString());
                return this.mTimeFormatList;
            }
        }

        /// <summary>
        /// Outside a rebuild the getter maps the stored time format value to a list index by Value.
        /// The setter requires a valid index into mTimeFormatList and skips both the write and the
        /// conflict check during a rebuild.
        /// </summary>
        public int TimeFormatSelectedID
        {
            get
            {
                int matchedSelectedIndex = 0;

                if (this.mIsUpdateList == false)
                {
                    int timeFormat = 0;
                    long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPTIMEFORMAT, ref timeFormat);
                    if (returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                    }
                    matchedSelectedIndex = SPDUtility.GetIndexOfViewContent(this.mTimeFormatList, timeFormat);
                    if (matchedSelectedIndex < 0)
                    { // 不具合リスト内に取得した内容が存在しない
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", timeFormat.ToString());
                    }
                }
                else
                {
                    matchedSelectedIndex = this.mTimeFormatSelectedID;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, matchedSelectedIndex.ToString());
                return matchedSelectedIndex;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                this.mTimeFormatSelectedID = value;

                if (this.mIsUpdateList == false)
                {
                    long eRule = 0;
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEFORMAT, this.mTimeFormatList[value].Value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mTimeFormatList[value].Value.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPTIMEFORMAT, this.mTimeFormatList[value].Value, returnCode);
                    }
                    
                    UpdatePrintTicket();
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
            }
        }

        public string CreationPolicyLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(459);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Same rebuild sequence as ImprintTypeContent for the creation policy names.
        /// </summary>
        public ObservableCollection<ViewContent> CreationPolicyContent
        {
            get
            {
                this.mIsUpdateList = true;
                ObservableCollection<ViewContent> objColl =
                    SPDUtility.GetViewContentList(ParamDefResourceMap.CreationPolicy,
                    this.mContext);

                int updateCount = this.mCreationPolicyList.Count;
                SPDUtility.AddViewContentList(objColl, ref this.mCreationPolicyList);
                this.CreationPolicySelectedID += objColl.Count();
                for (int index = 0; index < updateCount; index++)
                {
                    this.mCreationPolicyList.RemoveAt(0);
                }

                this.mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "List have {0} Element",
                    this.mCreationPolicyList.Count.ToString());
                return mCreationPolicyList;
            }
        }

        /// <summary>
        /// The selection is stored under TIMESTAMPHASHCREATIONPOLICY and matched by Value outside a
        /// rebuild. The setter requires a valid index into mCreationPolicyList.
        /// </summary>
        public int CreationPolicySelectedID
        {
            get
            {
                int matchedSelectedIndex = 0;

                if (this.mIsUpdateList == false)
                {
                    int creationPolicy = 0;
                    long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPHASHCREATIONPOLICY, ref creationPolicy);
                    if (returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                    }
                    matchedSelectedIndex = SPDUtility.GetIndexOfViewContent(this.mCreationPolicyList, creationPolicy);
                    if (matchedSelectedIndex < 0)
                    { // 不具合リスト内に取得した内容が存在しない
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List has not this value,{0}", creationPolicy.ToString());
                    }
                }
                else
                {
                    matchedSelectedIndex = this.mCreationPolicySelectedID;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, matchedSelectedIndex.ToString());
                return matchedSelectedIndex;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                this.mCreationPolicySelectedID = value;

                if (this.mIsUpdateList == false)
                {
                    long eRule = 0;
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPHASHCREATIONPOLICY, this.mCreationPolicyList[value].Value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mCreationPolicyList[value].Value.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPHASHCREATIONPOLICY, this.mCreationPolicyList[value].Value, returnCode);
                    }

                    UpdatePrintTicket();
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
            }
        }

        /* Over Network */
        public string TimeStampServerURLLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(464);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The server address is passed through as text; this class does no checking of its own, so
        /// the ticket's Set return code is the only validation.
        /// </summary>
        public string TimeStampServerURLContent
        {
            get
            {
                string url = "";
                long returnCode = mContext.ticket.Get(SettingIdentifier.TIMESTAMPSERVER, ref url);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", url);

                return url;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);

                long eRule = 0;
                long returnCode = mContext.ticket.Set(SettingIdentifier.TIMESTAMPSERVER, value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPSERVER, value, returnCode);
                }
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// The text box limit of 254 characters is a fixed value; a longer value is left for the
        /// ticket's Set to accept or reject.
        /// </summary>
        public int TimeStampServerURLTextBoxMaxLen
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, 254.ToString());
                return 254;
            }
        }

        public string TimeStampTimeOutLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(466);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// The timeout is stored as an integer and shown as its decimal text. Parsed input is
        /// written, and a range error clamps it to 0 or 999.
        /// </summary>
        public string TimeStampTimeOutContent
        {
            get
            {
                int limit = 0;
                long returnCode = mContext.ticket.Get(SettingIdentifier.TIMESTAMPTIMEOUT, ref limit);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, limit.ToString());

                return limit.ToString();
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);

                int limit = 0;
                long eRule = 0;

                /* 判定はDLLが行うのでマイナスなどは入力されないが念の為 */
                if (Int32.TryParse(value, out limit))
                {
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEOUT, limit, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode != 0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", limit.ToString(), returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPTIMEOUT, limit, returnCode);
                        // These clamps match TimeStampTimeOutSliderMin and
                        // TimeStampTimeOutSliderMax, so the slider and the stored value share the
                        // same 0 to 999 range.
                        if(returnCode == (long)ErrMsg.OutOfRange_Min)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEOUT, 0, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                        else if(returnCode == (long)ErrMsg.OutOfRange_Max)
                        {
                            mContext.ticket.Set(SettingIdentifier.TIMESTAMPTIMEOUT, 999, ref eRule, CheckTarget.ONLY_VALUE_SET);
                        }
                    }
                }
                
                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public int TimeStampTimeOutSliderMin
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, 0.ToString());
                return 0;
            }
        }

        public int TimeStampTimeOutSliderMax
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, 999.ToString());
                return 999;
            }
        }

        /// <summary>
        /// The longer of "0" and "999" gives a limit of 3 characters.
        /// </summary>
        public int TimeStampTimeOutTextBoxMaxLen
        {
            get
            {
                int min = 0.ToString().Length;
                int max = 999.ToString().Length;

                int length = (min > max) ? min : max;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, length.ToString());
                return length;
            }
        }

        public string TimeStampTimeOutUnit
        {
            get
            {
                string label = mContext.langMgr.LoadString(175);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public string TimeStampProxyLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(467);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Stored as an integer flag: 1 reads as true and anything else as false; the setter writes
        /// 1 or 0.
        /// </summary>
        public bool TimeStampProxyContent
        {
            get
            {
                int flag = 0;
                long returnCode = mContext.ticket.Get(SettingIdentifier.TIMESTAMPUSEPROXY, ref flag);
                if(returnCode !=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                bool use = (flag == 1) ? true : false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, use.ToString());

                return use;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                long eRule = 0;
                int iflag = value == true ? 1 : 0;
                long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPUSEPROXY, iflag, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", iflag.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPUSEPROXY, iflag, returnCode);
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        public string TimeStampIgnoreErrorLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(468);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Stored as an integer flag under TIMESTAMPIGNOREINVALIDSERVER: 1 reads as true and any
        /// other value as false.
        /// </summary>
        public bool TimeStampIgnoreErrorContent
        {
            get
            {
                int flag = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPIGNOREINVALIDSERVER, ref flag);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                bool ignore = (flag == 1) ? true : false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, ignore.ToString());

                return ignore;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, value.ToString());

                long eRule = 0;
                int iflag = value == true ? 1 : 0;
                long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPIGNOREINVALIDSERVER, iflag, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", iflag.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPIGNOREINVALIDSERVER, iflag, returnCode);
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        /* Log File */
        public string TimeStampLogFlagLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(469);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        // ログ出力を行うか
        public bool TimeStampLogFlagContent
        {
            get
            {
                int flag = 0;
                long returnCode = this.mContext.ticket.Get(SettingIdentifier.TIMESTAMPLOGFLAG, ref flag);
                if (returnCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }
                bool output = (flag == 1) ? true : false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, output.ToString());

                return output;
            }
            // Same 1 or 0 encoding as the other flags. The setter raises its notice and runs
            // UpdatePrintTicket even when Set fails.
            set
            {
                long eRule = 0;
                int iflag = value == true ? 1 : 0;
                long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPLOGFLAG, iflag, ref eRule, CheckTarget.ONLY_VALUE_SET);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", iflag.ToString(), returnCode.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPLOGFLAG, iflag, returnCode);
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }

        // (出力を行う場合)どのフォルダ以下に出力されるか
        public string TimeStampLogPathLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(470);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        /// <summary>
        /// Unlike the license path, the log folder is written to the ticket straight away, but only
        /// when the folder passes a Write permission check. When the check fails, an error is shown
        /// and the ticket keeps its previous path; the notices and the conflict check run in both
        /// cases.
        /// </summary>
        public string TimeStampLogPathContent
        {
            get
            {
                string path = "";
                long returnCode = mContext.ticket.Get(SettingIdentifier.TIMESTAMPLOGPATH, ref path);
                if(returnCode!=0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", returnCode.ToString());
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", path);

                return path;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);

                long eRule = 0;
                // 書き込みができない場合はエラー表示
                if (!SPDUtility.HasPermission(value, SPDUtility.SPDRight.Write))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name,
                        "No Permission or No Exist,{0}",
                        value);
                    SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(562));
                }
                else
                {
                    long returnCode = this.mContext.ticket.Set(SettingIdentifier.TIMESTAMPLOGPATH, value, ref eRule, CheckTarget.ONLY_VALUE_SET);
                    if(returnCode!=0)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, returnCode.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.TIMESTAMPLOGPATH, value, returnCode);
                    }
                }

                OnPropertyChanged(MethodBase.GetCurrentMethod().Name.Replace("set_", ""));
                UpdatePrintTicket();
            }
        }
        public string TimeStampLogPathBrowseButtonContent
        {
            get
            {
                string label = mContext.langMgr.LoadString(485);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);

                return label;
            }
        }

        public ICommand TimeStampLogPathBrowseButtonCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens a folder picker rooted at My Computer, with the new-folder button hidden. The
        /// chosen path is assigned through TimeStampLogPathContent, so it gets the same write check
        /// as typed input. Cancelling leaves the setting unchanged, and the dialog is disposed in
        /// either case.
        /// </summary>
        private void OnTimeStampLogPathBrowseButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();

            fd.Description = mContext.langMgr.LoadString(690);
            fd.ShowNewFolderButton = false;
            fd.RootFolder = Environment.SpecialFolder.MyComputer;

            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TimeStampLogPathContent = fd.SelectedPath;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                    "FilePath,{0}",
                    fd.SelectedPath);
            }
            fd.Dispose();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

    }
}
