/*
 * Hosts the permission page shared by PKI and password security. Init picks one of two view models
 * by the bPKI flag, records the choice in mSecurityType and binds that view model as DataContext.
 * Later calls switch on the recorded type, so only the chosen view model is touched and calls made
 * before Init do nothing. Recipient-list notifications take effect only in PKI mode.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SyvaVel.View
{
    /// <summary>
    /// SecurityPermission.xaml に対する相互作用ロジック
    /// </summary>
    public partial class SecurityPermission : UserControl
    {
        /// <summary>
        /// None marks a control that has not been initialized yet; Init sets either Password or
        /// PKI.
        /// </summary>
        private enum SPDSECPERMISSIONTYPE
        {
            None = 0,
            Password,
            PKI
        };

        private SPDSECPERMISSIONTYPE mSecurityType = SPDSECPERMISSIONTYPE.None;

        /// <summary>
        /// Each Init call creates only one of these two view models. That is why every use goes
        /// through the mSecurityType check instead of testing for null.
        /// </summary>
        private SecurityPKIPermissionViewModel mPKIPermissionViewModel = null;
        private SecurityPasswordPermissionViewModel mPasswordPermissionViewModel = null;

        public SecurityPermission()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コントロール初期化
        /// </summary>
        /// <param name="context">SPDContext：印刷情報設定情報</param>
        /// <param name="bPKI">true：PKI、false：パスワード</param>
        public void Init(SPDContext context, bool bPKI)
        {
            if (bPKI)
            {
                mPKIPermissionViewModel = new SecurityPKIPermissionViewModel(context);
                mSecurityType = SPDSECPERMISSIONTYPE.PKI;
                this.DataContext = mPKIPermissionViewModel;
            }
            else
            {
                mPasswordPermissionViewModel = new SecurityPasswordPermissionViewModel(context);
                mSecurityType = SPDSECPERMISSIONTYPE.Password;
                this.DataContext = mPasswordPermissionViewModel;
            }
        }

        /// <summary>
        /// isEnabled goes to whichever view model Init chose. With None, nothing happens.
        /// </summary>
        public void SetPermissionEnabled(bool isEnabled)
        {
            switch (mSecurityType)
            {
                case SPDSECPERMISSIONTYPE.Password:
                    mPasswordPermissionViewModel.PermissionEnabled = isEnabled;
                    break;
                case SPDSECPERMISSIONTYPE.PKI:
                    mPKIPermissionViewModel.PermissionEnabled = isEnabled;
                    break;
                default:
                    break;
            }

            return;
        }

        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            switch (mSecurityType)
            {
                case SPDSECPERMISSIONTYPE.Password:
                    mPasswordPermissionViewModel.PropertyUpdate();
                    
                    break;
                case SPDSECPERMISSIONTYPE.PKI:
                    mPKIPermissionViewModel.PropertyUpdate();
                    break;
                default:
                    break;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Lets the caller push the current recipient collection to the PKI permission view model.
        /// In password mode, or before Init, the list is ignored.
        /// </summary>
        public void NotifyUpdateRecipientList(ObservableCollection<RecipientInfo> list)
        {
            if (mSecurityType == SPDSECPERMISSIONTYPE.PKI)
            {
                mPKIPermissionViewModel.Recipients = list;
            }
        }
        /// <summary>
        /// The same as the recipient list notification, but for the selected recipients, and
        /// likewise ignored outside PKI mode.
        /// </summary>
        public void NotifyUpdateSelectedRecipients(List<RecipientInfo> list)
        {
            if (mSecurityType == SPDSECPERMISSIONTYPE.PKI)
            {
                mPKIPermissionViewModel.SelectedRecipients = list;
            }
        }

    }
}
