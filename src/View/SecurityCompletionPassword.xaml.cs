/*
 * Hosts the password entry panel, which takes a user password and its confirmation and validates
 * them before they are used. Init keeps the context for error messages and binds a view model, so
 * CheckUserPassword needs Init to have run. The checks run in a fixed order: empty user password,
 * confirmation mismatch, then user password equal to the owner password. The first failure shows
 * one localized error and returns false. SelectAll selects the whole field only while it holds
 * Define.DmyPasswordText, and the Loaded handler moves focus to the user password box.
 */
namespace SyvaVel.View
{
    /***********************************************************************/
    /// <summary>
    /// 暗号化完了(パスワード)クラス
    /// </summary>
    /***********************************************************************/
    public partial class SecurityCompletionPassword : System.Windows.Controls.UserControl
    {
        /*******************************************************************/
        // メンバ変数
        /*******************************************************************/
        /// <summary>
        /// ビューモデル
        /// </summary>
        SyvaVel.ViewModel.SecurityCompletionPasswordViewModel mViewModel;

        /// <summary>
        /// コンテキスト
        /// </summary>
        SyvaVel.Model.SPDContext mContext;

        /*******************************************************************/
        // メソッド
        /*******************************************************************/

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SecurityCompletionPassword()
        {
            // Required to initialize variables
            this.InitializeComponent();
        }

        /// <summary>
        /// 暗号化ダイアログの初期化
        /// </summary>
        /// <param name="context">コンテキスト</param>
        public void Init(SyvaVel.Model.SPDContext context)
        {
            // The context is kept for CheckUserPassword, which needs its language manager and
            // ShowErrorMessage to report errors.
            mContext = context;

            // モデル、ビュー、ビューモデルのデータバインド
            mViewModel = new SyvaVel.ViewModel.SecurityCompletionPasswordViewModel(context);
            DataContext = mViewModel;
        }

        /// <summary>
        /// PasswordBoxをクリック時に全選択、連続クリック時に通常の動作（選択解除）
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        public void SelectAll(object sender, object e)
        {
            // The cast assumes this handler is attached to a PasswordBox; any other sender throws
            // InvalidCastException.
            System.Windows.Controls.PasswordBox passElem = (System.Windows.Controls.PasswordBox)sender;
            // The field is selected only when it holds Define.DmyPasswordText; any other content
            // keeps its normal click behaviour.
            if (passElem.Password == SyvaVel.Model.Define.DmyPasswordText)
            {
                passElem.SelectAll();
            }
        }

        /// <summary>
        /// 暗号化ダイアログの入力チェック
        /// </summary>
        /// <returns>true:入力値に問題なし　false:入力値に問題あり</returns>
        public bool CheckUserPassword()
        {
            // This check comes first, so an empty password reports only the empty error, not a
            // mismatch as well.
            if (mViewModel.UserPasswordString.Length == 0)
            {
                SyvaVel.Model.SPDUtility.ShowErrorMessage(this.mContext, this.mContext.langMgr.LoadString(SyvaVel.Model.LanguageStringID.LOAD_SETTING_EMPTY_USER_PASSWORD));
                return false;
            }

            // The confirmation must match the user password before the owner comparison is made.
            if (!mViewModel.IsSameUserAndConfirmPassword())
            {
                SyvaVel.Model.SPDUtility.ShowErrorMessage(this.mContext, this.mContext.langMgr.LoadString(SyvaVel.Model.LanguageStringID.LOAD_SETTING_DIFFERENT_PASSWORD_ERR));
                return false;
            }

            // The test here is reversed compared with the check above: this one fails when the two
            // passwords are the same.
            if (mViewModel.IsSameUserAndOwnerPassword())
            {
                SyvaVel.Model.SPDUtility.ShowErrorMessage(this.mContext, this.mContext.langMgr.LoadString(SyvaVel.Model.LanguageStringID.LOAD_SETTING_EQUAL_USEROWNER_PASSWORD_ERR));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 画面ロード時にユーザーパスワード入力欄へフォーカスを設定
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void SecurityComplitionDialog_Password_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus is set when the panel loads, so the user can type the password without
            // clicking first.
            UserPasswordStringText.Focus();
        }
    }
}
