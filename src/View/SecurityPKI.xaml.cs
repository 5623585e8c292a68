/*
 * Hosts the PKI recipient page of the security settings and hands most of its work to a
 * SecurityPKIViewModel that Init creates and binds as DataContext. Two list views feed
 * selection-change handlers, which keep local selection lists in step and pass them to the view
 * model. The Add and Delete buttons move selected certificates between the print-recipient list
 * and the additional certificate list by rebuilding both collections. The public methods wrap view
 * model checks and writes, and SavePKIData chains them into a single save that returns a status
 * code. The members that use the view model fail until Init has run.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;

namespace SyvaVel.View
{
    /// <summary>
    /// SecurityPKI.xaml に対する相互作用ロジック
    /// </summary>
    public partial class SecurityPKI : UserControl
    {
        /// <summary>
        /// Created by Init and bound as DataContext. The XAML bindings and every handler below read
        /// and write through it, so it is null until Init is called.
        /// </summary>
        private SecurityPKIViewModel mViewModel;
        /// <summary>
        /// Kept from Init for two uses: the parent window handle that Detail passes on, and the
        /// language manager whose string Delete uses to filter the additional list.
        /// </summary>
        private SPDContext mContext;
        /// <summary>
        /// Running copy of the selection in the recipient list. It is rebuilt from the added and
        /// removed items of each SelectionChanged event instead of being read back from the
        /// control.
        /// </summary>
        private List<RecipientInfo> mSelectedRecipients = new List<RecipientInfo>();
        /// <summary>
        /// Running copy of the selection in the additional certificate list, maintained the same
        /// way as the recipient selection.
        /// </summary>
        private List<RecipientInfo> mAdditionalRecipients = new List<RecipientInfo>();

        public SecurityPKI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コントロール初期化
        /// </summary>
        /// <param name="context"></param>
        public void Init(SPDContext context, bool isInitList)
        {
            mContext = context;
            // Each call creates a fresh view model and rebinds DataContext. isInitList decides
            // whether its recipient list is initialized now or left for a later call such as
            // SetPrintTicketRecipients or CheckPKISecurity, which initialize it themselves.
            mViewModel = new SecurityPKIViewModel(context);
            if (isInitList)
            {
                mViewModel.InitRecipientList();
            }

            this.DataContext = mViewModel;
        }

        public void Imported()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            mViewModel.Imported();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// PrintTicketに受信者リストをセットする
        /// </summary>
        /// <returns></returns>
        public bool SetPrintTicketRecipients()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
            // The recipient list is initialized again before SetPKIRecipients writes it, and the
            // view model's result is returned unchanged. SavePKIData treats false as a
            // print-ticket write failure.
            mViewModel.InitRecipientList();

            var result = mViewModel.SetPKIRecipients();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

            return result;
        }

        /// <summary>
        /// PKIセキュリティ情報作成
        /// </summary>
        /// <returns></returns>
        public bool CreatePKISecurityData()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
            var result = mViewModel.CreatePKISecurityData();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

            return result;
        }

        /// <summary>
        /// 印刷可能者-> 印刷受信者 選択している対象の強弱
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecipientsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 選択アイテムの取得
            try
            {

                // 選択アイテムの取得
                foreach (RecipientInfo r in e.AddedItems)
                {
                    // Within one event, added items are appended first and removed items deleted
                    // after. List.Remove drops only the first equal entry and does nothing when
                    // the item is absent.
                    mSelectedRecipients.Add(r);
                }
                foreach (RecipientInfo r in e.RemovedItems)
                {
                    mSelectedRecipients.Remove(r);
                }
                // The list is handed over after every change, and SetPermissionEnabled is called
                // only afterwards, so it runs against the updated selection.
                mViewModel.SelectedRecipients = mSelectedRecipients;

                // IsEnabledセッティング
                mViewModel.SetPermissionEnabled();
            }
            catch (Exception ex)
            {
                // Exceptions, including a failed cast of an item to RecipientInfo, are logged and
                // swallowed. The selection list may then be left partly updated.
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }
        }

        private void RecipientsList_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a list points ShowDetailRecipients at that list's selection, so the detail
            // source follows whichever list last received focus.
            mViewModel.ShowDetailRecipients = mSelectedRecipients;
        }

        /// <summary>
        /// 追加認証用証明書-> 追加認証用証明書 選択している対象の強弱
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AdditionalRecipientsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 選択アイテムの取得
            try
            {
                // 選択アイテムの取得
                foreach (RecipientInfo r in e.AddedItems)
                {
                    mAdditionalRecipients.Add(r);
                }
                foreach (RecipientInfo r in e.RemovedItems)
                {
                    mAdditionalRecipients.Remove(r);
                }
                mViewModel.SelectedAdditionalRecipients = mAdditionalRecipients;
                // Unlike the recipient handler, this one also sets ShowDetailRecipients at once
                // and does not call SetPermissionEnabled.
                mViewModel.ShowDetailRecipients = mAdditionalRecipients;


            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }

        }

        private void AdditionalRecipientsList_GotFocus(object sender, RoutedEventArgs e)
        {
            mViewModel.ShowDetailRecipients = mAdditionalRecipients;
        }

        /// <summary>
        /// Add Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                // The three view model lists are copied first and every edit is made on the
                // copies. Recipients and AdditionalRecipients are replaced only at the very end,
                // so an exception midway leaves the view model's lists as they were.
                List<RecipientInfo> tmpRecipients = new List<RecipientInfo>();
                List<RecipientInfo> tmpAdditionals = new List<RecipientInfo>();
                List<RecipientInfo> tmpSelectedAdditionals = new List<RecipientInfo>();

                foreach (var recp in mViewModel.Recipients)
                {
                    tmpRecipients.Add(recp);
                }


                foreach(var additional in mViewModel.AdditionalRecipients)
                {
                    tmpAdditionals.Add(additional);
                }

                foreach (var additional in mViewModel.SelectedAdditionalRecipients)
                {
                    tmpSelectedAdditionals.Add(additional);
                }

                // Passed by reference to VerifySingleRecipient for each moved certificate, which
                // updates them as it verifies.
                UInt32 successCount = 0;
                UInt32 failureCount = 0;

                // 印刷受信者登録
                foreach(var add in tmpSelectedAdditionals)
                {
                    // Each selected certificate is verified and then appended to the recipients
                    // whatever the verification outcome. Example: recipients [A, B], additional
                    // [C, D, E] and selected C and E give recipients [A, B, C, E] and additional
                    // [D].
                    mViewModel.VerifySingleRecipient(add, ref successCount, ref failureCount);
                    tmpRecipients.Add(add);
                }
                // 追加認証用無効受信者削除
                foreach(var add in tmpSelectedAdditionals)
                {
                    
                    // Removal runs as a separate pass after all appends. Each Remove drops one
                    // matching entry from the copied additional list.
                    tmpAdditionals.Remove(add);
                }

                // Fresh ObservableCollections are filled from the copies and assigned as whole
                // properties rather than edited in place.
                ObservableCollection<RecipientInfo> newRecipients = new ObservableCollection<RecipientInfo>();
                ObservableCollection<RecipientInfo> newAdditionals = new ObservableCollection<RecipientInfo>();
                // 印刷受信者移動
                foreach (var recp in tmpRecipients)
                {
                    newRecipients.Add(recp);
                }

                foreach(var recp in tmpAdditionals)
                {
                    newAdditionals.Add(recp);
                }
                mViewModel.Recipients = newRecipients;
                mViewModel.AdditionalRecipients = newAdditionals;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Delete Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                // The reverse of Add: selected recipients move to the additional list, with no
                // verification step. As in Add, the view model's lists are copied and replaced
                // only at the end.
                List<RecipientInfo> tmpRecipients = new List<RecipientInfo>();
                List<RecipientInfo> tmpAdditionals = new List<RecipientInfo>();
                List<RecipientInfo> tmpSelectedRecipients = new List<RecipientInfo>();

                foreach (var recp in mViewModel.Recipients)
                {
                    tmpRecipients.Add(recp);
                }


                foreach (var additional in mViewModel.AdditionalRecipients)
                {
                    tmpAdditionals.Add(additional);
                }

                foreach (var recp in mViewModel.SelectedRecipients)
                {
                    tmpSelectedRecipients.Add(recp);
                }

                // 追加認証用証明書へ移動
                foreach (var recp in tmpSelectedRecipients)
                {
                    // Example: recipients [A, B, C] with B selected and additional [D] give
                    // recipients [A, C] and additional [D, B]. The name filter below applies
                    // before the lists are assigned.
                    tmpAdditionals.Add(recp);
                }

                // 一覧から削除
                foreach (var recp in tmpSelectedRecipients)
                {
                    tmpRecipients.Remove(recp);
                }

                ObservableCollection<RecipientInfo> newRecipients = new ObservableCollection<RecipientInfo>();
                ObservableCollection<RecipientInfo> newAdditionals = new ObservableCollection<RecipientInfo>();
                // 印刷受信者移動
                foreach (var recp in tmpRecipients)
                {
                    newRecipients.Add(recp);
                }

                // ローカル証明書ストアは表示しない。
                var localCertName = mContext.langMgr.LoadString(700);
                foreach (var recp in tmpAdditionals)
                {
                    if (recp.Name != localCertName)
                    {
                        newAdditionals.Add(recp);

                    }
                }
                mViewModel.Recipients = newRecipients;
                mViewModel.AdditionalRecipients = newAdditionals;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Detail Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Detail_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
                // The host window handle from the context is passed to DisplayCertDetail as the
                // parent window.
                IntPtr parentWindow = mContext.hWindow;
                mViewModel.DisplayCertDetail(parentWindow);

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }

        }

        /// <summary>
        /// Verify Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Verify_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
                // Verification of the recipient list is done entirely by the view model. Here an
                // exception is only logged, and the click otherwise has no further effect.
                mViewModel.VerifyRecipients();

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Recipientsリストを更新する
        /// </summary>
        public void UpdateUIRecipientList()
        {
            // Pass-through used by callers outside this control and by the Update button.
            mViewModel.UpdateUIRecipientList();

        }

        /// <summary>
        /// 印刷受信者リストが有効があるか
        /// </summary>
        /// <returns></returns>
        public bool IsEnablePrintTicketRecipients()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
            // Returns the view model's answer unchanged. SavePKIData calls it only after the print
            // ticket write has succeeded.
            var result = mViewModel.IsEnablePrintTicketRecipients(); 
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

            return result;

        }

        /// <summary>
        /// 印刷完了ダイアログ用PKIセキュリティ判定処理
        /// </summary>
        /// <returns>true : success、false : failure</returns>
        public bool CheckPKISecurityForComplitionDialog()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");
            // The recipient list is initialized and the later-setting flag hidden before
            // CheckPKISecuritySetting runs. The check receives false here, whereas
            // CheckPKISecurity passes the flag's current content.
            mViewModel.InitRecipientList();
            mViewModel.LaterSettingFlagVisibility = Visibility.Collapsed;
            var result = mViewModel.CheckPKISecuritySetting(false);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");

            return result;
        }

        /// <summary>
        /// 表示してる情報をPrintTicketやレジストリに反映させる（セキュリティ印刷用）
        /// </summary>
        /// <returns></returns>
        public SPDStatusCode SavePKIData()
        {
            // The three steps run in a fixed order: the print ticket write, the recipient check,
            // then building the PKCS#7 data. The first step that fails returns its own error code
            // and the later steps are skipped. An exception in any step is logged and turned into
            // EXCEPTION_UNKNOWN.
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // 変更したデータをプリントチケットに反映する。
                if (!SetPrintTicketRecipients())
                {
                    // 受信者設定情報のPrintTicket書き込みエラー
                    return SPDStatusCode.ERROR_SECDLG_PKI_SET_PRINTTICKET;
                }

                // 印刷受信者が一人でもいるか
                if (!IsEnablePrintTicketRecipients())
                {
                    // 受信者設定情報のValid受信者なし
                    return SPDStatusCode.ERROR_SECDLG_PKI_INVALID_RECIPIENT;
                }

                // 暗号化指示が行われた状態で、PKCS#7オブジェクト作成処理失敗
                if (!CreatePKISecurityData())
                {
                    //  ndis暗号化処理失敗
                    return SPDStatusCode.ERROR_SECDLG_PKI_CREATR_PKCS7OBJ;
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                return SPDStatusCode.SUCCESS;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception : {0}", ex.ToString());

                return SPDStatusCode.EXCEPTION_UNKNOWN;
            }

        }

        /// <summary>
        /// Later Setting Flag Visibilityプロパティ
        /// </summary>
        public Visibility LaterSettingFlag
        {
            // Both visibility properties pass straight through to the view model, so they also
            // require Init to have run.
            get => mViewModel.LaterSettingFlagVisibility;
            set { mViewModel.LaterSettingFlagVisibility = value; }
        }
        public Visibility CompletionPKIMessage
        {
            get => mViewModel.CompletionPKIMessageVisibility;
            set { mViewModel.CompletionPKIMessageVisibility = value; }
        }

        /// <summary>
        /// 設定内容の保存/ファイルの作成
        /// Okで閉じることが可能かを検証して返す。
        /// </summary>
        /// <returns></returns>
        public bool CheckPKISecurity()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // 受信者リストの初期化を実施
            mViewModel.InitRecipientList();

            // The recipient list is reinitialized first, and the view model's
            // LaterSettingFlagContent is passed as the argument. The result tells the caller
            // whether the dialog may close with OK.
            var result = mViewModel.CheckPKISecuritySetting(mViewModel.LaterSettingFlagContent);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return result;
        }

        public void PropertyUpdate()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // 受信者リストの初期化を実施
            mViewModel.InitRecipientList();

            // The recipient list is initialized before the view model refreshes its properties, so
            // the refresh sees the reinitialized list.
            mViewModel.PropertyUpdateSecurityPKI();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void Update_Button_Click(object sender, RoutedEventArgs e)
        {
            UpdateUIRecipientList();
        }



        #region Event
        /// <summary>
        /// Custom accessors relay the view model's event through this control. The receiver is
        /// attached to the view model when the backing delegate is still null as a handler is
        /// added, and detached once removing a handler leaves it null. Adding a handler before Init
        /// throws, because the view model is still null.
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
            // Passes the view model's flag value unchanged to this control's subscribers. The null
            // check covers the case where the last handler was just removed.
            mOnEventChangedPrintTicket?.Invoke(conflictedFlag);
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion // Event

        #region Member valuable
        /// <summary>
        /// Backing delegate for the custom event. A null value means there are no subscribers, and
        /// that is what the accessors test to decide when to attach or detach.
        /// </summary>
        private event Action<Int64> mOnEventChangedPrintTicket;
        #endregion // Member valuable
    }
}
