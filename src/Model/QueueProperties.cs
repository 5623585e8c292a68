/*
 * Key names for queue settings, plus the limits and bit values that go with them. The class holds
 * only constants and one enum and does no registry access itself, so no range or mask here is
 * checked when a value is read or written.
 */
using Microsoft.Win32;


namespace SyvaVel.Model
{
    public class QueueProperties
    {
        // レジストリで登録するプロパティ名称とキーを定義する
        public const string DriverLanguage = @"DriverLanguage";
        public const string SerialPath = @"SerialPath";
        public const string NotifyPrintResult = @"NotifyPrintResult";
        public const string NotifyToUser = @"NotifyToUser"; // 1301以降

        // enum NotityToUser 同士のキー値重複に注意
        public enum NotityToUser
        {
            /// <summary>
            /// The numeric values matter wherever this enum is cast to or from an int, so kPerUser
            /// must stay 0 and kAllUser 1.
            /// </summary>
            kPerUser = 0,
            kAllUser = 1 // Spec:default
        }

        public const string MessageTimeout = @"MessageTimeout";
        public const string PrinterExtensionTimeout = @"PrinterExtensionTimeout";
        public const string ManufactureFlag = @"ManufactureFlag";
        public const string AdvancedUI = @"AdvancedUI";
        public const string LogFlag = @"LogFlag"; // 1151以降
        public const string LogPath = @"LogPath"; // 1151以降
        public const string ImageMaxSize = @"ImageMaxSize"; // 1151以降
        public const string ProductInfo = @"ProductInfo"; // 1222以降
        
        // 制限値、デフォルト値を定義
        public const int MsgTimeoutLower = 0;
        /// <summary>
        /// The upper limit is one day in milliseconds; the lower limit is zero.
        /// </summary>
        public const int MsgTimeoutUpper = 86400000;// 1000*60*60*24 日
        public const int PETimeoutLower = 0;
        public const int PETimeoutUpper = 20000;
        /// <summary>
        /// ManufactureInfo and ManufactureLogo are separate bits, so both together make 3.
        /// </summary>
        public const int ManufactureInfo = 1;
        public const int ManufactureLogo = 2;
        /// <summary>
        /// Each Advance value is a single bit, so settings are combined with OR and tested with
        /// AND. Resolution plus Log gives 0x05, and all six together give 0x3F.
        /// </summary>
        public const int AdvanceResolution = 0x01; // bit0
        public const int AdvancePostProcess = 0x02; // bit1
        public const int AdvanceLog = 0x04; // bit2
        public const int AdvanceTempFolder = 0x08; // bit3
        public const int AdvanceDriverBehivor = 0x10; // bit4
        public const int AdvanceReserved = 0x20; // bit5
    }
}
