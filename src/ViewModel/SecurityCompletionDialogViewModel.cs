using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Print-time security completion (/s): the security type of the ticket file, and the page that completes it,
    /// the user password (password type) or the recipients (PKI type).
    /// </summary>
    public class SecurityCompletionDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Context of the dialog (ticket and language).
        /// </summary>
        private SPDContext mContext;

        /// <summary>
        /// Security type of the ticket (PKIRecipientsPassword).
        /// </summary>
        private int mSecurityType = 0;

        /// <summary>
        /// User password page; created for the password type only.
        /// </summary>
        private SecurityCompletionPassword mSecurityCompletionPasswordView = null;

        /// <summary>
        /// Recipients page; created for the PKI type only.
        /// </summary>
        private SecurityPKI mSecurityPKIView = null;

        /// <summary>
        /// Constructor: reads the security type and creates the page that completes it.
        /// </summary>
        public SecurityCompletionDialogViewModel(SPDContext context, string printerName)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            mContext.printerName = printerName;

            long result = mContext.ticket.Get(SettingIdentifier.ENCRYPTION, ref mSecurityType);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
            }

            if (mSecurityType == (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD)
            {
                mSecurityCompletionPasswordView = new SecurityCompletionPassword();
                mSecurityCompletionPasswordView.Init(mContext);
            }
            else if (mSecurityType == (int)PKIRecipientsPassword.SECURITY_TYPE_PKI)
            {
                mSecurityPKIView = new SecurityPKI();
                mSecurityPKIView.Init(mContext, true);
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public int SecurityType
        {
            get { return mSecurityType; }
        }

        public SecurityCompletionPassword SecurityCompletionPasswordView
        {
            get { return mSecurityCompletionPasswordView; }
        }

        public SecurityPKI SecurityPKIView
        {
            get { return mSecurityPKIView; }
        }

        /// <summary>
        /// Whether something is left to be set at print time: the user password of the password type, which the
        /// dialog asks for, or the recipients of the PKI type when the ticket holds none (set later).
        /// </summary>
        public bool IsShowDialog()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            bool result = false;
            if (mSecurityType == (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD)
            {
                result = true;
            }
            else if (mSecurityType == (int)PKIRecipientsPassword.SECURITY_TYPE_PKI)
            {
                string data = "";
                mContext.ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, ref data);
                var recipients = new PKIManager(mContext).DecodePrintTicketRecipients(data);
                result = recipients == null || recipients.Count == 0;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", result);
            return result;
        }

        /// <summary>
        /// Whether the ticket's recipients can be used without the dialog.
        /// </summary>
        public bool CheckEnableRecipientsComplitionDialog()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            bool result = mSecurityPKIView.CheckPKISecurityForComplitionDialog();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        /// <summary>
        /// Whether at least one recipient chosen in the dialog is valid.
        /// </summary>
        public bool CheckEnableRecipients()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            bool result = mSecurityPKIView.IsEnablePrintTicketRecipients();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }
    }
}
