/*
 * Manages the PKI recipients for the security pages. Recipients is decoded from the ticket's
 * DOCUMENT_SECURITY_RECIPIENTS. AdditionalRecipients holds certificates from the MY and
 * ADDRESSBOOK stores that match no recipient by issuer and serial bytes. InitRecipientList must
 * run before the lists hold anything, and Imported clears and reloads them. Verification sets each
 * recipient's Status to 0 or 1, and the enable check and the PKCS#7 writer both filter on Status
 * 0. Both ticket writes go through SetRecipientsData, which validates conflicts and raises
 * OnEventChangedPrintTicket only on success. The recipient list and the selection are forwarded to
 * the child permission page.
 */
using SyvaVel.Model;
using SyvaVel.View;
using SPDUILib.PrintTicket;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// PKI security: the print recipients (decoded from the ticket's DOCUMENT_SECURITY_RECIPIENTS) and the other
    /// certificates of the MY and ADDRESSBOOK stores, over PKIManager; the permission page of the PKI type edits the
    /// selected recipients' permission. The recipients go back as the recipient string (SetPKIRecipients) and, at
    /// print time, as the PKCS#7 objects (CreatePKISecurityData), both under DOCUMENT_SECURITY_RECIPIENTS.
    /// </summary>
    public class SecurityPKIViewModel : ViewModelBase
    {
        private SPDContext mContext;
        private PKIManager mPKIManager;
        private SecurityPermission mSecurityPermissionView;

        /// <summary>
        /// The print recipients; null until InitRecipientList decodes them from the ticket.
        /// </summary>
        private ObservableCollection<RecipientInfo> mRecipients = null;
        /// <summary>
        /// Certificates from the system stores that are not already recipients; rebuilt wholesale
        /// by each InitRecipientList.
        /// </summary>
        private ObservableCollection<RecipientInfo> mAdditionalRecipients = new ObservableCollection<RecipientInfo>();
        /// <summary>
        /// The selections are assigned by the view; only mSelectedRecipients is forwarded to the
        /// permission page and gates its enabling.
        /// </summary>
        private List<RecipientInfo> mSelectedRecipients = new List<RecipientInfo>();
        private List<RecipientInfo> mSelectedAdditionalRecipients = new List<RecipientInfo>();
        private List<RecipientInfo> mShowDetailRecipients = new List<RecipientInfo>();
        /// <summary>
        /// Held only for binding; nothing in this class writes it to the ticket, and
        /// CheckPKISecuritySetting takes the later setting as a parameter instead.
        /// </summary>
        private bool mLaterSettingFlag = false;
        private Visibility mLaterSettingFlagVisibility = Visibility.Visible;
        private Visibility mCompletionPKIMessageVisibility = Visibility.Collapsed;

        public SecurityPKIViewModel(SPDContext context)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mContext = context;
            mPKIManager = new PKIManager(context);
            mSecurityPermissionView = new SecurityPermission();
            // The permission page is created once and receives later recipient lists and
            // selections through the Notify calls in the setters.
            mSecurityPermissionView.Init(context, true);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region Recipients

        /// <summary>
        /// The permission page of the PKI type.
        /// </summary>
        public SecurityPermission SecurityPermissionView
        {
            get { return mSecurityPermissionView; }
        }

        public ObservableCollection<RecipientInfo> Recipients
        {
            // Before InitRecipientList the getter returns a fresh empty collection on each read,
            // so enumeration works but nothing added to that collection is kept.
            get { return mRecipients ?? new ObservableCollection<RecipientInfo>(); }
            set
            {
                mRecipients = value;
                // Each new list, including the re-wrapped ones built after verification, is passed
                // to the permission page so that it works on the current recipients.
                mSecurityPermissionView.NotifyUpdateRecipientList(value);
                OnPropertyChanged();
            }
        }

        public ObservableCollection<RecipientInfo> AdditionalRecipients
        {
            get { return mAdditionalRecipients; }
            set
            {
                mAdditionalRecipients = value;
                OnPropertyChanged();
            }
        }

        public List<RecipientInfo> SelectedRecipients
        {
            get { return mSelectedRecipients; }
            set
            {
                mSelectedRecipients = value;
                // The permission page is told of every new selection; SetPermissionEnabled then
                // decides whether it can be edited.
                mSecurityPermissionView.NotifyUpdateSelectedRecipients(value);
            }
        }

        public List<RecipientInfo> SelectedAdditionalRecipients
        {
            get { return mSelectedAdditionalRecipients; }
            set { mSelectedAdditionalRecipients = value; }
        }

        /// <summary>
        /// The selection of the list used last, whose certificates Detail shows.
        /// </summary>
        public List<RecipientInfo> ShowDetailRecipients
        {
            set { mShowDetailRecipients = value; }
        }

        /// <summary>
        /// Decodes the recipients from the ticket the first time (after an import again), and lists the store
        /// certificates that are not recipients as additional ones.
        /// </summary>
        public void InitRecipientList()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Decoding happens only while mRecipients is null, so later calls keep the in-memory
            // list and its Status values. Imported nulls the field to force a fresh decode.
            if (mRecipients == null)
            {
                string data = "";
                long result = mContext.ticket.Get(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, ref data);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_GET, result.ToString());
                }
                // A null decode becomes an empty list, so the Any filter below never runs on null.
                // The setter also forwards the list to the permission page.
                Recipients = mPKIManager.DecodePrintTicketRecipients(data) ?? new ObservableCollection<RecipientInfo>();
            }

            List<RecipientInfo> system = new List<RecipientInfo>();
            // The stores are read in turn. A store that returns null is logged and skipped while
            // the other is still listed.
            foreach (CertStore store in new[] { CertStore.MY, CertStore.ADDRESSBOOK })
            {
                List<RecipientInfo> certificates = mPKIManager.GetSystemRecipients(store);
                if (certificates == null)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetSystemRecipients Error,{0}", store.ToString());
                    continue;
                }
                // A certificate is kept only if it matches no recipient. Certificates are compared
                // against recipients only, not against those already taken from the other store.
                system.AddRange(certificates.Where(c => !mRecipients.Any(r => IsSameCertificate(r, c))));
            }
            // A new collection is assigned rather than filled in place, so the setter's
            // notification rebinds the list.
            AdditionalRecipients = new ObservableCollection<RecipientInfo>(system);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// An import replaced the ticket: the recipients are decoded again.
        /// </summary>
        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mRecipients = null;
            InitRecipientList();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Shows the rows again (status and permission changed inside them) after reading the stores again.
        /// </summary>
        public void UpdateUIRecipientList()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            InitRecipientList();
            // Wrapping the same items in a new collection makes the setter notify and forward
            // again, so rows whose Status or permission changed in place are redrawn.
            Recipients = new ObservableCollection<RecipientInfo>(Recipients);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public void PropertyUpdateSecurityPKI()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            PropertyUpdate();
            mSecurityPermissionView.PropertyUpdate();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// The permission page is editable while a recipient is selected.
        /// </summary>
        public void SetPermissionEnabled()
        {
            // Only the recipient selection counts; selecting additional certificates alone leaves
            // the permission page disabled.
            mSecurityPermissionView.SetPermissionEnabled(mSelectedRecipients.Count > 0);
            mSecurityPermissionView.PropertyUpdate();
        }

        #endregion

        #region Certificates

        /// <summary>
        /// Verifies one certificate and counts the result; a certificate that fails gets status 1 (not valid).
        /// </summary>
        public void VerifySingleRecipient(RecipientInfo recipient, ref uint successCount, ref uint failureCount)
        {
            uint validateStatus = 0;
            uint invalidReason = 0;
            // Only the returned code decides validity; validateStatus and invalidReason are used
            // just for the error log.
            if (mPKIManager.Verify(recipient, ref validateStatus, ref invalidReason) == (int)RESULT.RESULT_OK)
            {
                // Status 0 is what IsEnablePrintTicketRecipients and CreatePKISecurityData look
                // for; status 1 excludes the certificate from both.
                recipient.Status = 0;
                successCount++;
            }
            else
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid Certificate,{0},{1}", validateStatus.ToString(), invalidReason.ToString());
                recipient.Status = 1;
                failureCount++;
            }
        }

        /// <summary>
        /// Verifies every recipient and shows the result.
        /// </summary>
        public void VerifyRecipients()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            uint successCount = 0;
            uint failureCount = 0;
            // Before InitRecipientList this enumerates an empty list, and both counts stay 0.
            foreach (RecipientInfo recipient in Recipients)
            {
                VerifySingleRecipient(recipient, ref successCount, ref failureCount);
            }
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "Valid {0}, Invalid {1}", successCount.ToString(), failureCount.ToString());
            // Status was changed on the existing items, so the list is re-wrapped to make the view
            // and the permission page pick up the results.
            Recipients = new ObservableCollection<RecipientInfo>(Recipients);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public void DisplayCertDetail(IntPtr hWnd)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // One detail dialog opens per certificate in the last assigned selection. A failing
            // dialog is logged and the loop continues with the next.
            foreach (RecipientInfo recipient in mShowDetailRecipients)
            {
                if (mPKIManager.ShowDetailDialog(hWnd, recipient) != (int)RESULT.RESULT_OK)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "ShowDetailDialog Error");
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private static unsafe bool IsSameCertificate(RecipientInfo a, RecipientInfo b)
        {
            // Differing lengths or a missing issuer array mean no match without comparing bytes.
            // For example, issuer sizes of 5 and 6 return false at once.
            if (a.IssuerByteSize != b.IssuerByteSize || a.SerialNoByteSize != b.SerialNoByteSize || a.IssuerByte == null || b.IssuerByte == null)
            {
                return false;
            }
            // The loops compare exactly IssuerByteSize and SerialNoByteSize bytes, taken from the
            // first argument; the checks above made both sides' sizes equal.
            for (int i = 0; i < a.IssuerByteSize; i++)
            {
                if (a.IssuerByte[i] != b.IssuerByte[i])
                {
                    return false;
                }
            }
            for (int i = 0; i < a.SerialNoByteSize; i++)
            {
                if (a.SerialNoByte[i] != b.SerialNoByte[i])
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Ticket

        /// <summary>
        /// Whether a recipient's certificate was found (status 0).
        /// </summary>
        public bool IsEnablePrintTicketRecipients()
        {
            // True when at least one recipient has Status 0; an empty or uninitialized list gives
            // false.
            return Recipients.Any(r => r.Status == 0);
        }

        /// <summary>
        /// Writes the recipients into the ticket as the recipient string.
        /// </summary>
        public bool SetPKIRecipients()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            string data = mPKIManager.GetStorePrintTicketRecipientsData(Recipients);
            // Only null counts as failure here, and nothing is written then. CreatePKISecurityData
            // also rejects an empty string.
            if (data == null)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetStorePrintTicketRecipientsData Error");
                return false;
            }
            bool result = SetRecipientsData(data);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        /// <summary>
        /// Writes the PKCS#7 objects of the valid recipients into the ticket, for the print at hand.
        /// </summary>
        public bool CreatePKISecurityData()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // Only recipients with Status 0 go into the PKCS#7 data, and recipientCount is set to
            // that filtered count. For example, 3 recipients of which 1 failed give a count of 2.
            ObservableCollection<RecipientInfo> valid = new ObservableCollection<RecipientInfo>(Recipients.Where(r => r.Status == 0));
            PKCS7CREATEPARAM param = new PKCS7CREATEPARAM();
            param.recipientCount = valid.Count;
            string data = mPKIManager.CreatePKISecurityData(param, valid);
            // Null and empty both count as failure, and then nothing is written to the ticket.
            if (string.IsNullOrEmpty(data))
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "CreatePKISecurityData Error");
                return false;
            }
            bool result = SetRecipientsData(data);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        /// <summary>
        /// With the PKI type selected: unless the recipients are set later, a valid recipient is needed; the
        /// recipients are then written.
        /// </summary>
        public bool CheckPKISecuritySetting(bool laterSetting)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            int type = 0;
            // The Get result is not checked. type starts at 0, so a failed read takes the non-PKI
            // path.
            mContext.ticket.Get(SettingIdentifier.ENCRYPTION, ref type);
            if (type != (int)PKIRecipientsPassword.SECURITY_TYPE_PKI)
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END Not PKI");
                // For any type other than PKI the check passes and no recipients are written.
                return true;
            }
            // With laterSetting true, the recipients are written even when none has Status 0,
            // leaving the choice to print time.
            if (!laterSetting && !IsEnablePrintTicketRecipients())
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "No Valid Recipient");
                return false;
            }
            bool result = SetPKIRecipients();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        private bool SetRecipientsData(string data)
        {
            long err = 0;
            // On failure the method shows the error and returns false before UpdatePrintTicket, so
            // subscribers hear of a successful write only.
            long result = mContext.ticket.Set(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, data, ref err, CheckTarget.ALL);
            if (result != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, PrintMessage.ERROR_TICKET_SET_2, data.Length.ToString(), result.ToString());
                SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, data, result);
                return false;
            }
            UpdatePrintTicket();
            return true;
        }

        #endregion

        #region Set later

        /// <summary>
        /// "Set later": the recipients may be chosen at print time.
        /// </summary>
        public bool LaterSettingFlagContent
        {
            get { return mLaterSettingFlag; }
            set
            {
                // Only stored and notified here; whoever calls CheckPKISecuritySetting decides
                // whether to pass it.
                mLaterSettingFlag = value;
                OnPropertyChanged();
            }
        }

        public Visibility LaterSettingFlagVisibility
        {
            // Starts Visible. The value is set from outside this class, which lets one view model
            // serve pages with or without the set-later option.
            get { return mLaterSettingFlagVisibility; }
            set
            {
                mLaterSettingFlagVisibility = value;
                OnPropertyChanged();
            }
        }

        public Visibility CompletionPKIMessageVisibility
        {
            // Starts Collapsed and, like LaterSettingFlagVisibility, is only switched by callers.
            get { return mCompletionPKIMessageVisibility; }
            set
            {
                mCompletionPKIMessageVisibility = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Event

        private void UpdatePrintTicket()
        {
            long conflictedFlag = 0;
            mContext.ticket.ValidateConflict(ref conflictedFlag);
            // ValidateConflict fills conflictedFlag by reference, and the value is passed to
            // subscribers as is. With none subscribed the delegate is null and nothing is called.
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
