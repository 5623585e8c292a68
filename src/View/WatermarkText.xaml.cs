/*
 * Hosts the watermark text settings panel. Init creates the view model from the shared context,
 * binds it as DataContext and turns the ticket's font size into a text baseline for the size box.
 * PropertyUpdate, Imported and CheckInvalidValue pass straight through to the view model. Print
 * ticket change notices from the view model reach the panel's own subscribers through a public
 * event, which stays attached to the view model only while it has handlers. Init must run before
 * any of these calls or any subscription.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using SPDUILib.PrintTicket;
using SyvaVel.Model;
using SyvaVel.ViewModel;

namespace SyvaVel.View
{
    /// <summary>
    /// Interaction logic for WatermarkText.xaml
    /// </summary>
    public partial class WatermarkText : UserControl
    {
        #region メンバ変数
        /// <summary>
        /// Null until Init runs, and every forwarding method and both event accessors dereference
        /// it.
        /// </summary>
        private WatermarkTextViewModel mViewModel;

        /// <summary>
        /// 値チェック用
        /// </summary>
        private string mBeforeWmFontSize;


        #endregion

        #region 公開関数
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WatermarkText()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            InitializeComponent();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="context">共有情報</param>
        public void Init(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mViewModel = new WatermarkTextViewModel(context);
            this.DataContext = mViewModel;

            int fontsize = 0;
            context.ticket.Get(SettingIdentifier.kWatermarkTextFontSize, ref fontsize);
            // The ticket value is divided by 10 and formatted with one decimal, so 125 becomes
            // "12.5"; if Get leaves fontsize at 0, the baseline is "0.0".
            mBeforeWmFontSize = ((double)fontsize / 10).ToString("F1");

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The font list is rebuilt before the view model pushes its property values, and child
            // views are refreshed last.
            mViewModel.InitFontList();
            mViewModel.PropertyUpdate();
            mViewModel.PropertyUpdateChildView();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        /// <summary>
        /// インポート
        /// </summary>
        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mViewModel.Imported();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 入力チェック
        /// </summary>
        /// <returns>エラーの設定項目の一覧</returns>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The flag comes back unchanged from the view model, because the panel adds no checks
            // of its own.
            long conflictedFlag = mViewModel.CheckInvalidValue();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return conflictedFlag;
        }

        #endregion

        #region コントロールイベント

        /// <summary>
        /// 文字サイズ変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextWmSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            
            // Assumes the event's Source is a TextBox; any other source would throw
            // InvalidCastException at this cast.
            var textBox = (TextBox)e.Source;

            // Both arguments are passed by reference, so the helper may rewrite the box's text and
            // replace the baseline string that the next change receives.
            SPDUtility.TextChanged_UnsignedDouble(ref textBox, ref mBeforeWmFontSize);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }


        #endregion

        #region コントロールデリゲート・イベント


        // PrintTicket情報に変更が発生したことを通知する
        private event Action<long> mOnEventChangedPrintTicket;
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // Only the first subscriber hooks the view model, so the receiver is attached once
                // however many handlers are added; subscribing before Init would fail on the null
                // view model.
                if (null == mOnEventChangedPrintTicket)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }

                mOnEventChangedPrintTicket += value;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                mOnEventChangedPrintTicket -= value;
                // When the last handler is removed, the view model link is dropped until someone
                // subscribes again.
                if (null == mOnEventChangedPrintTicket)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }


        /// <summary>
        /// ViewModel->View
        /// 変更を通知された場合の変更後イベント
        /// </summary>
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The null-conditional call ignores a notice that arrives after all handlers were
            // removed.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion
    }
}
