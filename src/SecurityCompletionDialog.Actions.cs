/*
 * Loads a print-ticket file into an SPDPrintTicket, shows it through
 * SecurityCompletionDialogViewModel, and writes the completed security values back into the same
 * XML file. App calls Init first, then IsShowDialog and CheckEnableRecipientsCompDlg. After that
 * it either calls SavePrintTicket directly, or shows the dialog so that OK_Button_Click saves.
 * mFilePath, mPrintTicket, mViewModel and mIsCloseReasonOK are shared across these calls, and
 * mIsCloseReasonOK decides in the Closing handler whether a close counts as a cancel.
 * GridLengthConverter maps a double to a WPF GridLength and back.
 */
namespace SyvaVel
{
    using SyvaVel.Model;
    using SyvaVel.ViewModel;
    using SPDUILib.PrintTicket;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Linq;
    using SyvaVel.LangResource;

    /// <summary>
    /// Interaction logic for SecurityCompletionDialog.xaml
    /// </summary>
    public partial class SecurityCompletionDialog : Window
    {
        /// <summary>
        /// Builds the print ticket from the file at mFilePath, using capabilities parsed from the
        /// UTF-8 bytes of mDummyPrintCapabilities. It then loads a language resource and binds a
        /// new view model. Any failure sets INTERNAL_ERROR and closes the window before mViewModel
        /// is assigned.
        /// </summary>
        public void Init(string printerName, string langDllPath)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // コンテキスト作成
                mContext = new SPDContext();

                // printTicket,capabilitiesを取得する。
                Stream capabilities = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(mDummyPrintCapabilities));
                Int64 pdwerr = 0;

                // File Stream
                FileStream file = new FileStream(mFilePath, FileMode.Open);

                mPrintTicket = new SPDPrintTicket();

                // Any non-zero result is a failure; Init then ends as its catch does, before the
                // language manager and view model are set up.
                if (mPrintTicket.Initialize(file, capabilities, true, ref pdwerr) != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Failuer Initialize PrintTicket");
                    file.Close();
                    Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                    Close();
                    return;
                }

                // Once the ticket has been read the file is closed here, so SetPrintTicketValue
                // can reopen it later.
                file.Close();

                ///////////////// Initialize LanguageManagerClass /////////////////
                LanguageManager langMgr = new LanguageManager();
                /// Set language specific DLL path
                langMgr.SetLangResourcePath(langDllPath);

                // Load DLL 
                if (langMgr.LoadLanguage(langMgr.ResourceDllDirectoryPath, langMgr.LCID) != SPDStatusCode.SUCCESS)
                {
                    // If the requested language fails to load, the default directory with the
                    // English LCID is tried instead.
                    Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Load Default LanguageDLL");
                    // Retry Load Default language
                    langMgr.LoadLanguage(Define.DefaultLangResourceDir, Define.ENGLISH_LCID);
                }

                mContext.ticket = mPrintTicket;
                mContext.langMgr = langMgr;
                
                // The view model reads the ticket and language manager through mContext, so both
                // are assigned to it before this line.
                mViewModel = new SecurityCompletionDialogViewModel(mContext, printerName);
                DataContext = mViewModel;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (System.Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception:{0}", ex.ToString());
                Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                Close();
            }
        }

        public bool IsShowDialog()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            // When the view model says no dialog is needed, the close reason is marked OK so that
            // a later close leaves the exit code alone.
            bool result = mViewModel.IsShowDialog();
                        
            if (result == false)
            {
                mIsCloseReasonOK = true;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return result;
        }

        public bool CheckEnableRecipientsCompDlg()
        {
            // Only the PKI type needs its recipients checked; every other security type counts as
            // valid and returns true.
            if (mViewModel.SecurityType != (int)PKIRecipientsPassword.SECURITY_TYPE_PKI)
            {
                return true;
            }

            return mViewModel.CheckEnableRecipientsComplitionDialog();
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The flag is set before saving because SavePrintTicket may itself call Close, and the
            // Closing handler must then not overwrite the exit code with CANCELED.
            mIsCloseReasonOK = true;
            if (SavePrintTicket() == true)
            {
                Close();
            }
            else
            {
                // On a failed save the dialog stays open and the flag is cleared, so a later close
                // through the window's close button still counts as a cancel.
                mIsCloseReasonOK = false;
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            // The exit code is set before Close, so the Closing handler finds it non-zero and
            // leaves it alone.
            Environment.ExitCode = (int)ExtensionExitCode.CANCELED;
            Close();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Copies the security values the user entered from the in-memory ticket into the ticket
        /// file. The password type writes the password and its level; the PKI type writes the
        /// recipients only when the string is non-empty. Any other type writes nothing and returns
        /// true.
        /// </summary>
        public bool SavePrintTicket()
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");


                if (mViewModel.SecurityType == (int)PKIRecipientsPassword.SECURITY_TYPE_PASSWORD)
                {
                    Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Save Password");
                    // パスワード型の場合
                    // パスワードチェック
                    if (mViewModel.SecurityCompletionPasswordView.CheckUserPassword() == false)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid Password.");
                        return false;
                    }

                    string password = "";
                    // Each SetPrintTicketValue call opens, rewrites and closes the whole file, so
                    // the password and the level are written in two separate passes.
                    mPrintTicket.Get(SettingIdentifier.DOCUMENT_SECURITY_PASSWORD, ref password);

                    SetPrintTicketValue("DocumentSecurity", "Password", "UserPasswordString", password);

                    Int32 level = 0;
                    mPrintTicket.Get(SettingIdentifier.DOCUMENT_SECURITY_LEVEL, ref level);

                    SetPrintTicketValue("DocumentSecurity", "Password", "SL", level.ToString());
                }
                else if (mViewModel.SecurityType == (int)PKIRecipientsPassword.SECURITY_TYPE_PKI)
                {
                    Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Save PKI");
                    // PKI型の場合
                    // Recipients
                    if (mViewModel.CheckEnableRecipients() == false)
                    {
                        return false;
                    }

                    // SavePKIData must succeed before the recipients are read back, because that
                    // string is taken from the ticket afterwards.
                    if (mViewModel.SecurityPKIView.SavePKIData() != SPDStatusCode.SUCCESS)
                    {
                        Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Error SavePKIData.");
                        return false;
                    }

                    string targetRecipients = "";
                    // メモリから分離解読
                    mPrintTicket.Get(SettingIdentifier.DOCUMENT_SECURITY_RECIPIENTS, ref targetRecipients);
                    if(targetRecipients.Length > 0)
                        SetPrintTicketValue("DocumentSecurity", "PKI", "Recipients", targetRecipients);
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

                return true;
            }
            catch (System.Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception:{0}", ex.ToString());
                Environment.ExitCode = (int)ExtensionExitCode.INTERNAL_ERROR;
                Close();
                return false;
            }
        }

        /// <summary>
        /// Reads the whole ticket XML into memory, then walks the root's Feature, Option and
        /// ScoredProperty children whose name attributes equal skyNs, a colon and the given name.
        /// It sets the Value child of every match. Errors are logged and not rethrown, so the
        /// caller carries on as if the write had succeeded.
        /// </summary>
        private void SetPrintTicketValue(String FeatureName, String optionName, String propertyName, String value)
        {            
            FileStream file = null;
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                XElement pt = null;

                file = new FileStream(mFilePath, FileMode.Open);
                Stream mem = new MemoryStream();
                file.CopyTo(mem);
                mem.Seek(0, SeekOrigin.Begin);

                pt = XElement.Load(mem);

                var features = from feature in pt.Elements(psfNs + "Feature")
                               select feature;
                foreach (var feature in features)
                {
                    if (string.Compare((string)feature.Attribute("name"), skyNs + ":" + FeatureName) == 0)
                    {
                        var options = from option in feature.Elements(psfNs + "Option")
                                      select option;
                        foreach (var option in options)
                        {
                            if (string.Compare((string)option.Attribute("name"), skyNs + ":" + optionName) == 0)
                            {
                                var properties = from property in option.Elements(psfNs + "ScoredProperty")
                                                 select property;
                                foreach (var property in properties)
                                {
                                    if (string.Compare((string)property.Attribute("name"), skyNs + ":" + propertyName) == 0)
                                    {
                                        property.SetElementValue(psfNs + "Value", value);
                                    }
                                }
                            }
                        }
                    }
                }
                 
                file.Seek(0, SeekOrigin.Begin);
                // The file is truncated before saving; otherwise, if the new XML were shorter than
                // the old one, the leftover bytes would remain after it.
                file.SetLength(0);
                pt.Save(file);
                file.Close();

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            }
            catch (System.Exception ex)
            {
                Environment.ExitCode = 102;
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception:{0}", ex.ToString());
                if (file != null)
                {
                    file.Close();
                }
            }           
        }

        private void SecurityComplitionDialogClosing(object sender, CancelEventArgs e)
        {
            // Only a close that was not marked OK is treated as a cancel, and only while ExitCode
            // is still 0. For example, closing the window with the title-bar button gives
            // CANCELED, while an earlier INTERNAL_ERROR is kept.
            if (mIsCloseReasonOK != true)
            {
                if (Environment.ExitCode == 0)
                {
                    // ウィンドウを閉じるボタンで閉じた場合
                    Environment.ExitCode = (int)ExtensionExitCode.CANCELED;
                }
            }
        }
    }

    /// <summary>
    /// Binding converter between a plain number and a WPF GridLength.
    /// </summary>
    public class GridLengthConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// The incoming value must be a boxed double; any other type makes the cast throw. The
        /// result is a pixel-unit GridLength.
        /// </summary>
        public object Convert(
                    object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            return new GridLength((double)value);
        }
        /// <summary>
        /// Returns only the numeric Value, so a star or auto unit is lost on the way back.
        /// </summary>
        public object ConvertBack(
                    object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            return ((GridLength)value).Value;
        }
    }

}
