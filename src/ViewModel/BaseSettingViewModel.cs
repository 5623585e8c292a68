/*
 * Backs the output-settings page of the print settings screen. Each bindable property reads its
 * value from mContext.ticket on get and writes it back with ticket.Set on set, so for most
 * settings the ticket, not a field, holds the current value. After a write, UpdatePrintTicket
 * fetches the ticket's conflict flags, raises OnEventChangedPrintTicket with them and passes them
 * to the ConflictList child view. Combo-box lists are rebuilt on every read of their *Content
 * property; while that runs, mIsUpdateList is true, which makes the matching *Selected getter
 * return a cached index and its setter skip ticket writes. The output folder is the one setting
 * kept locally in mOutputPath: ResetFilePath loads it, and in this class only
 * SetPrintTicketForFilePath writes it back, so CheckInvalidValue must run to commit it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using SPDUILib.PrintTicket;
using SyvaVel.LangResource;
using SyvaVel.Model;
using SyvaVel.View;

namespace SyvaVel.ViewModel
{
	/// <summary>
	/// 印刷設定画面のViewModelクラス
	/// </summary>
	internal class BaseSettingViewModel : ViewModelBase
	{
		/// <summary>
		/// UI動作全体で共通する変数を格納したクラス
		/// </summary>
		private SPDContext mContext;

		/// <summary>
		/// ConflictListを提供するビュー
		/// </summary>
		private ConflictList mConflictListView;

		/// <summary>
		/// UIを更新中かどうかを示すフラグ
		/// </summary>
		private bool mIsUpdateList;
		/// <summary>
		/// PDFバージョン設定UIの有効無効状態を決定するための
		/// フラグ
		/// </summary>
		private bool mbIsChangePDFVersionSelectedID = true;

		/// <summary>
		/// カスタムパスGET値
		/// </summary>
		private string customPath = "";
		/// <summary>
		/// 出力項目を表示するためのデータ
		/// </summary>
		private string mOutputPath = "";

		/// <summary>
		/// 印刷設定画面のViewModelクラスのコンストラクタ
		/// </summary>
		public BaseSettingViewModel(SPDContext context)
		{
			// Order matters here: mContext has to be assigned before the ConflictList is
			// initialised, the lists are built and ResetFilePath runs, because each of them reads
			// from it. The lists created here are only the starting contents; each *Content getter
			// later rebuilds them.
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// UI動作全体で共通する変数を格納したクラス
			mContext = context;

			// ConflictListを提供するビュー
			this.mConflictListView = new ConflictList();
			// ConflictListを提供するビューの初期化
			this.mConflictListView.Init(mContext, ManageSettingItems.GetLocalManageList(LOCAL_NAVIGATION.BASESETTING));

			// カスタムパス設定ボタンのコマンドに実処理を設定
			this.OutputPathCustomBrowseButtonCommand = new DelegateCommand(this.OnOutputPathCustomBrowseButton);

			// PDFバージョンコンボボックスに表示する項目リストを作成
			this.mPdfVersionList = SPDUtility.GetViewContentList(ParamDefResourceMap.PDFVersion, mContext);
			// カラーモードコンボボックスに表示する項目リストを作成
			this.mColorTypeList = SPDUtility.GetViewContentList(ParamDefResourceMap.ColorType, mContext);
			// 出力先コンボボックスに表示する項目リストを作成
			this.mOutputPathList = SPDUtility.GetViewContentList(ParamDefResourceMap.OutputPath, mContext);
			// 自動上書き保存設定コンボボックスに表示する項目リストを作成
			this.mOverwriteTypeList = SPDUtility.GetViewContentList(ParamDefResourceMap.OverWriteType, mContext);
			// ファイル名へ日時を追加コンボボックスに表示する項目リストを作成
			this.mAddDateFileNameList = SPDUtility.GetViewContentList(ParamDefResourceMap.AddNameDate, mContext);

			// 出力先予約値を作成
			ResetFilePath();

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
		}

		/// <summary>
		/// 出力先予約値更新を行います
		/// </summary>
		public void ResetFilePath()
		{
			// Replaces mOutputPath with the ticket's OutputDestDirection value, so any path typed
			// or browsed in this view but not yet committed is discarded.
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// 出力先をPrintTicketから取得
			mContext.ticket.Get(SettingIdentifier.OutputDestDirection, ref this.mOutputPath);

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
		}

		/// <summary>
		/// 読込ボタン押下時
		/// </summary>
		public void Imported()
		{
			// After settings are loaded, the ticket holds a new destination, so the local copy is
			// refreshed. The other settings need no step here because their getters read the
			// ticket directly.
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// 出力先予約値を作成
			ResetFilePath();

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
		}

		/// <summary>
		/// 出力先設定のPrintTicket設定を行います
		/// </summary>
		/// <returns></returns>
		public long SetPrintTicketForFilePath()
		{
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// result gathers error bits; it stays 0 when the save dialog is on or when the path
			// was checked and written.
			long result = 0;
			long ret = 0;
			long ct = 0;
			int outputType = 0;

			// ShowSaveDialog 0 means output goes to a fixed folder. When it is 1 the path is
			// neither validated nor written, and 0 is returned.
			mContext.ticket.Get(SettingIdentifier.ShowSaveDialog, ref outputType);
			if (outputType == 0)
			{
				// 固定ファイル出力の時のみ、実行する
				bool check = true;
				// デスクトップ、書類の場合は権限チェックを行わない
				if (mOutputPath != "%DESKTOP%" && mOutputPath != "%MYDOCUMENT%")
				{
					// 格納フォルダが存在する場合はチェックし、結果を格納
					check = SPDUtility.HasPermission(mOutputPath, SPDUtility.SPDRight.Write);
				}

				// 出力フォルダの存在チェック
				ret = 0;
				// Set is attempted only when the write-permission check passed. The two
				// placeholder values skip that check and go straight to Set.
				if (check)
				{
					ret = mContext.ticket.Set(SettingIdentifier.OutputDestDirection, this.mOutputPath, ref ct);
				}

				// 現在選択中のフォルダが存在しない場合があるためチェック処理実施
				if (!check || ret != 0)
				{
					// 出力先がない場合はここに入る
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "No Permission or No Exist,{0}", this.mOutputPath);
					// Both bits are ORed in, so a caller can test either the general path error or
					// the output-path one. When the permission check fails, Set is never called
					// and the ticket keeps its previous destination.
					result = result | SPDPtErrMessage.INVALID_CHECK_LIST_PATH | SPDPtErrMessage.INVALID_CHECK_LIST_PATH_OUTPUTPATH;
				}
			}

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

			return result;
		}

		/// <summary>
		/// 不正値を確認し、修正し、期待する動作を行う
		/// </summary>
		public long CheckInvalidValue()
		{
			// The output path is the only value checked here, so the returned bit mask is exactly
			// the one from SetPrintTicketForFilePath.
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// 出力先の値を修正
			long result = SetPrintTicketForFilePath();

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

			return result;
		}

		/// <summary>
		/// PrintTicketがConflictした場合に、
		/// 投げ込まれたFlagを再度取得し、結果を反映します
		/// </summary>
		private void UpdatePrintTicket()
		{
			// Steps in order: conflicts are computed after the caller's Set; the parent is told
			// first through the event; the child view then gets the same flags and recomputes its
			// control states; last, the ConflictListView notice makes bindings re-read the view.
			// Most setters call this even when their own Set returned an error, so the conflict
			// display follows whatever the ticket now holds.
			long conflictedFlag = 0;
			// 現在のPrintTicket設定値の不正項目を取得しFlagとして保存
			mContext.ticket.ValidateConflict(ref conflictedFlag);
			// 投げ込まれたFlagを上位へ引き渡し
			OnEventChangedPrintTicketReceiver(conflictedFlag);
			// Conflictの状態をConflictListを提供するビューに反映
			mConflictListView.SetConflictFlag(conflictedFlag);
			// ConflictListを提供するビューのコントロールの状態(Enable/Disable)を更新
			mConflictListView.PropertyUpdate();
			// ConflictListを提供するビューの反映
			OnPropertyChanged("ConflictListView");
		}

		/// <summary>
		/// ConflictListを提供するビューのコントロールの状態(Enable/Disable)を更新します
		/// </summary>
		/// <remarks>冗長だけど、役割を考えるとここで更新することがしっくりくるため</remarks>
		public void PropertyUpdateChildView()
		{
			// Does the same conflict refresh as UpdatePrintTicket but raises neither
			// OnEventChangedPrintTicket nor the ConflictListView change notice. Outside code can
			// therefore sync the child view without the parent being notified again.
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// 現在のPrintTicket設定値の不正項目を取得しFlagとして保存
			long conflictedFlag = 0;
			mContext.ticket.ValidateConflict(ref conflictedFlag);
			// Conflictの状態をConflictListを提供するビューに反映
			mConflictListView.SetConflictFlag(conflictedFlag);
			// ConflictListを提供するビューのコントロールの状態(Enable/Disable)を更新
			mConflictListView.PropertyUpdate();

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
		}

		/// <summary>
		/// 変更検知イベント
		/// </summary>
		private event Action<long> mOnEventChangedPrintTicket;

		/// <summary>
		/// 変更検知イベント
		/// </summary>
		public event Action<long> OnEventChangedPrintTicket
		{
			// The public event only forwards subscriptions to the private
			// mOnEventChangedPrintTicket, with trace logging around each call. Handlers receive
			// the conflict flag produced by ValidateConflict.
			add { Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START"); mOnEventChangedPrintTicket += value; Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END"); }
			remove { Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START"); mOnEventChangedPrintTicket -= value; Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END"); }
		}

		/// <summary>
		/// 変更検知イベント
		/// </summary>
		private void OnEventChangedPrintTicketReceiver(long conflictedFlag)
		{
			// The null-conditional Invoke makes this do nothing when no handler has subscribed.
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// 変更検知イベントにConflictのFlagを通知
			mOnEventChangedPrintTicket?.Invoke(conflictedFlag);

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
		}

		#region 出力設定
		/// <summary>
		/// ConflictListを提供するビュー
		/// </summary>
		public ConflictList ConflictListView { get { return this.mConflictListView; } }

		/// <summary>
		/// 【出力設定】テキスト(ラベル)
		/// </summary>
		public string OutputSettingLabel
		{
			get
			{
				// Labels are looked up through mContext.langMgr on every read and are not cached,
				// so they follow whatever language that manager currently serves.
				string retStr = mContext.langMgr.LoadString(128);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 【出力オプション】テキスト(ラベル)
		/// </summary>
		public string OutputOptionLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(150);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// PDFバージョン設定UIの有効無効状態を決定するための
		/// フラグを公開する用のプロパティ
		/// </summary>
		public bool IsChangePDFVersionSelectedID
		{
			get
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", this.mbIsChangePDFVersionSelectedID);
				return this.mbIsChangePDFVersionSelectedID;
			}
			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
				// Only PDFVersionSelected's setter changes this flag: true after an accepted
				// version change, false after a rejected one. It starts as true.
				mbIsChangePDFVersionSelectedID = value;
				// 反映処理
				OnPropertyChanged("IsChangePDFVersionSelectedID");
			}
		}
		#endregion

		#region PDFバージョン
		/// <summary>
		/// PDFバージョン(リストボックス)用の項目
		/// </summary>
		private int mPDFVersionSelectedID;

		/// <summary>
		/// PDFバージョン(リストボックス)用の項目
		/// </summary>
		private ObservableCollection<ViewContent> mPdfVersionList;

		/// <summary>
		/// 【PDFバージョン】テキスト(ラベル)
		/// </summary>
		public string PDFVersionLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(129);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// PDFバージョンリストボックスに表示する項目
		/// </summary>
		public ObservableCollection<ViewContent> PDFVersionContent
		{
			get
			{
				// UI更新前に起動
				this.mIsUpdateList = true;

				// 表示リストを新規作成し表示を更新します。
				ObservableCollection<ViewContent> listData = SPDUtility.GetViewContentList(ParamDefResourceMap.PDFVersion, this.mContext);
				// defLen is the count of the old items, taken before the new items are merged into
				// mPdfVersionList. The loop below removes that many entries from the front, which
				// leaves only the items built here.
				int defLen = this.mPdfVersionList.Count;
				SPDUtility.AddViewContentList(listData, ref this.mPdfVersionList);
				// With mIsUpdateList true, += reads the cached mPDFVersionSelectedID, and the
				// setter stores the sum without touching the ticket. Example: 3 old items, 3 new
				// items, index 1 selected. The index becomes 4; removing the 3 old items from the
				// front then moves that entry back to position 1.
				this.PDFVersionSelected += listData.Count();
				for (int i = 0; i < defLen; ++i)
				{
					// Always removing at 0, defLen times, drops the entries that were in the list
					// before the merge, as long as AddViewContentList placed them ahead of the new
					// ones.
					this.mPdfVersionList.RemoveAt(0);
				}

				// UI更新処理の解除
				this.mIsUpdateList = false;
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mPdfVersionList.Count.ToString());
				return mPdfVersionList;
			}
		}

		/// <summary>
		/// PDFバージョンリストボックスで選択したインデックス
		/// </summary>
		public int PDFVersionSelected
		{
			get
			{
				int ret = 0;
				// Outside a list rebuild, the index is worked out from the ticket rather than from
				// whatever the UI last set.
				if (!this.mIsUpdateList)
				{
					string value = "";
					// 現在の値をPrintTicketから取得
					long result = mContext.ticket.Get(SettingIdentifier.PDFVersion, ref value);
					if (result != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
					}

					// 表示しているリストから何番目に取得した値が表示されているか確認
					ret = 0;
					foreach (var item in this.mPdfVersionList)
					{
						// The ticket's version string is converted by GetUIPDFVersion and compared
						// with each item's Value. ret counts the items passed before a match.
						if (item.Value == SPDUtility.GetUIPDFVersion(value))
						{
							break;
						}
						++ret;
					}
					// With no match, ret ends equal to Count, one past the last index. It is
					// logged but still cached and returned.
					if (ret >= this.mPdfVersionList.Count)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
					}
					// Caching here is what the += in PDFVersionContent reads during the next
					// rebuild.
					this.mPDFVersionSelectedID = ret;
				}
				else
				{
					// UIの更新処理中の場合はUIの更新前の値を返す
					ret = this.mPDFVersionSelectedID;
				}
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", ret.ToString());
				return ret;
			}

			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				// The index is cached first, so it is kept even when the ticket is not changed
				// below.
				this.mPDFVersionSelectedID = value;
				// ActionOnChangedPDFVersion uses the chosen item's Value to decide whether the
				// change goes ahead. When it returns false, no conflict refresh runs, and the
				// PropertyChanged below makes the control call the getter again, which derives the
				// index from whatever version the ticket then holds.
				if (!this.mIsUpdateList)
				{
					// PDFVersionによる特別な動作を行います
					if (SPDUtility.ActionOnChangedPDFVersion(this.mContext, this.mPdfVersionList[value].Value))
					{
						// PDFバージョン設定UIを有効にする
						this.IsChangePDFVersionSelectedID = true;
						// コンボボックスの項目が変更された場合のみ書き込みを行う
						// 結果は投げ込まれたFlagを再度取得し、結果を反映する
						UpdatePrintTicket();
					}
					else
					{
						// 前の値ままにしておきたいので、
						// 前の値をmPDFVersionSelectedIDにセットしないで、更新する
						this.IsChangePDFVersionSelectedID = false;
					}
				}
				// UIのUpdateを通知
				OnPropertyChanged("PDFVersionSelected");
			}
		}
		#endregion

		#region カラーモード
		/// <summary>
		/// カラーモード(リストボックス)用の項目
		/// </summary>
		private int mColorTypeSelectedID;

		/// <summary>
		/// カラーモード(リストボックス)用の項目
		/// </summary>
		private ObservableCollection<ViewContent> mColorTypeList;

		/// <summary>
		/// 【カラーモード】テキスト(ラベル)
		/// </summary>
		public string ColorTypeLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(136);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// カラーモードリストボックスに表示する項目
		/// </summary>
		public ObservableCollection<ViewContent> ColorTypeContent
		{
			get
			{
				// UI更新前に起動
				this.mIsUpdateList = true;

				// 表示リストを新規作成し表示を更新します。
				ObservableCollection<ViewContent> listData = SPDUtility.GetViewContentList(ParamDefResourceMap.ColorType, this.mContext);
				// Same rebuild as PDFVersionContent: count the old items, merge in the new ones,
				// shift the cached index by the new item count while mIsUpdateList blocks ticket
				// writes, then remove the old items from the front.
				int defLen = this.mColorTypeList.Count;
				SPDUtility.AddViewContentList(listData, ref this.mColorTypeList);
				this.ColorTypeSelected += listData.Count();
				for (int i = 0; i < defLen; ++i)
				{
					this.mColorTypeList.RemoveAt(0);
				}

				// UI更新処理の解除
				this.mIsUpdateList = false;
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mColorTypeList.Count.ToString());
				return this.mColorTypeList;
			}
		}

		/// <summary>
		/// カラーモードリストボックスで選択したインデックス
		/// </summary>
		public int ColorTypeSelected
		{
			get
			{
				int ret = 0;
				if (!this.mIsUpdateList)
				{
					// 現在のPrintTicket設定値の取得
					int value = 0;
					long result = mContext.ticket.Get(SettingIdentifier.ColorType, ref value);
					if (result != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
					}

					// GetIndexOfViewContent turns the ticket's ColorType value into a list
					// position. A negative result is logged and returned unchanged. This getter,
					// unlike the PDF one, does not store the index in mColorTypeSelectedID.
					ret = SPDUtility.GetIndexOfViewContent(this.mColorTypeList, value);
					if (ret < 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
					}
				}
				else
				{
					// UIの更新処理中の場合はUIの更新前の値を返す
					ret = this.mColorTypeSelectedID;
				}
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", ret.ToString());
				return ret;
			}

			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				// value must be a valid index into mColorTypeList. The item's Value, not the
				// index, is what gets written to the ticket.
				this.mColorTypeSelectedID = value;
				if (!this.mIsUpdateList)
				{
					// カラーモード設定の書き込み
					long ct = 0;
					long ret = mContext.ticket.Set(SettingIdentifier.ColorType, this.mColorTypeList[value].Value, ref ct);
					if (ret != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mColorTypeList[value].Value.ToString(), ret.ToString());
						// On failure the user sees a message built from the setting, the value and
						// the error code; the conflict refresh still runs afterwards.
						SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.ColorType, this.mColorTypeList[value].Value, ret);
					}

					// 結果は投げ込まれたFlagを再度取得し、結果を反映する
					UpdatePrintTicket();

				}
				// UIのUpdateを通知
				OnPropertyChanged("ColorTypeSelected");
			}
		}
		#endregion

		#region 出力先
		/// <summary>
		/// 出力先(リストボックス)用の項目
		/// </summary>
		private int mOutputPathSelectedID;

		/// <summary>
		/// 出力先(リストボックス)用の項目
		/// </summary>
		private ObservableCollection<ViewContent> mOutputPathList;

		/// <summary>
		/// 【出力先】テキスト(ラベル)
		/// </summary>
		public string OutputPathLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(140);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 出力先リストボックスに表示する項目
		/// </summary>
		public ObservableCollection<ViewContent> OutputPathContent
		{
			get
			{
				// UI更新前に起動
				this.mIsUpdateList = true;

				// バッチ実行時
				int batType = 0;
				// BatchMode 1 changes which destinations are offered in the list.
				long ret2 = mContext.ticket.Get(SettingIdentifier.BatchMode, ref batType);
				if (ret2 != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret2.ToString());
				}

				// 値と項目の整合を取る
				List<ResourceMap> resoruceList = new List<ResourceMap> (ParamDefResourceMap.OutputPath);
				// In batch mode the entry with Value 0 is dropped; in OutputPathSelected's setter,
				// that value is the one that turns the save dialog on.
				if (batType == 1)
				{
					// 指定ファイル出力を削除
					resoruceList.RemoveAll(x => x.Value == 0);
				}

				// 表示リストを新規作成し表示を更新します。
				ObservableCollection<ViewContent> listData = SPDUtility.GetViewContentList(resoruceList, this.mContext);
				int defLen = mOutputPathList.Count;
				SPDUtility.AddViewContentList(listData, ref this.mOutputPathList);
				// Same shift of the cached index and front removal as in PDFVersionContent.
				this.OutputPathSelected += listData.Count();
				for (int i = 0; i < defLen; ++i)
				{
					this.mOutputPathList.RemoveAt(0);
				}

				// UI更新処理の解除
				this.mIsUpdateList = false;
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mOutputPathList.Count.ToString());
				return mOutputPathList;
			}

		}
		/// <summary>
		/// 出力先リストボックスで選択したインデックス
		/// </summary>
		public int OutputPathSelected
		{
			get
			{
				int ret = 0;
				if (!this.mIsUpdateList)
				{
					// 保存ダイアログ表示設定の取得
					int outputType = 0;
					// The selection is derived from two sources: the ticket's ShowSaveDialog
					// setting and the local mOutputPath.
					long ret2 = mContext.ticket.Get(SettingIdentifier.ShowSaveDialog, ref outputType);
					if (ret2 != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get ShowSaveDialog Error,{0}", ret2.ToString());
					}

					int value_output = 0;
					// Mapping: save dialog on gives 0; %DESKTOP% gives 1; %MYDOCUMENT% gives 2;
					// any other path gives 3. This mirrors the switch in the setter below.
					if (outputType == 1)
					{
						// 保存ダイアログ表示
						value_output = 0;
					}
					else
					{
						switch (mOutputPath)
						{
							case "%DESKTOP%":
								// デスクトップ
								value_output = 1;
								break;

							case "%MYDOCUMENT%":
								// マイドキュメント
								value_output = 2;
								break;

							default:
								// カスタム
								value_output = 3;
								break;
						}
					}

					// The value is then turned into a list index. If GetIndexOfViewContent reports
					// it missing with a negative result, that is logged and returned as is.
					ret = SPDUtility.GetIndexOfViewContent(this.mOutputPathList, value_output);
					if (ret < 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value_output.ToString());
					}
				}
				else
				{
					// UIの更新処理中の場合はUIの更新前の値を返す
					ret = this.mOutputPathSelectedID;
				}
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", ret.ToString());
				return ret;
			}

			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				// The index is cached before anything else, so the rebuild in OutputPathContent
				// can read it while mIsUpdateList is true.
				this.mOutputPathSelectedID = value;
				if (!this.mIsUpdateList)
				{
					// 出力先設定の書き込み + local変数にも格納
					long ct1 = 0;
					bool flag = false;
					string outputString2 = "";
					// Values 0 and 3 both restore customPath, the last non-placeholder path seen
					// by OutputPathString's getter; only 0 also sets flag, which turns the save
					// dialog on. A value outside 0 to 3 leaves outputString2 empty.
					switch (mOutputPathList[value].Value)
					{
						case 0:
							flag = true;
							outputString2 = customPath;
							break;

						case 1:
							outputString2 = "%DESKTOP%";
							break;

						case 2:
							outputString2 = "%MYDOCUMENT%";
							break;

						case 3:
							outputString2 = customPath;
							break;
					}

					// Only ShowSaveDialog is written here. The folder itself reaches the ticket
					// later, through SetPrintTicketForFilePath reading mOutputPath.
					long result2 = mContext.ticket.Set(SettingIdentifier.ShowSaveDialog, flag ? 1 : 0, ref ct1);
					// mOutputPath changes only when this write succeeded, so a failed write leaves
					// the local path as it was.
					if (result2 != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set ShowSaveDialog Error,{0},{1}", flag.ToString(), result2.ToString());
						SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.ShowSaveDialog, flag ? 1 : 0, result2);
					}
					else
					{
						// BaseSettingViewModel用のLocal変数にPrintTicketで指定した値を格納
						mOutputPath = outputString2;
					}

					// 結果は投げ込まれたFlagを再度取得し、結果を反映する
					UpdatePrintTicket();
				}
				// UIのUpdateを通知
				// コンボボックスの選択により有効無効が変わるボタンが存在するので、通知を行う
				OnPropertyChanged("OutputPathSelected");
				// The path text and the text box visibility depend on mOutputPath and
				// ShowSaveDialog, both of which may have just changed, so their bindings are
				// notified as well.
				OnPropertyChanged("OutputPathString");
				OnPropertyChanged("OutputPathTextBox_Visibility");
			}
		}

		/// <summary>
		/// 出力先のパス文字列
		/// </summary>
		public string OutputPathString
		{
			get
			{
				// Reading the path has a side effect: any value other than the two placeholders is
				// stored in customPath. Example: with mOutputPath D:\Work, a read stores it.
				// Choosing the desktop then sets %DESKTOP% but leaves customPath alone, so
				// choosing custom again brings back D:\Work.
				switch (this.mOutputPath)
				{
					case "%DESKTOP%":
						break;

					case "%MYDOCUMENT%":
						break;
					default:
						// 指定時のみ実行
						customPath = this.mOutputPath;
						break;
				}
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", this.mOutputPath);
				return this.mOutputPath;
			}

			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
				// The value is stored before the permission check, so a folder without write
				// access is still kept and the user only sees an error message. The ticket is not
				// written here.
				this.mOutputPath = value;
				if (!SPDUtility.HasPermission(value, SPDUtility.SPDRight.Write))
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "No Permission or No Exist,{0}", value);
					SPDUtility.ShowErrorMessage(
						mContext,
						mContext.langMgr.LoadString(558));
				}
				// UIのUpdateを通知
				OnPropertyChanged("OutputPathString");
			}
		}

		/// <summary>
		/// 出力先設定：パス入力ボックスの表示・非表示状態
		/// </summary>
		public Visibility OutputPathTextBox_Visibility
		{
			get
			{
				// 保存ダイアログ表示設定の取得
				int outputType = 0;
				long ret = mContext.ticket.Get(SettingIdentifier.ShowSaveDialog, ref outputType);
				if (ret != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get ShowSaveDialog Error,{0}", ret.ToString());
				}

				bool flag;
				// The text box is shown only for a custom folder. It is collapsed when the save
				// dialog is on or when the path is one of the two placeholders.
				if (outputType == 1)
				{
					// 保存ダイアログ表示
					flag = false;
				}
				else
				{
					switch (mOutputPath)
					{
						case "%DESKTOP%":
							// デスクトップ
							flag = false;
							break;

						case "%MYDOCUMENT%":
							// マイドキュメント
							flag = false;
							break;

						default:
							// カスタム
							flag = true;
							break;
					}
				}

				Visibility retVal = (flag) ? Visibility.Visible : Visibility.Collapsed;
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal.ToString());
				return retVal;
			}
		}

		/// <summary>
		/// 【カスタムパス設定】テキストボックス：最大文字長
		/// </summary>
		public int OutputPathMaxLen
		{
			get
			{
				// The limit is a fixed 259; it is not taken from the ticket or the context.
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", 259.ToString());
				return 259;
			}
		}

		/// <summary>
		/// 【カスタムパス設定】ボタン(参照…ボタン)：ボタンテキスト
		/// </summary>
		public string OutputPathCustomBrowseButtonContent
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(485);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 【カスタムパス設定】ボタン(参照…ボタン)
		/// </summary>
		public ICommand OutputPathCustomBrowseButtonCommand { get; private set; }

		/// <summary>
		/// 【カスタムパス設定】ボタン(参照…ボタン)押下時
		/// </summary>
		private void OnOutputPathCustomBrowseButton()
		{
			// The chosen folder goes through OutputPathString's setter, so it gets the same
			// write-permission check, error message and change notice as typed input. Cancelling
			// the dialog changes nothing.
			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

			// BrowserDialogを生成
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// FolderBrowserDialogの説明文を設定
			dialog.Description = mContext.langMgr.LoadString(690);
			// FolderBrowserDialogの新規作成ボタンの表示有無設定
			dialog.ShowNewFolderButton = false;
			// ルートフォルダの設定
			dialog.RootFolder = Environment.SpecialFolder.MyComputer;
			// ダイアログを表示
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "Selected Path,{0}", dialog.SelectedPath);
				this.OutputPathString = dialog.SelectedPath;

			}
			// FolderBrowserDialogを解放
			dialog.Dispose();

			Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

		}
		#endregion

		#region 上書き保存の動作
		/// <summary>
		/// 上書き保存の動作(リストボックス)用の項目
		/// </summary>
		private int mOverwriteTypeSelectedID;

		/// <summary>
		/// 上書き保存の動作(リストボックス)用の項目
		/// </summary>
		private ObservableCollection<ViewContent> mOverwriteTypeList;

		/// <summary>
		/// 【上書き保存の動作】テキスト(ラベル)
		/// </summary>
		public string OverwriteTypeLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(145);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 上書き保存の動作リストボックスに表示する項目
		/// </summary>
		public ObservableCollection<ViewContent> OverWriteTypeContent
		{
			get
			{
				// UI更新前に起動
				this.mIsUpdateList = true;

				// バッチ実行時
				int batType = 0;
				// As in OutputPathContent, batch mode 1 removes the Value 0 entry from a copy of
				// the resource map before the list is rebuilt.
				long ret2 = mContext.ticket.Get(SettingIdentifier.BatchMode, ref batType);
				if (ret2 != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", ret2.ToString());
				}

				// 値と項目の整合を取る
				List<ResourceMap> resoruceList = new List<ResourceMap> (ParamDefResourceMap.OverWriteType);
				if (batType == 1)
				{
					// 値0の項目を削除
					resoruceList.RemoveAll(x => x.Value == 0);
				}

				// 表示リストを新規作成し表示を更新します。
				ObservableCollection<ViewContent> listData = SPDUtility.GetViewContentList(resoruceList, this.mContext);
				int defLen = this.mOverwriteTypeList.Count;
				SPDUtility.AddViewContentList(listData, ref this.mOverwriteTypeList);
				// Same cached-index shift and front removal as in the other *Content getters.
				this.OverWriteTypeSelected += listData.Count();
				for (int i = 0; i < defLen; ++i)
				{
					this.mOverwriteTypeList.RemoveAt(0);
				}

				// UI更新処理の解除
				this.mIsUpdateList = false;
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mOverwriteTypeList.Count.ToString());
				return this.mOverwriteTypeList;
			}

		}

		/// <summary>
		/// 上書き保存の動作リストボックスで選択したインデックス
		/// </summary>
		public int OverWriteTypeSelected
		{
			get
			{
				int ret = 0;
				if (!this.mIsUpdateList)
				{
					// 上書き保存の動作有無設定の取得
					int value = 0;
					long result = mContext.ticket.Get(SettingIdentifier.Overwrite, ref value);
					if (result != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
					}

					// Maps the ticket's Overwrite value to a list position; a negative result
					// means it is missing from the list and is only logged.
					// mOverwriteTypeSelectedID is not updated here.
					ret = SPDUtility.GetIndexOfViewContent(this.mOverwriteTypeList, value);
					if (ret < 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
					}
				}
				else
				{
					// UIの更新処理中の場合はUIの更新前の値を返す
					ret = this.mOverwriteTypeSelectedID;
				}
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", ret.ToString());
				return ret;
			}

			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				this.mOverwriteTypeSelectedID = value;
				if (!this.mIsUpdateList)
				{
					// 上書き保存の動作設定の書き込み
					long ct = 0;
					// value must be a valid index into mOverwriteTypeList; the item's Value is
					// written, and on failure an error message is shown before the conflict
					// refresh.
					long ret = mContext.ticket.Set(SettingIdentifier.Overwrite, this.mOverwriteTypeList[value].Value, ref ct);
					if (ret != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mOverwriteTypeList[value].Value.ToString(), ret.ToString());
						SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.Overwrite, this.mOverwriteTypeList[value].Value, ret);
					}

					// 結果は投げ込まれたFlagを再度取得し、結果を反映する
					UpdatePrintTicket();
				}

				OnPropertyChanged("OverWriteTypeSelected");
			}
		}
		#endregion

		#region ファイル名へ日付追加
		/// <summary>
		/// ファイル名へ日付追加(リストボックス)用の項目
		/// </summary>
		private int mAddDateFileNameSelectedID;

		/// <summary>
		/// ファイル名へ日付追加(リストボックス)用の項目
		/// </summary>
		private ObservableCollection<ViewContent> mAddDateFileNameList;

		/// <summary>
		/// 【ファイル名へ日付追加】テキスト(ラベル)
		/// </summary>
		public string AddDateFileNameLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(151);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// ファイル名へ日付追加リストボックスに表示する項目
		/// </summary>
		public ObservableCollection<ViewContent> AddDateFileNameContent
		{
			get
			{
				// UI更新前に起動
				this.mIsUpdateList = true;

				// 表示リストを新規作成し表示を更新します。
				ObservableCollection<ViewContent> listData = SPDUtility.GetViewContentList(ParamDefResourceMap.AddNameDate, this.mContext);
				// Same rebuild as the other lists. No batch-mode filtering is applied to this one.
				int defLen = this.mAddDateFileNameList.Count;
				SPDUtility.AddViewContentList(listData, ref this.mAddDateFileNameList);
				this.AddDateFileNameSelected += listData.Count();
				for (int i = 0; i < defLen; ++i)
				{
					this.mAddDateFileNameList.RemoveAt(0);
				}

				// UI更新処理の解除
				this.mIsUpdateList = false;
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mAddDateFileNameList.Count.ToString());
				return this.mAddDateFileNameList;
			}
		}

		/// <summary>
		/// ファイル名へ日付追加リストボックスで選択したインデックス
		/// </summary>
		public int AddDateFileNameSelected
		{
			get
			{
				int ret = 0;
				if (!this.mIsUpdateList)
				{
					// ファイル付加名の日付付加設定の取得
					int value = 0;
					long result = mContext.ticket.Get(SettingIdentifier.AddDate, ref value);
					if (result != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
					}

					// Maps the ticket's AddDate value to a list position; a negative result is
					// logged and returned unchanged.
					ret = SPDUtility.GetIndexOfViewContent(this.mAddDateFileNameList, value);
					if (ret < 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", value.ToString());
					}
				}
				else
				{
					// UIの更新処理中の場合はUIの更新前の値を返す
					ret = this.mAddDateFileNameSelectedID;
				}
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", ret.ToString());
				return ret;
			}

			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				this.mAddDateFileNameSelectedID = value;
				if (!this.mIsUpdateList)
				{
					// ファイル付加名の日付付加設定の書き込み
					long ct = 0;
					// Writes the selected item's Value; value must index into
					// mAddDateFileNameList. Errors are shown to the user, then the conflict
					// refresh runs.
					long ret = mContext.ticket.Set(SettingIdentifier.AddDate, this.mAddDateFileNameList[value].Value, ref ct);
					if (ret != 0)
					{
						Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", this.mAddDateFileNameList[value].Value, ret.ToString());
						SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.AddDate, this.mAddDateFileNameList[value].Value, ret);
					}

					// 結果は投げ込まれたFlagを再度取得し、結果を反映する
					UpdatePrintTicket();
				}

				OnPropertyChanged("AddDateFileNameSelected");
			}
		}
		#endregion

		#region プレビュー
		/// <summary>
		/// 【プレビュー】テキスト(ラベル)
		/// </summary>
		public string PreviewLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(156);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 【プレビュー】ボタンオブジェクト
		/// チェックボックスオブジェクトの仕方を使ってみる
		/// </summary>
		public Boolean PreviewContent
		{
			get
			{
				int value = 0;
				long result = mContext.ticket.Get(SettingIdentifier.PDFAllPreview, ref value);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
				}

				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				// Any ticket value other than 1 is shown as unchecked.
				if (value != 1)
				{
					// 無効(デフォルト)
					return false;
				}
				else
				{
					// 有効
					return true;
				}
			}
			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				long ct = 0;
				// The check state is written as 1 or 0. No PropertyChanged is raised for
				// PreviewContent itself; only the conflict refresh runs.
				int num = value ? 1 : 0;
				long result = mContext.ticket.Set(SettingIdentifier.PDFAllPreview, num, ref ct);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", num.ToString(), result.ToString());
					SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.PDFAllPreview, num, result);
				}
				// 結果は投げ込まれたFlagを再度取得し、結果を反映する
				UpdatePrintTicket();
			}
		}

		/// <summary>
		/// 【プレビュー】ボタン：表示・非表示状態
		/// </summary>
		public Visibility PreviewCheckBox_Visibility
		{
			get
			{
				// BatchModeの値を取ってくる
				int value = 0;
				// BatchMode 1 hides the preview check box; any other value shows it.
				long result = mContext.ticket.Get(SettingIdentifier.BatchMode, ref value);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
				}

				// 通常出力の時はvisible
				// 個別にまとめて出力の時はcollapsed
				Visibility retVal = (value == 1) ? Visibility.Collapsed : Visibility.Visible;

				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal.ToString());
				return retVal;
			}
		}
		#endregion

		#region Web最適化
		/// <summary>
		/// 【Web最適化】テキスト(ラベル)
		/// </summary>
		public string WebOptimizationLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(157);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 【Web最適化】ボタンオブジェクト
		/// チェックボックスオブジェクトの仕方を使ってみる
		/// </summary>
		public Boolean WebOptimizationContent
		{
			get
			{
				int value = 0;
				long result = mContext.ticket.Get(SettingIdentifier.OptimizationMode, ref value);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
				}

				// Only a stored 1 counts as on; every other value shows as unchecked.
				bool retVal = (value == 1);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal.ToString());
				return retVal;

			}
			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				long ct = 0;
				int num = value ? 1 : 0;
				// Written as 1 or 0, followed by the conflict refresh, the same as PreviewContent.
				long result = mContext.ticket.Set(SettingIdentifier.OptimizationMode, num, ref ct);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", num.ToString(), result.ToString());
					SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.OptimizationMode, num, result);
				}

				// 結果は投げ込まれたFlagを再度取得し、結果を反映する
				UpdatePrintTicket();
			}
		}
		#endregion

		#region リンク設定
		/// <summary>
		/// 【リンク設定】テキスト(ラベル)
		/// </summary>
		public string LinkFlagLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(158);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 【リンク設定】ボタンオブジェクト
		/// チェックボックスオブジェクトの仕方を使ってみる
		/// </summary>
		public Boolean LinkFlagContent
		{
			get
			{
				int value = 0;
				long result = mContext.ticket.Get(SettingIdentifier.LinkFlag, ref value);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
				}

				// Only a stored 1 counts as on.
				bool retVal = (value == 1);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal.ToString());
				return retVal;
			}
			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				long ct = 0;
				int num = value ? 1 : 0;
				// Written as 1 or 0; a failure is shown to the user, and the conflict refresh runs
				// either way.
				long result = mContext.ticket.Set(SettingIdentifier.LinkFlag, num, ref ct);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", num.ToString(), result.ToString());
					SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.LinkFlag, num, result);
				}

				// 結果は投げ込まれたFlagを再度取得し、結果を反映する
				UpdatePrintTicket();
			}
		}
		#endregion

		#region 白紙ページ削除
		/// <summary>
		/// 【白紙ページ削除】テキスト(ラベル)
		/// </summary>
		public string RemoveBlankPageLabel
		{
			get
			{
				string retStr = mContext.langMgr.LoadString(159);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retStr);
				return retStr;
			}
		}

		/// <summary>
		/// 【白紙ページ削除】ボタンオブジェクト
		/// チェックボックスオブジェクトの仕方を使ってみる
		/// </summary>
		public Boolean RemoveBlankPageContent
		{
			get
			{
				int value = 0;
				long result = mContext.ticket.Get(SettingIdentifier.RemoveBlankPage, ref value);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", result.ToString());
				}

				// Only a stored 1 counts as on.
				bool retVal = (value == 1);
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", retVal.ToString());
				return retVal;
			}
			set
			{
				Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
				long ct = 0;
				int num = value ? 1 : 0;
				// Written as 1 or 0; a failure is shown to the user, and the conflict refresh runs
				// either way.
				long result = mContext.ticket.Set(SettingIdentifier.RemoveBlankPage, num, ref ct);
				if (result != 0)
				{
					Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "PrintTicket Set Error,{0},{1}", num.ToString(), result.ToString());
					SPDPtErrMessage.OutputMessage(mContext, SettingIdentifier.RemoveBlankPage, num, result);
				}

				// 結果は投げ込まれたFlagを再度取得し、結果を反映する
				UpdatePrintTicket();
			}
		}
		#endregion
	}
}
