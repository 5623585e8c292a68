/*
 * Backs a settings page with three selection lists: standard type, handling of non-compliance, and
 * output intent, all tied to values in the print ticket held by the shared SPDContext. Each
 * Content getter rebuilds its list by appending fresh entries and then removing the old ones.
 * While it does so, mIsUpdateList makes the matching SelectedID properties use a cached index
 * instead of the ticket. Outside a rebuild, each SelectedID getter maps the ticket value to a list
 * index, and each setter writes the ticket and then runs UpdatePrintTicket. Changing the standard
 * type may also rewrite the output intent and forces the output-intent list, which is filtered by
 * the current standard, to be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using SyvaVel.Model;
using SyvaVel.View;
using SyvaVel.LangResource;
using SPDUILib.PrintTicket;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Outside a list rebuild, the selection and enable properties read the print ticket on every
    /// access instead of keeping their own copy of the setting.
    /// </summary>
    class StandardViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared context: its ticket is read and written by nearly every property, and its langMgr
        /// supplies the label text.
        /// </summary>
        SPDContext mContext;
        /// <summary>
        /// Created once in the constructor and refreshed with a new conflict flag after every
        /// ticket write.
        /// </summary>
        ConflictList mConflictListView;

        /// <summary>
        /// Standard type value last applied, seeded from the ticket in the constructor. The
        /// StandardTypeSelectedID setter compares against it to decide whether to rewrite the
        /// output intent, and updates it only when ActionOnChangedStandard returns true.
        /// </summary>
        private int beforeStandardType;

        /// <summary>
        /// True only inside the three Content getters. While it is set, the SelectedID getters
        /// return their cached index fields and the setters store the index without touching the
        /// ticket.
        /// </summary>
        bool mIsUpdateList;

        /// <summary>
        /// Cached index, returned by the getter only during a rebuild; the two index fields below
        /// follow the same rule for their lists.
        /// </summary>
        int mStandardTypeSelectedID;
        /// <summary>
        /// List bound to the view; the Content getter refills it with new entries and removes the
        /// old ones.
        /// </summary>
        ObservableCollection<ViewContent> mStandardTypeList;

        int mNotComplientHandlingSelectedID;
        ObservableCollection<ViewContent> mNotComplientHandlingList;

        int mOutputIntentSelectedID;
        ObservableCollection<ViewContent> mOutputIntentList;

        /// <summary>
        /// The three lists must be filled here, because each Content getter reads the old list's
        /// Count before appending.
        /// </summary>
        public StandardViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            mContext = context;
            mConflictListView = new ConflictList();
            mConflictListView.Init(mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.STANDARD));

            mStandardTypeList = SPDUtility.GetViewContentList(ParamDefResourceMap.StandardType, mContext);
            mNotComplientHandlingList = SPDUtility.GetViewContentList(ParamDefResourceMap.NotComplientHandling, mContext);
            mOutputIntentList = SPDUtility.GetViewContentList(ParamDefResourceMap.OutputIntent, mContext);

            // Seeding beforeStandardType here means the first change of standard type is compared
            // with the value the ticket already holds.
            mContext.ticket.Get(SettingIdentifier.STANDARD, ref beforeStandardType);

            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Runs after each ticket write from a setter: validate conflicts, pass the flag to
        /// subscribers, then refresh the conflict list and tell the view to re-read it.
        /// </summary>
        private void UpdatePrintTicket()
        {
            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            // Subscribers receive the flag before the conflict list itself is updated.
            OnEventChangedPrintTicketReceiver(conflictedFlag);

            mConflictListView.SetConflictFlag(conflictedFlag);
            mConflictListView.PropertyUpdate();
            OnPropertyChanged("ConflictListView");
        }

        /// <summary>
        /// Same validation and conflict-list refresh as UpdatePrintTicket, but it neither raises
        /// OnEventChangedPrintTicket nor notifies ConflictListView; callers outside this class use
        /// it to refresh the child view.
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            mConflictListView.SetConflictFlag(conflictedFlag);
            mConflictListView.PropertyUpdate();

            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Private backing delegate; the public event below wraps it so that subscribing and
        /// unsubscribing are traced.
        /// </summary>
        private event Action<long> mOnEventChangedPrintTicket;
        public event Action<long> OnEventChangedPrintTicket 
        {
            add 
            {
                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket += value;
                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            remove 
            {
                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// With no subscribers the delegate is null and nothing is raised.
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            if (mOnEventChangedPrintTicket != null)
            {
                mOnEventChangedPrintTicket.Invoke(conflictedFlag);
            }

            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// The bound view re-reads this after UpdatePrintTicket raises its name.
        /// </summary>
        public ConflictList ConflictListView
        {
            get
            {
                return mConflictListView;
            }
        }
        /// <summary>
        /// True when the ticket's STANDARD value is nonzero. A failed Get is only logged; standard
        /// starts at 0, so if Get leaves it unchanged the result is false.
        /// </summary>
        public bool IsEnableStandardDetailSetting
        {
            get
            {
                int standard = 0;
                long ret = mContext.ticket.Get(SettingIdentifier.STANDARD, ref standard);
                if (ret != MessageReceive.SUCCESS)
                {
                    Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }

                bool result = (standard == 0) ? false : true;
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", result.ToString());

                return result;
            }
        }

        /// <summary>
        /// Uses the same nonzero test as IsEnableStandardDetailSetting; the StandardTypeSelectedID
        /// setter notifies both together.
        /// </summary>
        public string StandardDetail_IsEnabledTextColor
        {
            get
            {
                int standard = 0;
                long ret = mContext.ticket.Get(SettingIdentifier.STANDARD, ref standard);
                if (ret != MessageReceive.SUCCESS)
                {
                    Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }
                string result = (standard != 0) ? "Black" : "Gray";
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", result);

                return result;
            }
        }

        /// <summary>
        /// Loaded from the language manager on every get by numeric resource id, as are the other
        /// Label properties.
        /// </summary>
        public string StandardLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(315);
                
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }

        public string StandardTypeLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(316);
                
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }

        /// <summary>
        /// Rebuild, for example with 3 old entries, 3 new ones and index 1: after appending, the
        /// list holds 6 entries and the cached index becomes 4, the second entry of the new block.
        /// Removing the first 3 then leaves only the new entries.
        /// </summary>
        public ObservableCollection<ViewContent> StandardTypeContent
        {
            get
            {
                // Must be set before the += below, so that the SelectedID get and set only use the
                // cached index and write nothing to the ticket.
                mIsUpdateList = true;
                ObservableCollection<ViewContent> addList = SPDUtility.GetViewContentList(ParamDefResourceMap.StandardType, mContext);
                int oldListCount = mStandardTypeList.Count;

                SPDUtility.AddViewContentList(addList, ref mStandardTypeList);
                StandardTypeSelectedID += addList.Count();
                for (int i = 0; i < oldListCount; i++)
                {
                    // Removing at index 0 exactly oldListCount times drops the whole old block,
                    // because the new entries were appended after it.
                    mStandardTypeList.RemoveAt(0);
                }

                // Cleared before returning, so later reads of the selected index go back to the
                // ticket.
                mIsUpdateList = false;

                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", mStandardTypeList.Count.ToString());
                return mStandardTypeList;
            }
        }
        /// <summary>
        /// Getter maps the ticket's STANDARD value to a position in mStandardTypeList; the setter
        /// applies a new position.
        /// </summary>
        public int StandardTypeSelectedID
        {
            get
            {
                int selectedID = 0;

                if (!mIsUpdateList)
                {
                    int selectedValue = 0;
                    long ret = mContext.ticket.Get(SettingIdentifier.STANDARD, ref selectedValue);
                    if (ret != MessageReceive.SUCCESS)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                    }

                    // A value absent from the list gives a negative index, which is logged and
                    // still returned.
                    selectedID = SPDUtility.GetIndexOfViewContent(mStandardTypeList, selectedValue);

                    if (selectedID < 0)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", selectedValue.ToString());
                    }
                }
                else
                {
                    selectedID = mStandardTypeSelectedID;
                }

                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", selectedID.ToString());
                return selectedID;
            }

            // Stores the index first so a getter during a rebuild can return it. Outside a
            // rebuild, it asks ActionOnChangedStandard whether the change may proceed, may rewrite
            // OUTPUT_INTENT, and then validates the ticket.
            set
            {
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                mStandardTypeSelectedID = value;

                if (!mIsUpdateList)
                {
                    long flag = 0;

                    // When this returns false, IsChangeStandardTypeSelectedID becomes false and
                    // neither OUTPUT_INTENT nor beforeStandardType changes. UpdatePrintTicket and
                    // the notifications below still run.
                    if (SPDUtility.ActionOnChangedStandard(mContext, mStandardTypeList[value].Value) == false)
                    {
                        IsChangeStandardTypeSelectedID = false;
                    }
                    else
                    {
                        IsChangeStandardTypeSelectedID = true;
                        // Values outside 0 to 7 match no case and leave OUTPUT_INTENT as it is.
                        switch (mStandardTypeList[value].Value)
                        {
                            case 0:
                                mContext.ticket.Set(SettingIdentifier.OUTPUT_INTENT, 0, ref flag, CheckTarget.UPDATE);
                                break;
                            case 1:
                            case 2:
                            case 3:
                                // Examples: new value 2 with previous 0 writes 0, with previous 5
                                // writes 0, and with previous 1 writes nothing.
                                if (beforeStandardType == 0)
                                {
                                    mContext.ticket.Set(SettingIdentifier.OUTPUT_INTENT, 0, ref flag, CheckTarget.UPDATE);
                                }
                                else
                                {
                                    //既にPDF/X準拠で指定されている場合には 記録しない
                                    if (beforeStandardType != 1 && beforeStandardType != 2 && beforeStandardType != 3)
                                        mContext.ticket.Set(SettingIdentifier.OUTPUT_INTENT, 0, ref flag, CheckTarget.UPDATE);
                                }
                                break;
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                                // Examples: new value 5 with previous 0 or 2 writes 4, and with
                                // previous 6 writes nothing.
                                if (beforeStandardType == 0)
                                {
                                    mContext.ticket.Set(SettingIdentifier.OUTPUT_INTENT, 4, ref flag, CheckTarget.UPDATE);
                                }
                                else if (beforeStandardType == 1 || beforeStandardType == 2 || beforeStandardType == 3)
                                {
                                    //既にPDF/X準拠で指定されている場合には記録する
                                    mContext.ticket.Set(SettingIdentifier.OUTPUT_INTENT, 4, ref flag, CheckTarget.UPDATE);
                                }
                                break;
                        }

                        // Recorded only on this accepted path, so a rejected change keeps the
                        // earlier value for the next comparison.
                        beforeStandardType = mStandardTypeList[value].Value;

                        // Makes the view re-read OutputIntentContent, which rebuilds the
                        // output-intent list filtered for the new standard.
                        OnPropertyChanged("OutputIntentContent");
                    }
                    UpdatePrintTicket();
                    
                }
                // Raised on every set, including during a rebuild, so bound controls re-read the
                // index and the enable state.
                OnPropertyChanged("StandardTypeSelectedID");
                OnPropertyChanged("OutputIntentSelectedID");
                OnPropertyChanged("IsEnableStandardDetailSetting");
                OnPropertyChanged("StandardDetail_IsEnabledTextColor");
            }
        }
        /// <summary>
        /// Starts true; the StandardTypeSelectedID setter sets it from the result of
        /// ActionOnChangedStandard on each accepted or rejected change.
        /// </summary>
        bool mbIsChangeStandardTypeSelectedID = true;
        public bool IsChangeStandardTypeSelectedID
        {
            get
            {
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", mbIsChangeStandardTypeSelectedID.ToString());
                return mbIsChangeStandardTypeSelectedID;
            }
            set
            {
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                mbIsChangeStandardTypeSelectedID = value;
                OnPropertyChanged();
            }
        }
        
        public string NotComplientHandlingLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(325);
                
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }
        /// <summary>
        /// Same rebuild pattern as StandardTypeContent, applied to the non-compliance list.
        /// </summary>
        public ObservableCollection<ViewContent> NotComplientHandlingContent
        {
            get
            {
                mIsUpdateList = true;
                ObservableCollection<ViewContent> addList = SPDUtility.GetViewContentList(ParamDefResourceMap.NotComplientHandling, mContext);
                int oldListCount = mNotComplientHandlingList.Count;

                SPDUtility.AddViewContentList(addList, ref mNotComplientHandlingList);
                NotComplientHandlingSelectedID += addList.Count();
                for (int i = 0; i < oldListCount; i++)
                {
                    mNotComplientHandlingList.RemoveAt(0);
                }

                mIsUpdateList = false;

                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", mNotComplientHandlingList.Count.ToString());
                return mNotComplientHandlingList;
            }
        }
        /// <summary>
        /// Getter maps the ticket's POLICY_FOR_PDFX_COMPLIANCE value to a list position; a missing
        /// value gives a negative index, which is logged.
        /// </summary>
        public int NotComplientHandlingSelectedID
        {
            get
            {
                int selectedID = 0;

                if (!mIsUpdateList)
                {
                    int selectedValue = 0;
                    long ret = mContext.ticket.Get(SettingIdentifier.POLICY_FOR_PDFX_COMPLIANCE, ref selectedValue);
                    if (ret != MessageReceive.SUCCESS)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                    }

                    selectedID = SPDUtility.GetIndexOfViewContent(mNotComplientHandlingList, selectedValue);

                    if (selectedID < 0)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", selectedValue.ToString());
                    }
                }
                else
                {
                    selectedID = mNotComplientHandlingSelectedID;
                }

                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", selectedID.ToString());
                return selectedID;
            }

            // Outside a rebuild, writes the chosen entry's Value to the ticket and then validates
            // the ticket.
            set
            {
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                mNotComplientHandlingSelectedID = value;

                if (!mIsUpdateList)
                {
                    long flag = 0;
                    long ret = mContext.ticket.Set(SettingIdentifier.POLICY_FOR_PDFX_COMPLIANCE, mNotComplientHandlingList[value].Value, ref flag, CheckTarget.UPDATE);
                    if (ret != MessageReceive.SUCCESS)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", mNotComplientHandlingList[value].Value.ToString(), ret.ToString());
                        // A failed Set is logged and also passed to SPDPtErrMessage.OutputMessage
                        // with the setting, the value and the return code. UpdatePrintTicket runs
                        // regardless.
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.POLICY_FOR_PDFX_COMPLIANCE, mNotComplientHandlingList[value].Value, ret);
                    }
                    UpdatePrintTicket();
                }
                OnPropertyChanged("NotComplientHandlingSelectedID");
            }
        }
        public string OutputIntentLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(328);

                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }
        /// <summary>
        /// Rebuilds the output-intent list from a copy of the resource map, filtered by the
        /// ticket's current STANDARD value.
        /// </summary>
        public ObservableCollection<ViewContent> OutputIntentContent
        {
            get
            {
                mIsUpdateList = true;
                // This copy is filtered, so the shared ParamDefResourceMap.OutputIntent list keeps
                // every entry.
                List<ResourceMap> outputIntentList = new List<ResourceMap>(ParamDefResourceMap.OutputIntent);
                int nowStandard = 0;
                long ret = mContext.ticket.Get(SettingIdentifier.STANDARD, ref nowStandard);
                if (ret != MessageReceive.SUCCESS)
                {
                    Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                }

                // Standard 1 to 3 removes output-intent values 4 to 17; standard 4 to 7 removes
                // values 0 to 3; any other standard, 0 included, keeps every entry.
                switch (nowStandard)
                {
                    case 1:
                    case 2:
                    case 3:
                        outputIntentList.RemoveAll(x => x.Value == 4);
                        outputIntentList.RemoveAll(x => x.Value == 5);
                        outputIntentList.RemoveAll(x => x.Value == 6);
                        outputIntentList.RemoveAll(x => x.Value == 7);
                        outputIntentList.RemoveAll(x => x.Value == 8);
                        outputIntentList.RemoveAll(x => x.Value == 9);
                        outputIntentList.RemoveAll(x => x.Value == 10);
                        outputIntentList.RemoveAll(x => x.Value == 11);
                        outputIntentList.RemoveAll(x => x.Value == 12);
                        outputIntentList.RemoveAll(x => x.Value == 13);
                        outputIntentList.RemoveAll(x => x.Value == 14);
                        outputIntentList.RemoveAll(x => x.Value == 15);
                        outputIntentList.RemoveAll(x => x.Value == 16);
                        outputIntentList.RemoveAll(x => x.Value == 17);

                        break;
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        outputIntentList.RemoveAll(x => x.Value == 0);
                        outputIntentList.RemoveAll(x => x.Value == 1);
                        outputIntentList.RemoveAll(x => x.Value == 2);
                        outputIntentList.RemoveAll(x => x.Value == 3);
                        break;
                    default:
                        break;
                }

                ObservableCollection<ViewContent> addContentList = SPDUtility.GetViewContentList(outputIntentList, mContext);
                int oldListCount = mOutputIntentList.Count;

                SPDUtility.AddViewContentList(addContentList, ref mOutputIntentList);
                // The old and new blocks can differ in size here. For example, with 4 old entries,
                // 14 new ones and index 2, the cached index becomes 16 before the 4 old entries
                // are removed.
                OutputIntentSelectedID += addContentList.Count();
                for (int i = 0; i < oldListCount; i++)
                {
                    mOutputIntentList.RemoveAt(0);
                }

                mIsUpdateList = false;
                // Raised after mIsUpdateList is cleared, so the view re-reads the index from the
                // ticket against the rebuilt list.
                OnPropertyChanged("OutputIntentSelectedID");

                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List have {0} Element", mOutputIntentList.Count.ToString());
                return mOutputIntentList;
            }
        }
        /// <summary>
        /// Getter maps the ticket's OUTPUT_INTENT value to a position in the filtered list; the
        /// setter writes both the intent and its ICC file name.
        /// </summary>
        public int OutputIntentSelectedID
        {
            get
            {
                int selectedID = 0;

                if (!mIsUpdateList)
                {
                    int selectedValue = 0;
                    long ret = mContext.ticket.Get(SettingIdentifier.OUTPUT_INTENT, ref selectedValue);
                    if (ret != MessageReceive.SUCCESS)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret.ToString());
                    }
                    // A stored value of -1 is treated as 0 before the lookup.
                    selectedValue = (selectedValue == -1) ? 0 : selectedValue;
                    selectedID = SPDUtility.GetIndexOfViewContent(mOutputIntentList, selectedValue);

                    if (selectedID < 0)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", selectedValue.ToString());
                    }
                }
                else
                {
                    selectedID = mOutputIntentSelectedID;
                }

                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", selectedID.ToString());
                return selectedID;
            }

            set
            {
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                mOutputIntentSelectedID = value;

                if (!mIsUpdateList)
                {
                    long flag = 0;
                    long ret = mContext.ticket.Set(SettingIdentifier.OUTPUT_INTENT, mOutputIntentList[value].Value, ref flag, CheckTarget.UPDATE);
                    if (ret != MessageReceive.SUCCESS)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", mOutputIntentList[value].Value.ToString(), ret.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.OUTPUT_INTENT, mOutputIntentList[value].Value, ret);
                    }
                    // The ICC file name is looked up in IccProfileMap by the chosen Value and
                    // written as a separate ticket setting. A failure here is only logged and gets
                    // no OutputMessage, unlike the intent write above.
                    string iccFileName = ParamDefResourceMap.IccProfileMap[mOutputIntentList[value].Value];
                    ret = mContext.ticket.Set(SettingIdentifier.IccFileName, iccFileName, ref flag, CheckTarget.UPDATE);
                    if (ret != MessageReceive.SUCCESS)
                    {
                        Log.ERROR(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", iccFileName, ret.ToString());
                    }
                    // Conflict validation runs after both writes, so it sees the intent and the
                    // ICC file name together.
                    UpdatePrintTicket();
                }
                OnPropertyChanged("OutputIntentSelectedID");
            }
        }
    }
}
