namespace SyvaVel.Model
{
    /// <summary>
    /// String ids of the security completion messages in the language DLL's string table.
    /// The code shows no numbers for these; they are placed after the highest id the code reads.
    /// </summary>
    public static class LanguageStringID
    {
        public const int LOAD_SETTING_EMPTY_USER_PASSWORD = 701;
        public const int LOAD_SETTING_DIFFERENT_PASSWORD_ERR = 702;
        public const int LOAD_SETTING_EQUAL_USEROWNER_PASSWORD_ERR = 703;
    }

    /// <summary>
    /// String ids of the embedded-font page labels in the language DLL's string table.
    /// The code shows no numbers for these; they follow the ids above.
    /// </summary>
    public static class LANG_MANAGER_IDS
    {
        public const int EMBEDDEDFONTS_EMBEDFONTSTYPE_LABEL = 704;
        public const int EMBEDDEDFONTS_EMBEDFONTSSETTING_LABEL = 705;
        public const int EMBEDDEDFONTS_OPTIMIZEREGION_LABEL = 706;
        public const int EMBEDDEDFONTS_EMBEDDIFFERENTJISGLYPH_LABEL = 707;
        public const int EMBEDDEDFONTS_EMBEDBACKSLASH_LABEL = 708;
        public const int EMBEDDEDFONTS_FONTLIST_LABEL = 709;
        public const int EMBEDDEDFONTS_EMBEDDEDFONTLIST_LABEL = 710;
    }

    /// <summary>
    /// Security type values of the print ticket (0 none, 1 password, 2 PKI, as the permission page numbers them).
    /// </summary>
    public enum PKIRecipientsPassword
    {
        SECURITY_TYPE_PASSWORD = 1,
        SECURITY_TYPE_PKI = 2
    }

    /// <summary>
    /// Log formats for print-ticket failures.
    /// </summary>
    public static class PrintMessage
    {
        public const string ERROR_TICKET_GET = "PrintTicket Get Error. result={0}";
        public const string ERROR_TICKET_SET_2 = "PrintTicket Set Error. value={0}, result={1}";
    }
}
