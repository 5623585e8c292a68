/*
 * Hosts the watermark transparency panel. Init builds the view model from the shared context,
 * binds it as DataContext and seeds a text baseline from a ticket setting. Every edit in the edge
 * opacity box hands that baseline to a shared unsigned-integer check, and PropertyUpdate forwards
 * to the view model. Print ticket change notices from the view model are relayed through a public
 * event that stays attached to the view model only while it has subscribers, so Init must come
 * before any subscription.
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
    /// Interaction logic for WatermarkTransparent.xaml
    /// </summary>
    public partial class WatermarkTransparent : UserControl
    {
        #region メンバ変数
        /// <summary>
        /// Null until Init runs, and PropertyUpdate and the event accessors both dereference it.
        /// </summary>
        private WatermarkTransparentViewModel mViewModel;
        /// <summary>
        /// Starts empty and is replaced in Init; until then the opacity check would receive an
        /// empty baseline.
        /// </summary>
        private string mBeforeCA = "";

        #endregion

        #region 公開関数
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WatermarkTransparent()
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

            mViewModel = new WatermarkTransparentViewModel(context);
            this.DataContext = mViewModel;

            int transparency = 0;
            // The baseline is read from the kWatermarkTransparentChecked setting. If the ticket
            // has no value, transparency stays 0 and the baseline becomes "0".
            context.ticket.Get(SettingIdentifier.kWatermarkTransparentChecked, ref transparency);
            // Plain integer text with no scaling, so a ticket value of 40 gives "40".
            mBeforeCA = transparency.ToString();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mViewModel.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #endregion

        #region コントロールイベント

        /// <summary>
        /// 透過タイプ「エッジの不透明度」変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CA_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Assumes the event's Source is a TextBox; any other source would throw
            // InvalidCastException here.
            var textBox = (TextBox)e.Source;
            // Both arguments are passed by reference, so the helper may rewrite the box's text and
            // replace mBeforeCA for the next change.
            SPDUtility.TextChanged_UnsignedInt32(ref textBox, ref mBeforeCA);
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

                // Only the first subscriber attaches the receiver to the view model, so it is
                // hooked once however many handlers are added.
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
                // When the last handler is removed, the view model link is dropped and relaying
                // stops until a new subscription.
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
            // The null-conditional call ignores a notice that arrives after every handler is gone.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion
    }
}
