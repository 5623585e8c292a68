/*
 * Handles the save-location step for a printer through a named shared memory block. ShowSaveDialog
 * opens an existing memory-mapped file, reads a SAVEDLGPARAM struct from its start and acts on
 * showDialogType. Depending on that field, it shows a SaveFileDialog with or without an overwrite
 * check, or shows no dialog and only asks before overwriting an existing output path. On success
 * the struct, carrying any newly chosen path, is marshalled back over the same bytes; on cancel it
 * returns DIALOG_CANCEL without writing. ShowSaveDialog sets the printer-name and language-manager
 * fields, and ShowDialog and OnFileOpenOK read them, so those work only after it has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;

using System.Runtime.InteropServices;
using System.IO.MemoryMappedFiles;
using System.Windows.Forms;

namespace SyvaVel.Model
{
    public class SaveFileDlg
    {
        public SaveFileDlg()
        {
        }

        /// <summary>
        /// memMapFile must name a mapping that already exists and holds at least a whole
        /// SAVEDLGPARAM at offset 0. A missing mapping or a short view throws, and the catch
        /// reports it as DIALOG_FAILURE_READ_FILE.
        /// </summary>
        public SPDStatusCode ShowSaveDialog(string printerName, string memMapFile, string langDllPath)
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                SPDStatusCode _result = SPDStatusCode.SUCCESS;

                // 引数のメモリマップファイルオブジェクトを取得
                MemoryMappedFile osMapFile = null;
                MemoryMappedViewStream memStream = null;

                SAVEDLGPARAM dlgParam;
                IntPtr ptr = IntPtr.Zero;


                if (memMapFile == "" || memMapFile == null) {
                    Log.ERROR(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid MemoryMapFile.");

                    return SPDStatusCode.DIALOG_FAILURE_READ_FILE;
                }

                // Kept in a field because OnFileOpenOK builds its caption from it and has no other
                // way to get the printer name.
                mPrinterName = printerName;

                mLangMgr = new LangResource.LanguageManager();

                int buffSize;


                // 言語設定
                mLangMgr.SetLangResourcePath(langDllPath);
                // If the requested language DLL fails to load, English is tried from the default
                // relative directory, and the result of that second attempt is not used.
                _result = mLangMgr.LoadLanguage(mLangMgr.ResourceDllDirectoryPath, mLangMgr.LCID);
                if (_result != SPDStatusCode.SUCCESS)
                {
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Load Default LanguageDLL.");

                    mLangMgr.LoadLanguage(Define.DefaultLangResourceDir, Define.ENGLISH_LCID);
                }
                // The language result only chooses the fallback; the dialog's outcome starts from success.
                _result = SPDStatusCode.SUCCESS;

                // 確認ダイアログ表示パラメータ格納用
                dlgParam = new SAVEDLGPARAM();
                // Struct size in bytes. The same count is read from the view and later written
                // back, so both ends must agree on the SAVEDLGPARAM layout.
                buffSize = Marshal.SizeOf(typeof(SAVEDLGPARAM));

                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Open MemoryMapFile,{0}", memMapFile);
                // メモリマップファイルをオープン
                osMapFile = MemoryMappedFile.OpenExisting(memMapFile);
                memStream = osMapFile.CreateViewStream();

                ptr = Marshal.AllocCoTaskMem(buffSize);
                // Copies the first buffSize bytes of the whole view into ptr; any part of the view
                // beyond the struct is ignored.
                ptr = this.ConvertStreamToIntPtr(ptr, memStream, buffSize);


                dlgParam = (SAVEDLGPARAM)Marshal.PtrToStructure(ptr, typeof(SAVEDLGPARAM));

                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Param::ShowDialogType,{0}", dlgParam.showDialogType);
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Param::OutputPath,{0}", dlgParam.outputPath);

                // showDialogType picks the path. SHOW_DIALOG asks about overwriting from the
                // dialog's FileOk event, SHOW_DIALOG_WITHOUT_WARNING never asks, and
                // NOT_SHOW_DIALOG or any unknown value skips the dialog and asks only if
                // outputPath already exists.
                switch (dlgParam.showDialogType)
                {
                    case SaveDialogStatus.SHOW_DIALOG:
                        {
                            Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SHOW_DIALOG");

                            _result = ShowDialog(ref dlgParam, printerName, true);
                            break;
                        }
                    case SaveDialogStatus.SHOW_DIALOG_WITHOUT_WARNING:
                        {
                            Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SHOW_DIALOG_WITHOUT_WARNING");

                            _result = ShowDialog(ref dlgParam, printerName, false);
                            break;
                        }
                    case SaveDialogStatus.NOT_SHOW_DIALOG:
                    default:
                        {
                            Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "NOT_SHOW_DIALOG_WARNING");

                            // The confirmation text comes from a resource that uses %s. Each %s is
                            // turned into {0} so that String.Format can insert the full output
                            // path in every place.
                            if (File.Exists(dlgParam.outputPath))
                            {
                                // 上書き確認
                                String strFileAlreadyExists = String.Format(mLangMgr.LoadString((int)LangResource.ResId.IDS_STR0517).Replace("%s", "{0}"), dlgParam.outputPath);
                                String strCaption = printerName + " " + mLangMgr.LoadString((int)LangResource.ResId.IDS_STR0527);

                                // WindowsForm が生成した FileDlg が最前面なので
                                // API から非表示で開いた状態の FileDlg をダイアログオーナーとして自身を最前面にする
                                using (Form ownerForm = new Form())
                                {
                                    // TopMost is switched off again right after the box closes,
                                    // before the using block disposes the form.
                                    ownerForm.TopMost = true;
                                    DialogResult dlgResult = MessageBox.Show(ownerForm, strFileAlreadyExists, strCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                    ownerForm.TopMost = false;

                                    // Any answer other than Yes counts as not overwriting and
                                    // becomes DIALOG_CANCEL.
                                    if (dlgResult != DialogResult.Yes)
                                    {
                                        // 上書きしない
                                        _result = SPDStatusCode.DIALOG_CANCEL;
                                    }
                                }
                            }
                        }
                        break;
                }

                // 確認ダイアログの表示結果 Check.
                if (_result != SPDStatusCode.SUCCESS)
                {

                    // On cancel nothing is written back, so the mapping keeps the bytes the caller
                    // put there, including the old outputPath.
                    Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "ShowDialogResult,Cancel");

                    Marshal.FreeCoTaskMem(ptr);
                    memStream.Dispose();
                    osMapFile.Dispose();

                    return _result;
                }

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "ShowDialogResult,OK");
                Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "FilePath,{0}", dlgParam.outputPath);

                // Writes the struct back at offset 0. When a dialog was shown, it now carries the
                // path the user chose.
                _result = WriteMemoryMapFile(dlgParam, buffSize, ref memStream);
                if (_result != SPDStatusCode.SUCCESS)
                {
                    Marshal.FreeCoTaskMem(ptr);
                    memStream.Dispose();
                    osMapFile.Dispose();

                    return _result;
                }

                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(ptr);
                }

                memStream.Dispose();
                osMapFile.Dispose();

                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

                return SPDStatusCode.SUCCESS;
            }
            catch (Exception e)
            {
                // Any exception along the way, whether from OpenExisting, marshalling or the
                // message box, is reported as a read failure.
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());

                return SPDStatusCode.DIALOG_FAILURE_READ_FILE;
            }
        }




        //
        // private
        //

        private SPDStatusCode ShowDialog(ref SAVEDLGPARAM dlgParam, string printerName, bool isWarning)
        {
            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            SaveFileDialog dlg = new SaveFileDialog();

            // Title and filter come from string resources. The filter text must be in the
            // description|pattern form that SaveFileDialog.Filter requires, or setting it throws.
            dlg.Title = printerName + " - " + mLangMgr.LoadString(689);
            dlg.FileName = Path.GetFileName(dlgParam.outputPath);
            dlg.Filter = mLangMgr.LoadString(694);
            dlg.FilterIndex = 1;
            dlg.ShowHelp = false; // true だと「ヘルプ」が残る。
            dlg.OverwritePrompt = false; // true はPrinter名でのダイアログ表示が行われないため専用のイベントで処理する

            // With isWarning, the FileOk handler asks before overwriting; without it, an existing
            // file is accepted without asking.
            if (isWarning == true)
            {
                dlg.FileOk += new System.ComponentModel.CancelEventHandler(this.OnFileOpenOK);
            }


            // IsRememberDir returns true in every case, so InitialDirectory is left unset and the
            // dialog picks its own starting folder.
            if (!this.IsRememberDir(printerName))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(dlgParam.outputPath);
            }

            if (dlg.ShowDialog() != DialogResult.OK)
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "SaveDialog Chancel.");

                return SPDStatusCode.DIALOG_CANCEL;
            }


            Log.DEBUG(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "dialog.FileName,{0}", dlg.FileName);

            // Written through the ref parameter, so ShowSaveDialog sees the chosen full path in
            // its own dlgParam.
            dlgParam.outputPath = dlg.FileName;

            Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

            return SPDStatusCode.SUCCESS;
        }

        /// <summary>
        /// Runs when the user confirms a name; setting e.Cancel to true keeps the dialog open so
        /// another name can be picked. The message shows only the file name, not the full path, and
        /// e.Cancel is left untouched when the file does not exist.
        /// </summary>
        private void OnFileOpenOK(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string filePath = (sender as SaveFileDialog).FileName;
            string fileName = Path.GetFileName(filePath);

            if (File.Exists(filePath))
            {
                // 上書き確認
                String strCaption = mPrinterName + " " + mLangMgr.LoadString((int)LangResource.ResId.IDS_STR0527);

                if (DialogResult.Yes != MessageBox.Show(
                        String.Format(
                            mLangMgr.LoadString((int)LangResource.ResId.IDS_STR0517).Replace("%s", "{0}"),
                            fileName),
                        strCaption,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning))
                {
                    e.Cancel = true; // 上書きしない
                }
                else
                {
                    e.Cancel = false; // 上書きする
                }
            }
        }

        /// <summary>
        /// StructureToPtr with fDeleteOld false fills freshly allocated memory. Those bytes are
        /// copied into an array and the memory is freed before the stream is touched. Any exception
        /// becomes DIALOG_FAILURE_WRITE_FILE.
        /// </summary>
        private SPDStatusCode WriteMemoryMapFile(SAVEDLGPARAM dlgParam, int buffSize, ref MemoryMappedViewStream mapViewStream)
        {
            try
            {
                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                IntPtr ptr = IntPtr.Zero;
                byte[] retData = new byte[buffSize];


                ptr = Marshal.AllocCoTaskMem(buffSize);
                Marshal.StructureToPtr(dlgParam, ptr, false);
                Marshal.Copy(ptr, retData, 0, buffSize);
                Marshal.FreeCoTaskMem(ptr);


                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Write MemoryMapFile");

                // 書込みができるように座標設定
                mapViewStream.Seek(0, SeekOrigin.Begin);
                mapViewStream.Write(retData, 0, buffSize);
                mapViewStream.Seek(0, SeekOrigin.Begin);


                Log.TRACE(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

                return SPDStatusCode.SUCCESS;
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());

                return SPDStatusCode.DIALOG_FAILURE_WRITE_FILE;
            }
        }

        private bool IsRememberDir(string printerName)
        {
            try
            {
                return true;
            }
            catch (Exception e)
            {
                Log.FATAL(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());

                return false;
            }
        }

        /// <summary>
        /// Returns the same pointer it was given. Marshal.Copy throws ArgumentOutOfRangeException
        /// if the view holds fewer than buffSize bytes.
        /// </summary>
        private IntPtr ConvertStreamToIntPtr(IntPtr ptr, Stream stream, int buffSize)
        {
            byte[] retData = this.ConvertStreamToByteArray(stream);
            Marshal.Copy(retData, 0, ptr, buffSize);


            return ptr;
        }

        private byte[] ConvertStreamToByteArray(Stream stream)
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                // Copies from the stream's current position to its end, so it relies on the
                // freshly created view stream starting at 0, and the whole view is buffered.
                stream.CopyTo(memStream);

                return memStream.ToArray();
            }
        }




        //
        // Field
        //

        private string mPrinterName = "";
        /// <summary>
        /// Null until ShowSaveDialog creates it. ShowDialog and OnFileOpenOK dereference it, so
        /// they work only after that step.
        /// </summary>
        private LangResource.LanguageManager mLangMgr = null;
    }
}
