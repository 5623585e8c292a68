using SyvaVel.Model;
using SPDUILib.PrintTicket;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Print-time password page: the user password and its confirmation. The user password goes into the ticket
    /// (DOCUMENT_SECURITY_PASSWORD, encrypted with the ticket's salt length DOCUMENT_SECURITY_LEVEL), where the
    /// completion dialog reads it back; the owner password to compare is OWNER_PASSWORD, encrypted with the same length.
    /// </summary>
    public class SecurityCompletionPasswordViewModel : ViewModelBase
    {
        private SPDContext mContext;
        private string mUserPassword = "";
        private string mConfirmPassword = "";

        public SecurityCompletionPasswordViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// The user password as typed; the setter writes it, encrypted, into the ticket.
        /// </summary>
        public string UserPasswordString
        {
            get { return mUserPassword; }
            set
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mUserPassword = value ?? "";
                long err = 0;
                string text = SPDUtility.EncryptPassword(mUserPassword, SaltLength);
                long result = mContext.ticket.Set(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, text, ref err, CheckTarget.ONLY_VALUE_SET);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_SET_2, mUserPassword.Length.ToString(), result.ToString());
                    SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, text, result);
                }
                OnPropertyChanged();
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// The confirmation of the user password, kept only here.
        /// </summary>
        public string ConfirmPasswordString
        {
            get { return mConfirmPassword; }
            set
            {
                mConfirmPassword = value ?? "";
                OnPropertyChanged();
            }
        }

        public bool IsSameUserAndConfirmPassword()
        {
            return mUserPassword == mConfirmPassword;
        }

        /// <summary>
        /// Whether the user password equals the owner password the ticket holds.
        /// </summary>
        public bool IsSameUserAndOwnerPassword()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            string owner = "";
            long result = mContext.ticket.Get(SettingIdentifier.OWNER_PASSWORD, ref owner);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
            }
            bool same = mUserPassword == SPDUtility.DecryptPassword(owner, SaltLength);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return same;
        }

        /// <summary>
        /// The ticket's salt length ("SL"), which the owner password was encrypted with and the user password keeps.
        /// </summary>
        private int SaltLength
        {
            get
            {
                int length = 0;
                long result = mContext.ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_LEVEL, ref length);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
                }
                return length;
            }
        }
    }
}
