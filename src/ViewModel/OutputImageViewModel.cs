/*
 * Exposes the print ticket's imaging range string as one bindable property. The getter reads
 * IMAGING_RANGE from the context's ticket and returns the text even when the read reports an
 * error; the error is only logged. The setter writes the text with CheckTarget.ALL. On failure it
 * logs and shows a message through SPDPtErrMessage. Every set then raises a change notification.
 */
using SyvaVel.Model;
using SPDUILib.PrintTicket;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// 画面【出力形式】のビューモデル
    /// Reads and writes IMAGING_RANGE (見開き連結範囲, the text the view checks: digits with ',', '-', '$').
    /// </summary>
    public class OutputImageViewModel : ViewModelBase
    {
        /// <summary>
        /// コンテキストオブジェクト
        /// </summary>
        private SPDContext mContext;

        /// <summary>
        /// 画面【出力形式】のビューモデルのコンストラクタ
        /// </summary>
        /// <param name="context">コンテキストオブジェクト</param>
        public OutputImageViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 見開き連結範囲
        /// </summary>
        public string ImagingRangeContent
        {
            get
            {
                string range = "";
                // Get reports failure through its return code, not an exception, and fills range
                // by reference. The getter logs a failure but still returns whatever range holds,
                // which starts as an empty string.
                long result = mContext.ticket.Get(SettingIdentifier.IMAGING_RANGE, ref range);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", range);
                return range;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long err = 0;
                // The ticket validates the new text itself. The err value filled by reference is
                // not used here; only the returned code decides whether the error message is
                // shown.
                long result = mContext.ticket.Set(SettingIdentifier.IMAGING_RANGE, value, ref err, CheckTarget.ALL);
                if (result != (long)PrintTicketReturnValue.NO_ERROR)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", value, result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.IMAGING_RANGE, value, result);
                }
                // This notification is raised after a successful and after a failed Set alike, so
                // the bound view reads the property back through the getter either way.
                OnPropertyChanged("ImagingRangeContent");
            }
        }
    }
}
