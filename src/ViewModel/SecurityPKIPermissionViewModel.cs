/*
 * Edits the print, edit, copy and accessibility permissions of the recipients in
 * SelectedRecipients, reading and writing each recipient's Permission value through
 * SPDPermissionUtility. Getters merge the selection, returning the shared value when every
 * selected recipient agrees and -1 or null when they differ, while setters write the new value
 * into every selected recipient. The content-list getters reload their option lists and hold
 * mIsUpdateList set meanwhile, so the SelectedID properties neither read nor write recipients
 * during the reload. A conflict bit read from the context's ticket forces accessibility on and
 * makes AccessibilityPermissionEnabled false.
 */
using SyvaVel.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    public class SecurityPKIPermissionViewModel : ViewModelBase
    {
        // Model
        private SPDContext mContext;

        // Local Value
        private bool mIsUpdateList;

        // RecipientInfo
        private ObservableCollection<RecipientInfo> mRecipientList = new ObservableCollection<RecipientInfo>();
        /// <summary>
        /// The recipients that the merged getters and setters below work on; with an empty list the
        /// index getters return 0, the Boolean content getters return false, and setters change no
        /// recipient.
        /// </summary>
        private List<RecipientInfo> mSelectedRecipients = new List<RecipientInfo>();

        // "PrintPermission"
        private int mPrintPermissionSelectedID;
        /// <summary>
        /// Filled in the constructor, then rebuilt by PrintPermissionContentList, which uses its
        /// current count to know how many entries to drop.
        /// </summary>
        private ObservableCollection<ViewContent> mPrintPermissionContentList;

        // "EditPermission"
        private int mEditPermissionSelectedID;
        private ObservableCollection<ViewContent> mEditPermissionContentList;

        // Permission
        private bool mPermissonEnabled;

        // "SPDCCONFLICT_PERMISSION"
        // Enable Setting Permission
        private const long SPDCCONFLICT_PERMISSION_BIT_FLAG = 0x08000000;


        /// <summary>
        /// Loads both option lists up front so the list getters start from a populated collection
        /// whose entries they later remove.
        /// </summary>
        public SecurityPKIPermissionViewModel(SPDContext context)
        {
            this.mContext = context;

            // Permission ContentLIst
            mPrintPermissionContentList = SPDUtility.GetViewContentList(ParamDefResourceMap.PrintPermission, mContext);
            mEditPermissionContentList = SPDUtility.GetViewContentList(ParamDefResourceMap.EditPermission, mContext);
        }

        // RecipientInfo
        public ObservableCollection<RecipientInfo> Recipients
        {
            get { return mRecipientList; }
            // Replacing the collection raises no change notification, and neither does replacing
            // SelectedRecipients below.
            set { mRecipientList = value; }
        }

        public List<RecipientInfo> SelectedRecipients
        {
            get { return mSelectedRecipients; }
            set { mSelectedRecipients = value; }
        }

        // "Permission"
        public string PermissionSettingLabel
        {
            get { return mContext.langMgr.LoadString(275); }
        }

        // "PrintPermission"
        public string PrintPermissionLabel
        {
            get { return mContext.langMgr.LoadString(295); }
        }
        /// <summary>
        /// Every read rebuilds the list: the flag stops PrintPermissionSelectedID from touching
        /// recipients, a fresh list is loaded into the field, the stored index is shifted by the
        /// new list's length, and as many entries as the collection held before the load are
        /// removed from its front.
        /// </summary>
        public ObservableCollection<ViewContent> PrintPermissionContentList
        {
            get
            {
                // List Update Loop OFF.
                mIsUpdateList = true;

                ObservableCollection<ViewContent> list =
                            SPDUtility.GetViewContentList(ParamDefResourceMap.PrintPermission, mContext);

                // Captured before the load; this is the number of entries the loop below removes
                // from index 0.
                int count = mPrintPermissionContentList.Count;
                // Loading List
                SPDUtility.AddViewContentList(list, ref mPrintPermissionContentList);
                // Update Index.
                PrintPermissionSelectedID += list.Count();
                // Because mIsUpdateList is still true, the preceding += only shifted the stored
                // field, for example 1 becoming 4 after a three-entry load, without rewriting any
                // recipient's permission.
                for (int i = 0; i < count; i++)
                {
                    mPrintPermissionContentList.RemoveAt(0);
                }

                // List Update Loop ON.
                mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                         "List have {0} Element", mPrintPermissionContentList.Count.ToString());
                return mPrintPermissionContentList;
            }
        }

        // Gets the index of a match from the system in the current selection list.
        // and if matched, returns that index.
        public int PrintPermissionSelectedID
        {
            // Outside a reload it walks the selected recipients: indexes 2 and 2 give 2, indexes 2
            // and 0 give -1 at the first mismatch, and no recipients give 0; during a reload it
            // returns the stored field instead.
            get
            {
                int? selectValue = null;
                int setValue = 0;

                if (mIsUpdateList == false)
                {
                    foreach (RecipientInfo info in SelectedRecipients)
                    {
                        setValue = SPDPermissionUtility.GetPrintPermissionIndex(info.Permission);

                        if (selectValue == null)
                        {
                            selectValue = setValue;
                        }
                        else
                        {
                            if (selectValue != setValue)
                            {
                                return -1;
                            }
                        }
                    }
                }
                else
                {
                    setValue = mPrintPermissionSelectedID;
                }

                return setValue;
            }
            set
            {
                // The field is stored on every set, but the getter reads it back only while
                // mIsUpdateList is set.
                mPrintPermissionSelectedID = value;
                // During a reload no recipient is written, so the index shift made by the list
                // getter cannot change any permission.
                if (mIsUpdateList == false)
                {
                    foreach (RecipientInfo info in SelectedRecipients)
                    {
                        info.Permission = SPDPermissionUtility.SetPrintPermissionIndex(value, info.Permission);
                    }
                }
                OnPropertyChanged("PrintPermissionSelectedID");
            }
        }

        // "EditPermission"
        public string EditPermissionLabel
        {
            get { return mContext.langMgr.LoadString(299); }
        }
        /// <summary>
        /// Same rebuild as PrintPermissionContentList, applied to the edit-permission options and
        /// EditPermissionSelectedID.
        /// </summary>
        public ObservableCollection<ViewContent> EditPermissionContentList
        {
            get
            {
                // List Update Loop OFF.
                mIsUpdateList = true;

                ObservableCollection<ViewContent> list =
                            SPDUtility.GetViewContentList(ParamDefResourceMap.EditPermission, mContext);

                // Loading List
                int count = mEditPermissionContentList.Count;
                SPDUtility.AddViewContentList(list, ref mEditPermissionContentList);
                // Update Index.
                EditPermissionSelectedID += list.Count();
                // The += above ran with mIsUpdateList set, so it moved only the stored field; this
                // removes the entries counted before the load.
                for (int i = 0; i < count; i++)
                {
                    mEditPermissionContentList.RemoveAt(0);
                }
                mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name,
                            "List have {0} Element", mEditPermissionContentList.Count.ToString());
                return mEditPermissionContentList;
            }
        }

        // Gets the index of a match from the system in the current selection list.
        // and if matched, returns that index.
        public int EditPermissionSelectedID
        {
            // Merges the selection the same way as the print index: shared index, -1 on the first
            // mismatch, 0 when nothing is selected, or the stored field during a reload.
            get
            {
                int? selectValue = null;
                int setValue = 0;

                if (mIsUpdateList == false)
                {
                    foreach (RecipientInfo info in SelectedRecipients)
                    {
                        setValue = SPDPermissionUtility.GetEditPermissionIndex(info.Permission);

                        if (selectValue == null)
                        {
                            selectValue = setValue;
                        }
                        else
                        {
                            if (selectValue != setValue)
                            {
                                return -1;
                            }
                        }
                    }
                }
                else
                {
                    setValue = mEditPermissionSelectedID;
                }

                return setValue;
            }
            set
            {
                mEditPermissionSelectedID = value;

                // Skipped during a reload so the shifted index from EditPermissionContentList is
                // never written into recipients.
                if (mIsUpdateList == false)
                {
                    foreach (RecipientInfo info in SelectedRecipients)
                    {
                        info.Permission = SPDPermissionUtility.SetEditPermissionIndex(value, info.Permission);
                    }
                }
                OnPropertyChanged("EditPermissionSelectedID");
            }
        }

        // "CopyPermission"
        public string CopyPermissionLabel
        {
            get { return mContext.langMgr.LoadString(305); }
        }
        public Boolean? CopyPermissionContent
        {
            // Returns false for an empty selection, the shared value when all selected recipients
            // agree, and null as soon as two of them differ.
            get
            {
                // Default Value
                Boolean? selectValue = null;
                Boolean? setValue = false;

                foreach (RecipientInfo info in SelectedRecipients)
                {
                    setValue = SPDPermissionUtility.GetCopyPermission(info.Permission);
                    if (selectValue == null)
                    {
                        selectValue = setValue;
                    }
                    else
                    {
                        if (selectValue != setValue)
                        {
                            return null;
                        }
                    }
                }
                return setValue;
            }
            set
            {
                // Update Permission 
                foreach (RecipientInfo info in SelectedRecipients)
                {
                    // Null, the mixed state, is written as false, so assigning it clears copy
                    // permission on every selected recipient.
                    bool _value = true;
                    // true
                    if (value == null || (bool)value == false)
                    {
                        // false or null
                        _value = false;
                    }
                    info.Permission = SPDPermissionUtility.SetCopyPermission(info.Permission, _value);
                }

                // Turning copy on, or any write while the ticket reports the permission conflict,
                // also forces accessibility on for the same recipients; turning copy off without a
                // conflict leaves accessibility as it was.
                if ((value != null && (bool)value == true) || PermissionConflictFlag == true)
                {
                    AccessibilityPermissionContent = true;
                }

                // The enabled state and colors are raised again because
                // AccessibilityPermissionEnabled depends on the copy permissions just written.
                OnPropertyChanged("CopyPermissionContent");
                OnPropertyChanged("AccessibilityPermissionEnabled");
                OnPropertyChanged("AccessibilityPermission_IsEnabledTextColor");
                OnPropertyChanged("Permission_IsEnabledTextColor");
            }
        }

        // "AccessibilityPermission"
        public string AccessibilityPermissionLabel
        {
            get { return mContext.langMgr.LoadString(306); }
        }
        public Boolean? AccessibilityPermissionContent
        {
            // Same merge as CopyPermissionContent: false for no recipients, the shared value, or
            // null on the first mismatch.
            get
            {
                // Default Value
                Boolean? selectValue = null;
                Boolean? setValue = false;

                foreach (RecipientInfo info in SelectedRecipients)
                {
                    setValue = SPDPermissionUtility.GetAccessibilityPermission(info.Permission);
                    if (selectValue == null)
                    {
                        selectValue = setValue;
                    }
                    else
                    {
                        if (selectValue != setValue)
                        {
                            return null;
                        }
                    }
                }
                return setValue;
            }
            set
            {
                // Update Permission 
                foreach (RecipientInfo info in SelectedRecipients)
                {
                    // As with copy permission, null is written as false for every selected
                    // recipient.
                    bool _value = true;
                    // true
                    if (value == null || (bool)value == false)
                    {
                        // false or null
                        _value = false;
                    }
                    info.Permission = SPDPermissionUtility.SetAccessibilityPermission(info.Permission, _value);
                }
                OnPropertyChanged("AccessibilityPermissionContent");
            }
        }

        // Permission Status
        public bool PermissionEnabled
        {
            get { return mPermissonEnabled; }
            // Enabling or disabling the section changes the accessibility enabled state and both
            // colors, so their notifications are raised together.
            set {
                mPermissonEnabled = value;
                OnPropertyChanged("PermissionEnabled");
                OnPropertyChanged("AccessibilityPermissionEnabled");
                OnPropertyChanged("AccessibilityPermission_IsEnabledTextColor");
                OnPropertyChanged("Permission_IsEnabledTextColor");
            }
        }
        public bool AccessibilityPermissionEnabled
        {
            // Reading this property has effects: with the conflict bit set it writes accessibility
            // on into every selected recipient and returns false; otherwise it returns false when
            // PermissionEnabled is off or any selected recipient has copy permission, true in
            // every other case including an empty selection, and only on that last path raises a
            // change for AccessibilityPermissionContent.
            get
            {
                bool results = false;
                Boolean? setValue = false;
                if (PermissionConflictFlag == true)
                {
                    // Set Conflct Ture
                    foreach (RecipientInfo info in SelectedRecipients)
                    {
                        info.Permission = SPDPermissionUtility.SetAccessibilityPermission(info.Permission, true);
                    }
                    return false;
                }
                if (PermissionEnabled == false)
                {
                    return false;
                }

                results = true;
                foreach (RecipientInfo info in SelectedRecipients)
                {
                    setValue = SPDPermissionUtility.GetCopyPermission(info.Permission);
                    if (true == setValue)
                    {
                        results = false;
                        break;
                    }
                }

                OnPropertyChanged("AccessibilityPermissionContent");

                return results;
            }
        }
        public string Permission_IsEnabledTextColor
        {
            get
            {
                // Reads the field directly, so the color tracks PermissionEnabled; the values are
                // color names for the view.
                string _color = mPermissonEnabled ? "Black" : "Gray";
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", _color);
                return _color;
            }
        }
        public string AccessibilityPermission_IsEnabledTextColor
        {
            get
            {
                // Evaluates AccessibilityPermissionEnabled, so reading this color can also write
                // accessibility permissions when the conflict bit is set.
                string _color = AccessibilityPermissionEnabled ? "Black" : "Gray";
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", _color);
                return _color;
            }
        }
        private bool PermissionConflictFlag
        {
            get
            {
                // Queried from the context's ticket on every read; a nonzero status is logged, but
                // the bit test still runs on _conflictFlag, which holds 0 before the call.
                long _conflictFlag = 0;
                long _error = mContext.ticket.GetConflictFlag(ref _conflictFlag);
                if (_error != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", _error.ToString());
                }
                return SPDUtility.IsOnBitFlag(SPDCCONFLICT_PERMISSION_BIT_FLAG, _conflictFlag);
            }
        }
    }
}
