using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using SPDUILib.PrintTicket;
using SyvaVel.LangResource;
using SyvaVel.Model;
using SyvaVel.View;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// View model of the watermark page: the watermark type, layer, base position, offsets, size and angle,
    /// all read from and written to mContext.ticket. It holds the text, image and PDF watermark views; the
    /// type decides which of them is shown and checked.
    /// </summary>
    internal class WatermarkBaseViewModel : ViewModelBase
    {
        #region メンバ変数
        /// <summary>
        /// Values of WATERMARK_TYPE (ParamDefResourceMap.WatermarkType): none, text, image, PDF.
        /// </summary>
        private const int WATERMARK_TYPE_TEXT = 1;
        private const int WATERMARK_TYPE_IMAGE = 2;
        private const int WATERMARK_TYPE_PDF = 3;

        /// <summary>
        /// The ticket holds offsets in thousandths and sizes in tenths of the shown value (as the view reads them).
        /// </summary>
        private const double OFFSET_SCALE = 1000;
        private const double SIZE_SCALE = 10;

        private SPDContext mContext;
        private WatermarkText mWatermarkTextView;
        private WatermarkImage mWatermarkImageView;
        private WatermarkPDF mWatermarkPDFView;

        /// <summary>
        /// While set, the selection setters only keep the index and the getters return it (the lists are
        /// being rebuilt).
        /// </summary>
        private bool mIsUpdateList;
        private ObservableCollection<ViewContent> mWatermarkTypeList;
        private ObservableCollection<ViewContent> mWatermarkForegroundList;
        private ObservableCollection<ViewContent> mWatermarkBasePositionList;
        #endregion

        /// <summary>
        /// コンストラクタ: creates and initialises the text, image and PDF watermark views.
        /// </summary>
        public WatermarkBaseViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;

            mWatermarkTextView = new WatermarkText();
            mWatermarkTextView.Init(mContext);
            mWatermarkImageView = new WatermarkImage();
            mWatermarkImageView.Init(mContext);
            mWatermarkPDFView = new WatermarkPDF();
            mWatermarkPDFView.Init(mContext);
            // A new image can change the watermark size: the size boxes read the ticket again.
            mWatermarkImageView.OnEventChangedWatermarkImageSize += OnEventChangedWatermarkImageSizeReceiver;

            mWatermarkTypeList = SPDUtility.GetViewContentList(ParamDefResourceMap.WatermarkType, mContext);
            mWatermarkForegroundList = SPDUtility.GetViewContentList(ParamDefResourceMap.WatermarkForeground, mContext);
            mWatermarkBasePositionList = SPDUtility.GetViewContentList(ParamDefResourceMap.WatermarkBasePosition, mContext);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region 公開関数
        /// <summary>
        /// Refreshes the text, image and PDF watermark views.
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mWatermarkTextView.PropertyUpdate();
            mWatermarkImageView.PropertyUpdate();
            mWatermarkPDFView.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// インポート: this page keeps nothing beside the ticket; the child views are told.
        /// </summary>
        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mWatermarkTextView.Imported();
            mWatermarkImageView.Imported();
            mWatermarkPDFView.Imported();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 入力チェック: the invalid-value bits of the view the watermark type selects; 0 when there is no
        /// watermark.
        /// </summary>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long invalidFlag = 0;
            switch (GetWatermarkType())
            {
                case WATERMARK_TYPE_TEXT:
                    invalidFlag = mWatermarkTextView.CheckInvalidValue();
                    break;
                case WATERMARK_TYPE_IMAGE:
                    invalidFlag = mWatermarkImageView.CheckInvalidValue();
                    break;
                case WATERMARK_TYPE_PDF:
                    invalidFlag = mWatermarkPDFView.CheckInvalidValue();
                    break;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", invalidFlag.ToString());
            return invalidFlag;
        }
        #endregion

        #region 親子関係のイベント Parent-child event
        private event Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// プリントチケット更新要求: subscribers are also attached to the text, image and PDF views, so a change
        /// made there reaches the same handlers.
        /// </summary>
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket += value;
                mWatermarkTextView.OnEventChangedPrintTicket += value;
                mWatermarkImageView.OnEventChangedPrintTicket += value;
                mWatermarkPDFView.OnEventChangedPrintTicket += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                mWatermarkTextView.OnEventChangedPrintTicket -= value;
                mWatermarkImageView.OnEventChangedPrintTicket -= value;
                mWatermarkPDFView.OnEventChangedPrintTicket -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// Validates the whole ticket after a change and passes the conflict flags on.
        /// </summary>
        private void UpdatePrintTicket()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// ウォーターマーク画像サイズ変更時: the size boxes show the ticket's values again.
        /// </summary>
        private void OnEventChangedWatermarkImageSizeReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            OnPropertyChanged("WatermarkWidthContent");
            OnPropertyChanged("WatermarkHeightContent");
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region 子ビュー Child views
        public WatermarkText WatermarkTextView
        {
            get { return mWatermarkTextView; }
        }

        public WatermarkImage WatermarkImageView
        {
            get { return mWatermarkImageView; }
        }

        public WatermarkPDF WatermarkPDFView
        {
            get { return mWatermarkPDFView; }
        }

        public Visibility WatermarkTextViewVisibility
        {
            get { return GetWatermarkType() == WATERMARK_TYPE_TEXT ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility WatermarkImageViewVisibility
        {
            get { return GetWatermarkType() == WATERMARK_TYPE_IMAGE ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility WatermarkPDFViewVisibility
        {
            get { return GetWatermarkType() == WATERMARK_TYPE_PDF ? Visibility.Visible : Visibility.Collapsed; }
        }
        #endregion

        #region ウォーターマーク種類・レイヤー・基準位置 Type, layer, base position
        public ObservableCollection<ViewContent> WatermarkTypeContent
        {
            get { return UpdateList(ParamDefResourceMap.WatermarkType, mWatermarkTypeList, "WatermarkTypeSelected"); }
        }

        /// <summary>
        /// The type also decides which child view shows.
        /// </summary>
        public int WatermarkTypeSelected
        {
            get { return GetSelected(SettingIdentifier.WATERMARK_TYPE, mWatermarkTypeList); }
            set
            {
                SetSelected(SettingIdentifier.WATERMARK_TYPE, mWatermarkTypeList, value);
                OnPropertyChanged("WatermarkTypeSelected");
                OnPropertyChanged("WatermarkTextViewVisibility");
                OnPropertyChanged("WatermarkImageViewVisibility");
                OnPropertyChanged("WatermarkPDFViewVisibility");
            }
        }

        public ObservableCollection<ViewContent> WatermarkForegroundContent
        {
            get { return UpdateList(ParamDefResourceMap.WatermarkForeground, mWatermarkForegroundList, "WatermarkForegroundSelected"); }
        }

        public int WatermarkForegroundSelected
        {
            get { return GetSelected(SettingIdentifier.WATERMARK_LAYER, mWatermarkForegroundList); }
            set
            {
                SetSelected(SettingIdentifier.WATERMARK_LAYER, mWatermarkForegroundList, value);
                OnPropertyChanged("WatermarkForegroundSelected");
            }
        }

        public ObservableCollection<ViewContent> WatermarkBasePositionContent
        {
            get { return UpdateList(ParamDefResourceMap.WatermarkBasePosition, mWatermarkBasePositionList, "WatermarkBasePositionSelected"); }
        }

        public int WatermarkBasePositionSelected
        {
            get { return GetSelected(SettingIdentifier.WATERMARK_POSITION, mWatermarkBasePositionList); }
            set
            {
                SetSelected(SettingIdentifier.WATERMARK_POSITION, mWatermarkBasePositionList, value);
                OnPropertyChanged("WatermarkBasePositionSelected");
            }
        }
        #endregion

        #region オフセット・サイズ・角度 Offsets, size, angle
        public string HorizontalOffsetContent
        {
            get { return GetScaled(SettingIdentifier.WATERMARK_TEXT_OFFSET_WIDTH, OFFSET_SCALE); }
            set
            {
                SetScaled(SettingIdentifier.WATERMARK_TEXT_OFFSET_WIDTH, OFFSET_SCALE, value);
                OnPropertyChanged("HorizontalOffsetContent");
            }
        }

        public string VerticalOffsetContent
        {
            get { return GetScaled(SettingIdentifier.WATERMARK_TEXT_OFFSET_HEIGHT, OFFSET_SCALE); }
            set
            {
                SetScaled(SettingIdentifier.WATERMARK_TEXT_OFFSET_HEIGHT, OFFSET_SCALE, value);
                OnPropertyChanged("VerticalOffsetContent");
            }
        }

        public string WatermarkWidthContent
        {
            get { return GetScaled(SettingIdentifier.WATERMARK_TEXT_SIZE_WIDTH, SIZE_SCALE); }
            set
            {
                SetScaled(SettingIdentifier.WATERMARK_TEXT_SIZE_WIDTH, SIZE_SCALE, value);
                OnPropertyChanged("WatermarkWidthContent");
            }
        }

        public string WatermarkHeightContent
        {
            get { return GetScaled(SettingIdentifier.WATERMARK_TEXT_SIZE_HEIGHT, SIZE_SCALE); }
            set
            {
                SetScaled(SettingIdentifier.WATERMARK_TEXT_SIZE_HEIGHT, SIZE_SCALE, value);
                OnPropertyChanged("WatermarkHeightContent");
            }
        }

        /// <summary>
        /// The angle is a whole number, stored as shown.
        /// </summary>
        public string WatermarkAngleContent
        {
            get
            {
                int value = 0;
                long result = mContext.ticket.Get(SettingIdentifier.WATERMARK_TEXT_ROTATION, ref value);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                return value.ToString();
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                int angle = 0;
                if (int.TryParse(value, out angle))
                {
                    SetValue(SettingIdentifier.WATERMARK_TEXT_ROTATION, angle);
                }
                OnPropertyChanged("WatermarkAngleContent");
            }
        }
        #endregion

        #region 内部関数
        private int GetWatermarkType()
        {
            int type = 0;
            long result = mContext.ticket.Get(SettingIdentifier.WATERMARK_TYPE, ref type);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
            }
            return type;
        }

        /// <summary>
        /// Rebuilds a list in place (new display names after a language change): the new entries are added
        /// before the old ones are removed, so the bound combo box never sees an empty list; the selection is
        /// read from the ticket again afterwards.
        /// </summary>
        private ObservableCollection<ViewContent> UpdateList(List<ResourceMap> map, ObservableCollection<ViewContent> list, string selectedName)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mIsUpdateList = true;
            int count = list.Count;
            SPDUtility.AddViewContentList(SPDUtility.GetViewContentList(map, mContext), ref list);
            for (int i = 0; i < count; i++)
            {
                list.RemoveAt(0);
            }
            mIsUpdateList = false;
            OnPropertyChanged(selectedName);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return list;
        }

        /// <summary>
        /// The list index of the ticket's value (-1 when the list has no such value, or while a list is rebuilt).
        /// </summary>
        private int GetSelected(SettingIdentifier id, ObservableCollection<ViewContent> list)
        {
            int index = -1;
            if (!mIsUpdateList)
            {
                int value = 0;
                long result = mContext.ticket.Get(id, ref value);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0},{1}", id.ToString(), result.ToString());
                }
                index = SPDUtility.GetIndexOfViewContent(list, value);
                if (index < 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0},{1}", id.ToString(), value.ToString());
                }
            }
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), index.ToString());
            return index;
        }

        /// <summary>
        /// Writes the value of the selected list entry; nothing while a list is rebuilt or nothing is selected.
        /// </summary>
        private void SetSelected(SettingIdentifier id, ObservableCollection<ViewContent> list, int index)
        {
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), index.ToString());
            if (!mIsUpdateList && index >= 0 && index < list.Count)
            {
                SetValue(id, list[index].Value);
            }
        }

        /// <summary>
        /// The ticket's value divided by scale, with one decimal ("F1").
        /// </summary>
        private string GetScaled(SettingIdentifier id, double scale)
        {
            int value = 0;
            long result = mContext.ticket.Get(id, ref value);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0},{1}", id.ToString(), result.ToString());
            }
            string text = ((double)value / scale).ToString("F1");
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), text);
            return text;
        }

        /// <summary>
        /// Writes the shown number times scale; text that is no number leaves the ticket as it was.
        /// </summary>
        private void SetScaled(SettingIdentifier id, double scale, string text)
        {
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0},{1}", id.ToString(), text);
            double value = 0;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
            {
                SetValue(id, (int)Math.Round(value * scale));
            }
        }

        /// <summary>
        /// Writes one value; a refused value is reported to the user and the ticket keeps the old one. The
        /// conflicts are computed again either way.
        /// </summary>
        private void SetValue(SettingIdentifier id, int value)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long conflictedFlag = 0;
            long result = mContext.ticket.Set(id, value, ref conflictedFlag, CheckTarget.DEFAULT);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1},{2}", id.ToString(), value.ToString(), result.ToString());
                SPDPtErrMessage.OutputMessage(mContext, id, value, result);
            }
            UpdatePrintTicket();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion
    }
}
