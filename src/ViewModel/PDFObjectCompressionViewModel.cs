/*
 * Backs the PDF object compression page: a choice list, a selected index tied to the ticket's
 * COMPRESSIONCOMPRESSDOCSTRUCTURE value, and a child conflict list view. The list is built once in
 * the constructor, and both the getter and the setter of the selection use it to translate between
 * a list position and the stored value. Choosing an entry writes its Value, notifies, then runs
 * UpdatePrintTicket. That validates conflicts, raises OnEventChangedPrintTicket with the first
 * conflicting setting, and refreshes the conflict list. PropertyUpdateChildView does the same
 * refresh without raising the event.
 */
using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;
using System;
using System.Collections.ObjectModel;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// 画面【PDFオブジェクト圧縮】のビューモデル
    /// Reads and writes COMPRESSIONCOMPRESSDOCSTRUCTURE (the PDF object compression type).
    /// </summary>
    public class PDFObjectCompressionViewModel : ViewModelBase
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
        /// PDFオブジェクト圧縮方式の項目
        /// </summary>
        private ObservableCollection<ViewContent> mPDFObjectCompressionTypeList;

        /// <summary>
        /// 画面【PDFオブジェクト圧縮】のビューモデルのコンストラクタ
        /// </summary>
        /// <param name="context">コンテキストオブジェクト</param>
        public PDFObjectCompressionViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mContext = context;
            // The conflict list is initialized with the settings listed for this page's
            // LOCAL_NAVIGATION entry, so it covers the settings this page manages.
            mConflictListView = new ConflictList();
            mConflictListView.Init(mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.PDFOBJECTCOMPRESSION));
            // The list is built once and kept, so the getter and the setter index into the same
            // entries and the positions they exchange match.
            mPDFObjectCompressionTypeList = SPDUtility.GetViewContentList(ParamDefResourceMap.PDFObjectCompressionType, mContext);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// PrintTicket競合確認処理
        /// </summary>
        private void UpdatePrintTicket()
        {
            long firstConflictedSetting = 0;
            // ValidateConflict fills firstConflictedSetting by reference; its returned code is not
            // checked.
            mContext.ticket.ValidateConflict(ref firstConflictedSetting);
            // Subscribers receive the conflict value before the conflict list view is flagged and
            // refreshed.
            OnEventChangedPrintTicketReceiver(firstConflictedSetting);
            mConflictListView.SetConflictFlag(firstConflictedSetting);
            mConflictListView.PropertyUpdate();
            // The view instance is unchanged, but the notification makes bindings on
            // ConflictListView read it again after its refresh.
            OnPropertyChanged("ConflictListView");
        }

        /// <summary>
        /// 子ビューの更新処理
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The same conflict check and list refresh as UpdatePrintTicket, but no
            // OnEventChangedPrintTicket event is raised, so a refresh driven from outside does not
            // notify subscribers back.
            long firstConflictedSetting = 0;
            mContext.ticket.ValidateConflict(ref firstConflictedSetting);
            mConflictListView.SetConflictFlag(firstConflictedSetting);
            mConflictListView.PropertyUpdate();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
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
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                // The custom accessors only add tracing around the private backing event, which is
                // what OnEventChangedPrintTicketReceiver invokes.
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
        /// プリントチケット更新通知受領処理
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // With no subscribers the delegate is null and nothing is called.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 画面【競合リスト】のビュー
        /// </summary>
        public ConflictList ConflictListView
        {
            get { return mConflictListView; }
        }

        /// <summary>
        /// PDFオブジェクト圧縮方式の項目
        /// </summary>
        public ObservableCollection<ViewContent> PDFObjectCompressionTypeContent
        {
            get { return mPDFObjectCompressionTypeList; }
        }

        /// <summary>
        /// PDFオブジェクト圧縮方式の選択
        /// </summary>
        public int PDFObjectCompressionTypeSelected
        {
            get
            {
                int value = 0;
                long result = mContext.ticket.Get(SettingIdentifier.COMPRESSIONCOMPRESSDOCSTRUCTURE, ref value);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                // The stored value is turned into a list position. For example, with entries whose
                // Values are 0 and 2 and a ticket value of 2, the getter returns position 1. A
                // failed Get is logged and the lookup still runs on value, which starts at 0.
                return SPDUtility.GetIndexOfViewContent(mPDFObjectCompressionTypeList, value);
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                // An index outside the list, such as the -1 a selector reports with no selection,
                // writes nothing. Notification and the conflict check below still run.
                if (0 <= value && value < mPDFObjectCompressionTypeList.Count)
                {
                    long err = 0;
                    // The ticket stores the entry's Value, not its list position, and the two need
                    // not be equal.
                    int type = mPDFObjectCompressionTypeList[value].Value;
                    long result = mContext.ticket.Set(SettingIdentifier.COMPRESSIONCOMPRESSDOCSTRUCTURE, type, ref err, CheckTarget.ALL);
                    if (result != (long)PrintTicketReturnValue.NO_ERROR)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", type.ToString(), result.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.COMPRESSIONCOMPRESSDOCSTRUCTURE, type, result);
                    }
                }
                OnPropertyChanged("PDFObjectCompressionTypeSelected");
                // The conflict check runs after every set, including a skipped or failed write, so
                // subscribers and the conflict list always reflect the ticket after the attempt.
                UpdatePrintTicket();
            }
        }
    }
}
