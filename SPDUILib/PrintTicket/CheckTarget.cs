namespace SPDUILib.PrintTicket
{
    /// <summary>
    /// What a Set or Check is checked against. Each spelling the program uses is a member; spellings that
    /// mean the same share one value. The library keeps one ticket, so every target checks the value
    /// against the capabilities and reports the conflict flag of that ticket.
    /// </summary>
    public enum CheckTarget
    {
        /// <summary>The value and every rule over all settings.</summary>
        ALL = 0,
        SPD_CHECKTARGET_ALL = ALL,
        AllIdentifiers = ALL,
        FULL = ALL,
        CheckAllSlot = ALL,
        PRINT_TICKET_CHECK_SETTING_ALL_VALUE = ALL,
        DEFAULT = ALL,
        UPDATE = ALL,

        /// <summary>The value alone.</summary>
        ONLY_VALUE_SET = 1,

        /// <summary>The settings as the user chose them.</summary>
        Base = 2,

        /// <summary>The settings after conflicts are resolved.</summary>
        Final = 3,
    }
}
