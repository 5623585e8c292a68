/*
 * Backs the watermark transparency setting. It supplies a label and a unit read from the language
 * DLL, slider bounds of 0 and 100, a text-box length, and the current value read from and written
 * to the print ticket in mContext. A write goes through the ticket's Set and pins a rejected
 * out-of-range value to the nearest bound. It then raises PropertyChanged and reports ticket
 * conflicts to subscribers of OnEventChangedPrintTicket.
 */
using SyvaVel.LangResource;
using SyvaVel.Model;
using SPDUILib.PrintTicket;
using System;
using System.Reflection;
using System.Windows;

namespace SyvaVel.ViewModel
{
    class WatermarkTransparentViewModel : ViewModelBase
    {
        SPDContext mContext;

        /// <summary>
        /// The label, unit and value properties read mContext.langMgr or mContext.ticket at call
        /// time, so they reflect changes made elsewhere.
        /// </summary>
        public WatermarkTransparentViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }


        /// <summary>
        /// Conflict flags are recomputed from the whole ticket by ValidateConflict rather than
        /// taken from the Set call. The result goes to subscribers even when it is 0.
        /// </summary>
        private void UpdatePrintTicket()
        {
            long conflictingFlags = 0;
            mContext.ticket.ValidateConflict(ref conflictingFlags);
            OnEventChangedPrintTicketReceiver(conflictingFlags);
        }

        /// <summary>
        /// The explicit accessors only add trace logging around the private backing event.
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
        private event Action<long> mOnEventChangedPrintTicket;

        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // With no subscribers the null-conditional call does nothing.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        //===========================
        // Transparent 
        //===========================
         

        public string CALabel
        {
            get
            {
                // Resource 184 of the loaded DLL. LoadString gives "" when no DLL is loaded or the
                // ID is missing, which leaves the label blank.
                string retVal = mContext.langMgr.LoadString(184);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal);
                return retVal;
            }
        }

        public string CAContent
        {
            get
            {
                int getValue = 0;
                // A nonzero error code is only logged and getValue is still returned, so the text
                // shows 0 unless Get wrote another value.
                long errorCode = mContext.ticket.Get(SettingIdentifier.L_WATERMARK_TRANSPARENT, ref getValue);
                if (errorCode != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, errorCode.ToString());
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", getValue.ToString());
                return getValue.ToString();
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                long conflictedFlag = 0;
                int outValue = 0;

                // Text that is not an integer, such as "" or 50%, writes nothing. The property
                // change and conflict update below still run, so the view reads the stored value
                // back.
                if (int.TryParse(value, out outValue))
                {

                    long retVal = mContext.ticket.Set
                                (SettingIdentifier.L_WATERMARK_TRANSPARENT,
                                outValue, ref conflictedFlag,
                                CheckTarget.PRINT_TICKET_CHECK_SETTING_ALL_VALUE);
                    if(retVal != 0L)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_SET_2, outValue.ToString(), retVal.ToString());
                        SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.L_WATERMARK_TRANSPARENT, outValue, retVal);
                        // Range errors pin the ticket to the matching slider bound: a rejected 150
                        // reported as OutOfRange_Max stores 100. Any other error leaves the ticket
                        // as it was, after SPDPtErrMessage has shown its message.
                        if( retVal == (long)ErrMsg.OutOfRange_Min ) // EXCEPTION_LESS_MIN
                        {
                            mContext.ticket.Set
                            (SettingIdentifier.L_WATERMARK_TRANSPARENT,
                            0, ref conflictedFlag,
                            CheckTarget.PRINT_TICKET_CHECK_SETTING_ALL_VALUE);

                        }
                        else if( retVal == (long)ErrMsg.OutOfRange_Max ) // EXCEPTION_OVER_MAX
                        {
                            mContext.ticket.Set
                            (SettingIdentifier.L_WATERMARK_TRANSPARENT,
                            100, ref conflictedFlag,
                            CheckTarget.PRINT_TICKET_CHECK_SETTING_ALL_VALUE);
                        }
                    }
                }

                // Raised after every set, accepted or not, so a bound text box shows what the
                // getter now reads instead of the typed text.
                OnPropertyChanged("CAContent");
                UpdatePrintTicket();
            }
        }

        /// <summary>
        /// Fixed bounds that match the 0 and 100 written back by CAContent on range errors.
        /// </summary>
        public double CASliderMin
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 0.ToString());
                return 0;
            }
        }

        public double CASliderMax
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 100.ToString());
                return 100;
            }
        }

        public int CATextBoxMaxLen
        {
            get
            {
                // Takes the width of the longer bound as text: "0" has 1 character and "100" has
                // 3, so the box allows 3.
                int minLen = 0.ToString().Length;
                int maxLen = 100.ToString().Length;

                int retVal = (minLen > maxLen) ? minLen : maxLen;
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal.ToString());
                return retVal;
            }
        }

        public string CAUnit
        {
            get
            {
                // Resource 172 of the loaded DLL, shown as the unit. It is blank if LoadString
                // fails.
                string retVal = mContext.langMgr.LoadString(172);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal);
                return retVal;
            }
        }

    }
}
