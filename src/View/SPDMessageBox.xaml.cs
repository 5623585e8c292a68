/*
 * Shows a message dialog whose icon, title and message come from a view model created in Init. The
 * caller constructs the window, which loads its XAML, and then calls Init with the content. Only
 * when the view model's own Init returns true is it set as DataContext, so the bindings never see
 * a half-initialised view model.
 */
using SyvaVel.Model;
using SyvaVel.ViewModel;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace SyvaVel.View
{
    /// <summary>
    /// SpdMessageBox.xaml の相互作用ロジック
    /// </summary>
    public partial class SPDMessageBox : Window
    {
        #region メンバー変数

        /// <summary>
        /// Stays null until Init passes its argument check. Each later Init call replaces it with a
        /// new instance.
        /// </summary>
        private SPDMessageBoxViewModel mViewModel;  // 各部の値、状態を管理するViewModelクラスの参照
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// XAMLコードから参照するため、引数なしのコンストラクタのみとする。
        /// </summary>
        public SPDMessageBox()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            InitializeComponent();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 初期化関数。
        /// ViewModelクラスの各メンバを初期化する
        /// 前提
        /// ・SpdContextインスタンスの生成が完了していること
        /// ・Window.InitializeComponent()が実行済みであること（XAML側で初期化済みのメンバがあること）
        /// </summary>
        /// <returns>true:各メンバの初期化に成功。false:各メンバの初期化に失敗</returns>
        public bool Init(SPDMessageIcon icon, string title, string message)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // A null title or message is rejected before any view model is created, so mViewModel
            // and DataContext keep their previous values.
            if (title == null || message == null)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid Args");
                return false;
            }

            bool ret = false;
            try
            {

                // ViewModelクラスのインスタンスを生成する
                mViewModel = new SPDMessageBoxViewModel();
                // ViewModelクラスのInitメソッドを実行し、各メンバを初期化する
                ret = mViewModel.Init(this, icon, title, message);

                // On a false result the new view model is still held in mViewModel but is not
                // bound, so the window keeps whatever DataContext it had before.
                if (ret == true)
                {
                    // Windowクラスのメンバ変数であるDataContextに、上記で初期化を実施したviewModelインスタンスを設定する
                    this.DataContext = mViewModel;
                }
            }
            catch (Exception ex)
            {
                // Any exception from creating or initialising the view model is logged as a
                // warning and reported as false. The END trace is skipped on this path, as it is
                // on the argument-error path.
                Log.WARNING(GetType().Name, MethodBase.GetCurrentMethod().Name, "Warning,{0}", ex.ToString());
                return false;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return ret;
        }
        #endregion
    }
}
