/*
 * Backs a UserControl for timestamp settings. It binds a TimeStampViewModel and filters typed
 * input for the license path, log path, imprint page and position, server timeout and time-zone
 * fields. Init seeds one last-accepted string per field from the print ticket. Each TextChanged
 * handler then either stores the new text as last-accepted or writes the stored string back into
 * the box. Init must run before any handler, PropertyUpdate, Imported, CheckInvalidValue or event
 * subscription, since they use mViewModel or the seeded strings. The print-ticket change event is
 * relayed from the view model only while this control has outside handlers.
 */
using SyvaVel.Model;
using SPDUILib.PrintTicket;
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using SyvaVel.ViewModel;

namespace SyvaVel.View
{
    /// <summary>
    /// TimeStamp.xaml の相互作用ロジック
    /// </summary>
    public partial class TimeStamp : UserControl
    {
        #region メンバ変数
        /// <summary>
        /// Null until Init. Each Init call replaces it and rebinds DataContext.
        /// </summary>
        private TimeStampViewModel mViewModel;
        /// <summary>
        /// Last accepted text for each input field. A rejected edit restores the box to this value.
        /// These are empty strings until Init reads the print ticket.
        /// </summary>
        private string mBeforeTimeStampLicenseFilePath = "";
        private string mBeforeTimeStampLogPath = "";
        private string mBeforeImprintPage = "";
        private string mBeforeImprintPointX="";
        private string mBeforeImprintPointY = "";
        private string mBeforeTimeStampTimeOut = "";
        private string mBeforeTimeZoneHour = "";
        private string mBeforeTimeZoneMinute = "";
        #endregion メンバ変数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TimeStamp()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 初期化関数
        /// </summary>
        /// <param name="context">SPD統合コンテキスト</param>
        public void Init(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // 各View部の値を保持するViewModelクラスを初期化する
            mViewModel = new TimeStampViewModel(context);
            // Viewの初期化
            this.DataContext = mViewModel;

            // Both locals are passed by ref and reused across Get calls. Each one is read back
            // right after its Get, before the next call reuses it.
            int intForm = 0;
            string stringForm = "";
            context.ticket.Get(SettingIdentifier.SSI_TIMESTAMP_LICENSEFILE, ref stringForm);
            mBeforeTimeStampLicenseFilePath = stringForm;

            context.ticket.Get(SettingIdentifier.SSI_TIMESTAMP_LOGFILE, ref stringForm);
            mBeforeTimeStampLogPath = stringForm;

            context.ticket.Get(SettingIdentifier.SSI_IMPRINT_PAGE, ref intForm);
            // The page is stored as an absolute value, so a ticket value of -3 seeds "3".
            mBeforeImprintPage = (intForm < 0 ? intForm *-1 : intForm).ToString();
            context.ticket.Get(SettingIdentifier.SSI_IMPRINT_POSITION_X, ref intForm);
            mBeforeImprintPointX = intForm.ToString();
            context.ticket.Get(SettingIdentifier.SSI_IMPRINT_POSITION_Y, ref intForm);
            mBeforeImprintPointY = intForm.ToString();

            context.ticket.Get(SettingIdentifier.SSI_HTTP_TIMEOUT, ref intForm);
            mBeforeTimeStampTimeOut = intForm.ToString();

            context.ticket.Get(SettingIdentifier.SSI_TIME_ZONE, ref intForm);
            // The ticket holds the time zone as one minute count, which is split here. The hour
            // uses integer division, truncating toward zero. The minute uses the absolute
            // remainder. For example, -330 gives hour "-5" and minute "30", and 540 gives "9" and
            // "0".
            mBeforeTimeZoneHour = (intForm == 0 ? intForm : intForm / 60).ToString();
            mBeforeTimeZoneMinute = (intForm == 0 ? intForm : intForm < 0 ? (intForm * -1) %60 :intForm % 60).ToString();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 各値の更新を行う。
        /// ※ PrintTicketの値をUISPDに即時反映するための独自メソッド
        /// </summary>
        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // ViewModelに更新処理を依頼
            mViewModel.PropertyUpdate();
            // The view model's properties are refreshed before its child views.
            mViewModel.PropertyUpdateChildView();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// PasswordBoxにフォーカスが当たったら、中に入っている文字を強制的に全選択状態にする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelectAll(object sender, object e)
        {
            // The cast assumes sender is a PasswordBox. Text is selected only while the box holds
            // Define.DmyPasswordText, so any other content keeps its caret position.
            PasswordBox tmpSender = (PasswordBox)sender;
            if (tmpSender.Password == Define.DmyPasswordText)
            {
                tmpSender.SelectAll();
            }
        }
        
        /// <summary>
        /// プリンタードライバへのオーバーレイ
        /// 印刷に使用する情報ファイルの情報を入力アイテムに反映する
        /// </summary>
        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The work is left entirely to the view model. This control's stored last-accepted
            // strings are not refreshed here.
            mViewModel.Imported();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 入力値のチェックを行う
        /// 独自に追加
        /// </summary>
        /// <returns></returns>
        public long CheckInvalidValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Returns the view model's result unchanged.
            long conflicted = mViewModel.CheckInvalidValue();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return conflicted;
        }

        /// <summary>
        /// TimeStampライセンスファイルパスと指定印刷時ログ出力ファイルパスの値変更イベント
        /// （文字列の文字数の値変更イベント）
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        private void TimestampLicence_PasswordChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The box is taken from e.Source rather than from sender.
            TextBox tmpSender = (TextBox)e.Source;
            // 値の補正（文字列の文字数の制限が超えた場合）
            Int32 strSize = Encoding.GetEncoding(932).GetByteCount(tmpSender.Text);
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}byte", strSize.ToString());
            if (strSize > 254)
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "value is Over upperLimit");
                tmpSender.Text = mBeforeTimeStampLicenseFilePath;
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "value is In upperLimit");
                mBeforeTimeStampLicenseFilePath = tmpSender.Text;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void TimestampLogPath_PasswordChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox tmpSender = (TextBox)e.Source;
            // 値の補正（文字列の文字数の制限が超えた場合）
            Int32 strSize = Encoding.GetEncoding(932).GetByteCount(tmpSender.Text);
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}byte", strSize.ToString());
            if (strSize > 254)
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "value is Over upperLimit");
                tmpSender.Text = mBeforeTimeStampLogPath;
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "value is In upperLimit");
                mBeforeTimeStampLogPath = tmpSender.Text;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// タイムスタンプスキンページ（4字以内（UNSIGED INPUT））,　タイムスタンプスキンX座標（4字以内（UNSIGED INPUT））、タイムスタンプスキンY座標（4字以内（UNSIGED INPUT））、
        /// 値変更関数
        /// 独自に追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImprintPage_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox tmpSender = (TextBox)e.Source;

            // Checking and restoring are delegated to SPDUtility, which receives both the box and
            // the stored page string by ref.
            SPDUtility.TextChanged_UnsignedInt32(ref tmpSender, ref mBeforeImprintPage);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// タイムスタンプスキンX座標（4字以内（UNSIGED INPUT））、
        /// 値変更関数
        /// 独自に追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImprintPointX_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox tmpSender = (TextBox)e.Source;

            // Same delegation as the page field, tracking the X position's last accepted text.
            SPDUtility.TextChanged_UnsignedInt32(ref tmpSender, ref mBeforeImprintPointX);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// タイムスタンプスキンY座標（4字以内（UNSIGED INPUT））
        /// 値変更関数
        /// 独自に追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImprintPointY_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox tmpSender = (TextBox)e.Source;

            // Same delegation as the page field, tracking the Y position's last accepted text.
            SPDUtility.TextChanged_UnsignedInt32(ref tmpSender, ref mBeforeImprintPointY);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// タイムスタンプサーバタイムアウト時間（min）
        /// 値変更関数
        /// 独自に追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeStampTimeOut_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            TextBox tmpSender = (TextBox)e.Source;

            // Same delegation as the page field, tracking the timeout's last accepted text.
            SPDUtility.TextChanged_UnsignedInt32(ref tmpSender, ref mBeforeTimeStampTimeOut);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// タイムゾーン差異時間（H）
        /// 値変更関数
        /// 独自に追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeZoneHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Int32 intFrom = 0;
            TextBox tmpSender = (TextBox)e.Source;
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TextBox,{0}", tmpSender.Text);
            // 入力値が記号だけだったら処理終了
            if(tmpSender.Text == "+" || tmpSender.Text == "-" ||  tmpSender.Text == "")
            {
                return;
            }
            // 値の補正（整数の指定のみ認める）
            if (Int32.TryParse(tmpSender.Text, out intFrom))
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TryParse:OK" );
                mBeforeTimeZoneHour = tmpSender.Text;
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TryParse:NG");
                if (tmpSender.Text != "")
                {
                    tmpSender.Text = mBeforeTimeZoneHour;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// タイムゾーン差異時間（M）
        /// 値変更関数
        /// 独自に追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeZoneMinute_TextChanged(object sender, TextChangedEventArgs e)

        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            Int32 intFrom = 0;
            TextBox tmpSender = (TextBox)e.Source;
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TextBox,{0}", tmpSender.Text);
            // 入力値が空だったら処理終了
            if (tmpSender.Text == "")
            {
                return;
            }
            // 値の補正（0以上の指定のみ認める）
            if (Int32.TryParse(tmpSender.Text, out intFrom))
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TryParse:OK" );
                // Negative minutes are rejected: "-15" parses but restores the stored value. No
                // upper bound is applied, so "75" is accepted.
                if (intFrom < 0)
                { Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "value is Minus");
                    tmpSender.Text = mBeforeTimeZoneMinute;
                }
                else
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "value is Plus");
                    mBeforeTimeZoneMinute = tmpSender.Text;
                }
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "TryParse:NG");
                if (tmpSender.Text != "")
                {
                    tmpSender.Text = mBeforeTimeZoneMinute;
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #region イベント処理
        /// <summary>
        /// Backing delegate for the public event. A null value means no outside handler is
        /// registered.
        /// </summary>
        private event Action<long> mOnEventChangedPrintTicket;
        public event Action<long> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // 最初の登録時のみ実施
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    // ViewModelにイベント処理の登録を行う
                    mViewModel.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
                }
                // Added after the null check so the view model hook is made only when the first
                // handler arrives.
                mOnEventChangedPrintTicket += value;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // Removed before the null check so the view model hook is dropped when the last
                // handler leaves.
                mOnEventChangedPrintTicket -= value;
                // 最後の削除時のみ実施
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    // ViewModelからイベント処理の削除を行う
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Passes the view model's flag through unchanged. The null-conditional call skips
            // invocation when the list is empty.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion イベント処理
    }
}
