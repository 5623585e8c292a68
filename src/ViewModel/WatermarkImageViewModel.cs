using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using SPDUILib.PrintTicket;
using SyvaVel.Model;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// View model of the image watermark page: the image file, whose path is kept in mContext.ticket. A new
    /// image fits the watermark size to its aspect ratio (SPDUtility.AdjustImageWatermarkSize).
    /// </summary>
    internal class WatermarkImageViewModel : ViewModelBase
    {
        #region メンバ変数
        private SPDContext mContext;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WatermarkImageViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            ImageWmFilePathBrowseButtonCommand = new DelegateCommand(OnImageWmFilePathBrowseButton);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region 公開関数
        /// <summary>
        /// The image page holds no child view: nothing to refresh beyond its own properties.
        /// </summary>
        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// インポート: the page keeps nothing beside the ticket, so an import leaves nothing to reset.
        /// </summary>
        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 入力チェック: a missing or unreadable file gives the image-path bits, a file over the queue's
        /// ImageMaxSize (bytes) the oversize bit, a file that is no image the not-image bit; 0 means valid.
        /// </summary>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            long invalidFlag = 0;
            string path = ImageWmFilePathContent;
            int maxSize = mContext.queuePropBag.ImageMaxSize.Get();
            if (!File.Exists(path) || !SPDUtility.HasPermission(path, SPDUtility.SPDRight.Read))
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "No Permission or No Exist,{0}", path);
                invalidFlag |= SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_IMAGEWATERMARKPATH;
            }
            else if (maxSize >= 0 && new FileInfo(path).Length > maxSize)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Over ImageMaxSize,{0},{1}", path, maxSize.ToString());
                invalidFlag |= SPDPtErrMessage.INVALID_CHECK_LIST_OVERSIZE_IMAGEWATERMARK;
            }
            else if (GetImageAspectRatio(path) <= 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Not an image,{0}", path);
                invalidFlag |= SPDPtErrMessage.INVALID_CHECK_LIST_NOT_IMAGE_IMAGEWATERMARK;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", invalidFlag.ToString());
            return invalidFlag;
        }
        #endregion

        #region 親子関係のイベント Parent-child event
        private event Action<long> mOnEventChangedPrintTicket;
        /// <summary>
        /// プリントチケット更新要求
        /// </summary>
        public event Action<long> OnEventChangedPrintTicket
        {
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

        private event Action mOnEventChangedWatermarkImageSize;
        /// <summary>
        /// ウォーターマーク画像サイズ変更通知: raised after a new image fitted the watermark size.
        /// </summary>
        public event Action OnEventChangedWatermarkImageSize
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedWatermarkImageSize += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedWatermarkImageSize -= value;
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
        #endregion

        #region 画像ファイル Image file
        public string ImageWmFilePathLabel
        {
            get
            {
                string label = mContext.langMgr.LoadString(194);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }

        /// <summary>
        /// The image file's path. A path the ticket takes fits the watermark size to the image's aspect ratio
        /// (when the file is an image); a refused path is reported and the ticket keeps the old one.
        /// </summary>
        public string ImageWmFilePathContent
        {
            get
            {
                string path = "";
                long result = mContext.ticket.Get(SettingIdentifier.WATERMARK_IMAGE_PATH, ref path);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", path);
                return path;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictedFlag = 0;
                long result = mContext.ticket.Set(SettingIdentifier.WATERMARK_IMAGE_PATH, value, ref conflictedFlag, CheckTarget.DEFAULT);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.WATERMARK_IMAGE_PATH, value, result);
                }
                else
                {
                    double ratio = GetImageAspectRatio(value);
                    if (ratio > 0 && SPDUtility.AdjustImageWatermarkSize(ref mContext.ticket, true, ratio))
                    {
                        mOnEventChangedWatermarkImageSize?.Invoke();
                    }
                }
                OnPropertyChanged("ImageWmFilePathContent");
                UpdatePrintTicket();
            }
        }

        public string ImageWmFilePathBrowseButtonContent
        {
            get
            {
                string label = mContext.langMgr.LoadString(485);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", label);
                return label;
            }
        }

        public ICommand ImageWmFilePathBrowseButtonCommand { get; private set; }

        /// <summary>
        /// The chosen file goes through ImageWmFilePathContent.
        /// </summary>
        private void OnImageWmFilePathBrowseButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ImageWmFilePathContent = dialog.FileName;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// The image's height divided by its width; 0 when the file cannot be read as an image.
        /// </summary>
        private double GetImageAspectRatio(string path)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            double ratio = 0;
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
                {
                    ratio = (double)image.Height / (double)image.Width;
                }
            }
            catch (Exception e)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Not an image,{0},{1}", path, e.Message);
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", ratio.ToString());
            return ratio;
        }
        #endregion
    }
}
