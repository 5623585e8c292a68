using SyvaVel.Model;
using SyvaVel.View;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace SyvaVel.ViewModel
{
    /// <summary>
    /// Print-preferences window: creates and initialises every page, hosts them for MainWindow.xaml, joins their
    /// events, and runs the checks and the settings outside the ticket that OK needs.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Context of the window
        /// </summary>
        private SPDContext mContext;

        /// <summary>
        /// The window (owner of the messages and of the UI-setting page's dialogs)
        /// </summary>
        private Window mOwner;

        /// <summary>
        /// Whether the advanced page is shown
        /// </summary>
        private bool mIsDisplayAdvance;

        /// <summary>
        /// PropertyUpdate of every page, by page
        /// </summary>
        private Dictionary<object, Action> mPropertyUpdates = new Dictionary<object, Action>();

        #endregion

        /// <summary>
        /// Constructor: creates and initialises the pages (LayoutPreview before PageSetting) and joins their events.
        /// </summary>
        /// <param name="context">context of the window</param>
        /// <param name="owner">the window</param>
        public MainWindowViewModel(SPDContext context, Window owner)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            mContext = context;
            mOwner = owner;

            BaseSettingView = new BaseSetting();
            BaseSettingView.Init(mContext);
            LayoutPreviewView = new LayoutPreview();
            LayoutPreviewView.Init(mContext);
            PageSettingView = new PageSetting();
            PageSettingView.Init(mContext, LayoutPreviewView);
            WatermarkBaseView = new WatermarkBase();
            WatermarkBaseView.Init(mContext);
            ImageCompressionView = new ImageCompression();
            ImageCompressionView.Init(mContext);
            PDFObjectCompressionView = new PDFObjectCompression();
            PDFObjectCompressionView.Init(mContext);
            OutputImageView = new OutputImage();
            OutputImageView.Init(mContext);
            EmbeddedFontView = new EmbeddedFont();
            EmbeddedFontView.Init(mContext);
            SecurityBaseView = new SecurityBase();
            SecurityBaseView.Init(mContext);
            DocumentInfoView = new DocumentInfo();
            DocumentInfoView.Init(mContext);
            StandardView = new SyvaVel.View.Standard();
            StandardView.Init(mContext);
            ViewPreferenceView = new ViewPreference();
            ViewPreferenceView.Init(mContext);
            TimeStampView = new TimeStamp();
            TimeStampView.Init(mContext);
            UISettingView = new UISetting();
            UISettingView.Init(mContext, mOwner);
            VersionView = new SyvaVel.View.Version();
            VersionView.Init(mContext);
            AdvanceView = new Advance();
            AdvanceView.Init(mContext);

            mPropertyUpdates.Add(BaseSettingView, BaseSettingView.PropertyUpdate);
            mPropertyUpdates.Add(LayoutPreviewView, LayoutPreviewView.PropertyUpdate);
            mPropertyUpdates.Add(PageSettingView, PageSettingView.PropertyUpdate);
            mPropertyUpdates.Add(WatermarkBaseView, WatermarkBaseView.PropertyUpdate);
            mPropertyUpdates.Add(ImageCompressionView, ImageCompressionView.PropertyUpdate);
            mPropertyUpdates.Add(PDFObjectCompressionView, PDFObjectCompressionView.PropertyUpdate);
            mPropertyUpdates.Add(OutputImageView, OutputImageView.PropertyUpdate);
            mPropertyUpdates.Add(EmbeddedFontView, EmbeddedFontView.PropertyUpdate);
            mPropertyUpdates.Add(SecurityBaseView, SecurityBaseView.PropertyUpdate);
            mPropertyUpdates.Add(DocumentInfoView, DocumentInfoView.PropertyUpdate);
            mPropertyUpdates.Add(StandardView, StandardView.PropertyUpdate);
            mPropertyUpdates.Add(ViewPreferenceView, ViewPreferenceView.PropertyUpdate);
            mPropertyUpdates.Add(TimeStampView, TimeStampView.PropertyUpdate);
            mPropertyUpdates.Add(UISettingView, UISettingView.PropertyUpdate);
            mPropertyUpdates.Add(VersionView, VersionView.PropertyUpdate);
            mPropertyUpdates.Add(AdvanceView, AdvanceView.PropertyUpdate);

            // A page that changed the ticket: the other pages show the new state.
            BaseSettingView.OnEventChangedPrintTicket += flag => UpdateOtherPages(BaseSettingView);
            PageSettingView.OnEventChangedPrintTicket += flag => UpdateOtherPages(PageSettingView);
            WatermarkBaseView.OnEventChangedPrintTicket += flag => UpdateOtherPages(WatermarkBaseView);
            ImageCompressionView.OnEventChangedPrintTicket += flag => UpdateOtherPages(ImageCompressionView);
            PDFObjectCompressionView.OnEventChangedPrintTicket += flag => UpdateOtherPages(PDFObjectCompressionView);
            EmbeddedFontView.OnEventChangedPrintTicket += flag => UpdateOtherPages(EmbeddedFontView);
            SecurityBaseView.OnEventChangedPrintTicket += flag => UpdateOtherPages(SecurityBaseView);
            DocumentInfoView.OnEventChangedPrintTicket += flag => UpdateOtherPages(DocumentInfoView);
            StandardView.OnEventChangedPrintTicket += flag => UpdateOtherPages(StandardView);
            ViewPreferenceView.OnEventChangedPrintTicket += flag => UpdateOtherPages(ViewPreferenceView);
            TimeStampView.OnEventChangedPrintTicket += flag => UpdateOtherPages(TimeStampView);
            // The preview draws the page in the size its control has.
            LayoutPreviewView.SizeChanged += (sender, e) => LayoutPreviewView.NotifyLayoutPreviewControlSize(e.NewSize.Width, e.NewSize.Height);

            UISettingView.OnEventChangeLanguage += UpdateAllPages;
            UISettingView.OnEventImport += OnEventImportReceiver;
            UISettingView.OnEventExport += IsNoProblemValue;
            UISettingView.OnEventIsDisplayAdvanceView += OnEventIsDisplayAdvanceViewReceiver;
            mIsDisplayAdvance = (mContext.queuePropBag.AdvancedUI.Get() & 0x8000) != 0;
            // Every page shows the ticket once they are joined (the font lists fill here).
            UpdateAllPages();

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        #region Pages

        public BaseSetting BaseSettingView { get; private set; }
        public PageSetting PageSettingView { get; private set; }
        public LayoutPreview LayoutPreviewView { get; private set; }
        public WatermarkBase WatermarkBaseView { get; private set; }
        public ImageCompression ImageCompressionView { get; private set; }
        public PDFObjectCompression PDFObjectCompressionView { get; private set; }
        public OutputImage OutputImageView { get; private set; }
        public EmbeddedFont EmbeddedFontView { get; private set; }
        public SecurityBase SecurityBaseView { get; private set; }
        public DocumentInfo DocumentInfoView { get; private set; }
        public SyvaVel.View.Standard StandardView { get; private set; }
        public ViewPreference ViewPreferenceView { get; private set; }
        public TimeStamp TimeStampView { get; private set; }
        public UISetting UISettingView { get; private set; }
        public SyvaVel.View.Version VersionView { get; private set; }
        public Advance AdvanceView { get; private set; }

        /// <summary>
        /// The advanced page's tab shows while the UI-setting page asks for it.
        /// </summary>
        public Visibility AdvanceVisibility
        {
            get { return mIsDisplayAdvance ? Visibility.Visible : Visibility.Collapsed; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Refreshes every page but the one that changed the ticket.
        /// </summary>
        private void UpdateOtherPages(object changedPage)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            foreach (KeyValuePair<object, Action> page in mPropertyUpdates)
            {
                if (page.Key != changedPage)
                {
                    page.Value();
                }
            }
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Refreshes every page (window opened, language changed).
        /// </summary>
        private void UpdateAllPages()
        {
            UpdateOtherPages(null);
        }

        /// <summary>
        /// A ticket was imported: every page takes what it keeps outside the ticket from it, then shows it.
        /// </summary>
        private void OnEventImportReceiver()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");
            BaseSettingView.Imported();
            WatermarkBaseView.Imported();
            EmbeddedFontView.Imported();
            SecurityBaseView.Imported();
            TimeStampView.Imported();
            AdvanceView.Imported();
            UpdateAllPages();
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// Shows or hides the advanced page.
        /// </summary>
        private void OnEventIsDisplayAdvanceViewReceiver(bool isDisplay)
        {
            mIsDisplayAdvance = isDisplay;
            OnPropertyChanged("AdvanceVisibility");
        }

        #endregion

        #region OK

        /// <summary>
        /// Checks the pages' values (each invalid one is shown), then the security settings, which are written
        /// with the embedded-font list.
        /// </summary>
        /// <returns>false: the window stays open</returns>
        public bool IsNoProblemValue()
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            long invalidFlag = BaseSettingView.CheckInvalidValue()
                | ((WatermarkBaseViewModel)WatermarkBaseView.DataContext).CheckInvalidValue()
                | TimeStampView.CheckInvalidValue()
                | AdvanceView.CheckInvalidValue();
            if (invalidFlag != 0)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid Value,{0}", invalidFlag.ToString());
                SPDPtErrMessage.OutputMessageForInvalidValue(mOwner, mContext, invalidFlag);
                return false;
            }

            if (!SecurityBaseView.CheckSecuritySetting())
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Security Setting Error.");
                return false;
            }

            if (!EmbeddedFontView.SetEmbeddedFontList())
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Embedded Font List Error.");
                return false;
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return true;
        }

        /// <summary>
        /// Applies what is kept outside the ticket: the language chosen on the UI-setting page (the user's
        /// LanguagePath), and the advanced page's queue properties through SPDUIUtil.
        /// </summary>
        /// <param name="initLanguageFullPath">language the window opened with</param>
        /// <returns>false when a setting cannot be applied</returns>
        public bool ChangeAdvancedSetting(string initLanguageFullPath)
        {
            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

            string languagePath = mContext.langMgr.ResouceDllFullPath;
            if (!string.IsNullOrEmpty(languagePath) && languagePath != initLanguageFullPath
                && mContext.userPropBag.LanguagePath.Set(languagePath) != (int)HRESULT.S_OK)
            {
                Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "LanguagePath Set Error,{0}", languagePath);
                return false;
            }

            int operation = 0;
            int archive = 0;
            if (AdvanceView.IsArchiveEnabledChange(ref archive))
            {
                operation |= SPDUIUtilOperate.SPDOp_SetArchive;
            }
            AdvanceViewModel advance = (AdvanceViewModel)AdvanceView.DataContext;
            if (advance.LogFlagContent != mContext.queuePropBag.LogFlag.Get().ToString())
            {
                operation |= SPDUIUtilOperate.SPDOp_SetLogFlag;
            }
            if (advance.LogPathContent != (mContext.queuePropBag.LogPath.Get() ?? ""))
            {
                operation |= SPDUIUtilOperate.SPDOp_SetLogPath;
            }
            if (operation != 0)
            {
                // The operation bits, the printer, then the values they set.
                string command = string.Format("{0} \"{1}\" {2} {3} \"{4}\"", operation, mContext.printerName, archive, advance.LogFlagContent, advance.LogPathContent);
                int result = SPDUtility.LaunchSPDUIUtil(command, true);
                if (result != 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "SPDUIUtil Error,{0},{1}", command, result.ToString());
                    return false;
                }
            }

            Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
            return true;
        }

        #endregion
    }
}
