/*
 * Starts the program in one of several ways chosen by its command-line arguments and routes each
 * one to a window or dialog. If an argument equals either built-in driver ID, AppStart creates the
 * shared mManager, subscribes OnDriverEventImpl and enables events. It then returns without
 * shutting down, so the app stays up and opens MainWindow whenever the manager reports a
 * print-preferences request. With no arguments only the version box appears; otherwise switches
 * pick a security-completion flow or a save-dialog flow, which receive the printer name, file path
 * and language path and report their outcome through Environment.ExitCode. Application_Exit
 * detaches the handler from mManager and releases the logger last.
 */
namespace SyvaVel
{
    using PrinterExtensionComAPI.COMTypes;
    using PrinterExtensionComAPI.COMWrappers;
    using SyvaVel.Model;
    using SyvaVel.Model.PropertyBag;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Interop;


    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Mode chosen from the command-line switches in AppStart. The dispatch switch acts only on
        /// SECURITY_DIALOG and COMMON_DIALOG; every other value goes to its default branch, which
        /// shuts down.
        /// </summary>
        private enum BehiviorMode
        {
            PRINT_PREFERENCE = 0,   // PrintPreference Mode
            SECURITY_DIALOG = 1,    // CommonDlg Show Security CompletionDlg Mode
            COMMON_DIALOG = 2,      // CommonDlg Show Save Dlg Mode
            PREFERENCE_DEMO = 3,    // PrintPreferenceDemo Mode
            ONLY_VERSION = 4        // バージョン情報のみ出力する
        }

        /// <summary>
        /// An instance of class that wraps other COM related artifacts.
        /// </summary>
        static private SyvaVelManager mManager = null;
        
        /// <summary>
        /// Startup handler. Driver-ID arguments are checked before any switch parsing, so an ID
        /// anywhere on the command line selects preference mode and all other arguments are
        /// ignored.
        /// </summary>
        public void AppStart(object sender, StartupEventArgs e)
        {
            try
            {
                bool DispPreference = false;
                // Driver IDs this extension answers to; each is compared as an exact,
                // case-sensitive string against every argument.
                List<string> DeviceIDs = new List<string>();
                DeviceIDs.Add("{E36D3F1B-11B6-45C4-A459-46102D2EE582}");
                DeviceIDs.Add("{B73A2DD0-4657-4D74-B9C0-6C28507E1D47}");

                // The first ID in list order that appears among the arguments wins, and the break
                // keeps a second ID from reaching LaunchPreferenceWindow.
                foreach(var ID in DeviceIDs){
                    if( e.Args.Any(x => x == ID) )
                    {
                        DispPreference = true;
                        LaunchPreferenceWindow(Guid.Parse(ID));
                        break;
                    }
                }

                // exe directoryの取得
                string exeDir = SPDUtility.GetPrinterExtensionDir();

                // Logger
                Log.Init(exeDir);

                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                Log.DEBUG(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "EXE Directory,{0}", exeDir);

                // Preference mode returns without calling Shutdown, so the application keeps
                // running and waits for OnDriverEventImpl to be raised by mManager.
                if (DispPreference)
                {
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "LaunchPreferenceWindow()");
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
                    return;
                }
                else
                {
                    // Show SecurityCompletionDlg
                    BehiviorMode mode = BehiviorMode.PRINT_PREFERENCE;
                    string printerName = "";
                    string mapFile = "";
                    string langPath = "";

                    // With an empty argument list only the version box is shown, and the app then
                    // shuts down.
                    if (e.Args.Count() == 0)
                    {
                        LaunchVersionWindow();
                        Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
                        return;
                    }
                    else
                    {
                        // Options that take a value advance cnt past that value, so it is not read
                        // again as a switch. For example, "/s /p Printer1 /f ticket.xml" gives
                        // mode SECURITY_DIALOG, printerName "Printer1" and mapFile "ticket.xml".
                        for (int cnt = 0; cnt < e.Args.Count(); cnt++)
                        {
                            // Matching is exact, so only the listed single-letter forms count, and
                            // any other argument falls through and is ignored. If both /s and /c
                            // appear, the one later on the line sets the mode.
                            switch (e.Args[cnt])
                            {
                                case "/s":
                                case "/S":
                                    // セキュリティ設定completionDialog表示、判定用
                                    mode = BehiviorMode.SECURITY_DIALOG;

                                    break;
                                case "/c":
                                case "/C":
                                    // 共通ドライバ、暗号化共通コーデック用
                                    mode = BehiviorMode.COMMON_DIALOG;
                                    break;
                                case "/f":
                                case "/F":
                                    // パス取得
                                    if (cnt + 1 < e.Args.Count())
                                    {
                                        // 文字情報設定
                                        mapFile = e.Args[cnt + 1];
                                        cnt++;
                                    }
                                    else
                                    {
                                        // 引数不足
                                        Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                                        Shutdown();
                                        return;
                                    }
                                    break;
                                case "/p":
                                case "/P":
                                    // パス取得
                                    /* PrinterName */
                                    if (cnt + 1 < e.Args.Count())
                                    {
                                        // 文字情報設定
                                        printerName = e.Args[cnt + 1];
                                        cnt++;
                                    }
                                    else
                                    {
                                        // 引数不足
                                        Environment.ExitCode = 5001;
                                        Shutdown();
                                        return;
                                    }
                                    break;
                                case "/l":
                                case "/L":
                                    // 言語DLLの取得
                                    if (cnt + 1 < e.Args.Count())
                                    {
                                        // 文字情報設定
                                        langPath = e.Args[cnt + 1];
                                        cnt++;
                                    }
                                    else
                                    {
                                        // 引数不足
                                        // 言語DLLのPathが無い場合は、デフォルトDLLを指定する。
                                        langPath = Define.DefaultLangResourceFullPath;
                                    }
                                    break;                                
                            }
                        }
                    }
                
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "ExtensionMode,{0}", mode);

                    // When neither /s nor /c was given, mode keeps its initial PRINT_PREFERENCE
                    // and the default branch shuts down without starting a dialog.
                    switch (mode)
                    {
                        case BehiviorMode.SECURITY_DIALOG:
                            // セキュリティ設定completionDialog表示
                            LaunchCommonDialogForShowSecCompDlg(printerName, mapFile, langPath);
                            break;
                        case BehiviorMode.COMMON_DIALOG:
                            // 共通ドライバ設定情報Save表示
                            LaunchCommonDialogForShowSaveDlg(printerName, mapFile, langPath);
                            break;
                        default:
                            Shutdown();
                        break;
                    }
                }

                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (System.Exception ex)
            {
                Log.FATAL(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                // Any exception during startup, whatever step it came from, ends the process with
                // ERR_INVALID_COMMAND.
                Environment.ExitCode = (int)ExtensionExitCode.ERR_INVALID_COMMAND;
                Shutdown();
            }
        }

        /// <summary>
        /// Actions to be done when the application closes.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // mManager is only set in preference mode, so in the dialog and version modes this
            // block is skipped.
            if (mManager != null)
            {
                // The handler is detached before DisableEvents, so no event can reach
                // OnDriverEventImpl while teardown runs.
                mManager.OnDriverEvent -= OnDriverEventImpl;
                mManager.DisableEvents();
                mManager = null;
            }

            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");

            // Freed last so the END trace just above is still written.
            Log.Free();
        }


        /// <summary>
        /// Creates the single event manager for the given driver ID; a second call returns at once
        /// while mManager is set.
        /// </summary>
        private void LaunchPreferenceWindow(Guid PrinterDriverId)
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            if (mManager != null)
            {                
                return;
            }

            /// Create the wrapper that wraps all messages receiving COM server from driver.
            mManager = new SyvaVelManager();
            // Initialize runs before the handler is attached and before EnableEvents, so the
            // handler is already in place when events are turned on.
            mManager.Initialize();
            mManager.OnDriverEvent += OnDriverEventImpl;
            mManager.EnableEvents(PrinterDriverId);                        
            
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }


        /// <summary>
        /// Called by mManager for each driver notification. Exceptions are logged and swallowed
        /// here, so one failed event does not stop the process from serving later ones.
        /// </summary>
        private void OnDriverEventImpl(object sender, SyvaVelEventArgs eArgs)
        {
            // メイン
            try
            {
                // The log is set up again for every event, and its level is then taken from the
                // queue's LogFlag property, so logging follows the current queue settings.
                Log.Init(SPDUtility.GetPrinterExtensionDir());

                SPDQueuePropertyBag queuePropertyBag = new SPDQueuePropertyBag(eArgs.Queue.GetProperties());


                Log.SetLogLevel(queuePropertyBag.LogFlag.Get());

                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");
                if (eArgs.ReasonId == SyvaVelReason.PrintPreferences)
                {
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrinterExtensionReason : PrintPreferences");

                    MainWindow mainWindow = new MainWindow();
                    mainWindow.Init(eArgs);
                    var wih = new WindowInteropHelper(mainWindow);
                    // Making the driver's parent window the owner keeps MainWindow tied to that
                    // window.
                    wih.Owner = eArgs.WindowParent; 
                    // Topmost is turned on only long enough for ForceActiveWindow to bring the
                    // window to the front.
                    mainWindow.Topmost = true;
                    SPDUtility.ForceActiveWindow(mainWindow);

                    if (eArgs.WindowModal)
                    {
                        // ShowDialog blocks until the window closes, so Topmost must be cleared
                        // before it is called; for a modeless Show, the reset after this branch
                        // runs at once.
                        mainWindow.Topmost = false;
                        mainWindow.ShowDialog();
                    }
                    else
                    {
                        mainWindow.Show();
                    }
                    mainWindow.Topmost = false;
                }
                else if (eArgs.ReasonId == SyvaVelReason.DriverEvent)
                {
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PrinterExtensionReason : DriverEvent");
                }
                else
                {
                    // Reasons other than PrintPreferences and DriverEvent are only logged; no
                    // window is opened.
                    Log.FATAL(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Unknown PrinterExtensionReason : {0}", eArgs.ReasonId.ToString());
                }

                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
                return;
            }
            catch (System.Exception ex)
            {
                Log.FATAL(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception:{0}", ex.ToString());

                return;
            }            
        }

        /// <summary>
        /// 完了ダイアログ
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="filePath"></param>
        private void LaunchCommonDialogForShowSecCompDlg(string printerName, string filePath, string langDllPath)
        {
            try
            {
                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

                // The print-ticket file must already exist, because the dialog's Init opens it
                // with FileMode.Open.
                if (filePath == null || filePath == "" || System.IO.File.Exists(filePath) == false)
                {
                    // 引数不足
                    Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                    Shutdown();
                    return;
                }

                SecurityCompletionDialog scDialog = new SecurityCompletionDialog(printerName, filePath);
                scDialog.Init(printerName, langDllPath);

                // When IsShowDialog returns false it also marks the dialog's close as OK, so a
                // later close is not turned into CANCELED.
                bool IsShowSecCompDialog = scDialog.IsShowDialog();
                bool IsExistRecipients = scDialog.CheckEnableRecipientsCompDlg();

                // Three outcomes. If no dialog is needed and recipients are valid, the ticket is
                // written silently with OK, or ERR_INVALID_PRINTTICKET if the save fails. If the
                // dialog is needed, it is shown and its buttons set the exit code. If no dialog is
                // needed but the PKI recipients are invalid, the exit code is
                // ERR_INVALID_PRINTTICKET.
                if (IsShowSecCompDialog == false && IsExistRecipients == true)
                {
                    // 表示しない
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PKI Recipients is OK");
                    Environment.ExitCode = (int)ExtensionExitCode.OK;

                    // PrintTicketの上書き
                    if (scDialog.SavePrintTicket() == false)
                    {
                        Environment.ExitCode = (int)ExtensionExitCode.ERR_INVALID_PRINTTICKET;
                    }
                }
                else if(IsShowSecCompDialog == true)
                {
                    SPDUtility.ForceActiveWindow(scDialog);
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Show SecurityCompletionDialog");
                    // Blocks until the user closes the dialog; OK, Cancel or the Closing handler
                    // have set the exit code by then.
                    scDialog.ShowDialog();
                }
                else
                {
                    Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "PKI Invalid certificate.");
                    Environment.ExitCode = (int)ExtensionExitCode.ERR_INVALID_PRINTTICKET;
                }

                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
                Shutdown();
            }
            catch (System.Exception ex)
            {
                Log.FATAL(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception:{0}", ex.ToString());
                Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                Shutdown();
            }
        }

        /// <summary>
        /// 共通ドライバ用ダイアログ
        /// </summary>
        /// <param name="printerName"></param>
        private void LaunchCommonDialogForShowSaveDlg(string printerName, string mapFile, string langDllPath)
        {
            try
            {
                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

                // Only emptiness is checked here; whether the map file exists is left to the
                // windows that receive it.
                if (mapFile == null || mapFile == "")
                {
                    // 引数不足
                    Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                    Shutdown();
                    return;
                }

                // 「一時ファイルを作成しています。このまましばらくお待ちください。」を出力
                var tempFileCreateWindow = new CommonWindow();
                // The third argument is passed as an empty string.
                tempFileCreateWindow.Init(printerName, mapFile, "", langDllPath);

                tempFileCreateWindow.Topmost = true;
                SPDUtility.ForceActiveWindow(tempFileCreateWindow);
                // The window is shown modeless, so ShowSaveDialog below can run while this wait
                // message stays on screen.
                tempFileCreateWindow.Show();
                tempFileCreateWindow.Topmost = false;

                // 一時保管ファイル保管先Path決定処理
                SaveFileDlg savefileDlg = new SaveFileDlg();

                // The value returned by the save dialog becomes the process exit code as-is.
                Environment.ExitCode = (int)savefileDlg.ShowSaveDialog(printerName, mapFile, langDllPath);

                // The wait window is closed only after ShowSaveDialog returns.
                tempFileCreateWindow.Close();

                Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (System.Exception ex)
            {
                Log.FATAL(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception:{0}", ex.ToString());
                Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                Shutdown();
            }
        }
        
        /// <summary>
        /// バージョン情報のみ表示ダイアログ
        /// </summary>
        private void LaunchVersionWindow()
        {
            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "START");

            // No printer queue here: only the program's own version is known.
            MessageBox.Show(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            // MessageBox.Show blocks until the box is dismissed, so shutdown begins only after the
            // user has read the version.
            Shutdown();

            Log.TRACE(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "END");
        }
    }
}
