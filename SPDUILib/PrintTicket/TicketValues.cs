namespace SPDUILib.PrintTicket
{
    /// <summary>
    /// Results of the ticket calls.
    /// </summary>
    public enum PrintTicketReturnValue : long
    {
        NO_ERROR = 0,
        /// <summary>Value over the capabilities' maximum.</summary>
        PAGE_MEDIA_SIZE_SIZE_ERROR_MAX = 0x80000101,
        /// <summary>Value under the capabilities' minimum.</summary>
        PAGE_MEDIA_SIZE_SIZE_ERROR_MIN = 0x80000102,
    }

    /// <summary>
    /// Range results of Set, as the text watermark page names them.
    /// </summary>
    public enum ErrMsg : long
    {
        OutOfRange_Max = PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MAX,
        OutOfRange_Min = PrintTicketReturnValue.PAGE_MEDIA_SIZE_SIZE_ERROR_MIN,
    }

    /// <summary>
    /// Result of a ticket call that succeeded, compared uncast with long results.
    /// </summary>
    public static class MessageReceive
    {
        public const long SUCCESS = 0;
    }

    /// <summary>
    /// Values of SettingIdentifier.PAGE_ORIENTATION: the index of the psk:PageOrientation option.
    /// </summary>
    public enum PageOrientation
    {
        PORTRAIT = 0,
        LANDSCAPE = 1,
    }

    /// <summary>
    /// Values of SettingIdentifier.SettingIdentifier_EmbedFontsType (the list values 0-3 of the page;
    /// 3 is "no embedding").
    /// </summary>
    public enum EmbedFontsType
    {
        EmbedFontsType_All = 0,
        EmbedFontsType_OptimizeRegion = 1,
        EmbedFontsType_CustomSetting = 2,
        EmbedFontsType_NoEmbed = 3,
    }

    /// <summary>
    /// Values of SettingIdentifier.IDTicketOutputTextWmFontStyle: bold and italic bits.
    /// </summary>
    public enum TextWmFontStyle
    {
        Standard = 0,
        Bold = 1,
        Ital = 2,
        BoldAndIt = 3,
    }

    /// <summary>
    /// Limits of SettingIdentifier.IDTicketOutputTextWmSize in tenths of a point (the page's slider 1.0-100.0).
    /// </summary>
    public enum TextWmSize
    {
        Min = 10,
        Max = 1000,
    }

    /// <summary>
    /// Values of SettingIdentifier.IDTicketOutputTextWmSwitch, another name of WATERMARK_TYPE: On is the text type.
    /// </summary>
    public enum WmSwitch
    {
        On = 1,
    }

    /// <summary>
    /// Invalid-value bits a page reports; the text watermark bit is the one
    /// SPDPtErrMessage.OutputMessageForInvalidValue tests (INVALID_CHECK_LIST_EMPTY_TEXTWATERMARK).
    /// </summary>
    public enum ConflictInfo : long
    {
        TYPE_INVALID_OUTPUTTEXTWMTEXT = 0x00010000,
    }
}
