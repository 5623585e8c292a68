/*
 * Binds a user control to an ImageCompressionViewModel and routes every text change of two text
 * boxes, color compression quality and downsampling resolution, through
 * SPDUtility.TextChanged_UnsignedInt32. For each box the control keeps a previous-text string.
 * Init seeds it from the print-ticket value or its default, and every change passes it by
 * reference along with the box. Print-ticket change notifications from the view model are relayed
 * to the control's subscribers. Init must run before PropertyUpdate or event subscription.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System;
using System.Windows.Controls;

namespace SyvaVel.View
{
    /// <summary>
    /// ImageCompression.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class ImageCompression : UserControl
    {
        private ImageCompressionViewModel mViewModel;

        /// <summary>
        /// These previous-text values are passed by ref to the text utility, which may replace
        /// them. They stay empty until Init seeds them, so a text change before Init passes an
        /// empty string.
        /// </summary>
        private string mBeforeColorCompressionQuality = "";
        private string mBeforeDownsamplingDPI = "";

        public ImageCompression()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        public void Init(SPDContext context)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            mViewModel = new ImageCompressionViewModel(context);
            this.DataContext = mViewModel;          

            // Serves as the fallback should the ticket's Get leave the value untouched.
            int initValue = (int)DefaultValue.ColorCompressionQuality;
            context.ticket.Get(SUtils.GetSettingIdentifier("IMAGECOMPRESSION_COLOR_COMPRESSION_QUALITY"), ref initValue);
            // Kept as decimal text because the handler passes a string; a value of 75, for
            // example, becomes "75".
            mBeforeColorCompressionQuality = initValue.ToString();

            // initValue is reused, so it has to be reset to the resolution default here. Otherwise
            // a missing resolution setting would take on the quality value read above.
            initValue = (int)DefaultValue.DownsamplingDPI;
            context.ticket.Get(SUtils.GetSettingIdentifier("IMAGECOMPRESSION_DOWNSAMPLING_RESOLUTION"), ref initValue);
            mBeforeDownsamplingDPI = initValue.ToString();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// プロパティの更新を行う
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            mViewModel.PropertyUpdate();

            mViewModel.PropertyUpdateChildView();

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        private void ColorCompressionQuality_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // e.Source is cast directly, so this handler must be attached only to a TextBox; any
            // other source throws InvalidCastException.
            TextBox t = (TextBox)e.Source;
            // The previous text goes by ref, so whatever string the utility leaves there is what
            // the next change of this box starts from.
            SPDUtility.TextChanged_UnsignedInt32(ref t, ref mBeforeColorCompressionQuality);

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        private void DownsamplingDPI_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            TextBox t = (TextBox)e.Source;
            // This works the same way as the quality box, with its own previous-text field so the
            // two boxes do not share state.
            SPDUtility.TextChanged_UnsignedInt32(ref t, ref mBeforeDownsamplingDPI);

            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// イベント定義
        /// 　設定値が変更されたことを上位に通知する
        /// </summary>
        private event Action<Int64> mOnEventChangedPrintTicket;
        public event Action<Int64> OnEventChangedPrintTicket
        {
            // The receiver is attached to the view model only for the first subscriber, while the
            // field is still null.
            add
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");

                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                mOnEventChangedPrintTicket += value;
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            // The view model link is dropped only when removal leaves no subscriber.
            remove
            {
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangedPrintTicket -= value;
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");

                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }
                Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
        }


        /// <summary>
        /// INCLDUE SPD FILE情報変更通知
        /// </summary>
        /// <param name="conflictedFlag"></param>
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
            // Forwards the view model's flag unchanged, and does nothing when the control has no
            // subscribers.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
