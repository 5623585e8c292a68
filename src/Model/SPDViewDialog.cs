/*
 * Shows a modeless message box through one shared manager, and defines a row type for conflict
 * messages. The static Show passes the message through SPDUtility.DeleteMessageAccessKey, then
 * hands it to the single SPDManageModelessMessageBox instance. The manager keeps the current
 * SPDMessageBox and a shown flag, and closes the box it last showed before opening another. Both
 * fields are cleared either by its own Close or by the box's Closed event.
 */
using System.Reflection;
using SPDUILib;
using SyvaVel.View;
using System.Windows;

namespace SyvaVel.Model
{
	// Do not remove or add member defined as public.

    /// <summary>
    /// SPDハードウェア提供拡張機能で使用するメッセージボックス表示クラス
    /// </summary>
	public static class SPDModelessMessageBox
	{
		/// <summary>
		/// Returns the manager's result, which is false when Init fails or when an exception is
		/// caught while building the box.
		/// </summary>
		public static bool Show(Window ownerWindow, SPDMessageIcon icon, string title, string message)
		{
			Log.TRACE("SPDModelessMessageBox", MethodInfo.GetCurrentMethod().Name, "START");

			message = SPDUtility.DeleteMessageAccessKey(message);

			bool ret = SPDManageModelessMessageBox.MessageBox.Show(ownerWindow, icon, title, message);

			Log.TRACE("SPDModelessMessageBox", MethodInfo.GetCurrentMethod().Name, "END");
			return ret;						
		}
	}

    /// <summary>
    /// モードレスのメッセージボックスの管理クラス
    /// </summary>
	public class SPDManageModelessMessageBox
	{
		/// <summary>
		/// Mamageクラス(唯一の実体)
		/// </summary>
		private static readonly SPDManageModelessMessageBox mManage
					= new SPDManageModelessMessageBox();
		
		// メッセージボックスクラス
		private SPDMessageBox mMessageBox = null;
		
		// 表示中かどうか
		private bool mbShowMessageBox = false;

		/// <summary>
		/// マネージャーを取得
		/// </summary> 
		public static SPDManageModelessMessageBox MessageBox
		{
			// The static readonly initializer creates the instance, so every caller shares one box
			// and one shown flag.
			get { return mManage; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary> 
		public SPDManageModelessMessageBox()
		{

		}

		/// <summary>
		/// デストラクタ
		/// </summary> 
		~SPDManageModelessMessageBox()
		{
			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

			// メッセージボックスを消しておく
			Close();

			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
		}


		/// <summary>
		/// メッセージボックスを表示
		/// </summary>
		/// <param name="ownerWindow">オーナーウィンドウ</param>
		/// <param name="icon">アイコン</param>
		/// <param name="title">タイトル</param>
		/// <param name="message">メッセージ</param>
		/// <returns>ボタンボックスのコントロール配置、メッセージ描画に成功したらtrue</returns>
		public bool Show(Window ownerWindow, SPDMessageIcon icon, string title, string message)
		{
			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

			// A second call replaces the box already shown instead of opening a second one.
			if (mbShowMessageBox)
			{
				// 既に表示中なら閉じる
				Close();
			}

			bool ret = false;

			// Any exception while creating, wiring, initialising or showing the box is logged as a
			// warning and returns false, which skips the END trace.
			try
			{
				// メッセージボックスを表示
				mMessageBox = new SPDMessageBox();
				mMessageBox.Owner = ownerWindow;
				// The handler is attached before showing, so when the user closes the box,
				// ModelessMessageClosed clears the manager's fields.
				mMessageBox.Closed += new System.EventHandler(ModelessMessageClosed);

				// 確認メッセージ表示
				ret = mMessageBox.Init(icon, title, message);

				// 描画に成功したら表示
				if (ret)
				{
					// The box is shown only when Init succeeded. On failure the flag stays false,
					// and the next Show does not call Close.
					mMessageBox.Show();
					mbShowMessageBox = true;
				}
			}
			catch (System.Exception ex)
			{
				Log.WARNING(GetType().Name, MethodInfo.GetCurrentMethod().Name, 
                            "Warning,{0}", ex.ToString());
				return false;
			}

			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");	
			return ret;						
		}
		
		/// <summary>
		/// クローズ
		/// </summary>
		private void Close()
		{
			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

			if (mMessageBox != null)
			{
				// The handler is detached before Close so that ModelessMessageClosed does not run
				// for a box the manager dismisses itself. Removal works because the new delegate
				// has the same target and method as the one added.
				mMessageBox.Closed -= new System.EventHandler(ModelessMessageClosed);
				mMessageBox.Close();
				mMessageBox = null;
			}

			mbShowMessageBox = false;
			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
		}

        /// <summary>
        /// Mesgeboxxが閉じられた場合のイベント
        /// </summary>
        /// <param name="sender">送信先オブジェクト</param>
        /// <param name="e">イベントオブジェクト</param>
		public void ModelessMessageClosed(object sender, System.EventArgs e)
		{

			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "START");

			// Clearing the flag and reference here means the next Show does not try to close a box
			// that is already gone.
			mbShowMessageBox = false;
			mMessageBox.Closed -= new System.EventHandler(ModelessMessageClosed);
			mMessageBox = null;

			Log.TRACE(GetType().Name, MethodInfo.GetCurrentMethod().Name, "END");
		}
	}
	
    /// <summary>
    /// コンフリクトメッセージのリストで使用するクラス
    /// </summary>
	public class ConflictErrorMessage
	{
		/// <summary>
		/// 項目識別子
		/// </summary>
		public SPDUILib.PrintTicket.SettingIdentifier item { get; set; }

		/// <summary>
		/// 項目名
		/// </summary>
		public string itemName { get; set; }

		/// <summary>
		/// 項目名(アンダーライン無し)
		/// </summary>
		public string itemNameNoUnderLine
		{
			get
			{
				// Recomputed from itemName on every read, so it follows later changes to itemName.
				return SPDUtility.DeleteMessageAccessKey(itemName);
			}
		}

		/// <summary>
		/// ローカルエリア名
		/// </summary>
		public string localAreaName { get; set; }

		/// <summary>
		/// エラーメッセージ
		/// </summary>
		public string errorMessage { get; set; }
	}
}
