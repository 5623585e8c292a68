/*
 * Supplies the bindable data for a conflict list: a stored conflict flag, the set of settings this
 * list is responsible for, and localized header and column captions. SetConflictFlag only stores
 * the flag. Each read of ConflictList then asks SPDPtErrMessage to build fresh messages from the
 * context, the flag and the setting set, and ConflictListView_Visibility is derived from that
 * list. Storing the flag raises no change notification here, so bindings refresh only when
 * something else signals them.
 */
using SPDUILib.PrintTicket;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using SyvaVel.Model;

namespace SyvaVel.ViewModel
{
    class ConflictListViewModel : ViewModelBase
    {
        #region Memberfield(private)
        /// <summary>
        /// Context管理クラス
        /// </summary>
        private SPDContext mContext;
        /// <summary>
        /// 管轄する項目の一覧保持
        /// </summary>
        private HashSet<SettingIdentifier> mManageSettingList;
        /// <summary>
        /// ConflictFlag
        /// ConflictListViewに表示するための基本プロパティ
        /// DocumentInfoViewModelからSetすることで更新する
        /// </summary>
        long mConflictFlag;
        #endregion

        #region Constructor
        public ConflictListViewModel(SPDContext context, HashSet<SettingIdentifier> manageSettingList)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            this.mContext = context;
            // A null argument yields an empty set rather than a null field, so ConflictList never
            // hands a null set to SPDPtErrMessage.
            if (manageSettingList != null)
            {
                this.mManageSettingList = new HashSet<SettingIdentifier>(manageSettingList);
            }
            else
            {
                this.mManageSettingList = new HashSet<SettingIdentifier>();
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region Method
        /// <summary>
        /// ConflictFlagのsetterのような役割
        /// 基本はDocumentInfoViewModelから呼ばれる
        /// 子View化していない場合はConflictFlagの受取先がないので、
        /// そっちで受け取り、こちらにsetするようにする
        /// </summary>
        /// <param name="conflictFlag"></param>
        public void SetConflictFlag(long conflictFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // A value of zero or below makes the next ConflictList read return an empty collection
            // without building any messages.
            mConflictFlag = conflictFlag;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region Property(public)

        ///<summary>競合タブ個別項目表示/非表示</summary>
        public System.Windows.Visibility ConflictListView_Visibility
        {
            get
            {
                System.Windows.Visibility visibility = System.Windows.Visibility.Collapsed;
                // Reads the ConflictList property, which rebuilds the message list on every
                // access. The result is Visible only when the list has at least one entry, so a
                // flag of 0 or less hides the section.
                ObservableCollection<ConflictErrorMessage> conflictList = ConflictList;
                if (conflictList == null)
                { visibility = System.Windows.Visibility.Collapsed; }
                else
                {
                    if (conflictList.Count == 0) { visibility = System.Windows.Visibility.Collapsed; }
                    else { visibility = System.Windows.Visibility.Visible; }
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", visibility.ToString());
                return visibility;
            }
        }
        ///<summary>競合タブ個別項目タイトル</summary>
        public String ConflictExpanderLabel
        {
            get
            {
                // The caption is looked up by resource id on every read rather than cached.
                String conflictsExpanderLabel = mContext.langMgr.LoadString(678);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", conflictsExpanderLabel);
                return conflictsExpanderLabel;
            }
        }
        ///<summary>競合項目タイトル</summary>
        public ObservableCollection<ConflictErrorMessage> ConflictList
        {
            get
            {
                // Starts as an empty collection so the getter returns a non-null list when no flag
                // is set. For example, a flag of 0 or -1 skips the lookup and yields Count 0.
                ObservableCollection<ConflictErrorMessage> conflictErrorMessageList = new ObservableCollection<ConflictErrorMessage>();
                if (mConflictFlag > 0)
                {
                    // Replaces the empty list with messages built from the context, the current
                    // flag and the managed setting set as stored at construction.
                    conflictErrorMessageList = SPDPtErrMessage.CreateMsgListForConflictedFlag(mContext, mConflictFlag, mManageSettingList);
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", conflictErrorMessageList.Count);
                return conflictErrorMessageList;
            }
        }
        ///<summary>競合項目列項目表示</summary>
        public String ItemName
        {
            get
            {
                // The column caption is loaded on each read, the same way as the other captions.
                String itemName = mContext.langMgr.LoadString(679);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", itemName);
                return itemName;
            }
        }
        ///<summary>競合内容列表示</summary>
        public String ErrorMessage
        {
            get
            {
                String errorMessage = mContext.langMgr.LoadString(680);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", errorMessage);
                return errorMessage;
            }
        }
        #endregion
    }
}
