/*
 * Shared constants: a default permission word, path separators, resource and serial DLL names,
 * buffer sizes, language IDs, and relative paths to bundled ICC colour profiles. All are
 * compile-time constants except SEPARATION_CHARS, which is a static array.
 */
using System;

namespace SyvaVel.Model
{
    // 定数定義用
    public class Define
    {
        // 権限情報
        public const uint DEFAULT_PERMISSION = 0xFFFFFBFC;

        // パス用区切り文字
        public const char CHAR_BACKSLASH = '\\';
        public const char CHAR_SLASH = '/';
        /// <summary>
        /// Holds both separators, so a path can be split on either one; a\b/c splits into a, b and
        /// c.
        /// </summary>
        public static char[] SEPARATION_CHARS = { CHAR_BACKSLASH, CHAR_SLASH };

        public const int PRINTEREXTENSION_MODULE_ID = 1;
 
        // リソースDLL拡張子 Byte
        public const string ResourceDLLExt = ".dll";

        // リソースDLLファイル名文字列
        public const string ResourceDLLName = "DriverLanguage";

        // 文字列リソース取得時の最大バッファ byte
        public const int RESOURCE_STRING_MAX = 4096;

        // シリアルDLLファイル名文字列
        public const string SerialDLLName = "SPDSerial.dll";

        // FontList の最大バッファ Byte
        public const int FONT_LIST_MAX = 4096;

        // 公開鍵リスト の最大バッファ Byte
        public const int PKI_LIST_MAX = 4096;

        // libSPDCore から言語 DLL パスが分割されて入ってくる要素数
        public const int ResourcePathComponent = 2;

        // デフォルトの言語 DLL パス (相対パス指定) (英語、日本語以外の言語)
        public const string DefaultLangResourceDir = @".\";
        /// <summary>
        /// Expands to .\DriverLanguage1033.dll, built from the directory, the base name, the
        /// English LCID written as the literal 1033, and the extension. The path is relative, so
        /// file APIs resolve it against the process's current directory, not the assembly's folder.
        /// </summary>
        public const string DefaultLangResourceFullPath = DefaultLangResourceDir + ResourceDLLName + @"1033"  + ResourceDLLExt;

        public const string GETLCIDFUNCNAME = @"GetLCIDResourceID";

        // 英語 Language DLL
        public const int ENGLISH_LCID = 1033;

        // 日本語 Language DLL
        public const int JAPANESE_LCID = 1041;      // 0x0411

        // カスタムプリント用サイズ名
        public const string OPTION_CUSTOM_PRINTNAME = "CustomMediaSize";






        // プロファイルパス定義
        private const string iccProfilePath = @".\icc\";
        /// <summary>
        /// Every profile path is built on the private .\icc\ prefix, so sRGBPath becomes
        /// .\icc\sRGB_IEC61966-2-1_black_scaled.icc. Like the language default, these paths are
        /// relative to the current directory.
        /// </summary>
        public const string sRGBPath = iccProfilePath + @"sRGB_IEC61966-2-1_black_scaled.icc";
        public const string AdobeRGB1998Path = iccProfilePath + @"AdobeRGB1998.icc";
        public const string AppleRGBPath = iccProfilePath + @"AppleRGB.icc";
        public const string ColorMatchRGBPath = iccProfilePath + @"ColorMatchRGB.icc";
		public const string USWebCoatedSWOPv2Path = iccProfilePath + @"USWebCoatedSWOP.icc";
        public const string USWebUncoatedv2Path = iccProfilePath + @"USWebUncoated.icc";
        public const string CoatedGRACoL2006Path = iccProfilePath + @"CoatedGRACoL2006.icc";
        public const string WebCoatedSWOPGrade3PaperPath = iccProfilePath + @"WebCoatedSWOP2006Grade3.icc";
        public const string WebCoatedSWOPGrade5PaperPath = iccProfilePath + @"WebCoatedSWOP2006Grade5.icc";
        public const string CoatedFOGRA27Path = iccProfilePath + @"CoatedFOGRA27.icc";
        public const string WebCoatedFOGRA28Path = iccProfilePath + @"WebCoatedFOGRA28.icc";
        public const string UncoatedFOGRA29Path = iccProfilePath + @"UncoatedFOGRA29.icc";
        public const string CoatedFOGRA39Path = iccProfilePath + @"CoatedFOGRA39.icc";
        public const string JapanWebCoatedAdPath = iccProfilePath + @"JapanWebCoated.icc";
        public const string JapanColor2001CoatedPath = iccProfilePath + @"JapanColor2001Coated.icc";
        public const string JapanColor2001UncoatedPath = iccProfilePath + @"JapanColor2001Uncoated.icc";
        public const string JapanColor2002NewspaperPath = iccProfilePath + @"JapanColor2002Newspaper.icc";
        public const string JapanColor2003P158WebCoatedPath = iccProfilePath + @"JapanColor2003WebCoated.icc";








        public const string DmyPasswordText = "CybetoPasswordString32";

        // unitGetArchive.cs -> GetArchive()
        public const int GetArchiveEnabled = 0;

        // unitSetArchive.cs -> SetArchive()
        public const int SetArchiveEnabled = 1;
    }
}
