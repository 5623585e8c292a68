/*
 * Hosts the password security page. Init creates a SecurityPasswordViewModel and binds it as
 * DataContext, and the check, set and refresh methods pass through to it with trace logging. Its
 * print-ticket change event is relayed to this control's own subscribers. A focus helper selects
 * the whole password box text while it still holds the dummy value.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace SyvaVel.View
{
    /// <summary>
    /// SecurityPassword.xaml に対する相互作用ロジック
    /// </summary>
    public partial class SecurityPassword : UserControl
    {
        /// <summary>
        /// Null until Init. The check, set and update methods and the event accessors all
        /// dereference it.
        /// </summary>
        private SecurityPasswordViewModel mViewModel = null;


        public SecurityPassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コントロール初期化
        /// </summary>
        /// <param name="context"></param>
        public void Init(SPDContext context)
        {
            mViewModel = new SecurityPasswordViewModel(context);
            this.DataContext = mViewModel;
        }

        /// <summary>
        /// Wraps the view model call in trace logging and returns its result unchanged.
        /// </summary>
        public bool CheckPassowrdSecurity()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            var result = mViewModel.CheckPasswordSecuritySetting();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return result;
        }

        public bool SetPassowrdSecurity()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            var result = mViewModel.SetPassowrdSecuritySetting();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return result;
        }

        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // The view model's own properties are refreshed before its child view's.
            mViewModel.PropertyUpdate();
            mViewModel.PropertyUpdateChildView();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }


        #region Event
        /// <summary>
        /// Uses the same relay as the PKI page: the receiver is attached to the view model when the
        /// first handler is added to a null delegate, and detached once removal leaves it null.
        /// Subscribing before Init throws.
        /// </summary>
        public event Action<Int64> OnEventChangedPrintTicket
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                if (mOnEventChangedPrintTicket == null)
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
                if (mOnEventChangedPrintTicket == null)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "mOnEventChangeLanguage is null");
                    mViewModel.OnEventChangedPrintTicket -= OnEventChangedPrintTicketReceiver;
                }
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }

        /// <summary>
        /// 子画面からデータ変更通知を受けるメソッド
        /// </summary>
        /// <param name="conflictedFlag"></param>
        private void OnEventChangedPrintTicketReceiver(Int64 conflictedFlag)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// 入力部にフォーカスを当てたときに、値が初期値だったら全選択する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SelectAll(object sender, object e)
        {
            // The cast requires the handler to be attached only to PasswordBox controls; any other
            // sender throws InvalidCastException.
            PasswordBox pwdBox = (PasswordBox)sender;
            // Only the dummy placeholder text is selected, so typing replaces it. A password the
            // user has entered is left unselected.
            if (pwdBox.Password == Define.DmyPasswordText)
            {
                pwdBox.SelectAll();
            }

            return;

        }


        #endregion // Event

        #region Member valuable
        private event Action<Int64> mOnEventChangedPrintTicket;
        #endregion // Member valuable
    }
}
