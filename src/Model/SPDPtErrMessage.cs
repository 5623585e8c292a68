/*
 * Turns print-ticket validation results into localized error text and dialogs for the user. The
 * only shared state is two static readonly tables. One maps single invalid-value bits to an area
 * label and an item message. The other maps a setting identifier, its value as text and an error
 * code to a message resource number. Single-setting errors run OutputMessage → GetMessage(int),
 * which turns the value into text → GetMessage(string) → GetRcid → table, and an empty string
 * means nothing is shown. Conflict flags run OutputMessageForConflictedFlag →
 * CreateMsgForConflictedFlag → CreateMsgListForConflictedFlag, which decodes the bits with
 * GetConflictedSettingList and asks the ticket for each flagged setting's current error through
 * GetConflictMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Reflection;
using SPDUILib.PrintTicket;

namespace SyvaVel.Model
{
    /// <summary>
    /// クラス機能：エラーメッセージ関連クラス
    /// 注意：
    /// </summary>
    public static class SPDPtErrMessage
    {
        #region ＜列挙帯＞

        /// <summary>
        /// 不正値検出リスト
        /// </summary>
        public const long INVALID_CHECK_LIST_PATH = 0x00000001;
        /// <summary>
        /// Bits 1 through 7 each mark one bad path setting, and each has exactly one row in
        /// SPDInvalidValueMappingTable. OutputMessageForInvalidValue reports them only when bit 0,
        /// INVALID_CHECK_LIST_PATH, is also set, so a caller that sets any of these bits must set
        /// bit 0 as well for them to appear. GetConflictedSettingList also uses the values 0x40 and
        /// 0x80 from this group as masks on a separate conflict flag.
        /// </summary>
        public const long INVALID_CHECK_LIST_PATH_OUTPUTPATH = 0x00000002;
        /// <summary>
        /// Shares area label 112 with the PDF watermark path row below, so both lines begin with
        /// the same label when both bits are set.
        /// </summary>
        public const long INVALID_CHECK_LIST_PATH_IMAGEWATERMARKPATH = 0x00000004;
        public const long INVALID_CHECK_LIST_PATH_PDFWATERMARKPATH = 0x00000008;
        /// <summary>
        /// Area label 124 for this row is also the area label used for PosterType and Impose
        /// entries in the conflict list.
        /// </summary>
        public const long INVALID_CHECK_LIST_PATH_TIMESTAMPLICENSEPATH = 0x00000010;
        /// <summary>
        /// This row and the two after it share area label 127, so up to three lines in the
        /// invalid-path dialog can start with the same label.
        /// </summary>
        public const long INVALID_CHECK_LIST_PATH_POSTPROCESSING = 0x00000020;
        public const long INVALID_CHECK_LIST_PATH_LOGOUTPUTPATH = 0x00000040;
        public const long INVALID_CHECK_LIST_PATH_TEMPOUTPUTPATH = 0x00000080;
        /// <summary>
        /// These four values start at bit 16 and have no row in SPDInvalidValueMappingTable.
        /// OutputMessageForInvalidValue shows at most one of them, as its own message, and only
        /// when bit 0 is clear. The value 0x10000 is also tested as the TextWatermark bit in
        /// GetConflictedSettingList.
        /// </summary>
        public const long INVALID_CHECK_LIST_EMPTY_TEXTWATERMARK = 0x00010000;
        /// <summary>
        /// Bit 17; in the else-if chain it is only reached when bit 16 is clear, so a flag of
        /// 0x30000 shows the empty-text-watermark message instead of this one.
        /// </summary>
        public const long INVALID_CHECK_LIST_OVERSIZE_IMAGEWATERMARK = 0x00020000;
        public const long INVALID_CHECK_LIST_NOT_IMAGE_IMAGEWATERMARK = 0x00040000;
        /// <summary>
        /// Bit 19 is the last test in the chain and is shown only when bits 0, 16, 17 and 18 are
        /// all clear.
        /// </summary>
        public const long INVALID_CHECK_LIST_INVALID_PDFWATERMARKPASS = 0x00080000;

        #endregion

        #region ＜構造体＞
        /// <summary>
        /// 構造体機能：不正値検出マッピング構造体
        /// 注意：
        /// </summary>
        private class SPDInvalidValueMapping
        {
            /// <summary>
            /// Holds exactly one bit from the path group; the row is reported when the caller's
            /// flag has this bit set, and bits not listed in any row are never reported.
            /// </summary>
            public long invalidFlag { get; set; }
            /// <summary>
            /// Resource number of the label placed before the colon on the row's line, naming the
            /// screen area; 112 and 127 are each shared by several rows.
            /// </summary>
            public int localAreaID { get; set; }
            /// <summary>
            /// Resource number of the per-item text placed after the colon; access-key markers are
            /// stripped from it before it is appended.
            /// </summary>
            public int messageID { get; set; }
        }

        /// <summary>
        /// 構造体機能：競合メッセージ対応情報構造体
        /// 注意：
        /// </summary>
        private class SPDConflictMessageMapping
        {
            /// <summary>
            /// Setting the row applies to, compared with == against the identifier given to
            /// GetRcid.
            /// </summary>
            public SettingIdentifier identifier { get; set; }
            /// <summary>
            /// Value text compared by ordinal, case-sensitive equality. Rows build it with
            /// (n).ToString(), bool.TrueString ("True") or literal dotted text such as "1.3", so
            /// callers must pass exactly that form; "true" in lower case would match no row.
            /// GetMessage(int) produces the decimal or "True"/"False" forms.
            /// </summary>
            public string setValue { get; set; }
            /// <summary>
            /// Error code as returned by the ticket's Check; only codes that fall through to the
            /// default branch of the switch in GetRcid are ever looked up here.
            /// </summary>
            public long errorCode { get; set; }
            /// <summary>
            /// Resource number returned by GetRcid and loaded by GetMessage; many rows share one
            /// value, so different settings can show the same text.
            /// </summary>
            public int messageID { get; set; }
        }

        #endregion

        #region ＜定数テーブル＞

        /// <summary>
        /// 変数機能：SPDInvalidValueMapping定数
        /// 注意：
        /// </summary>
        private static readonly SPDInvalidValueMapping[] SPDInvalidValueMappingTable =
        {
            new SPDInvalidValueMapping() { invalidFlag = SPDPtErrMessage.INVALID_CHECK_LIST_PATH_OUTPUTPATH,          localAreaID = 110, messageID = 140},
            new SPDInvalidValueMapping() { invalidFlag = SPDPtErrMessage.INVALID_CHECK_LIST_PATH_IMAGEWATERMARKPATH,  localAreaID = 112, messageID = 194},
            new SPDInvalidValueMapping() { invalidFlag = SPDPtErrMessage.INVALID_CHECK_LIST_PATH_PDFWATERMARKPATH,    localAreaID = 112, messageID = 195},
            new SPDInvalidValueMapping() { invalidFlag = SPDPtErrMessage.INVALID_CHECK_LIST_PATH_TIMESTAMPLICENSEPATH, localAreaID = 124, messageID = 397},
            new SPDInvalidValueMapping() { invalidFlag = SPDPtErrMessage.INVALID_CHECK_LIST_PATH_POSTPROCESSING,      localAreaID = 127, messageID = 498},
            new SPDInvalidValueMapping() { invalidFlag = SPDPtErrMessage.INVALID_CHECK_LIST_PATH_LOGOUTPUTPATH,       localAreaID = 127, messageID = 506},
            new SPDInvalidValueMapping() { invalidFlag = SPDPtErrMessage.INVALID_CHECK_LIST_PATH_TEMPOUTPUTPATH,      localAreaID = 127, messageID = 509}
        };

        /// <summary>
        /// 変数機能：SPDConflictMessagerMapping定数
        /// 注意：
        /// </summary>
        private static readonly SPDConflictMessageMapping[] MessageMappingTable =
        {
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484427L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484428L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484432L, messageID = 575},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484439L, messageID = 576},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484440L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484442L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484445L, messageID = 581},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484446L, messageID = 581},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484447L, messageID = 582},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.3", errorCode = 2147484463L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484427L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484428L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484432L, messageID = 575},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484439L, messageID = 576},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484440L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484442L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484447L, messageID = 582},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484459L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484461L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.4", errorCode = 2147484463L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147484440L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147484442L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147484456L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147484459L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147484460L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147484461L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147812142L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.5", errorCode = 2147484463L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.6", errorCode = 2147484442L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.6", errorCode = 2147484456L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.6", errorCode = 2147484459L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.6", errorCode = 2147484460L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.6", errorCode = 2147484461L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.6", errorCode = 2147812142L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.6", errorCode = 2147484463L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.7", errorCode = 2147484456L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.7", errorCode = 2147484459L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.7", errorCode = 2147484460L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.7", errorCode = 2147484461L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.7", errorCode = 2147812142L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "1.7", errorCode = 2147484463L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484441L, messageID = 577},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484440L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484443L, messageID = 580},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484444L, messageID = 580},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484456L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484457L, messageID = 585},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484458L, messageID = 586},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484459L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484460L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147484461L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PageSelect, setValue = "2.0", errorCode = 2147812142L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.LogOutputInformation, setValue = (1).ToString(), errorCode = 2147484448L, messageID = 583},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TempOutputPath, setValue = (1).ToString(), errorCode = 2147484459L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TempOutputPath, setValue = (1).ToString(), errorCode = 2147484460L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TempOutputPath, setValue = (1).ToString(), errorCode = 2147484461L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TempOutputPath, setValue = (1).ToString(), errorCode = 2147812142L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (1).ToString(), errorCode = 2147484417L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (1).ToString(), errorCode = 2147484418L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (1).ToString(), errorCode = 2147484456L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (1).ToString(), errorCode = 2147484459L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (1).ToString(), errorCode = 2147484460L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (1).ToString(), errorCode = 2147484461L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (1).ToString(), errorCode = 2147812142L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (2).ToString(), errorCode = 2147484417L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (2).ToString(), errorCode = 2147484418L, messageID = 574},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (2).ToString(), errorCode = 2147484456L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (2).ToString(), errorCode = 2147484459L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (2).ToString(), errorCode = 2147484460L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (2).ToString(), errorCode = 2147484461L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentPaperSize, setValue = (2).ToString(), errorCode = 2147812142L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (1).ToString(), errorCode = 2147484459L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (1).ToString(), errorCode = 2147484460L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (1).ToString(), errorCode = 2147484461L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (1).ToString(), errorCode = 2147812142L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (2).ToString(), errorCode = 2147484459L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (2).ToString(), errorCode = 2147484460L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (2).ToString(), errorCode = 2147484461L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (2).ToString(), errorCode = 2147812142L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (3).ToString(), errorCode = 2147484459L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (3).ToString(), errorCode = 2147484460L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (3).ToString(), errorCode = 2147484461L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SheetSelection, setValue = (3).ToString(), errorCode = 2147812142L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.BindingType, setValue = (4).ToString(), errorCode = 2147484417L, messageID = 575},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.BindingType, setValue = (4).ToString(), errorCode = 2147484418L, messageID = 575},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.BindingType, setValue = (4).ToString(), errorCode = 2147484456L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.BindingType, setValue = (4).ToString(), errorCode = 2147484459L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.BindingType, setValue = (4).ToString(), errorCode = 2147484460L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.BindingType, setValue = (4).ToString(), errorCode = 2147484461L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.BindingType, setValue = (4).ToString(), errorCode = 2147812142L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TextWatermark, setValue = (5).ToString(), errorCode = 2147484459L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TextWatermark, setValue = (5).ToString(), errorCode = 2147484460L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TextWatermark, setValue = (5).ToString(), errorCode = 2147484461L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TextWatermark, setValue = (5).ToString(), errorCode = 2147812142L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (1).ToString(), errorCode = 2147484456L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (1).ToString(), errorCode = 2147484457L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (1).ToString(), errorCode = 2147484458L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (1).ToString(), errorCode = 2147484459L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (1).ToString(), errorCode = 2147484460L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (1).ToString(), errorCode = 2147484461L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (1).ToString(), errorCode = 2147812142L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (2).ToString(), errorCode = 2147484456L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (2).ToString(), errorCode = 2147484457L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (2).ToString(), errorCode = 2147484458L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (2).ToString(), errorCode = 2147484459L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (2).ToString(), errorCode = 2147484460L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (2).ToString(), errorCode = 2147484461L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RotationStamp, setValue = (2).ToString(), errorCode = 2147812142L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SelectingPageSettings, setValue = (0).ToString(), errorCode = 2147484456L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SelectingPageSettings, setValue = (0).ToString(), errorCode = 2147484457L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SelectingPageSettings, setValue = (0).ToString(), errorCode = 2147484458L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SelectingPageSettings, setValue = (0).ToString(), errorCode = 2147484459L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SelectingPageSettings, setValue = (0).ToString(), errorCode = 2147484460L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SelectingPageSettings, setValue = (0).ToString(), errorCode = 2147484461L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.SelectingPageSettings, setValue = (0).ToString(), errorCode = 2147812142L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ImageWatermark, setValue = (0).ToString(), errorCode = 2147484456L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ImageWatermark, setValue = (0).ToString(), errorCode = 2147484457L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ImageWatermark, setValue = (0).ToString(), errorCode = 2147484458L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ImageWatermark, setValue = (0).ToString(), errorCode = 2147484459L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ImageWatermark, setValue = (0).ToString(), errorCode = 2147484460L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ImageWatermark, setValue = (0).ToString(), errorCode = 2147484461L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ImageWatermark, setValue = (0).ToString(), errorCode = 2147812142L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147484456L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147484457L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147484458L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147484459L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147484460L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147484461L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147812142L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (1).ToString(), errorCode = 2147484466L, messageID = 701},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484417L, messageID = 576},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484418L, messageID = 576},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484456L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484457L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484458L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484459L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484460L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484461L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147812142L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.FoldingType, setValue = (2).ToString(), errorCode = 2147484466L, messageID = 701},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (0).ToString(), errorCode = 2147484422L, messageID = 577},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (1).ToString(), errorCode = 2147484417L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (1).ToString(), errorCode = 2147484418L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (1).ToString(), errorCode = 2147484419L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (1).ToString(), errorCode = 2147484422L, messageID = 578},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (2).ToString(), errorCode = 2147484417L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (2).ToString(), errorCode = 2147484418L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (2).ToString(), errorCode = 2147484419L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.ProductType, setValue = (2).ToString(), errorCode = 2147484420L, messageID = 579},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.DocumentSettings, setValue = bool.TrueString, errorCode = 2147484422L, messageID = 580},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.TwoSidePrinting, setValue = bool.TrueString, errorCode = 2147484422L, messageID = 580},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (1).ToString(), errorCode = 2147484417L, messageID = 581},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (1).ToString(), errorCode = 2147484456L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (1).ToString(), errorCode = 2147484459L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (1).ToString(), errorCode = 2147484460L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (1).ToString(), errorCode = 2147484461L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (1).ToString(), errorCode = 2147812142L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (2).ToString(), errorCode = 2147484417L, messageID = 581},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (2).ToString(), errorCode = 2147484456L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (2).ToString(), errorCode = 2147484459L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (2).ToString(), errorCode = 2147484460L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (2).ToString(), errorCode = 2147484461L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (2).ToString(), errorCode = 2147812142L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (3).ToString(), errorCode = 2147484417L, messageID = 582},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (3).ToString(), errorCode = 2147484418L, messageID = 582},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (3).ToString(), errorCode = 2147484456L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (3).ToString(), errorCode = 2147484459L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (3).ToString(), errorCode = 2147484460L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (3).ToString(), errorCode = 2147484461L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CutLength, setValue = (3).ToString(), errorCode = 2147812142L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PrintPosition, setValue = bool.TrueString, errorCode = 2147484417L, messageID = 581},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PrintPosition, setValue = bool.TrueString, errorCode = 2147484456L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PrintPosition, setValue = bool.TrueString, errorCode = 2147484459L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PrintPosition, setValue = bool.TrueString, errorCode = 2147484460L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PrintPosition, setValue = bool.TrueString, errorCode = 2147484461L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PrintPosition, setValue = bool.TrueString, errorCode = 2147812142L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147484423L, messageID = 583},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147484456L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147484457L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147484458L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147484459L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147484460L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147484461L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.PosterType, setValue = (1).ToString(), errorCode = 2147812142L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.Impose, setValue = (2).ToString(), errorCode = 2147484438L, messageID = 701},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.Impose, setValue = (2).ToString(), errorCode = 2147484439L, messageID = 701},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.Impose, setValue = (3).ToString(), errorCode = 2147484438L, messageID = 701},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.Impose, setValue = (3).ToString(), errorCode = 2147484439L, messageID = 701},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RewriteSave, setValue = bool.TrueString, errorCode = 2147484459L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RewriteSave, setValue = bool.TrueString, errorCode = 2147484460L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RewriteSave, setValue = bool.TrueString, errorCode = 2147484461L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.RewriteSave, setValue = bool.TrueString, errorCode = 2147812142L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484419L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484420L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484421L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484422L, messageID = 584},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484432L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484434L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484435L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484436L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484437L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484438L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484439L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484445L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484446L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484447L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484448L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484427L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484428L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (1).ToString(), errorCode = 2147484463L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484422L, messageID = 585},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484434L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484435L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484436L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484437L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484438L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484439L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484448L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (2).ToString(), errorCode = 2147484463L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484422L, messageID = 586},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484434L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484435L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484436L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484437L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484438L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484439L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484448L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (3).ToString(), errorCode = 2147484463L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484418L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484419L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484420L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484421L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484422L, messageID = 587},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484424L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484429L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484430L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484431L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484433L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484434L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484435L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484436L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484437L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484438L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484439L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484445L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484446L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484447L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484448L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147812129L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484427L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484428L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484432L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (4).ToString(), errorCode = 2147484463L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484419L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484420L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484421L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484422L, messageID = 588},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484424L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484429L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484430L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484431L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484433L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484434L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484435L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484436L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484437L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484438L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484439L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484445L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484446L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484447L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484448L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147812129L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484427L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484428L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484432L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (5).ToString(), errorCode = 2147484463L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484418L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484419L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484420L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484421L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484422L, messageID = 589},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484424L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484429L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484430L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484431L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484433L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484434L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484435L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484436L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484437L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484438L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484439L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484445L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484446L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484447L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484448L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147812129L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484427L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484428L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484432L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (6).ToString(), errorCode = 2147484463L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484419L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484420L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484421L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484422L, messageID = 590},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484424L, messageID = 591},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484429L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484430L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484431L, messageID = 592},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484433L, messageID = 594},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484434L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484435L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484436L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484437L, messageID = 595},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484438L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484439L, messageID = 596},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484445L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484446L, messageID = 597},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484447L, messageID = 598},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484448L, messageID = 665},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147812129L, messageID = 666},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484427L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484428L, messageID = 687},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484432L, messageID = 593},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.JobResourceInformation, setValue = (7).ToString(), errorCode = 2147484463L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484417L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484418L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484419L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484420L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484421L, messageID = 599},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484456L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484457L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484458L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484459L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484460L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147484461L, messageID = 688},
            new SPDConflictMessageMapping() { identifier = SettingIdentifier.CenteringType, setValue = bool.TrueString, errorCode = 2147812142L, messageID = 688}
        };
        #endregion

        #region <メソッド>
        /// <summary>
        /// メソッド機能：メッセージ出力(不正値)
        /// 注意：
        /// 引数： ownerWindow : 親ウインドウ
        /// 　　　　 context : コンテキスト
        /// 　　　　 invalidFlag : msgIDs(不正値検出フラグ)
        /// 戻り値：
        /// </summary>
        public static void OutputMessageForInvalidValue(Window ownerWindow, SPDContext context, long invalidFlag)
        {
            // Trace entry; this method has no early return, so the matching END trace is written
            // on every path.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // 第1パス エラーメッセージ作成
            if ((invalidFlag & INVALID_CHECK_LIST_PATH) > 0)
            {                
                // Header text for the path dialog; the surrounding if needs bit 0, and only then
                // are path rows examined. Example: invalidFlag 0x43 (bits 0, 1 and 6) yields this
                // header, one line with area 110 and item 140 for the output path, then one with
                // area 127 and item 506 for the log output path.
                string msg = context.langMgr.LoadString(655);

                // Walks every row in declared order, so lines appear in table order. If bit 0 is
                // set but none of bits 1 to 7 are, the loop adds nothing and the dialog shows the
                // header alone.
                foreach (var spdInvalidValue in SPDInvalidValueMappingTable)
                {
                    // Each row holds one bit, so this is true exactly when that bit is in the
                    // caller's flag; bits 16 to 19 have no row and are ignored while bit 0 is set.
                    if ((invalidFlag & spdInvalidValue.invalidFlag) > 0)
                    {
                        // The line break is added before each entry, which keeps the header on its
                        // own first line and leaves no trailing break after the last entry.
                        msg += "\r\n";

                        string lastMessage = SPDUtility.DeleteMessageAccessKey(context.langMgr.LoadString(spdInvalidValue.messageID));  // アクセスキーを消す処理を追加

                        // Area label for this row; since 112 and 127 are shared, consecutive lines
                        // may start with the same label text.
                        string localArea = context.langMgr.LoadString(spdInvalidValue.localAreaID);
                        // Each line reads "･area:item", the same layout CreateMsgForConflictedFlag
                        // uses for its conflict lines, so both dialogs list entries alike.
                        msg += string.Format("･{0}:{1}", localArea, lastMessage);
                    }
                }

                // Title joins the printer name and resource 649 with a single space;
                // OutputMessageForConflictedFlag builds its title the same way.
                string title = context.printerName + " " + context.langMgr.LoadString(649);
                // Shown modelessly with the error icon and owned by ownerWindow; this branch is
                // the only one in the method that uses ownerWindow, while the others call
                // SPDUtility.ShowErrorMessage with the context alone.
                SPDModelessMessageBox.Show(ownerWindow, SPDMessageIcon.SPD_ERROR, title, msg);                
            }
            // 第2パス メッセージ表示
            else if((invalidFlag & INVALID_CHECK_LIST_EMPTY_TEXTWATERMARK) > 0)
            {
                // Reached only when bit 0 is clear. The chain shows at most one message, in the
                // order empty text watermark, oversize image, not an image, PDF watermark. A flag
                // holding path bits 1 to 7 but not bit 0 also lands in this chain and shows
                // nothing unless one of bits 16 to 19 is set.
                SPDUtility.ShowErrorMessage(context, context.langMgr.LoadString(636));                
            }
            else if ((invalidFlag & INVALID_CHECK_LIST_OVERSIZE_IMAGEWATERMARK) > 0)
            {
                // Resource 638; reached only when bits 0 and 16 are both clear.
                SPDUtility.ShowErrorMessage(context, context.langMgr.LoadString(638));
            }
            else if ((invalidFlag & INVALID_CHECK_LIST_NOT_IMAGE_IMAGEWATERMARK) > 0)
            {
                // Resource 660; reached only when bits 0, 16 and 17 are all clear.
                SPDUtility.ShowErrorMessage(context, context.langMgr.LoadString(660));
            }
            else if ((invalidFlag & INVALID_CHECK_LIST_INVALID_PDFWATERMARKPASS) > 0)
            {
                // Last test in the chain; a flag with none of bits 0 and 16 to 19, for example 0
                // or a lone 0x2, shows no message at all.
                SPDUtility.ShowErrorMessage(context, context.langMgr.LoadString(654));
            }

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// メソッド機能：メッセージ出力(不正値)
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　 identifier : 設定項目識別子
        /// 　　　　 setValue : 設定項目(不正値)
        /// 　　　　 errorCode : エラーコード
        /// 戻り値：
        /// </summary>
        public static void OutputMessage(SPDContext context, SettingIdentifier identifier, int setValue, long errorCode)
        {
            // Wraps the int overload of GetMessage and shows its result; the numeric value is put
            // into table form inside GetMessage, not here.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // Stays empty if GetMessage throws, so the check below also suppresses display after a
            // failure.
            string msg = "";

            // Any exception from the lookup or from showing the message is logged as FATAL and
            // swallowed; callers never see it and simply get no dialog.
            try
            {
                msg = GetMessage(context, identifier, setValue, errorCode);
                // An empty result means GetRcid returned -1 (error code 0 or one of the silenced
                // codes) or the resource load failed; in either case nothing is shown.
                if(msg != "")
                {
                    // Shows a single-setting error; unlike the path dialog it is given no owner
                    // window.
                    SPDUtility.ShowErrorMessage(context, msg);
                }
            }
            catch (Exception e)
            {
                Log.FATAL("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
            }

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// メソッド機能：メッセージ出力(不正値)
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　 identifier : 設定項目識別子
        /// 　　　　 setValue : 設定項目(不正値)
        /// 　　　　 errorCode : エラーコード
        /// 戻り値：
        /// </summary>
        public static void OutputMessage(SPDContext context, SettingIdentifier identifier, string setValue, long errorCode)
        {
            // Same flow as the int overload, but the value is already text and must equal a table
            // row literally, for example "1.3" for PageSelect.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            string msg = "";

            try
            {
                msg = GetMessage(context, identifier, setValue, errorCode);
                // Empty again means no applicable message or a failed load, and the dialog is
                // skipped.
                if (msg != "")
                {
                    SPDUtility.ShowErrorMessage(context, msg);
                }
            }
            catch (Exception e)
            {
                // Logged as FATAL and swallowed, matching the int overload.
                Log.FATAL("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
            }

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// メソッド機能：メッセージ取得(不正値)
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　 identifier : 設定項目識別子
        /// 　　　　 setValue : 設定項目(不正値)
        /// 　　　　 errorCode : エラーコード
        /// 戻り値：
        /// </summary>
        public static string GetMessage(SPDContext context, SettingIdentifier identifier, int setValue, long errorCode)
        {
            // Entry trace for the int overload, which only converts the value to text and passes
            // it on.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // Every switch branch assigns this, so the empty initial value never reaches the
            // string overload.
            string setValueStr = "";

            // Picks how the number becomes the text stored in MessageMappingTable; four settings
            // are stored there as "True"/"False" rather than as numbers, so they need their own
            // rules.
            switch (identifier)
            {            
                // DocumentSettings and TwoSidePrinting share one rule: the 512 bit set gives
                // "False", clear gives "True". For setValue 513, 513 & 512 = 512, so the text is
                // "False"; for 1 it is "True". Both settings have only "True" rows, each with
                // error code 2147484422 and message 580.
                case SettingIdentifier.DocumentSettings:
                case SettingIdentifier.TwoSidePrinting:
                    {
                        setValueStr = (setValue & 512) > 0 ? false.ToString() : true.ToString();
                        break;
                    }
                // CenteringType: any value of 1 or more gives "True", 0 or below gives "False"; 3
                // becomes "True", 0 becomes "False". All its rows list "True", so a "False" value
                // whose code reaches the table finds no row and GetRcid falls back to 549.
                case SettingIdentifier.CenteringType:
                    {
                        setValueStr = (setValue >= 1) ? true.ToString() : false.ToString();
                        break;
                    }
                // PrintPosition: only exactly 100 gives "False"; every other value, including 0
                // and 99, gives "True", which is the only value its rows list.
                case SettingIdentifier.PrintPosition:
                    {
                        setValueStr = (setValue != 100) ? true.ToString() : false.ToString();                        
                        break;
                    }
                // Other settings use plain decimal text, matching rows written as (n).ToString();
                // CutLength 3 becomes "3". An int never renders with a dot, so rows such as
                // PageSelect "1.3" can be reached only through the string overload.
                default:
                    {
                        setValueStr = setValue.ToString();
                        break;
                    }
            }

            // END trace is written before delegating, so the string overload's START and END
            // traces appear after it in the log.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");

            // Result is a message, or "" when the error code is 0 or silenced or the resource load
            // failed.
            return GetMessage(context, identifier, setValueStr, errorCode);
        }

        /// <summary>
        /// メソッド機能：メッセージ取得(不正値)
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　 identifier : 設定項目識別子
        /// 　　　　 setValue : 設定項目(不正値)
        /// 　　　　 errorCode : エラーコード
        /// 戻り値：
        /// </summary>
        public static string GetMessage(SPDContext context, SettingIdentifier identifier, string setValue, long errorCode)
        {
            // Entry trace for the string overload, where table lookup and resource loading
            // actually happen.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // These two stay 0 throughout the method and are used only as format arguments when
            // the resource number is 550.
            int appendValue1 = 0;
            int appendValue2 = 0;

            // Receives the resource number from GetRcid; -1 there means no message at all.
            int id = 0;

            //上書き保存が引数で渡される前にfalseに統一しているので利用されていなかったが上書き保存のTrue/Falseが
            //綺麗に設定されるように補正
            if (identifier == SettingIdentifier.RewriteSave)
            {
                // Remaps the text before lookup: "" becomes "True", and any other text, null
                // included, becomes "False". RewriteSave rows list only "True", so a non-empty
                // value with a code that reaches the table finds no row and gets 549. A value
                // coming through the int overload is never empty, so it always becomes "False".
                setValue = setValue == "" ? true.ToString() : false.ToString();
            }

            // Resolves the resource number from the explicit error codes or from
            // MessageMappingTable; an unmatched combination yields 549, not -1.
            id = GetRcid(context, identifier, setValue, errorCode);

            if (id == -1)
            {
                // Empty text is what OutputMessage and the conflict list treat as nothing to show;
                // on this path the END trace is not written.
                return "";
            }

            // Stays empty if loading throws, so a failed resource load also yields no message.
            string msg = "";

            try
            {
                // Resource 550 is treated as a format string taking two arguments; every other
                // number is loaded as plain text.
                if (id == 550)
                {
                    // Both placeholders render as "0", because appendValue1 and appendValue2 are
                    // never reassigned in this method.
                    msg = String.Format(context.langMgr.LoadString(id), appendValue1.ToString(), appendValue2.ToString());
                }
                else
                {
                    // Plain load for table results and for 549 and 551.
                    msg = context.langMgr.LoadString(id);
                }
            }
            catch (Exception e)
            {
                // Logged as FATAL and swallowed; msg keeps its empty value and the caller sees no
                // message.
                Log.FATAL("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
            }

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");

            // Returns the loaded text, or "" after a load failure.
            return msg;
        }

        /// <summary>
        /// メソッド機能：引数で指定されたエラーに対応するメッセージの rcid を取得
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　 identifier : 設定項目識別子
        /// 　　　　 setValue : 設定項目(不正値)
        /// 　　　　 errorCode : エラーコード
        /// 戻り値： rcid（メッセージ不要の場合は -1）
        /// </summary>
        public static int GetRcid(SPDContext context, SettingIdentifier identifier, string setValue, long errorCode)
        {
            // The initial value is never returned: each case assigns or returns, and the catch
            // assigns 549.
            int id = 0;

            try
            {
                // Explicit codes are tested before the table, so they apply to every setting
                // regardless of identifier and value.
                switch (errorCode)
                {
                    case 0L:
                        // Code 0 means the ticket reported no error; -1 makes GetMessage return ""
                        // and suppresses any dialog.
                        return -1;

                    case 2147483648L:
                    case 2147483649L:
                    case 2147483650L:
                    case 2147483908L:
                    case 2147484161L:
                    case 2147484162L:
                    case 2147484163L:
                        // These seven codes all give resource 549 for any setting; 549 is also the
                        // fallback the catch below uses.
                        id = 549;
                        break;

                    case 2147483905L:
                    case 2147483906L:
                        // These two codes are silenced like 0: -1 makes GetMessage return "".
                        return -1;

                    case 2147483907L:
                        // Gives resource 551 regardless of identifier and value.
                        id = 551;
                        break;

                    default:
                        // Linear search in declaration order; the first row matching all three
                        // keys wins, so if two rows share a key the earlier one decides. Example:
                        // CutLength, "3", 2147484456 matches the row giving 598. If no row
                        // matches, First throws InvalidOperationException and the catch turns that
                        // into 549, so an unknown combination still gets a message.
                        id = MessageMappingTable.First(x => x.identifier == identifier && x.setValue == setValue && x.errorCode == errorCode).messageID;
                        break;
                }
            }
            catch (Exception e)
            {
                // Logged at warning level; the usual cause is First finding no matching row, after
                // which the generic 549 is used.
                Log.WARNING("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "Warning,{0}", e.ToString());
                // switch ～ case の default の場合でなんらかの値が取得できなかった場合
                // なら注意のメッセージがでるはず
                id = 549;
            }

            // Returns -1, 549, 551 or a messageID from MessageMappingTable.
            return id;
        }

        /// <summary>
        /// メソッド機能：引数で指定された競合エラーフラグに該当する設定項目識別子のリストを取得
        /// 注意：
        /// 引数： conflictedFlag : 競合エラーフラグ
        /// 戻り値：  設定項目識別子hash
        /// </summary>
        public static HashSet<SettingIdentifier> GetConflictedSettingList(long conflictedFlag)
        {
            // Each test below reads a fixed bit range. Together the ranges cover bits 0 through 49
            // with no overlap, so any set bit in that span adds exactly one identifier, and bits
            // 50 and above are ignored.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // A HashSet keeps each identifier once and has no defined order;
            // CreateMsgListForConflictedFlag imposes the display order.
            HashSet<SettingIdentifier> ret = new HashSet<SettingIdentifier>();

            // 63 is bits 0 to 5 (1+2+4+8+16+32), any of which flags PageSelect; a flag of 0x4
            // alone adds only PageSelect.
            if ((conflictedFlag & 63L) > 0)
            {
                ret.Add(SettingIdentifier.PageSelect);
            }
            // The invalid-value constant 0x40 is reused here as the bit-6 mask.
            if ((conflictedFlag & INVALID_CHECK_LIST_PATH_LOGOUTPUTPATH) > 0)
            {
                ret.Add(SettingIdentifier.LogOutputInformation);
            }
            // The invalid-value constant 0x80 is reused here as the bit-7 mask.
            if ((conflictedFlag & INVALID_CHECK_LIST_PATH_TEMPOUTPUTPATH) > 0)
            {
                ret.Add(SettingIdentifier.TempOutputPath);
            }
            // 256 is bit 8 alone.
            if ((conflictedFlag & 256L) > 0)
            {
                ret.Add(SettingIdentifier.BrightnessAdjustment);
            }
            // 512 is bit 9 alone.
            if ((conflictedFlag & 512L) > 0)
            {
                ret.Add(SettingIdentifier.OutputSheetSelection);
            }
            // 3072 = 1024 + 2048, bits 10 and 11.
            if ((conflictedFlag & 3072L) > 0)
            {
                ret.Add(SettingIdentifier.DocumentPaperSize);
            }
            // 28672 = 4096 + 8192 + 16384, bits 12 to 14; a flag of 8192 adds only SheetSelection.
            if ((conflictedFlag & 28672L) > 0)
            {
                ret.Add(SettingIdentifier.SheetSelection);
            }
            // 32768 is bit 15 alone.
            if ((conflictedFlag & 32768L) > 0)
            {
                ret.Add(SettingIdentifier.BindingType);
            }
            // The invalid-value constant 0x10000 is reused here as the bit-16 mask.
            if ((conflictedFlag & INVALID_CHECK_LIST_EMPTY_TEXTWATERMARK) > 0)
            {
                ret.Add(SettingIdentifier.TextWatermark);
            }
            // 1966080 = 131072 + 262144 + 524288 + 1048576, bits 17 to 20.
            if ((conflictedFlag & 1966080L) > 0)
            {
                ret.Add(SettingIdentifier.RotationStamp);
            }
            // 6291456 = 2097152 + 4194304, bits 21 and 22.
            if ((conflictedFlag & 6291456L) > 0)
            {
                ret.Add(SettingIdentifier.FoldingType);
            }
            // 58720256 = 8388608 + 16777216 + 33554432, bits 23 to 25.
            if ((conflictedFlag & 58720256L) > 0)
            {
                ret.Add(SettingIdentifier.ProductType);
            }
            // 201326592 covers bits 26 and 27.
            if ((conflictedFlag & 201326592L) > 0)
            {
                ret.Add(SettingIdentifier.DocumentSettings);
            }
            // 805306368 covers bits 28 and 29.
            if ((conflictedFlag & 805306368L) > 0)
            {
                ret.Add(SettingIdentifier.PrintPosition);
            }
            // 1073741824 is bit 30 alone.
            if ((conflictedFlag & 1073741824L) > 0)
            {
                ret.Add(SettingIdentifier.CutLength);
            }
            // 2147483648 is bit 31; as a long it is positive, so the > 0 test works for it.
            if ((conflictedFlag & 2147483648L) > 0)
            {
                ret.Add(SettingIdentifier.PosterType);
            }
            // 562949953421312 is 2 to the 49th, bit 49, the highest bit tested; it is checked here
            // out of bit order.
            if ((conflictedFlag & 562949953421312L) > 0)
            {
                ret.Add(SettingIdentifier.Impose);
            }
            // 4294967296 is 2 to the 32nd, bit 32.
            if ((conflictedFlag & 4294967296L) > 0)
            {
                ret.Add(SettingIdentifier.RewriteSave);
            }
            // 541165879296 = 2^39 − 2^33, bits 33 to 38.
            if ((conflictedFlag & 541165879296L) > 0)
            {
                ret.Add(SettingIdentifier.WatermarkMode);
            }
            // 69818988363776 = 2^46 − 2^39, bits 39 to 45.
            if ((conflictedFlag & 69818988363776L) > 0)
            {
                ret.Add(SettingIdentifier.JobResourceInformation);
            }
            // 2 to the 46th, bit 46.
            if ((conflictedFlag & 70368744177664L) > 0)
            {
                ret.Add(SettingIdentifier.CenteringType);
            }
            // 2 to the 47th, bit 47.
            if ((conflictedFlag & 140737488355328L) > 0)
            {
                ret.Add(SettingIdentifier.LogCreationType);
            }
            // 2 to the 48th, bit 48.
            if ((conflictedFlag & 281474976710656L) > 0)
            {
                ret.Add(SettingIdentifier.NumberingFlg);
            }

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
            // Empty when the flag has no bits set in 0 through 49.
            return ret;
        }

        /// <summary>
        /// メソッド機能：競合エラー用のコントロールに表示するメッセージの ObservableCollection を取得
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　conflictedFlag : 競合エラーフラグ
        /// 　　　　 identifierList : 該当の設定項目リスト（指定しなければ全項目のリストで作成）
        /// 戻り値： ConflictErrorMessage の ObservableCollection
        /// </summary>
        public static ObservableCollection<ConflictErrorMessage> CreateMsgListForConflictedFlag(SPDContext context, long conflictedFlag, HashSet<SettingIdentifier> identifierList = null)
        {
            // Entry trace; the method turns the flag into display entries, one per flagged setting
            // that passes the optional filter.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // A new collection is built on every call, so the caller may bind or change it without
            // touching other callers' lists.
            ObservableCollection<ConflictErrorMessage> ret = new ObservableCollection<ConflictErrorMessage>();

            // A zero flag returns the empty collection without decoding bits or reading the
            // ticket.
            if (conflictedFlag == 0)
            {
                Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "Not conflict END");
                return ret;
            }

            // Bits are decoded once; each block below tests membership instead of bits.
            HashSet<SettingIdentifier> targetItemList = GetConflictedSettingList(conflictedFlag);

            #region 処理：対象の設定項目リストによってメッセージを作成
            // Every block follows the same pattern, and their order here becomes the display
            // order, not bit order: Impose (bit 49) is listed before RewriteSave (bit 32), and
            // LogCreationType and NumberingFlg come last.
            SettingIdentifier item = SettingIdentifier.PageSelect;
            if (targetItemList.Contains(item))
            {
                // A null identifierList means all flagged settings; a non-null empty set means
                // none, so the result stays empty even for a non-zero flag.
                if (identifierList == null || identifierList.Contains(item))
                {
                    // Item name is resource 129 and area label resource 110. GetConflictMessage
                    // reads and checks the ticket, and is called only for entries that pass the
                    // filter.
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 129, 110, GetConflictMessage(context, item)));
                }
            }

            // Area 110 is also used for PageSelect, TempOutputPath, BrightnessAdjustment,
            // OutputSheetSelection and LogCreationType, so these entries share one label.
            item = SettingIdentifier.LogOutputInformation;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 157, 110, GetConflictMessage(context, item)));
                }
            }

            // TempOutputPath can also be flagged by the invalid-value constant 0x80 in
            // GetConflictedSettingList, since the same value is its conflict bit.
            item = SettingIdentifier.TempOutputPath;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 158, 110, GetConflictMessage(context, item)));
                }
            }

            // BrightnessAdjustment has no rows in MessageMappingTable, nor do
            // OutputSheetSelection, WatermarkMode, LogCreationType and NumberingFlg. Their
            // errorMessage comes only from the explicit codes in GetRcid; any other non-zero code
            // gives the generic 549.
            item = SettingIdentifier.BrightnessAdjustment;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 140, 110, GetConflictMessage(context, item)));
                }
            }

            // OutputSheetSelection, bit 9, item name 145.
            item = SettingIdentifier.OutputSheetSelection;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 145, 110, GetConflictMessage(context, item)));
                }
            }

            // Area label 117; a flag of 1024 alone yields only this entry.
            item = SettingIdentifier.DocumentPaperSize;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 249, 117, GetConflictMessage(context, item)));
                }
            }

            // SheetSelection, BindingType and TextWatermark share area label 116.
            item = SettingIdentifier.SheetSelection;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 242, 116, GetConflictMessage(context, item)));
                }
            }

            // BindingType's table rows are keyed only by value "4", so other values with a
            // non-explicit code give 549.
            item = SettingIdentifier.BindingType;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 228, 116, GetConflictMessage(context, item)));
                }
            }

            // TextWatermark rows are keyed only by value "5".
            item = SettingIdentifier.TextWatermark;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 235, 116, GetConflictMessage(context, item)));
                }
            }

            // RotationStamp uses area label 104, used by no other entry here.
            item = SettingIdentifier.RotationStamp;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 255, 104, GetConflictMessage(context, item)));
                }
            }

            // FoldingType, ProductType and DocumentSettings share area label 119.
            item = SettingIdentifier.FoldingType;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 268, 119, GetConflictMessage(context, item)));
                }
            }

            // ProductType rows cover values "0", "1" and "2".
            item = SettingIdentifier.ProductType;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 288, 119, GetConflictMessage(context, item)));
                }
            }

            // DocumentSettings reaches the table as "True" or "False" through the 512-bit rule
            // when read as an int.
            item = SettingIdentifier.DocumentSettings;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 306, 119, GetConflictMessage(context, item)));
                }
            }

            // PrintPosition and CutLength share area label 112, the same label resource used for
            // the watermark path rows.
            item = SettingIdentifier.PrintPosition;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 184, 112, GetConflictMessage(context, item)));
                }
            }

            // CutLength rows cover values "1", "2" and "3".
            item = SettingIdentifier.CutLength;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 177, 112, GetConflictMessage(context, item)));
                }
            }

            // PosterType and Impose share area label 124.
            item = SettingIdentifier.PosterType;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 393, 124, GetConflictMessage(context, item)));
                }
            }

            // Impose rows cover values "2" and "3", both mapping to message 701.
            item = SettingIdentifier.Impose;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 400, 124, GetConflictMessage(context, item)));
                }
            }

            // GetMessage(string) remaps RewriteSave before lookup; a value read as an int is never
            // empty and always becomes "False".
            item = SettingIdentifier.RewriteSave;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 310, 121, GetConflictMessage(context, item)));
                }
            }

            // WatermarkMode is flagged by any of bits 33 to 38.
            item = SettingIdentifier.WatermarkMode;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 314, 121, GetConflictMessage(context, item)));
                }
            }

            // JobResourceInformation, flagged by bits 39 to 45, has the most table rows, keyed by
            // values "1" to "7".
            item = SettingIdentifier.JobResourceInformation;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 316, 122, GetConflictMessage(context, item)));
                }
            }

            // CenteringType uses area label 123 and reaches the table as "True" or "False" when
            // read as an int.
            item = SettingIdentifier.CenteringType;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 391, 123, GetConflictMessage(context, item)));
                }
            }

            // LogCreationType returns to area label 110 although it is listed near the end.
            item = SettingIdentifier.LogCreationType;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 156, 110, GetConflictMessage(context, item)));
                }
            }

            // NumberingFlg uses area label 127, the same label resource as three invalid-path
            // rows.
            item = SettingIdentifier.NumberingFlg;
            if (targetItemList.Contains(item))
            {
                if (identifierList == null || identifierList.Contains(item))
                {
                    ret.Add(CreateConflictErrorMessage(context.langMgr, item, 510, 127, GetConflictMessage(context, item)));
                }
            }
            #endregion

            // END trace for the normal path; the zero-flag path writes its own trace.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
            // The collection may be empty even for a non-zero flag when identifierList excludes
            // every flagged setting.
            return ret;
        }

        /// <summary>
        /// メソッド機能：引数で指定された設定項目の競合修正用のメッセージを取得
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　 item : 識別子
        /// 戻り値： 競合修正用メッセージ
        /// </summary>
        private static string GetConflictMessage(SPDContext context, SettingIdentifier item)
        {
            // Entry trace; the method reads one setting's current value from the ticket and turns
            // the ticket's own check of it into text.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            string ret = "";

            // These defaults are passed by ref; if Get leaves them unchanged, 0 or "" is checked.
            int intValue = 0;
            string strValue = "";
            long err = 0;
            // Receives a further conflict flag from Check, which is not read after the call.
            long conflictedIdentifiers = 0;
            // Chooses the value type by setting, so Get and Check receive the matching ref type
            // and string settings skip the int-to-text rules in GetMessage(int).
            if (SPDPrintTicket.IsStringSettingIdentifier(item) == true)
            {
                // Reads the current text value into strValue.
                context.ticket.Get(item, ref strValue);
                // Checks the value against all identifiers; an err of 0 leads to an empty message.
                err = context.ticket.Check(item, strValue, CheckTarget.AllIdentifiers, ref conflictedIdentifiers);
                // String path: the text is looked up as it stands, apart from the RewriteSave
                // remap.
                ret = GetMessage(context, item, strValue, err);
            }
            else
            {
                // Reads the current numeric value into intValue.
                context.ticket.Get(item, ref intValue);
                err = context.ticket.Check(item, intValue, CheckTarget.AllIdentifiers, ref conflictedIdentifiers);
                // Int path: the value goes through the "True"/"False" or decimal rules before
                // lookup.
                ret = GetMessage(context, item, intValue, err);
            }

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");

            // An empty result still produces an entry in CreateMsgListForConflictedFlag, with an
            // empty errorMessage.
            return ret;
        }

        /// <summary>
        /// メソッド機能：引数で指定された競合エラー用 ConflictErrorMessage を生成
        /// 注意：
        /// 引数： langMgr : 言語リソースマネージャ
        /// 　　　　 item : 識別子
        /// 　　　　 itemRcid : 識別子の RCID
        /// 　　　　 localAreaRcid : エリアの RCID
        /// 　　　　 msg : メッセージ
        /// 戻り値： ConflictErrorMessage
        /// </summary>
        private static ConflictErrorMessage CreateConflictErrorMessage(SyvaVel.LangResource.LanguageManager langMgr, SettingIdentifier item, int itemRcid, int localAreaRcid, string msg)
        {
            // Entry trace; the method only fills a ConflictErrorMessage and never touches the
            // ticket.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            ConflictErrorMessage errInfo = new ConflictErrorMessage();
            errInfo.item = item;
            // Item name text is loaded from the given resource number.
            errInfo.itemName = langMgr.LoadString(itemRcid);
            // Area label text is loaded from the given resource number.
            errInfo.localAreaName = langMgr.LoadString(localAreaRcid);
            // Taken as given; it may be "" when the ticket reports no current error.
            errInfo.errorMessage = msg;

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");

            return errInfo;
        }

        /// <summary>
        /// メソッド機能：引数で指定された競合フラグのメッセージをエラーメッセージで出力
        /// 注意：
        /// 引数： ownerWindow : 親ウインドウ
        /// 　　　　 context : コンテキスト
        /// 　　　　 conflictedFlag : 競合エラーフラグ
        /// 戻り値： なし
        /// </summary>
        public static void OutputMessageForConflictedFlag(Window ownerWindow, SPDContext context, long conflictedFlag)
        {
            // Entry trace; the method shows one modeless dialog listing every flagged setting.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // A zero flag shows no dialog.
            if(conflictedFlag == 0)
            {
                Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
                return;
            }

            // Header text, resource 656.
            string msg = context.langMgr.LoadString(656);
            
            // Lists every flagged setting, since no filter is passed. Each line carries only the
            // area and item names, not the errorMessage. Example: flag 1024 gives the header, a
            // line break, then "･" + text 117 + ":" + text 249 and a trailing break.
            msg += "\r\n" + CreateMsgForConflictedFlag(context, conflictedFlag, null);

            // Same title form as the invalid-path dialog: printer name, a space, resource 649.
            string title = context.printerName + " " + context.langMgr.LoadString(649);
            // Modeless error dialog owned by ownerWindow.
            SPDModelessMessageBox.Show(ownerWindow, SPDMessageIcon.SPD_ERROR, title, msg);

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
        }

        /// <summary>
        /// メソッド機能：引数で指定された競合フラグに対して出力用メッセージを生成
        /// 注意：
        /// 引数： context : コンテキスト
        /// 　　　　 conflictedFlag : 競合エラーフラグ
        /// 　　　　 identifierList : 該当の設定項目リスト（指定しなければ全項目のリストで作成）
        /// 戻り値： メッセージ（競合がなければ空文字）
        /// </summary>
        public static string CreateMsgForConflictedFlag(SPDContext context, long conflictedFlag, HashSet<SettingIdentifier> identifierList = null)
        {
            // Entry trace; the method builds plain text for a conflict flag from the entry list.
            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "START");

            // A zero flag returns "" without building the list.
            if(conflictedFlag == 0)
            {
                Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "Not conflict END");
                return "";
            }

            // Stays "" when the filter excludes every flagged setting.
            string msg = "";

            // Entries come in the fixed block order of CreateMsgListForConflictedFlag, filtered by
            // identifierList.
            foreach(var item in CreateMsgListForConflictedFlag(context, conflictedFlag, identifierList))
            {
                // Each line ends with a line break, so a non-empty result always ends with one.
                msg += string.Format("･{0}:{1}", item.localAreaName, item.itemName) + "\r\n";
            }

            Log.TRACE("SPDPtErrMessage", MethodBase.GetCurrentMethod().Name, "END");
            // Returns the lines, or "" when nothing was listed.
            return msg;
        }
        #endregion
    }
}
