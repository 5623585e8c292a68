/*
 * Binds the image-compression page to the shared print ticket: three method lists shown as list
 * positions, and two numbers edited as text. Each setter writes the ticket through SetSelected or
 * SetNumberText and raises its own property change. It then runs UpdatePrintTicket, which
 * validates the whole ticket for conflicts, passes the result to OnEventChangedPrintTicket
 * subscribers and refreshes the conflict list. Getters read the ticket on every call instead of
 * keeping their own copy. PropertyUpdateChildView repeats the conflict check and list refresh
 * without notifying subscribers.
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
    /// 画面【画像圧縮】のビューモデル
    /// Reads and writes COMPRESSIONCOLORIMAGE (colour method), IMAGECOMPRESSION_COLOR_COMPRESSION_QUALITY,
    /// COMPRESSIONMONOIMAGE (mono method), COMPRESSIONIMAGEDOWNSAMPLE (downsampling method) and
    /// IMAGECOMPRESSION_DOWNSAMPLING_RESOLUTION.
    /// </summary>
    public class ImageCompressionViewModel : ViewModelBase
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
        /// カラー画像圧縮方式の項目
        /// </summary>
        private ObservableCollection<ViewContent> mColorCompressionMethodList;
        /// <summary>
        /// モノクロ画像圧縮方式の項目
        /// </summary>
        private ObservableCollection<ViewContent> mMonoCompressionMethodList;
        /// <summary>
        /// ダウンサンプリング方式の項目
        /// </summary>
        private ObservableCollection<ViewContent> mDownsamplingMethodList;

        /// <summary>
        /// 画面【画像圧縮】のビューモデルのコンストラクタ
        /// </summary>
        /// <param name="context">コンテキストオブジェクト</param>
        public ImageCompressionViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mContext = context;
            mConflictListView = new ConflictList();
            // The conflict list gets this page's managed settings here, once, so that
            // UpdatePrintTicket and PropertyUpdateChildView can use it from their first call.
            mConflictListView.Init(mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.IMAGECOMPRESSION));
            // The lists are built once from the context; ticket values are matched to entries by
            // their Value, and the view binds to the entry's position, not to the ticket value.
            mColorCompressionMethodList = SPDUtility.GetViewContentList(ParamDefResourceMap.ColorCompressionMethod, mContext);
            mMonoCompressionMethodList = SPDUtility.GetViewContentList(ParamDefResourceMap.MonoCompressionMethod, mContext);
            mDownsamplingMethodList = SPDUtility.GetViewContentList(ParamDefResourceMap.DownsamplingMethod, mContext);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// PrintTicket競合確認処理
        /// </summary>
        private void UpdatePrintTicket()
        {
            // Passed by ref; whatever ValidateConflict leaves in it goes unchanged to the
            // subscribers and the conflict list.
            long firstConflictedSetting = 0;
            mContext.ticket.ValidateConflict(ref firstConflictedSetting);
            // Subscribers are told before the conflict list marks and redraws itself.
            OnEventChangedPrintTicketReceiver(firstConflictedSetting);
            mConflictListView.SetConflictFlag(firstConflictedSetting);
            mConflictListView.PropertyUpdate();
            // Raised so a binding to ConflictListView re-reads it; the instance itself does not
            // change.
            OnPropertyChanged("ConflictListView");
        }

        /// <summary>
        /// 子ビューの更新処理
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            long firstConflictedSetting = 0;
            // Same check as UpdatePrintTicket but without invoking OnEventChangedPrintTicket, so
            // refreshing this page starts no further round of notifications.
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
            // The explicit accessors only wrap the ordinary += and -= on the private delegate with
            // trace logging.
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

        /// <summary>
        /// プリントチケット更新通知受領処理
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The null-conditional call does nothing when no handler is registered.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 一覧の選択位置: PrintTicketの値の項目 (無ければ負)
        /// </summary>
        private int GetSelected(SettingIdentifier id, ObservableCollection<ViewContent> list)
        {
            // Starts at 0; on a failed Get the error is logged and the lookup still runs with
            // whatever value holds. For example, with entry Values {0, 5, 10} and 10 in the
            // ticket, the result is 2.
            int value = 0;
            long result = mContext.ticket.Get(id, ref value);
            if (result != (long)PrintTicketReturnValue.NO_ERROR)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0},{1}", id.ToString(), result.ToString());
            }
            return SPDUtility.GetIndexOfViewContent(list, value);
        }

        /// <summary>
        /// 一覧で選択した項目の値をPrintTicketに設定
        /// </summary>
        private void SetSelected(SettingIdentifier id, ObservableCollection<ViewContent> list, int index, string propertyName)
        {
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), index.ToString());
            // An index of -1, which a list control reports with nothing selected, or one past the
            // end leaves the ticket alone. The property change and conflict check still run, so
            // the view re-reads the ticket's value.
            if (0 <= index && index < list.Count)
            {
                SetNumber(id, list[index].Value);
            }
            OnPropertyChanged(propertyName);
            UpdatePrintTicket();
        }

        /// <summary>
        /// 数値をPrintTicketに設定 (範囲外はメッセージを出し、値は変わらない)
        /// </summary>
        private void SetNumber(SettingIdentifier id, int value)
        {
            long err = 0;
            // err is passed by ref but never read here; only the returned code decides whether a
            // message appears.
            long result = mContext.ticket.Set(id, value, ref err, CheckTarget.ALL);
            if (result != (long)PrintTicketReturnValue.NO_ERROR)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value.ToString(), result.ToString());
                SPDPtErrMessage.OutputMessage(mContext, id, value, result);
            }
        }

        /// <summary>
        /// PrintTicketの数値 (文字列)
        /// </summary>
        private string GetNumber(SettingIdentifier id, int defaultValue)
        {
            // The default is what the field shows only when Get leaves value untouched.
            int value = defaultValue;
            long result = mContext.ticket.Get(id, ref value);
            if (result != (long)PrintTicketReturnValue.NO_ERROR)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0},{1}", id.ToString(), result.ToString());
            }
            return value.ToString();
        }

        /// <summary>
        /// 入力文字列が整数ならPrintTicketに設定
        /// </summary>
        private void SetNumberText(SettingIdentifier id, string text, string propertyName)
        {
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), text);
            int value;
            // Text that is not an integer, such as "abc" or "", is dropped with no message, and
            // the property change that follows makes the text box revert to the stored number.
            // "300" parses to 300 and goes to SetNumber, which shows a message if the ticket
            // rejects it.
            if (int.TryParse(text, out value))
            {
                SetNumber(id, value);
            }
            OnPropertyChanged(propertyName);
            UpdatePrintTicket();
        }

        /// <summary>
        /// 画面【競合リスト】のビュー
        /// </summary>
        public ConflictList ConflictListView
        {
            get { return mConflictListView; }
        }

        /// <summary>
        /// カラー画像圧縮方式の項目
        /// </summary>
        public ObservableCollection<ViewContent> ColorCompressionMethodContent
        {
            get { return mColorCompressionMethodList; }
        }

        /// <summary>
        /// カラー画像圧縮方式の選択
        /// </summary>
        public int ColorCompressionMethodSelected
        {
            // Each read asks the ticket again; each write passes the new position and the property
            // name to raise afterwards.
            get { return GetSelected(SettingIdentifier.COMPRESSIONCOLORIMAGE, mColorCompressionMethodList); }
            set { SetSelected(SettingIdentifier.COMPRESSIONCOLORIMAGE, mColorCompressionMethodList, value, "ColorCompressionMethodSelected"); }
        }

        /// <summary>
        /// カラー画像圧縮品質
        /// </summary>
        public string ColorCompressionQualityContent
        {
            // Exposed as a string so that the typed text reaches SetNumberText for parsing; the
            // DefaultValue entry is only the fallback for a failed read.
            get { return GetNumber(SettingIdentifier.IMAGECOMPRESSION_COLOR_COMPRESSION_QUALITY, (int)DefaultValue.ColorCompressionQuality); }
            set { SetNumberText(SettingIdentifier.IMAGECOMPRESSION_COLOR_COMPRESSION_QUALITY, value, "ColorCompressionQualityContent"); }
        }

        /// <summary>
        /// モノクロ画像圧縮方式の項目
        /// </summary>
        public ObservableCollection<ViewContent> MonoCompressionMethodContent
        {
            get { return mMonoCompressionMethodList; }
        }

        /// <summary>
        /// モノクロ画像圧縮方式の選択
        /// </summary>
        public int MonoCompressionMethodSelected
        {
            // Same pattern as the colour method, against the mono setting and list.
            get { return GetSelected(SettingIdentifier.COMPRESSIONMONOIMAGE, mMonoCompressionMethodList); }
            set { SetSelected(SettingIdentifier.COMPRESSIONMONOIMAGE, mMonoCompressionMethodList, value, "MonoCompressionMethodSelected"); }
        }

        /// <summary>
        /// ダウンサンプリング方式の項目
        /// </summary>
        public ObservableCollection<ViewContent> DownsamplingMethodContent
        {
            get { return mDownsamplingMethodList; }
        }

        /// <summary>
        /// ダウンサンプリング方式の選択
        /// </summary>
        public int DownsamplingMethodSelected
        {
            // Same pattern again, for the downsampling method.
            get { return GetSelected(SettingIdentifier.COMPRESSIONIMAGEDOWNSAMPLE, mDownsamplingMethodList); }
            set { SetSelected(SettingIdentifier.COMPRESSIONIMAGEDOWNSAMPLE, mDownsamplingMethodList, value, "DownsamplingMethodSelected"); }
        }

        /// <summary>
        /// ダウンサンプリング解像度
        /// </summary>
        public string DownsamplingDPIContent
        {
            // Like the quality field: typed text is parsed as an integer, and the DefaultValue
            // entry serves only as the fallback.
            get { return GetNumber(SettingIdentifier.IMAGECOMPRESSION_DOWNSAMPLING_RESOLUTION, (int)DefaultValue.DownsamplingDPI); }
            set { SetNumberText(SettingIdentifier.IMAGECOMPRESSION_DOWNSAMPLING_RESOLUTION, value, "DownsamplingDPIContent"); }
        }
    }
}
