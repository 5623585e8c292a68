/*
 * Backs the security page. GetValue and SetValue read and write three ticket settings, ENCRYPTION,
 * ENCRYPTION_LEVEL and EncryptContent, and a bound list position is passed to the ticket unchanged
 * as the value. It owns the password and PKI child pages, shows the one the current ENCRYPTION
 * value selects, and forwards their ticket change events to its own subscribers. Each SetValue
 * validates conflicts and raises OnEventChangedPrintTicket. CheckSecuritySetting hands the final
 * check to the child page of the selected type.
 */
using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Security page: the security type (ENCRYPTION: 0 none, 1 password, 2 PKI), the encryption level
    /// (ENCRYPTION_LEVEL, at most the level the PDF version allows) and what is encrypted (EncryptContent). It holds
    /// the password and PKI pages and shows the one the type selects.
    /// </summary>
    public class SecurityBaseViewModel : ViewModelBase
    {
        private SPDContext mContext;
        private SecurityPassword mSecurityPasswordView;
        private SecurityPKI mSecurityPKIView;

        public SecurityBaseViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;

            // The child pages are created once and both stay alive; only their visibility changes
            // when the type changes.
            mSecurityPasswordView = new SecurityPassword();
            mSecurityPasswordView.Init(context);
            // The child's ticket changes are re-raised through this model's event, so a subscriber
            // here hears about changes made on either child page too.
            mSecurityPasswordView.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;

            mSecurityPKIView = new SecurityPKI();
            mSecurityPKIView.Init(context, true);
            mSecurityPKIView.OnEventChangedPrintTicket += OnEventChangedPrintTicketReceiver;
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region Child views

        public SecurityPassword SecurityPasswordView
        {
            get { return mSecurityPasswordView; }
        }

        public SecurityPKI SecurityPKIView
        {
            get { return mSecurityPKIView; }
        }

        public Visibility SecurityPasswordVisibility
        {
            // The value is derived from the ticket on every read, so it follows any ENCRYPTION
            // change, including one made by an import.
            get { return SecurityTypeSelectedID == (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility SecurityPKIVisibility
        {
            get { return SecurityTypeSelectedID == (int)PKIRecipientsPassword.SECURITY_TYPE_PKI ? Visibility.Visible : Visibility.Collapsed; }
        }

        public void PropertyUpdateChildView()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mSecurityPasswordView.PropertyUpdate();
            mSecurityPKIView.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mSecurityPKIView.Imported();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Asks the page of the selected type: the password check and write, or the PKI check.
        /// </summary>
        public bool CheckSecuritySetting()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            bool result = true;
            // For the none type, or any other value, nothing is checked and the result stays true.
            switch (SecurityTypeSelectedID)
            {
                case (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD:
                    // Because && short-circuits, SetPassowrdSecurity runs only when
                    // CheckPassowrdSecurity passes, so an invalid password is never written.
                    result = mSecurityPasswordView.CheckPassowrdSecurity() && mSecurityPasswordView.SetPassowrdSecurity();
                    break;
                case (int)PKIRecipientsPassword.SECURITY_TYPE_PKI:
                    result = mSecurityPKIView.CheckPKISecurity();
                    break;
                default:
                    break;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END {0}", result.ToString());
            return result;
        }

        #endregion

        #region Security type

        public ObservableCollection<ViewContent> SecurityTypeContent
        {
            // A new list is built on each read rather than cached.
            get { return SPDUtility.GetViewContentList(ParamDefResourceMap.SecurityType, mContext); }
        }

        public int SecurityTypeSelectedID
        {
            get { return GetValue(SettingIdentifier.ENCRYPTION); }
            set
            {
                SetValue(SettingIdentifier.ENCRYPTION, value);
                OnPropertyChanged();
                // The two visibility properties are derived from SecurityTypeSelectedID, so they
                // are notified here so that the shown child page switches.
                OnPropertyChanged("SecurityPasswordVisibility");
                OnPropertyChanged("SecurityPKIVisibility");
            }
        }

        #endregion

        #region Encryption level and contents

        /// <summary>
        /// The levels up to the one the ticket's PDF version allows (SPDUtility.GetEncryptLevelByPDFVersion).
        /// </summary>
        public ObservableCollection<ViewContent> EncryptLevelContent
        {
            get
            {
                string version = "";
                // The PDF version limits the levels offered. A failed read is logged, and the
                // filter still runs with whatever version string is held.
                long result = mContext.ticket.Get(SettingIdentifier.PDFVersion, ref version);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
                }
                int maxLevel = SPDUtility.GetEncryptLevelByPDFVersion(SPDUtility.GetUIPDFVersion(version));
                // Only entries whose Value is at most maxLevel are kept. For example, a maxLevel
                // of 2 keeps entries with Values 0, 1 and 2 and drops 3.
                return new ObservableCollection<ViewContent>(
                    SPDUtility.GetViewContentList(ParamDefResourceMap.EncryptLevel, mContext).Where(c => c.Value <= maxLevel));
            }
        }

        public int EncryptLevelSelectedID
        {
            get { return GetValue(SettingIdentifier.ENCRYPTION_LEVEL); }
            set
            {
                SetValue(SettingIdentifier.ENCRYPTION_LEVEL, value);
                OnPropertyChanged();
            }
        }

        public ObservableCollection<ViewContent> EncryptContentsContent
        {
            get { return SPDUtility.GetViewContentList(ParamDefResourceMap.EncryptContent, mContext); }
        }

        public int EncryptContentsSelectedID
        {
            get { return GetValue(SettingIdentifier.EncryptContent); }
            set
            {
                SetValue(SettingIdentifier.EncryptContent, value);
                OnPropertyChanged();
            }
        }

        #endregion

        #region Ticket

        private int GetValue(SettingIdentifier id)
        {
            int value = 0;
            // value starts at 0 and is returned as Get leaves it, after any failure is logged; no
            // exception reaches the binding.
            long result = mContext.ticket.Get(id, ref value);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
            }
            return value;
        }

        /// <summary>
        /// A list position is the setting's value (the lists count from 0).
        /// </summary>
        private void SetValue(SettingIdentifier id, int value)
        {
            // A negative position, such as a selector's -1 with no selection, leaves the ticket
            // alone and also skips conflict validation and the event.
            if (value < 0)
            {
                return;
            }
            long err = 0;
            long result = mContext.ticket.Set(id, value, ref err, CheckTarget.ALL);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_SET_2, value.ToString(), result.ToString());
                SPDPtErrMessage.OutputMessage(mContext, id, value, result);
            }
            // Conflict validation and the event follow every attempted write, whether or not the
            // ticket accepted it.
            UpdatePrintTicket();
        }

        #endregion

        #region Event

        private void UpdatePrintTicket()
        {
            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            // Changes made on this page reach subscribers through the same path as the ones
            // forwarded from the child pages.
            OnEventChangedPrintTicketReceiver(conflictedFlag);
        }

        private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
        {
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
        }

        public event Action<long> OnEventChangedPrintTicket
        {
            // Unlike other pages' models, these accessors add no tracing; they only wrap the
            // private backing event.
            add { mOnEventChangedPrintTicket += value; }
            remove { mOnEventChangedPrintTicket -= value; }
        }
        private event Action<long> mOnEventChangedPrintTicket;

        #endregion
    }
}
