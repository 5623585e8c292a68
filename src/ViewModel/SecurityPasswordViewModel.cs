using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;
using System;
using System.Reflection;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Password security: the open (user) password and the owner password, with the permission page of the
    /// password type as its child. The passwords are written at the check before the save
    /// (SetPassowrdSecuritySetting), encrypted with one salt length: the user password as DOCUMENT_SECURITY_PASSWORD
    /// and the length as DOCUMENT_SECURITY_LEVEL (the completion dialog copies both into UserPasswordString and SL),
    /// the owner password as OWNER_PASSWORD.
    /// </summary>
    public class SecurityPasswordViewModel : ViewModelBase
    {
        private SPDContext mContext;
        private SecurityPermission mSecurityPermissionView;
        /// <summary>
        /// Passwords typed since the last write; null while the ticket's one stands.
        /// </summary>
        private string mUserPassword = null;
        private string mOwnerPassword = null;

        public SecurityPasswordViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            mSecurityPermissionView = new SecurityPermission();
            mSecurityPermissionView.Init(context, false);
            mSecurityPermissionView.SetPermissionEnabled(true);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// The permission page of the password type.
        /// </summary>
        public SecurityPermission SecurityPermissionView
        {
            get { return mSecurityPermissionView; }
        }

        /// <summary>
        /// The open password; a stored one shows as the placeholder Define.DmyPasswordText, which the setter ignores.
        /// </summary>
        public string UserPasswordString
        {
            get { return ShownPassword(mUserPassword, SettingIdentifier.DOCUMENT_SECURITY_PASSWORD); }
            set
            {
                if (value != Define.DmyPasswordText)
                {
                    mUserPassword = value ?? "";
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The owner password, shown like the open password.
        /// </summary>
        public string OwnerPasswordString
        {
            get { return ShownPassword(mOwnerPassword, SettingIdentifier.OWNER_PASSWORD); }
            set
            {
                if (value != Define.DmyPasswordText)
                {
                    mOwnerPassword = value ?? "";
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// With the password type selected, refuses an empty open password and an open password equal to the owner
        /// password, each with its message.
        /// </summary>
        /// <returns>true: the passwords can be saved</returns>
        public bool CheckPasswordSecuritySetting()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            if (!IsPasswordType())
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END Not Password");
                return true;
            }
            int saltLength = SaltLength;
            string user = mUserPassword ?? StoredPassword(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, saltLength);
            string owner = mOwnerPassword ?? StoredPassword(SettingIdentifier.OWNER_PASSWORD, saltLength);
            if (user.Length == 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Empty User Password");
                SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(LanguageStringID.LOAD_SETTING_EMPTY_USER_PASSWORD));
                return false;
            }
            if (user == owner)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Same User and Owner Password");
                SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(LanguageStringID.LOAD_SETTING_EQUAL_USEROWNER_PASSWORD_ERR));
                return false;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return true;
        }

        /// <summary>
        /// With the password type selected, writes both passwords encrypted with a new salt length, and the length.
        /// </summary>
        /// <returns>false when the ticket refuses a value</returns>
        public bool SetPassowrdSecuritySetting()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            if (!IsPasswordType())
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END Not Password");
                return true;
            }
            int oldSaltLength = SaltLength;
            string user = mUserPassword ?? StoredPassword(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, oldSaltLength);
            string owner = mOwnerPassword ?? StoredPassword(SettingIdentifier.OWNER_PASSWORD, oldSaltLength);
            int saltLength = SPDUtility.GetRandamNum(0, 8);

            bool result = SetValue(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, SPDUtility.EncryptPassword(user, saltLength))
                && SetValue(SettingIdentifier.OWNER_PASSWORD, SPDUtility.EncryptPassword(owner, saltLength))
                && SetValue(SettingIdentifier.DOCUMENT_SECURITY_LEVEL, saltLength);
            if (result)
            {
                mUserPassword = null;
                mOwnerPassword = null;
            }
            UpdatePrintTicket();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mSecurityPermissionView.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region Ticket

        private bool IsPasswordType()
        {
            int type = 0;
            mContext.ticket.Get(SettingIdentifier.ENCRYPTION, ref type);
            return type == (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD;
        }

        /// <summary>
        /// The salt length the stored passwords were encrypted with.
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

        private string StoredText(SettingIdentifier id)
        {
            string text = "";
            long result = mContext.ticket.Get(id, ref text);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
            }
            return text;
        }

        private string StoredPassword(SettingIdentifier id, int saltLength)
        {
            return SPDUtility.DecryptPassword(StoredText(id), saltLength);
        }

        private string ShownPassword(string typed, SettingIdentifier id)
        {
            if (typed != null)
            {
                return typed;
            }
            return StoredText(id).Length > 0 ? Define.DmyPasswordText : "";
        }

        private bool SetValue(SettingIdentifier id, string value)
        {
            long err = 0;
            long result = mContext.ticket.Set(id, value, ref err, CheckTarget.ALL);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_SET_2, id.ToString(), result.ToString());
                SPDPtErrMessage.OutputMessage(mContext, id, value, result);
                return false;
            }
            return true;
        }

        private bool SetValue(SettingIdentifier id, int value)
        {
            long err = 0;
            long result = mContext.ticket.Set(id, value, ref err, CheckTarget.ALL);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_SET_2, value.ToString(), result.ToString());
                SPDPtErrMessage.OutputMessage(mContext, id, value, result);
                return false;
            }
            return true;
        }

        #endregion

        #region Event

        private void UpdatePrintTicket()
        {
            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
        }

        public event Action<long> OnEventChangedPrintTicket
        {
            add { mOnEventChangedPrintTicket += value; }
            remove { mOnEventChangedPrintTicket -= value; }
        }
        private event Action<long> mOnEventChangedPrintTicket;

        #endregion
    }
}
