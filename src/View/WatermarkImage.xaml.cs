/*
 * Code-behind for a watermark image settings panel that binds to a WatermarkImageViewModel. It
 * passes two kinds of view model notifications on to outside subscribers: an image-size change
 * with no arguments and a print-ticket change carrying an Int64 flag. Init must run before
 * anything else, since it creates the view model and sets it as the DataContext; the control reads
 * no ticket values itself and handles no text changes. PropertyUpdate, Imported and
 * CheckInvalidValue delegate to the view model. Each of the two events attaches its own receiver
 * to the view model only while that event has subscribers.
 */
namespace SyvaVel.View
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using SyvaVel.Model;
    using SyvaVel.ViewModel;
    using System.Reflection;

    /// <summary>
    /// WatermarkImage.xaml の相互作用ロジック
    /// WatermarkImage.xaml Interaction logic
    /// </summary>
    public partial class WatermarkImage : UserControl
    {
        /// <summary>
        /// Null until Init runs, so the public methods and the add and remove accessors of both
        /// events need Init to have been called first.
        /// </summary>
        private WatermarkImageViewModel mViewModel;
        /// <summary>
        /// コンストラクタ
        /// Constructor
        /// </summary>
        public WatermarkImage()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 初期化
        /// Init
        /// </summary>
        /// <param name="context">アダプタで作成したものを引数にする</param>
        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The view model is created from the given context and then used as the DataContext,
            // so bindings in the XAML resolve against it.
            mViewModel = new WatermarkImageViewModel(context);
            this.DataContext = this.mViewModel;

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Viewのプロパティ更新メソッド
        /// View propety update method
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Refreshes the view model's own properties first and its child views second, in that
            // order.
            mViewModel.PropertyUpdate();
            mViewModel.PropertyUpdateChildView();
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// インポート時の更新処理
        /// Update function at import
        /// </summary>
        public void Imported()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Import handling is left entirely to the view model; this control keeps no per-field
            // state to reset.
            mViewModel.Imported();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 設定値チェック
        /// check settings function
        /// </summary>
        public Int64 CheckInvalidValue()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The flag is returned exactly as the view model produced it.
            Int64 downlevelFlag = mViewModel.CheckInvalidValue();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return downlevelFlag;
        }

        #region 親子関係のイベント Parent-child event
        /// <summary>
        /// Backing delegate for the image-size event. It is separate from the print-ticket
        /// delegate, so each event subscribes to the view model independently.
        /// </summary>
        private event Action mOnEventChangedWatermarkImageSize;
        /// <summary>
        /// ウォーターマーク画像サイズ設定の値変更時Parent通知するイベント
        /// Event to notify Parent when the value of watermark setting image size is changed
        /// </summary>
        public event Action OnEventChangedWatermarkImageSize
        {
            add
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // The view model receives OnEventChangedWatermarkImageSizeReceiver only when the
                // first outside handler is added, so repeated adds do not stack duplicate
                // receivers on the view model.
                if (null == mOnEventChangedWatermarkImageSize)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedWatermarkImageSize += OnEventChangedWatermarkImageSizeReceiver;
                }
                mOnEventChangedWatermarkImageSize += value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }

            remove
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                mOnEventChangedWatermarkImageSize -= value;

                // Detaches from the view model only after the last outside handler is gone.
                // Removing a handler that was never added leaves the delegate unchanged, so the
                // receiver stays attached.
                if (null == mOnEventChangedWatermarkImageSize)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedWatermarkImageSize -= OnEventChangedWatermarkImageSizeReceiver;
                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// ウォーターマーク画像サイズ設定の値変更時のParentへの通知イベントのハンドラ
        /// Handler of event to notify Parent when watermark setting image size value changes
        /// </summary>
        private void OnEventChangedWatermarkImageSizeReceiver()
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The event carries no payload; it only signals that the image size setting changed,
            // and it is raised only when someone is listening.
            if (null != this.mOnEventChangedWatermarkImageSize)
            {
                this.mOnEventChangedWatermarkImageSize();
            }

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion    //親子関係のイベント Parent-child event  // Parent-child event


        /// <summary>
        /// Follows the same rule as the image-size event, subscribing on the first add and
        /// unsubscribing on the last remove, but it carries an Int64 flag from the view model.
        /// </summary>
        private event Action<Int64> mOnEventChangedPrintTicket;
        /// <summary>
        /// プリントチケット更新要求
        /// Update print ticket request
        /// </summary>
        public event Action<Int64> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                if (null == mOnEventChangedPrintTicket)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    // This attaches a different receiver from the image-size one, so the two
                    // events can be subscribed and unsubscribed in any order.
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                mOnEventChangedPrintTicket += value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }

            remove
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                mOnEventChangedPrintTicket -= value;

                if (null == mOnEventChangedPrintTicket)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// プリントチケット更新要求ハンドラ
        /// Update print ticket request handler
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            if (null != this.mOnEventChangedPrintTicket)
            {
                // Forwards the flag untouched to every current subscriber.
                this.mOnEventChangedPrintTicket(conflictedFlag);
            }

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
