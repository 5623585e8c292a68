using System;
using System.Reflection;
using SPDUILib.PrintTicket;

namespace SyvaVel.Model
{
    /// <summary>
    /// Field names the page views read the ticket by, cast to SettingIdentifier: each is the setting its
    /// view model writes.
    /// </summary>
    public enum TicketDefinitions
    {
        FLD_BEFORE_PAGE_SIZE_WIDTH = SettingIdentifier.USER_PAGE_MEDIA_SIZE_WIDTH,
        FLD_BEFORE_PAGE_SIZE_HEIGHT = SettingIdentifier.USER_PAGE_MEDIA_SIZE_HEIGHT,
        FLD_MARGIN = SettingIdentifier.MARGIN_DOUBLE,
        FLD_SCALE = SettingIdentifier.SCALING,
        FLD_BEFORE_IMAGING_RANGE = SettingIdentifier.IMAGING_RANGE
    }

    /// <summary>
    /// Settings and check target the import fix-up writes.
    /// </summary>
    public static class SPDConst
    {
        public const SettingIdentifier SPD_SETTING_IDENTIFIER_IRREGULAR = SettingIdentifier.IRREGULAR;
        public const SettingIdentifier SPD_SETTING_IDENTIFIER_MEDIASIZE = SettingIdentifier.PAGE_MEDIA_SIZE;
        public const SettingIdentifier SPD_SETTING_IDENTIFIER_PAPERSOURCE = SettingIdentifier.PAPERSOURCE;
        public const SettingIdentifier SPD_SETTING_IDENTIFIER_OUTPUTORDERREVERSE = SettingIdentifier.OUTPUTORDERREVERSE;
        public const CheckTarget SPD_CHECK_FROM_ALL = CheckTarget.ALL;
    }

    /// <summary>
    /// Setting lookup by name.
    /// </summary>
    public static class SUtils
    {
        /// <summary>
        /// The SettingIdentifier member of that name.
        /// </summary>
        public static SettingIdentifier GetSettingIdentifier(string name)
        {
            Log.TRACE("SUtils", MethodBase.GetCurrentMethod().Name, "START {0}", name);
            SettingIdentifier id = (SettingIdentifier)Enum.Parse(typeof(SettingIdentifier), name);
            Log.TRACE("SUtils", MethodBase.GetCurrentMethod().Name, "END");
            return id;
        }
    }
}
