/*
 * Code-behind for a watermark settings panel that binds its XAML to a WatermarkBaseViewModel and
 * relays that view model's print-ticket change notifications to outside subscribers. Init must run
 * first: it creates the view model, makes it the DataContext and reads five ticket settings into
 * the mBefore fields as display strings. Each time a text box's text changes, its handler passes
 * the box and its mBefore field by reference to an SPDUtility helper. PropertyUpdate, Imported and
 * CheckInvalidValue delegate to the view model. The custom event accessors attach a single
 * receiver to the view model only while this control has subscribers.
 */
namespace SyvaVel.View
{
    using System;
    using SPDUILib.PrintTicket;
    using System.Windows;
    using System.Windows.Controls;
    using SyvaVel.Model;
    using SyvaVel.ViewModel;
    using System.Reflection;

    /// <summary>
    /// Watermarkbase.xaml 相互作用ロジック
    /// Watermarkbase.xaml Interaction logic
    /// </summary>
    public partial class WatermarkBase : UserControl
    {
        /// <summary>
        /// Null until Init runs, so every public method and both event accessors throw
        /// NullReferenceException if called before Init.
        /// </summary>
        private WatermarkBaseViewModel mViewModel;
        /// <summary>
        /// Last text kept for each of the five text boxes. Init seeds these in the format the
        /// ticket values are shown in, and they are passed by reference to the SPDUtility helpers
        /// so those can read and replace them.
        /// </summary>
        private string mBeforeHorizontalOffset = "";
        private string mBeforeVerticalOffset = "";
        private string mBeforeWatermarkWidth = "";
        private string mBeforeWatermarkHeight = "";
        private string mBeforeWatermarkAngle = "";
        /// <summary>
        /// コンストラクタ
        /// Constructor
        /// </summary>
        public WatermarkBase()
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

            // The view model is built from the same context whose ticket is read below, and it
            // becomes the binding source for the XAML.
            mViewModel = new WatermarkBaseViewModel(context);
            this.DataContext = this.mViewModel;

            // Get fills value through a ref parameter, so the same variable is reused for each
            // setting that follows.
            int value = 0;
            context.ticket.Get(SettingIdentifier.WATERMARK_TEXT_OFFSET_WIDTH, ref value);
            // Offsets are stored in thousandths and shown with one decimal, so a ticket value of
            // 12500 becomes 12.5 and -3000 becomes -3.0. The decimal separator follows the current
            // culture.
            mBeforeHorizontalOffset = ((double)value / (double)1000).ToString("F1");

            context.ticket.Get(SettingIdentifier.WATERMARK_TEXT_OFFSET_HEIGHT, ref value);
            mBeforeVerticalOffset = ((double)value / (double)1000).ToString("F1");

            context.ticket.Get(SettingIdentifier.WATERMARK_TEXT_SIZE_WIDTH, ref value);
            // Width and height are stored in tenths, so 255 becomes 25.5 and 100 becomes 10.0.
            mBeforeWatermarkWidth = ((double)value / (double)10).ToString("F1");

            context.ticket.Get(SettingIdentifier.WATERMARK_TEXT_SIZE_HEIGHT, ref value);
            mBeforeWatermarkHeight = ((double)value / (double)10).ToString("F1");

            context.ticket.Get(SettingIdentifier.WATERMARK_TEXT_ROTATION, ref value);
            // Rotation is kept as a plain integer string with no scaling, so 45 stays 45.
            mBeforeWatermarkAngle = value.ToString();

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

            // Import handling is delegated entirely to the view model; the five mBefore fields are
            // not reseeded from the ticket here.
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

            // The Int64 flag comes from the view model and is returned unchanged.
            Int64 downlevelFlag = mViewModel.CheckInvalidValue();

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return downlevelFlag;
        }

        #region テキストボックス Textbox

        private void HorizontalOffset_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The box is taken from e.Source, the element that raised the routed event, so the
            // cast throws InvalidCastException if that element is not a TextBox.
            TextBox tex = (TextBox)e.Source;
            // Each handler passes only its own mBefore field, so the stored text of one box never
            // affects another.
            SPDUtility.TextChanged_Double(ref tex, ref mBeforeHorizontalOffset);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void VerticalOffset_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            TextBox tex = (TextBox)e.Source;
            SPDUtility.TextChanged_Double(ref tex, ref mBeforeVerticalOffset);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void WatermarkWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            TextBox tex = (TextBox)e.Source;
            // Width and height go through TextChanged_UnsignedDouble, whereas the two offsets use
            // TextChanged_Double.
            SPDUtility.TextChanged_UnsignedDouble(ref tex, ref mBeforeWatermarkWidth);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void WatermarkHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            TextBox tex = (TextBox)e.Source;
            SPDUtility.TextChanged_UnsignedDouble(ref tex, ref mBeforeWatermarkHeight);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void WatermarkAngle_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            TextBox tex = (TextBox)e.Source;
            // The angle uses TextChanged_Int32, matching the unscaled integer string Init stored
            // for it.
            SPDUtility.TextChanged_Int32(ref tex, ref mBeforeWatermarkAngle);

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #endregion    //テキストボックス Textbox  // Textbox

        #region 親子関係のイベント Parent-child event

        /// <summary>
        /// Backing delegate for the public event; whether it is null decides whether this control
        /// is currently subscribed to the view model.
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

                // Only the first subscriber hooks OnEventChangedPrintTicketReceiver onto the view
                // model, so the view model holds one handler however many outside subscribers
                // there are.
                if (null == mOnEventChangedPrintTicket)
                {
                    Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                mOnEventChangedPrintTicket += value;

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }

            remove
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                mOnEventChangedPrintTicket -= value;

                // Once the last subscriber has been removed, the receiver is detached from the
                // view model so it stops calling back into this control.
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

            // The flag from the view model is forwarded as is to every current subscriber. The
            // null check covers the case where none remain.
            if (null != this.mOnEventChangedPrintTicket)
            {
                this.mOnEventChangedPrintTicket(conflictedFlag);
            }

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion    //親子関係のイベント Parent-child event  // Parent-child event
    }
}
