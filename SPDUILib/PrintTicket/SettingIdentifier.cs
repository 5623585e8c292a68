/*
 * Names the print ticket settings as one enum. Apart from the final region, no member has an
 * initializer, so each value comes only from its place in declaration order. The region headings
 * group members by a source label and do not affect any value. The final region gives extra names
 * to existing settings by assigning them another member's value, so those names compare equal and
 * address one setting. Because values are positional, moving or inserting a member renumbers every
 * member after it, while each alias follows its target by name.
 */
namespace SPDUILib.PrintTicket
{
    /// <summary>
    /// Names of the settings held in the print ticket. A setting is stored under the name of the first member
    /// declared with its value (SPDPrintTicket), so a member that is another name of a setting is declared
    /// after it, in the last region, with that setting's value.
    /// </summary>
    public enum SettingIdentifier
    {
        #region src/Model/ManageSettingItems.cs
        /// <summary>
        /// ACCURACY is the first member and has no initializer, so it is 0, and each member after
        /// it counts up by one: this region runs from 0 to 95 (ZOOMPERCENTAGE).
        /// </summary>
        ACCURACY,
        ADOBE_READER_EXE,
        ALLOW_ASSEMBLY,
        ALLOW_COPY,
        ALLOW_DEGRADED_PRINTING,
        ALLOW_MODIFY_ANNOTATIONS,
        ALLOW_MODIFY_CONTENTS,
        ALLOW_PRINTING,
        ALLOW_SCREEN_READERS,
        BINDING,
        COLOR,
        COMPRESSIONCOLORIMAGE,
        COMPRESSIONCOMPRESSDOCSTRUCTURE,
        COMPRESSIONCONTENTSTREAMS,
        COMPRESSIONIMAGEDOWNSAMPLE,
        COMPRESSIONIMAGEMAXDPI,
        COMPRESSIONIMAGEMINDPI,
        COMPRESSIONIMAGESMOOTHING,
        COMPRESSIONREMOVEDOCTEMPLATES,
        DO_NOT_OVERWRITE,
        DOCINFO_AUTHOR,
        DOCINFO_CREATOR,
        DOCINFO_KEYWORDS,
        DOCINFO_SUBJECT,
        DOCINFO_TITLE,
        DOWNSAMPLE_DPI,
        DUPLEX,
        EMBED_FONT,
        ENCRYPTION,
        FRONTPAGEDIRECTION,
        NUP_ORIENTATION,
        NUP_PAGEORDER_HORIZONTAL,
        NUP_PAGEORDER_VERTICAL,
        OVERWRITE_MODE,
        OWNER_PASSWORD,
        PAGEMARGIN,
        PAGEROTATION,
        SCALETOFIT,
        STANDARD_OUTPUTCONDITION,
        STANDARD_OUTPUTPROFILE,
        STANDARD_PDFX,
        STARTINGPAGENUMBER,
        SUBSET_EMBEDDED_FONTS_PERCENTAGE,
        SUBSET_EMBEDDED_FONTS_SIZE_LIMIT,
        SUBSET_EMBEDDED_FONTS_SYMBOLS,
        THREADS,
        TS_PROXY_AUTH_DOMAIN,
        TS_PROXY_AUTH_PASSWORD,
        TS_PROXY_AUTH_USER_NAME,
        TS_PROXY_AUTHTYPE,
        TS_PROXY_SERVER_NAME,
        TS_PROXY_SERVER_PORT,
        TS_SERVER_AUTH_DOMAIN,
        TS_SERVER_NAME,
        TS_SERVER_PASSWORD,
        TS_SERVER_PORT,
        TS_SERVER_USER_NAME,
        TS_SIGNATURE_CONTACT,
        TS_SIGNATURE_LOCATION,
        TS_SIGNATURE_REASON,
        TS_USE_CUSTOM_SIGNATURE,
        TS_USE_PROXY,
        TS_USE_PROXY_AUTHTYPE,
        TS_USE_PROXY_SERVER,
        TS_USE_SERVER_AUTHENTICATION,
        TS_USE_TIMESTAMP_SERVER,
        USE_ADOBE_READER,
        USER_PASSWORD,
        VIEW_CENTERONSCREEN,
        VIEW_DOCUMENTTITLE,
        VIEW_FITTOWINDOW,
        VIEW_FULLSCREENBEHAVIOR,
        VIEW_HIDEMENUBAR,
        VIEW_HIDETOOLBAR,
        VIEW_HIDEWINDOWUI,
        VIEW_NONFULLSCREEN,
        VIEW_OPENFULLSCREEN,
        VIEW_PAGELAYOUT,
        WATERMARK_COLOR,
        WATERMARK_FONT,
        WATERMARK_FONT_SIZE,
        WATERMARK_IMAGE_PATH,
        WATERMARK_IMAGE_SCALE,
        WATERMARK_LAYER,
        WATERMARK_LOCK_TO_EDGE,
        WATERMARK_OFFSETX,
        WATERMARK_OFFSETY,
        WATERMARK_OPACITY,
        WATERMARK_OUTLINE,
        WATERMARK_PAGES,
        WATERMARK_POSITION,
        WATERMARK_ROTATION,
        WATERMARK_TEXT,
        /// <summary>
        /// WATERMARK_TYPE is 93; IDTicketOutputTextWmSwitch at the end takes this value, so reading
        /// the switch reads the watermark type.
        /// </summary>
        WATERMARK_TYPE,
        WATERMARK_USE_LETTERBOX,
        ZOOMPERCENTAGE,
        #endregion

        #region src/Model/SPDPtErrMessage.cs
        /// <summary>
        /// Continues the count from the region above, so BindingType is 96 and this region runs to
        /// 120 (WatermarkMode).
        /// </summary>
        BindingType,
        BrightnessAdjustment,
        CenteringType,
        CutLength,
        DocumentPaperSize,
        DocumentSettings,
        FoldingType,
        ImageWatermark,
        Impose,
        JobResourceInformation,
        LogCreationType,
        LogOutputInformation,
        NumberingFlg,
        OutputSheetSelection,
        PosterType,
        PrintPosition,
        ProductType,
        RewriteSave,
        RotationStamp,
        SelectingPageSettings,
        SheetSelection,
        TempOutputPath,
        TextWatermark,
        TwoSidePrinting,
        WatermarkMode,
        #endregion

        #region src/Model/SPDUtility.cs
        /// <summary>
        /// BookmarkRule is 121, one past WatermarkMode at 120; the next region starts at 146.
        /// </summary>
        BookmarkRule,
        DocumentProperty,
        DuplexConstant,
        /// <summary>
        /// EncryptLevel is 124, and ENCRYPTION_LEVEL at the end is assigned this same value, so
        /// both names reach one setting.
        /// </summary>
        EncryptLevel,
        ImageCompression,
        PDFSecurity,
        PDFSecurityCanPrintTMP,
        PdfStandard,
        PrintStart,
        Resize,
        ResizeHeight,
        ResizeWidth,
        SheetBindingMode,
        SheetBindingMode2Sheet,
        SheetBindingMode2UpType,
        SheetBindingMode4UpType,
        SheetBindingMode8UpType,
        StampSignatureCornerSelect,
        StampSignatureMode,
        WatermarkImageType,
        WatermarkLayer,
        WmImageHeight,
        WmImageRatioHeight,
        WmImageRatioWidth,
        WmImageWidth,
        #endregion

        #region src/ViewModel/TimeStampViewModel.cs
        /// <summary>
        /// TIMESTAMPCODE is 146; the SSI_* names at the end point into this block, e.g.
        /// SSI_HTTP_TIMEOUT equals TIMESTAMPTIMEOUT (163).
        /// </summary>
        TIMESTAMPCODE,
        TIMESTAMPDATEFORMAT,
        TIMESTAMPFRAME,
        TIMESTAMPHASHCREATIONPOLICY,
        TIMESTAMPIGNOREINVALIDSERVER,
        TIMESTAMPIMPRINTPOINTX,
        TIMESTAMPIMPRINTPOINTY,
        TIMESTAMPIMPRINTTYPE,
        TIMESTAMPLICENSEFILE,
        TIMESTAMPLICENSEPASSWORD,
        TIMESTAMPLOGFLAG,
        TIMESTAMPLOGPATH,
        TIMESTAMPORGMATCHINGFLAG,
        TIMESTAMPPRINTFLAG,
        TIMESTAMPSERVER,
        TIMESTAMPTIMEFORMAT,
        TIMESTAMPTIMEOUT,
        TIMESTAMPTIMEZONE,
        TIMESTAMPTIMEZONEDIFFERENCE,
        TIMESTAMPTRANSPARENCY,
        TIMESTAMPUSEPROXY,
        #endregion

        #region src/ViewModel/BaseSettingViewModel.cs
        /// <summary>
        /// AddDate is 167; PDFVersion, eight members later, is 175.
        /// </summary>
        AddDate,
        BatchMode,
        ColorType,
        LinkFlag,
        OptimizationMode,
        OutputDestDirection,
        Overwrite,
        PDFAllPreview,
        /// <summary>
        /// PDFVersion (175) has three names: StandardType and PageSelect below both equal it. Since
        /// PDFVersion is declared first, its name is the one the setting is stored under.
        /// </summary>
        PDFVersion,
        RemoveBlankPage,
        ShowSaveDialog,
        #endregion

        #region src/ViewModel/WatermarkTextViewModel.cs
        /// <summary>
        /// IDTicketOutputTextWmColor is 178, so IDTicketOutputTextWmSize is 181, the value
        /// kWatermarkTextFontSize shares.
        /// </summary>
        IDTicketOutputTextWmColor,
        IDTicketOutputTextWmFontname,
        IDTicketOutputTextWmFontStyle,
        IDTicketOutputTextWmSize,
        IDTicketOutputTextWmText,
        IDTicketOutputWatermarkItalicAngle,
        IDTicketOutputWatermarkLineJoin,
        IDTicketOutputWatermarkLineWidth,
        IDTicketOutputWatermarkMiterLimit,
        IDTicketOutputWatermarkTextRenderingMode,
        #endregion

        #region src/ViewModel/ViewPreferenceViewModel.cs
        /// <summary>
        /// SPD_SETTING_PRINTSETTING_SELECTLINE is 188; the id_* names at the end alias members of
        /// this block, e.g. id_NumCopies is 196.
        /// </summary>
        SPD_SETTING_PRINTSETTING_SELECTLINE,
        SPD_SETTING_VIEWERPREFERENCE_AUTOROTATIONENFORCEENABLE,
        SPD_SETTING_VIEWERPREFERENCE_AUTOROTATIONSCALING,
        SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE,
        SPD_SETTING_VIEWERPREFERENCE_DUPLEX,
        SPD_SETTING_VIEWERPREFERENCE_PAGELAYOUT,
        SPD_SETTING_VIEWERPREFERENCE_PAGEMODE,
        SPD_SETTING_VIEWERPREFERENCE_PAPERSELECTBYPDFPAGESIZEENABLE,
        SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES,
        SPD_SETTING_VIEWERPREFERENCE_ZOOM,
        #endregion

        #region src/ViewModel/PageSettingViewModel.cs
        /// <summary>
        /// MARGIN_DOUBLE is 198, and this region ends at 204.
        /// </summary>
        MARGIN_DOUBLE,
        PAGE_MEDIA_SIZE,
        PAGE_ORIENTATION,
        PAPER_NAME,
        SCALING,
        USER_PAGE_MEDIA_SIZE_HEIGHT,
        USER_PAGE_MEDIA_SIZE_WIDTH,
        #endregion

        #region src/ViewModel/DocumentInfoViewModel.cs
        SI_DOCINFO_AUTHOR,
        SI_DOCINFO_KEYWORD,
        SI_DOCINFO_SUBJECT,
        SI_DOCINFO_TITLE,
        SI_METADATA,
        #endregion

        #region src/ViewModel/EmbeddedFontViewModel.cs
        /// <summary>
        /// The font embedding members are 210 to 214; SettingIdentifier_EmbedFontsType (213) holds
        /// the 0 to 3 values of EmbedFontsType.
        /// </summary>
        SettingIdentifier_EmbedBackSlash,
        SettingIdentifier_EmbedDifferentJISGlyph,
        SettingIdentifier_EmbedFontList,
        SettingIdentifier_EmbedFontsType,
        SettingIdentifier_OptimizeRegion,
        #endregion

        #region src/View/WatermarkBase.xaml.cs
        WATERMARK_TEXT_OFFSET_HEIGHT,
        WATERMARK_TEXT_OFFSET_WIDTH,
        WATERMARK_TEXT_ROTATION,
        WATERMARK_TEXT_SIZE_HEIGHT,
        WATERMARK_TEXT_SIZE_WIDTH,
        #endregion

        #region src/ViewModel/StandardViewModel.cs
        IccFileName,
        OUTPUT_INTENT,
        POLICY_FOR_PDFX_COMPLIANCE,
        #endregion

        #region src/SecurityCompletionDialog.Actions.cs
        DOCUMENT_SECURITY_LEVEL,
        DOCUMENT_SECURITY_PASSWORD,
        DOCUMENT_SECURITY_RECIPIENTS,
        #endregion

        #region src/ViewModel/SecurityBaseViewModel.cs
        /// <summary>What the encryption covers (ParamDefResourceMap.EncryptContent); no other name holds it.</summary>
        EncryptContent,
        #endregion

        #region src/View/WatermarkPDF.xaml.cs
        /// <summary>
        /// WATERMARK_PDF_PAGE_NUMBER is 227, one past EncryptContent at 226.
        /// </summary>
        WATERMARK_PDF_PAGE_NUMBER,
        WATERMARK_PDF_SCALE,
        #endregion

        #region src/ViewModel/WatermarkPDFViewModel.cs
        WATERMARK_PDF_CODE,
        WATERMARK_PDF_PASSWORD,
        WATERMARK_PDF_PATH,
        #endregion

        #region src/MainWindow.xaml.cs
        Gd_PreferredLanguage,
        #endregion

        #region src/ViewModel/WatermarkTransparentViewModel.cs
        /// <summary>
        /// L_WATERMARK_TRANSPARENT is 233, the value kWatermarkTransparentChecked takes.
        /// </summary>
        L_WATERMARK_TRANSPARENT,
        #endregion

        #region Named by the program's holders (TicketDefinitions, SUtils, SPDConst)
        /// <summary>
        /// IMAGING_RANGE is 234; these six members run to 239.
        /// </summary>
        IMAGING_RANGE,
        IMAGECOMPRESSION_COLOR_COMPRESSION_QUALITY,
        IMAGECOMPRESSION_DOWNSAMPLING_RESOLUTION,
        IRREGULAR,
        PAPERSOURCE,
        OUTPUTORDERREVERSE,
        #endregion

        #region Settings of the quality and advanced pages (ImageCompressionViewModel, AdvanceViewModel)
        COMPRESSIONMONOIMAGE,
        Resolution,
        PostProcessing,
        /// <summary>
        /// Silent is 243, the highest value in the enum. A setting with its own value belongs
        /// before the alias region, because a member added after an alias without an initializer
        /// counts on from that alias. One placed after ENCRYPTION_LEVEL (124) would be 125, the
        /// same as ImageCompression.
        /// </summary>
        Silent,
        #endregion

        #region Other names of the settings above: read under one name, written under the other
        /// <summary>Read by the text watermark view; the view model writes IDTicketOutputTextWmSize.</summary>
        kWatermarkTextFontSize = IDTicketOutputTextWmSize,
        /// <summary>Read by the text watermark's check: the text watermark is on when the watermark type is text.</summary>
        IDTicketOutputTextWmSwitch = WATERMARK_TYPE,
        /// <summary>Read by the transparency view; the view model writes L_WATERMARK_TRANSPARENT.</summary>
        kWatermarkTransparentChecked = L_WATERMARK_TRANSPARENT,
        /// <summary>The time stamp view's names; the view model writes the TIMESTAMP* settings.</summary>
        SSI_TIMESTAMP_LICENSEFILE = TIMESTAMPLICENSEFILE,
        /// <summary>
        /// SSI_TIMESTAMP_LOGFILE maps to the log path (164 is the time zone difference; the log
        /// path is 157), not to the log flag.
        /// </summary>
        SSI_TIMESTAMP_LOGFILE = TIMESTAMPLOGPATH,
        SSI_IMPRINT_PAGE = TIMESTAMPFRAME,
        SSI_IMPRINT_POSITION_X = TIMESTAMPIMPRINTPOINTX,
        SSI_IMPRINT_POSITION_Y = TIMESTAMPIMPRINTPOINTY,
        SSI_HTTP_TIMEOUT = TIMESTAMPTIMEOUT,
        /// <summary>
        /// SSI_TIME_ZONE equals TIMESTAMPTIMEZONEDIFFERENCE (164), not TIMESTAMPTIMEZONE (163), so
        /// this name reads and writes the difference setting.
        /// </summary>
        SSI_TIME_ZONE = TIMESTAMPTIMEZONEDIFFERENCE,
        /// <summary>The viewer preference view's names; the view model writes the SPD_SETTING_VIEWERPREFERENCE_* settings.</summary>
        id_DisplayFacePage = SPD_SETTING_VIEWERPREFERENCE_DISPLAYPAGE,
        /// <summary>
        /// id_NumCopies equals SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES, 196.
        /// </summary>
        id_NumCopies = SPD_SETTING_VIEWERPREFERENCE_PRINTCOPIES,
        /// <summary>PDF version ("1.3" ... "2.0"): written as StandardType, read as PDFVersion, keyed as PageSelect in the message table.</summary>
        StandardType = PDFVersion,
        /// <summary>
        /// PageSelect is a third name for 175, so a message keyed by PageSelect refers to the same
        /// setting as PDFVersion and StandardType.
        /// </summary>
        PageSelect = PDFVersion,
        /// <summary>PDF/X standard: written as PdfStandard, read as STANDARD.</summary>
        STANDARD = PdfStandard,
        /// <summary>Encryption level: the security page's name (ManageSettingItems); SPDUtility bounds it by the PDF version as EncryptLevel.</summary>
        ENCRYPTION_LEVEL = EncryptLevel,
        #endregion
    }
}
