/*
 * Backs a settings page where the user picks the display language, imports or exports the print
 * ticket through file dialogs, and turns an advanced view on or off. The language list comes from
 * the language manager's resource directory. The chosen language is kept as an LCID in
 * mSelectedLcid rather than as an index, so the bound list can be rebuilt and the selection still
 * holds. Each button is a DelegateCommand whose handler works through mContext (language manager,
 * ticket, capabilities) and then tells the view through one of four events. Each event is stored
 * in a private backing event behind logged add and remove accessors. Export first asks its
 * subscribers for a yes or no before doing any work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using SyvaVel.Model;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// One combo-box entry: the text shown for a language and the LCID it stands for.
    /// DisplayLanguageSelectedID finds entries by LCID, not by text.
    /// </summary>
    class DisplayLanguageViewContent
    {
        public string DisplayName { get; set; }
        public int LCID { get; set; }
    }

    class UISettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared context that supplies the language manager, queue properties, ticket and printer
        /// capabilities. Every label and command here reads through it.
        /// </summary>
        private SPDContext mContext = null;
        /// <summary>
        /// Used only as the owner window for the conflict messages shown after an import.
        /// </summary>
        private Window mOwnerWindow = null;

        /// <summary>
        /// Starts from a queue property bit in the constructor and afterward changes only through
        /// the IsDisplayAdvance setter.
        /// </summary>
        private bool mIsDisplayAdvance = false;

        /// <summary>
        /// True only while DisplayLanguageContent is rebuilding the list. It makes
        /// DisplayLanguageSelectedID return and store a raw index instead of searching by LCID or
        /// changing mSelectedLcid.
        /// </summary>
        private bool mIsUpdateList = false;

        /// <summary>
        /// Last index written to DisplayLanguageSelectedID. The getter reads it back only while
        /// mIsUpdateList is true.
        /// </summary>
        private int mLanguageSelectedID = 0;

        /// <summary>
        /// The single collection instance the view binds to. DisplayLanguageContent refills it in
        /// place instead of replacing it, so the binding keeps the same object.
        /// </summary>
        private ObservableCollection<DisplayLanguageViewContent> mLanguageList = null;

        /// <summary>
        /// LCID the user has picked. It is compared with the loaded language's LCID before any
        /// reload.
        /// </summary>
        private int mSelectedLcid = 0;

        public UISettingViewModel(SPDContext context,Window ownerWindow)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mContext = context;

            mOwnerWindow = ownerWindow;

            // 32768 is bit 0x8000 of the AdvancedUI value, and any nonzero masked result turns the
            // advanced view on. For example, 0x8001 & 0x8000 gives 0x8000, which is greater than
            // 0.
            if (0 < (32768 & mContext.queuePropBag.AdvancedUI.Get()))
            {
                mIsDisplayAdvance = true;
            }
            else
            {
                mIsDisplayAdvance = false;
            }

            ChangeLanguageButtonCommand = new DelegateCommand(OnChangeLanguageButton);

            ImportButtonCommand = new DelegateCommand(OnImportButton);

            ExportButtonCommand = new DelegateCommand(OnExportButton);

            mLanguageList = new ObservableCollection<DisplayLanguageViewContent>();

            // A null list from the language manager leaves the collection empty instead of failing
            // in the loop.
            List<int> lcidList = mContext.langMgr.GetLanguageList(mContext.langMgr.ResourceDllDirectoryPath);

            if (lcidList != null)
            {
                foreach (int lcid in lcidList)
                {
                    mLanguageList.Add(new DisplayLanguageViewContent()
                    {
                        DisplayName = mContext.langMgr.GetLCIDString(lcid),
                        LCID = lcid
                    });
                }
            }

            // The selection starts at the language already loaded, so pressing Change without
            // picking another one returns at once.
            mSelectedLcid = mContext.langMgr.LCID;

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        // IsDisplayAdvanceViewイベント
        private event Action<bool> mOnEventIsDisplayAdvanceView;
        /// <summary>
        /// Raised by the IsDisplayAdvance setter with the new value. The add and remove accessors
        /// only log and forward to the private backing event.
        /// </summary>
        public event Action<bool> OnEventIsDisplayAdvanceView
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventIsDisplayAdvanceView += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventIsDisplayAdvanceView -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        /// <summary>
        /// Invokes handlers only when any are attached. With none attached, setting
        /// IsDisplayAdvance still updates the field and raises PropertyChanged.
        /// </summary>
        private void OnEventIsDisplayAdvanceViewReceiver(bool bValue)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mOnEventIsDisplayAdvanceView?.Invoke(bValue);

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        // ChangeLanguageイベント
        private event Action mOnEventChangeLanguage;
        /// <summary>
        /// Raised only after a different language has loaded successfully and PropertyUpdate has
        /// run.
        /// </summary>
        public event Action OnEventChangeLanguage
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangeLanguage += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventChangeLanguage -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        private void OnEventChangeLanguageReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mOnEventChangeLanguage?.Invoke();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        // Importイベント
        private event Action mOnEventImport;
        /// <summary>
        /// Raised after an Import call returns zero, whether or not conflicts remain after the
        /// automatic corrections.
        /// </summary>
        public event Action OnEventImport
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventImport += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventImport -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        private void OnEventImportReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mOnEventImport?.Invoke();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        // Exportイベント
        private event Func<bool> mOnEventExport;
        /// <summary>
        /// Subscribers return whether export should go on. With several handlers attached, the
        /// multicast call yields the last handler's result.
        /// </summary>
        public event Func<bool> OnEventExport
        {
            add
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventExport += value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            remove
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
                mOnEventExport -= value;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
        }
        private bool OnEventExportReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // At least one handler must be attached. With none, ?. gives a null bool?, and the
            // cast to bool throws InvalidOperationException.
            bool retValue = (bool)(mOnEventExport?.Invoke());
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return retValue;
        }

        // 表示言語のラベル
        public string DisplayLanguageLabel
        {
            get
            {
                // Labels are loaded from the language manager on every get and never cached, so
                // each read uses the language that is loaded at that moment.
                string value = mContext.langMgr.LoadString(477);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                return value;
            }
        }

        // ComboListの表記用データ
        public ObservableCollection<DisplayLanguageViewContent> DisplayLanguageContent
        {
            get
            {
                // The flag is set first so that the write to DisplayLanguageSelectedID below skips
                // the LCID lookup and leaves mSelectedLcid alone while old and new entries sit in
                // the list together.
                mIsUpdateList = true;

                // The fresh entries are built separately so the old ones stay in the bound list
                // until the new ones have been appended.
                ObservableCollection<DisplayLanguageViewContent> newList = new ObservableCollection<DisplayLanguageViewContent>();

                // As in the constructor, no language list (null) gives no entries.
                foreach (int lcid in mContext.langMgr.GetLanguageList(mContext.langMgr.ResourceDllDirectoryPath) ?? new List<int>())
                {
                    newList.Add(new DisplayLanguageViewContent()
                    {
                        DisplayName = mContext.langMgr.GetLCIDString(lcid),
                        LCID = lcid
                    });
                }

                // Number of old entries, which sit at the front. They are removed from index 0
                // after the new ones are added at the end.
                int count = mLanguageList.Count;

                foreach(DisplayLanguageViewContent content in newList)
                {
                    mLanguageList.Add(content);
                }

                // Moves the stored index by the number of new entries so it points into the new
                // block. For example, with 3 old entries and a stored index of 1, adding 3 new
                // entries makes it 4, the same language's position among the new ones. Once the
                // flag is cleared, the getter ignores this value and finds the index from
                // mSelectedLcid again.
                DisplayLanguageSelectedID += newList.Count<DisplayLanguageViewContent>();

                // Removing the old entries from the front leaves only the new ones, in their
                // original order.
                for(int i = 0; i < count; i++)
                {
                    mLanguageList.RemoveAt(0);
                }

                // Clearing the flag restores the LCID-based lookup in DisplayLanguageSelectedID
                // before the list is returned.
                mIsUpdateList = false;

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "List have {0} Element", mLanguageList.Count.ToString());

                return mLanguageList;
            }
        }

        /// <summary>
        /// Index of the selected language in mLanguageList. Outside a rebuild it is computed from
        /// mSelectedLcid on each read, not stored.
        /// </summary>
        public int DisplayLanguageSelectedID
        {
            get
            {
                int id = 0;

                // Linear search for mSelectedLcid. For example, entries with LCIDs [1041, 1033]
                // and a selection of 1033 give 1.
                if(mIsUpdateList == false)
                {
                    foreach(DisplayLanguageViewContent content in mLanguageList)
                    {
                        if(content.LCID == mSelectedLcid)
                        {
                            break;
                        }
                        id++;
                    }

                    // With no match, id ends equal to Count and is turned into -1, the value a WPF
                    // selector treats as no selection.
                    if(id >= mLanguageList.Count)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "List has not this value,{0}", mSelectedLcid.ToString());
                        id = -1;
                    }
                }
                else
                {
                    id = mLanguageSelectedID;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", id.ToString());

                return id;
            }
            set
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());

                mLanguageSelectedID = value;

                // Outside a rebuild, the index is turned into an LCID at once, so the choice
                // survives later rebuilds. The index must lie within the list because it is used
                // directly as an indexer.
                if (mIsUpdateList == false)
                {
                    mSelectedLcid = mLanguageList[mLanguageSelectedID].LCID;
                }

                OnPropertyChanged("DisplayLanguageSelectedID");
            }
        }

        // ChangeLanguageButtonのラベル
        public string ChangeLanguageLabel
        {
            get
            {
                string value = mContext.langMgr.LoadString(478);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                return value;
            }
        }

        public ICommand ChangeLanguageButtonCommand
        {
            get; private set;
        }
        private void OnChangeLanguageButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Picking the language that is already loaded does nothing: no reload, no refresh, no
            // event.
            if(mSelectedLcid == mContext.langMgr.LCID)
            {
                return;
            }

            // If the load fails, an error message is shown and neither PropertyUpdate nor
            // OnEventChangeLanguage runs.
            if (mContext.langMgr.LoadLanguage(mContext.langMgr.ResourceDllDirectoryPath, mSelectedLcid) != SPDStatusCode.SUCCESS)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "LoadLanguage Error,{0}", mSelectedLcid.ToString());
                SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(565));
                return;
            } 

            // The refresh comes before OnEventChangeLanguage, so handlers run after it has
            // finished.
            PropertyUpdate();

            OnEventChangeLanguageReceiver();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        // Import/Exportのラベル
        public string ImportExportLabel
        {
            get
            {
                string value = mContext.langMgr.LoadString(692);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                return value;
            }
        }

        // Importボタンのラベル
        public string ImportLabel
        {
            get
            {
                string value = mContext.langMgr.LoadString(481);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                return value;
            }
        }

        // Exportボタンのラベル
        public string ExportLabel
        {
            get
            {
                string value = mContext.langMgr.LoadString(482);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                return value;
            }
        }

        public ICommand ImportButtonCommand
        {
            get; private set;
        }

        public ICommand ExportButtonCommand
        {
            get; private set;
        }

        private void OnImportButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // Importダイアログで開くファイルを選択してもらう
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = mContext.langMgr.LoadString(698);
            openFileDialog.Filter = mContext.langMgr.LoadString(693);
            // Cancelling the dialog returns before any file is opened or the ticket is touched.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "PDF FilePath:{0}",openFileDialog.FileName);
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "ImportDialog Canceled");
                return;
            }

            long retCode = 0;
            Stream st = null;
            try
            {
                long elemNum = 0;
                // The file is opened read-only and closed right after Import. If opening or Import
                // throws, the catch closes the stream if it was created.
                st = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read);
                // A return of zero means the ticket was filled from the file. Any other value
                // skips validation and shows the import-failed message.
                retCode = mContext.ticket.Import(st, mContext.printCapabilities, ref elemNum);
                st.Close();
                if (retCode == 0)
                {
                    // 競合チェック & 修正
                    long resultFlag = 0;
                    // Fills resultFlag with conflict bits. The high bit tested next gates all
                    // automatic corrections, and each correction is tied to its own lower bit.
                    mContext.ticket.ValidateConflict(ref resultFlag);
                    // For example, 0x0001000000000300 passes this test and runs the first two
                    // corrections, while 0x0300 on its own runs none of them.
                    if ((resultFlag & 0x0001000000000000L) > 0)
                    {
                        long warnNo = 0;
                        // 中綴じ → 通常
                        if ((resultFlag & 0x0100L) > 0)
                        {
                            // 中綴じは未サポート (通常出力へ)
                            mContext.ticket.Set(SPDConst.SPD_SETTING_IDENTIFIER_IRREGULAR, 0, ref warnNo, SPDConst.SPD_CHECK_FROM_ALL);
                            // 用紙未指定(空)
                            mContext.ticket.Set(SPDConst.SPD_SETTING_IDENTIFIER_MEDIASIZE, "", ref warnNo, SPDConst.SPD_CHECK_FROM_ALL);
                        }
                        if ((resultFlag & 0x0200L) > 0)
                        {
                            // 用紙は通知用紙
                            mContext.ticket.Set(SPDConst.SPD_SETTING_IDENTIFIER_PAPERSOURCE, 1, ref warnNo, SPDConst.SPD_CHECK_FROM_ALL);
                        }
                        if ((resultFlag & 0x0000800000000000L) > 0)
                        {
                            // 排紙順方向情報なし(昇順)
                            mContext.ticket.Set(SPDConst.SPD_SETTING_IDENTIFIER_OUTPUTORDERREVERSE, 0, ref warnNo, SPDConst.SPD_CHECK_FROM_ALL);
                        }
                    }
                    // 競合チェック
                    mContext.ticket.ValidateConflict(ref resultFlag);
                    // The second validation reflects the corrections. Zero means no conflict
                    // remains and shows the success message; otherwise each remaining flag is
                    // reported over mOwnerWindow.
                    if (resultFlag == 0)
                    {
                        SPDUtility.ShowInfoMessage(mContext, mContext.langMgr.LoadString(569));
                    }
                    else
                    {
                        SPDPtErrMessage.OutputMessageForConflictedFlag(mOwnerWindow, mContext, resultFlag);
                    }

                    // Fires in both branches, so subscribers hear of every import that got past
                    // Import, even one with conflicts left.
                    OnEventImportReceiver();
                }
                else
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Error ReInitialize,{0}", retCode.ToString());
                    SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(570));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a file that cannot be opened, shows the same failure
                // message as a nonzero Import result.
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(570));
                if (st != null)
                {
                    st.Close();
                }
                return;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void OnExportButton()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // 保存前の確認
            if (OnEventExportReceiver() == false)
            {
                // A false answer from the export subscribers stops here, before the ticket is
                // saved or a dialog opens.
                return;
            }

            // 出力先のStreamに印刷情報を書き込む
            Stream exportStream = new MemoryStream();
            // The ticket is written into memory before the user picks a path. Save takes the
            // stream by ref, so the copy below reads whatever stream object it leaves in
            // exportStream.
            mContext.ticket.Save(ref exportStream);

            // Exportダイアログで保存するファイルを保存する場所を選択してもらう
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Title = mContext.langMgr.LoadString(699);
            saveFileDialog.Filter = mContext.langMgr.LoadString(693);
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.ShowHelp = false;
            saveFileDialog.OverwritePrompt = true;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "Selected FilePath:{0}", saveFileDialog.FileName);
            }
            else
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "ExportDialog Canceled");
                // Cancelling the dialog returns here, before any file is created on disk.
                return;
            }

            // 選択したファイルへの保存
            FileStream fileStream = null;
            try
            {
                // 出力
                fileStream = File.Create(saveFileDialog.FileName);
                // Rewinding is needed because the copy reads from the current position, and the
                // loop must start at the first byte that Save wrote.
                exportStream.Seek(0, SeekOrigin.Begin);
                int readByte = 0;
                // Byte-by-byte copy: ReadByte returns -1 at end of stream, which ends the loop.
                // Every other value is 0 to 255, so the cast to byte loses nothing.
                readByte = exportStream.ReadByte();
                while (readByte != -1)
                {
                    fileStream.WriteByte((byte)readByte);
                    readByte = exportStream.ReadByte();
                }

                SPDUtility.ShowInfoMessage(mContext, mContext.langMgr.LoadString(571));
            }
            catch (Exception ex)
            {
                // A failure while creating or writing the file shows the export-failed message and
                // closes both streams before returning.
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                SPDUtility.ShowErrorMessage(mContext, mContext.langMgr.LoadString(572));
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                exportStream.Close();
                return;
            }

            // On success both streams are closed here rather than in the catch. The success
            // message has already been shown by then.
            if(fileStream != null)
            {
                fileStream.Close();
                        }

            exportStream.Close();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        public string DisplayAdvanceLabel
        {
            get
            {
                string value = mContext.langMgr.LoadString(483);
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value);
                return value;
            }
        }

        /// <summary>
        /// The advanced-page switch: starts from the queue's AdvancedUI bit 0x8000 and raises
        /// OnEventIsDisplayAdvanceView when it changes.
        /// </summary>
        public bool IsDisplayAdvance
        {
            get
            {
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", mIsDisplayAdvance.ToString());
                return mIsDisplayAdvance;
            }
            set
            {
                // Every set raises PropertyChanged and the advanced-view event, even when the new
                // value equals the old one.
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", value.ToString());
                mIsDisplayAdvance = value;
                OnPropertyChanged("IsDisplayAdvance");
                OnEventIsDisplayAdvanceViewReceiver(value);
            }
        }
    }
}
