/*
 * Supplies the text, visibility and image bindings for a version and license page. The constructor
 * reads the queue's manufacture flags to decide whether company text and the logo are shown. It
 * then gathers the driver name, driver version and product name once, taking the product name from
 * string resources of a native DLL when the queue holds none. License state is never stored: each
 * read of LicenseInfo or RegistrationVisibility loads the serial DLL, calls its exported check
 * function and frees the library. For that reason, Registration only needs to raise change
 * notifications afterward. Private helpers can also list the dll and exe files under a folder,
 * with their file versions.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using SyvaVel.Model;

namespace SyvaVel.ViewModel
{

    /// <summary>
    /// One row of file name and file version, filled by GetModuleVersionList. The version is empty
    /// when the file has no version resource.
    /// </summary>
    public class ModuleInfo
    {
        public string ModuleName { get; set; }
        public string ModuleVersion { get; set; }
    }

    /* 製品ライセンス状態 */
    public class SPDLicense
    {
        /// <summary>
        /// Codes returned by the serial DLL's check and register exports. The switches below treat
        /// any other code the same way as OTHER_ERROR.
        /// </summary>
        public const int PRODUCT = 1;
        public const int TRIAL = 0;
        public const int TRIAL_EXPERED = -1;
        public const int OTHER_ERROR = 2;
    }

    /// <summary>
    /// 本ビューの ViewModel
    /// </summary>
    public class VersionViewModel : ViewModelBase
    {
        /// <summary> コンテキストのポインタ </summary>
        private SPDContext mContext = null;
        /// <summary> 表示時に参照するドライバ名 (初期値：空文字) </summary>
        private string mDriverName = "";
        /// <summary> 表示時に参照するドライバのバージョン (初期値：空文字) </summary>
        private string mDriverVersion = "";
        /// <summary> 製品名 (初期値：空文字) </summary>
        private string mProductName = "";
        /// <summary> 会社情報を表示するかどうかのフラグ(初期値：false) </summary>
        private bool mbIsShowCompanyInfo = false;
        /// <summary> 会社ロゴを表示するかどうかのフラグ(初期値：false) </summary>
        private bool mbIsShowCompanyLogo = false;

        /// <summary>
        /// String resource IDs read from the product DLL, used only when the queue's product text
        /// is empty.
        /// </summary>
        private const int IDS_ProductName = 105;
        private const int IDS_ProductVersion = 106;

        /// <summary>
        /// 本ビューの ViewModel のコンストラクタ
        /// </summary>
        /// <param name="context"> コンテキストのポインタ </param>
        public VersionViewModel(SPDContext context)
        {
            // The two flags test separate bits of the same ManufactureFlag value, so company text
            // and logo can each be shown without the other.
            mContext = context;
            // 会社情報の表示フラグを取得し、フラグが True なら 会社情報表示フラグを True にする
            if ((mContext.queuePropBag.ManufactureFlag.Get() & QueueProperties.ManufactureInfo) != 0)
            {
                mbIsShowCompanyInfo = true;
            }
            // 会社ロゴの表示フラグを取得し、フラグが True なら 会社ロゴ表示フラグを True にする
            if ((mContext.queuePropBag.ManufactureFlag.Get() & QueueProperties.ManufactureLogo) != 0)
            {
                mbIsShowCompanyLogo = true;
            }
            // バージョン情報の取得
            GetVersionInfo();
        }

        /// <summary> バージョン情報を取得する </summary>
        private void GetVersionInfo()
        {
            // Driver name and version are copied first. An empty product string from the queue
            // triggers the DLL fallback below.
            try
            {
                //Pdevからドライバ名、ドライババージョンを取得する
                mDriverName = mContext.driverName;
                mDriverVersion = mContext.driverPropBag.DriverVersion.Get();
                mProductName = mContext.queuePropBag.ProductInfo.Get();
                if (mProductName == "")
                {
                    // A 256-character buffer, the same limit passed to each LoadString call, so
                    // longer resource strings come back cut short.
                    StringBuilder sb = new StringBuilder(256);
                    IntPtr hModule = Win32Api.LoadLibrary("SPDProduct.dll");
                    if (hModule == IntPtr.Zero)
                    {
                        // If the DLL cannot be loaded, mProductName stays empty and the method
                        // returns without logging.
                        return;
                    }

                    Win32Api.LoadString(hModule, IDS_ProductName, sb, 256);
                    // The builder is reused for the version string. The result joins both parts as
                    // name, then " Version ", then version.
                    mProductName = sb.ToString();
                    Win32Api.LoadString(hModule, IDS_ProductVersion, sb, 256);
                    mProductName = mProductName + " Version " + sb.ToString();
                    Win32Api.FreeLibrary(hModule);
                }

            }
            catch (Exception ex)
            {
                // Any exception is only logged. Fields set before it keep their values, and the
                // rest keep their empty initial values.
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
            }
        }

        /// <summary> 商品名   (テキストボックス表示用) </summary>
        public string ProductName
        {
            get
            {
                return mProductName;
            }
        }

        /// <summary> 商品バージョン情報のリスト(リスト表示用) </summary>
        public ObservableCollection<VersionItemInfo> VersionItemInfoList
        {
            get
            {
                // Built new on each read, so after Registration raises its change notification the
                // view gets fresh license text. The driver row always comes first, then the
                // license row.
                ObservableCollection<VersionItemInfo> list = new ObservableCollection<VersionItemInfo>();

                VersionItemInfo driverInfo = new VersionItemInfo();
                driverInfo.Item = DriverLabel;
                driverInfo.Detail = DriverInfo;
                VersionItemInfo licenseInfo = new VersionItemInfo();
                licenseInfo.Item = LicenseLabel;
                licenseInfo.Detail = LicenseInfo;

                list.Add(driverInfo);
                list.Add(licenseInfo);

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "{0}", list.Count);
                return list;
            }
        }
        /// <summary> LicenseInfo項目名用のテキストブロックに表示するためのプロパティ </summary>
        public string LicenseLabel
        {
            get
            {
                return mContext.langMgr.LoadString(646);
            }
        }

        /// <summary> バージョン情報 (ラベルが LicenseInfo のアイテムに表示する文字列) </summary>
        public string LicenseInfo
        {
            get
            {
                string info = "";

                // Queries the DLL on every read. OTHER_ERROR and any unlisted code both give empty
                // text.
                switch (GetLicense())
                {
                    case SPDLicense.TRIAL:
                        info = mContext.langMgr.LoadString(473);
                        break;
                    case SPDLicense.PRODUCT:
                        info = mContext.langMgr.LoadString(472);
                        break;
                    case SPDLicense.TRIAL_EXPERED:
                        info = mContext.langMgr.LoadString(676);
                        break;
                    case SPDLicense.OTHER_ERROR:
                        //ないので空文字
                        info = "";
                        break;
                    default:
                        //ないので空文字
                        info = "";
                        break;
                }
                return info;
            }
        }

        /// <summary> DriverInfo項目名用のテキストブロックに表示するためのプロパティ </summary>
        public string DriverLabel
        {
            get
            {
                return mContext.langMgr.LoadString(675);
            }
        }

        /// <summary> バージョン情報 (ラベルが DriverInfo のアイテムに表示する文字列) </summary>
        public string DriverInfo
        {
            get
            {
                // Joins the two fields around " Version "; for example, name "Drv" and version
                // "1.2" give "Drv Version 1.2". The setter throws its value away.
                return mDriverName + " Version " + mDriverVersion;
            }
            set
            {
            }
        }
        /// <summary> 会社情報を表示用のテキストブロックに表示するためのプロパティ </summary>
        public Visibility CompanyInfoVisibility
        {
            set
            {
            }
            get
            {
                // Collapsed rather than Hidden, so a block that is not shown takes up no layout
                // space.
                if (mbIsShowCompanyInfo)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        /// <summary> ホームページ用のテキストブロックに表示するためのプロパティ </summary>
        public string HomePageURL
        {
            set
            {
            }
            get
            {
                string url = "";
                // Empty unless company info is shown, so the bound text block stays in place with
                // nothing to display.
                if (mbIsShowCompanyInfo)
                {
                    url = mContext.langMgr.LoadString(474);
                }
                return url;
            }
        }
        /// <summary> 会社情報(著作権情報)用のテキストブロックに表示するためのプロパティ </summary>
        public string CopyRight
        {
            set
            {
            }
            get
            {
                string url = "";
                // Uses the same company-info flag as HomePageURL and CompanyInfoVisibility, so all
                // three appear or disappear together.
                if (mbIsShowCompanyInfo)
                {
                    url = mContext.langMgr.LoadString(475);
                }
                return url;
            }
        }
        /// <summary> 会社ロゴ用のイメージブロックに表示するためのプロパティ </summary>
        public BitmapImage CompanyLogo
        {
            get
            {
                // A new BitmapImage on each read. With the logo flag off, it is returned without
                // BeginInit or EndInit and has no source.
                BitmapImage bi = new BitmapImage();
                if (mbIsShowCompanyLogo)
                {
                    bi.BeginInit();
                    bi.UriSource = new Uri("..\\Resources\\SybeNo-Corporation.png", UriKind.Relative);
                    bi.EndInit();
                }
                return bi;
            }
        }
        /// <summary> 会社ロゴを表示用のテキストブロックに表示するためのプロパティ </summary>
        public Visibility CompanyLogoVisibility
        {
            set
            {
            }
            get
            {
                if (mbIsShowCompanyLogo)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        /// <summary> 正式品登録ボタンに表示するためのプロパティ </summary>
        public string RegistrationLabel
        {
            set
            {
            }
            get
            {
                return mContext.langMgr.LoadString(476);
            }
        }
        /// <summary> 正式品登録ボタンを表示用のテキストブロックに表示するためのプロパティ </summary>
        public Visibility RegistrationVisibility
        {
            set
            {
            }
            get
            {
                //ライセンス情報の取得
                int licenseinfo = GetLicense();
                // Only a PRODUCT result hides the registration button. Trial, expired, error and
                // unknown codes all show it.
                Visibility panelVisibility = Visibility.Collapsed;

                switch (licenseinfo)
                {
                    case SPDLicense.TRIAL:
                    case SPDLicense.TRIAL_EXPERED:
                        panelVisibility = Visibility.Visible;
                        break;
                    case SPDLicense.PRODUCT:
                        panelVisibility = Visibility.Collapsed;
                        break;
                    case SPDLicense.OTHER_ERROR:
                    default:
                        panelVisibility = Visibility.Visible;
                        break;
                }
                return panelVisibility;
            }
        }

        /// <summary>正式品登録実行 </summary>
        public void Registration()
        {
            // Uses the serial path exactly as stored, without the default that GetLicense
            // substitutes when the path is empty.
            string sSerialDllPath = GetSerialDllPath();
            IntPtr hModule, ptAPI;
            SPDREGISTLICENSE SPDRegistLicense = null;

            //ライブラリのロード
            hModule = Win32Api.LoadLibrary(sSerialDllPath);
            // Each failure step frees the library if it was loaded, logs, and returns without
            // notifying the view.
            if (hModule == IntPtr.Zero)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "LoadLibrary Error.");
                return;
            }
            //処理開始アドレスの取得 
            ptAPI = Win32Api.GetProcAddress(hModule, "SPDRegistLicence");
            if (ptAPI == IntPtr.Zero)
            {
                Win32Api.FreeLibrary(hModule);
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetProcAddress Error.");
                return;
            }
            //デリゲートを取得
            SPDRegistLicense = (SPDREGISTLICENSE)Marshal.GetDelegateForFunctionPointer(ptAPI, typeof(SPDREGISTLICENSE));
            if (SPDRegistLicense == null)
            {
                Win32Api.FreeLibrary(hModule);
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetDelegateForFunctionPointer Error.");
                return;
            }

            // The context's window handle is passed to the register call. Every case of the
            // returned code leads to the same notifications below, which make the view query the
            // license again.
            switch (SPDRegistLicense(mContext.hWindow))
            {
                case SPDLicense.PRODUCT:
                    break;
                case SPDLicense.TRIAL:
                    break;
                case SPDLicense.TRIAL_EXPERED:
                    break;
                case SPDLicense.OTHER_ERROR:
                    break;
                default:
                    break;
            }
            OnPropertyChanged("VersionItemInfoList");
            OnPropertyChanged("RegistrationVisibility");
            // The library is freed last, after both change notifications have been raised.
            Win32Api.FreeLibrary(hModule);
        }

        /// <summary> シリアルDLLパスの生成 </summary>
        private string GetSerialDllPath()
        {
            //PdevよりSerialDLLのパスを取得
            return mContext.queuePropBag.SerialPath.Get();
        }
        /// <summary> ライセンス情報の取得 </summary>
        private int GetLicense()
        {
            string sSerialDllPath = GetSerialDllPath();

            IntPtr hModule, ptAPI;
            SPDCHECKLICENSE pcSPDCheckLicense = null;
            // Starts at OTHER_ERROR, so every failure before the export is called returns that
            // code.
            int retLicense = SPDLicense.OTHER_ERROR;

            //パスが空の場合ライセンスなしと認識させるためデフォルトを挿入
            if (sSerialDllPath == "")
            {
                // The default file name is appended directly to the folder string returned by
                // GetPrinterExtensionDir, with no separator added.
                sSerialDllPath = SPDUtility.GetPrinterExtensionDir() + "SPDSerial.dll";
            }
            //ライブラリのロード
            hModule = Win32Api.LoadLibrary(sSerialDllPath);
            if (hModule == IntPtr.Zero)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "LoadLibrary Error.");
                return retLicense;
            }
            //処理開始アドレスの取得 
            ptAPI = Win32Api.GetProcAddress(hModule, "SPDCheckLicence");
            if (ptAPI == IntPtr.Zero)
            {
                Win32Api.FreeLibrary(hModule);
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetProcAddress Error.");
                return retLicense;

            }
            //デリゲートを取得
            pcSPDCheckLicense = (SPDCHECKLICENSE)Marshal.GetDelegateForFunctionPointer(ptAPI, typeof(SPDCHECKLICENSE));
            if (pcSPDCheckLicense == null)
            {
                Win32Api.FreeLibrary(hModule);
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetDelegateForFunctionPointer Error.");
                return retLicense;

            }
            //ライセンスの呼び出し
            retLicense = pcSPDCheckLicense();

            // Freed after the check returns. The delegate points into this library and must not be
            // called after this line.
            Win32Api.FreeLibrary(hModule);

            return retLicense;
        }

        /// <summary>
        /// モジュール情報の取得
        /// </summary>
        private ObservableCollection<ModuleInfo> GetModuleList(string path)
        {
            // Runs one search per pattern, dll files first and then exe files, and joins the
            // results. A pattern whose search failed (null) or found nothing adds nothing.
            string[] PATTERNS = new[] { "*.dll", "*.exe" };
            ObservableCollection<ModuleInfo> moduleInfoList = new ObservableCollection<ModuleInfo>();

            foreach (string pattern in PATTERNS)
            {
                ObservableCollection<ModuleInfo> list = GetModuleVersionList(path, pattern);
                if (list != null && list.Count != 0)
                {
                    foreach (ModuleInfo moduleInfo in list)
                    {
                        moduleInfoList.Add(moduleInfo);
                    }
                }
            }
            return moduleInfoList;
        }

        private ObservableCollection<ModuleInfo> GetModuleVersionList(string path, String modulePattern)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                ObservableCollection<ModuleInfo> moduleInfoList = new ObservableCollection<ModuleInfo>();

                // SearchOption.AllDirectories also searches every subfolder. A missing or
                // unreadable folder throws, and the catch then returns null instead of a list.
                String[] modulePath = Directory.GetFiles(
                    path, modulePattern,
                    SearchOption.AllDirectories
                );

                if (modulePath.Length == 0)
                {
                    Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "Module Not Found.");
                    // No matching files gives an empty list rather than null, so callers can tell
                    // "none found" from a failed search.
                    return moduleInfoList;
                }

                foreach (String tmpmoduleName in modulePath)
                {
                    ModuleInfo module = new ModuleInfo();
                    module.ModuleName = Path.GetFileName(tmpmoduleName);
                    // FileVersion is null for a file with no version resource, and that null is
                    // stored as an empty string.
                    string moduleVersion = FileVersionInfo.GetVersionInfo(tmpmoduleName).FileVersion;
                    if (moduleVersion == null)
                    {
                        module.ModuleVersion = "";
                    }
                    else
                    {
                        module.ModuleVersion = moduleVersion;
                    }
                    moduleInfoList.Add(module);
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                return moduleInfoList;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return null;
            }
        }

        /// <summary> ライセンスの確認 </summary>
        private delegate int SPDCHECKLICENSE();
        /// <summary> ライセンスの購入  </summary>
        private delegate int SPDREGISTLICENSE(IntPtr hWindow);

        /// <summary> バージョン情報リスト表示用の ViewModel </summary>
        public class VersionItemInfo
        {
            /// <summary> バージョン情報の項目名 </summary>
            public string Item { get; set; }
            /// <summary> バージョン情報 (Value) の文字列 </summary>
            public string Detail { get; set; }
        }
    }
}
