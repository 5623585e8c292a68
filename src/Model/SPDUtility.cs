/*
 * Static helpers for a printer settings UI, grouped by task: Win32 printer and window calls, file
 * permission and path checks, font list parsing, password encryption wrappers, message boxes,
 * numeric text box filters, and keeping the print ticket consistent when the PDF version or
 * standard changes. Most methods stand alone. The ticket methods chain together:
 * ActionOnChangedPDFVersion and ActionOnChangedStandard check the new value against the Base and
 * then the Final ticket, and ask the user with a Yes/No/Cancel box when conflicts appear. They
 * then call SetValueToResolveConflict, GetEncryptLevelByPDFVersion and SetNotRecommendedValue to
 * rewrite the conflicting settings. The one piece of mutable shared state is the font list cached
 * in mSystemFontData.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Printing;
using System.Windows;
using System.Collections.Generic;
using SyvaVel.LangResource;
using System.Management.Automation;
using System.Linq;
using System.Text;
using SPDUILib.PrintTicket;
using System.Reflection;
using System.IO;
using System.Windows.Interop;
using System.Security.Principal;
using System.Diagnostics;
using System.Windows.Controls;
using System.Security.Cryptography;

namespace SyvaVel.Model
{
    /// <summary>
    /// 共通処理クラス
    /// </summary>
    public class SPDUtility
    {
        /// <summary>
        /// Cache filled by the first GetSystemFontList call and returned as the same instance
        /// afterwards, so every caller shares one collection and sees any change another caller
        /// makes. It stays null when parsing throws, because GetFontDataList then returns null, so
        /// the next call parses again.
        /// </summary>
        private static ObservableCollection<FontData> mSystemFontData = null;
        /// <summary>
        /// CheckPDFPassword returns this in place of the SDK's open result whenever the flag the
        /// SDK writes to lpNeedPassword reads false, even when Open itself returned 0.
        /// </summary>
        public const int INVALID_PASSWORD = 1003;

        ///<summary>
        ///ランダムな値を取得する
        ///</summary>
        ///<param name = "iMin" > 最小値 </param >
        ///<param name = "iMax" > 最大値 </param >
        ///<returns>
        ///ランダムな値
        ///</returns>
        public static int GetRandamNum(int iMin = int.MinValue, int iMax = int.MaxValue)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "args:{0},{1}", iMin.ToString(), iMax.ToString());
            int rtn;
            // A new Random is seeded from Environment.TickCount on each call, so calls within the
            // same tick with the same bounds return the same number. Next excludes iMax, so the
            // result lies in [iMin, iMax): with 1 and 6 it is 1 to 5, and with the defaults
            // int.MaxValue is never returned. If iMin is greater than iMax, Next throws, and
            // nothing here catches it.
            rtn = new Random(Environment.TickCount).Next(iMin, iMax);
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "result:{0}", rtn.ToString());
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return rtn;
        }

        ///<summary>
        ///指定したプリンタのシステムフォームサイズの一覧を取得する
        ///</summary>
        ///<param name="printerName">プリンタ名</param>
        ///<returns>
        ///システムフォームサイズの一覧。取得失敗の場合はnull。
        ///</returns>
        public static List<FORM_INFO_1> GetSystemPageMediaSizes(string printerName)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "args:{0}", printerName);
            // Returned on success, possibly empty when the printer has no forms. Every failure
            // path returns null instead, so callers must tell null apart from an empty list.
            List<FORM_INFO_1> sizes = new List<FORM_INFO_1>();
            try
            {
                IntPtr hPrn;
                UInt32 needed = 0, returned = 0;
                // OpenPrinter is given no defaults structure. If it fails, the method returns null
                // before any buffer is allocated.
                if (!Win32Api.OpenPrinter(printerName, out hPrn, IntPtr.Zero))
                {
                    Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "OpenPrinter failed");
                    return null;
                }

                // The first EnumForms call passes no buffer and a size of 0, so it only reports in
                // 'needed' how many bytes level-1 form data takes. Its return value is not used.
                Win32Api.EnumForms(hPrn, 1, IntPtr.Zero, 0, ref needed, ref returned);
                IntPtr pFormInfo = Marshal.AllocHGlobal((int)needed);
                // The second call fills the buffer and sets 'returned' to the number of
                // FORM_INFO_1 records, which sit back to back from the start of the buffer.
                Win32Api.EnumForms(hPrn, 1, pFormInfo, needed, ref needed, ref returned);

                // The array is walked by raw address, stepping Marshal.SizeOf(FORM_INFO_1) bytes
                // per record, so the managed struct layout must match the native record size. For
                // example, with 3 forms and a struct of 32 bytes, records are read at offsets 0,
                // 32 and 64.
                Int64 curpoint = pFormInfo.ToInt64();
                Type type = typeof(FORM_INFO_1);
                int structSize = Marshal.SizeOf(type);

                FORM_INFO_1 form;
                for (int i = 0; i < returned; i++)
                {
                    form = (FORM_INFO_1)Marshal.PtrToStructure(new IntPtr(curpoint), type);
                    sizes.Add(form);
                    curpoint += structSize;
                }
                // The buffer and the printer handle are released only after the loop has read
                // every record.
                Marshal.FreeHGlobal(pFormInfo);
                Win32Api.ClosePrinter(hPrn);
            }
            catch (Exception e)
            {
                // Any exception while opening, enumerating or marshalling is logged and turned
                // into a null result.
                Log.FATAL("SPDUtility", MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
                return null;
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return sizes;
        }

        /// <summary>
        /// HasPermission casts these members to int for the SPDUtil checks, so renumbering them
        /// changes what those calls receive.
        /// </summary>
        public enum SPDRight
        {
            Read = 0,
            Write = 1
        };

        ///<summary>
        ///ファイル・フォルダに対して読み書きができるか判定する
        ///</summary>
        ///<param name="fileOrFolderPath">フォルダのパスまたはファイルのパス</param>
        ///<returns>
        ///読み書きできるか否か
        ///</returns>
        public static bool HasPermission(string fileOrFolderPath, SPDRight right)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "args:{0},{1}", fileOrFolderPath, right.ToString());
            bool hasPermission = false;
            bool isFile = false;

            // File or folder is decided first. A path that is neither returns false before any
            // attribute or permission call is made.
            if (File.Exists(fileOrFolderPath))
            {
                isFile = true;
            }
            else if (Directory.Exists(fileOrFolderPath))
            {
                isFile = false;
            }
            else
            {
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "Not Exist Path:{0}", fileOrFolderPath);
                return false;
            }

            // A read-only file asked for Write returns false straight from its attributes, without
            // asking SPDUtil. Folders are never rejected this way, and Read on a read-only file
            // still goes on to the checks below.
            try
            {
                //ファイルで書き込み権限を判定する場合
                if (isFile &&
                    (File.GetAttributes(fileOrFolderPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly &&
                    right == SPDRight.Write)
                {
                    return false;
                }

                // The first check gets an empty string as its first argument. For both enum
                // members the conditional yields the same value as (int)right.
                hasPermission = SPDUtil.UserHasPermission("", fileOrFolderPath, (right == SPDRight.Read) ? (int)SPDRight.Read : (int)SPDRight.Write);

                // The create-file check runs only when the first check denies access, so either
                // check granting access is enough for true.
                if (!hasPermission)
                {
                    hasPermission = SPDUtil.CheckPermissionByUseCreateFIle(fileOrFolderPath, (right == SPDRight.Read) ? (int)SPDRight.Read : (int)SPDRight.Write);
                }
            }
            catch (Exception e)
            {
                // An exception from reading attributes or from either check yields false.
                Log.FATAL("SPDUtility", MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
                hasPermission = false;
            }

            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return hasPermission;
        }

        ///<summary>
        ///リソースマップより設定画面に表示するListを取得する
        ///</summary>
        ///<param name="list">リソースマップ</param>
        ///<param name="context">部品</param>
        ///<returns>
        ///設定画面へ渡すParamのListを返す。
        ///</returns>
        public static ObservableCollection<ViewContent> GetViewContentList(List<ResourceMap> list, SPDContext context)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            ObservableCollection<ViewContent> viewContentList = new ObservableCollection<ViewContent>();
            // Builds one ViewContent per ResourceMap, in list order. DisplayName is the string
            // loaded by ResourceID through context.langMgr, and Value is taken as it is. An empty
            // list gives an empty collection, and a null list throws in the foreach.
            foreach (ResourceMap val in list)
            {
                viewContentList.Add(new ViewContent() { DisplayName = context.langMgr.LoadString(val.ResourceID), Value = val.Value });
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return viewContentList;
        }

        ///<summary>
        ///引数のlistから渡されたsetValueのインデックスを返す
        ///</summary>
        ///<param name="list">ViewContentのリスト</param>
        ///<param name="setValue">探したい値</param>
        ///<returns>
        ///引数のlistから渡されたsetValueのインデックス
        ///</returns>
        public static int GetIndexOfViewContent(ObservableCollection<ViewContent> list, int setValue)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // Linear scan where i counts the entries passed before the first match. Without a
            // match the loop runs out with i equal to list.Count, which becomes -1. For example,
            // with Values {5, 7, 9}, setValue 7 breaks at i = 1, while setValue 8 ends at i = 3
            // and returns -1. When values are duplicated, the first match wins.
            int i = 0;
            foreach (ViewContent val in list)
            {
                if (val.Value == setValue)
                {
                    break;
                }
                i++;
            }
            if (i >= list.Count)
            {
                i = -1;
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return i;
        }
        ///<summary>
        ///ViewContentのリストを加算する
        ///</summary>
        ///<param name="src">追加したいListの項目</param>
        ///<param name="dest">値を保存したいList</param>
        ///<returns>
        ///</returns>
        public static void AddViewContentList(ObservableCollection<ViewContent> src, ref ObservableCollection<ViewContent> dest)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // Appends every src item to the end of dest, in order. dest is passed by ref but never
            // reassigned, so the caller's reference stays the same. Passing the same collection as
            // both src and dest makes the foreach throw, because the collection changes while it
            // is being enumerated.
            foreach (ViewContent val in src)
            {
                dest.Add(val);
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        ///<summary>
        ///矛盾要素のフラグ値がOnになっているか判定する
        ///</summary>
        ///<param name="settingFlag">設定値が持っている設定要素のフラグ値</param>
        ///<param name="conflictFlag">conflictプロパティが持っている設定要素のフラグ値</param>
        ///<returns>
        ///設定値が持っている設定要素のフラグ値がconflictが持っているフラグ値に含まれている場合はtrue。
        ///含まれていない場合はfalse。
        ///</returns>
        public static bool IsOnBitFlag(long settingFlag, long conflictFlag)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // True when the two masks share at least one bit. The test is greater than zero rather
            // than not equal to zero, so a shared sign bit alone gives a negative AND and returns
            // false. For example, setting 0x6 against conflict 0x4 gives 0x4 and returns true,
            // while 0x2 against 0x4 gives 0 and returns false.
            if (0 < (conflictFlag & settingFlag))
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END,True");
                return true;
            }

            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END,False");
            return false;
        }

        ///<summary>
        ///SyvaVel.dllが同一階層のディレクトリパスを返す。
        ///</summary>
        ///<param name="">
        ///</param>
        ///<returns>
        ///SyvaVel.dllまでの絶対パス
        ///</returns>
        public static string GetPrinterExtensionDir()
        {
            //SyvaVel.dllと同じディレクトリ
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
        }

        ///<summary>
        ///PrinterPropertyよりValue値を取得する
        ///引数で指定したプリンタ名とプロパティ名を使用して、
        ///PrinterPropertyにアクセスし、値を取得する
        ///</summary>
        ///<param name="printerName">プリンタ名</param>
        ///<param name="propertyName">プロパティ名</param>
        ///<param name="retValue">取得した値</param>
        ///<returns>
        ///取得結果。（成功：true/失敗：false）
        ///</returns>
        public static bool GetQuepropetyBag(string printerName, string propertyName, ref object retValue)
        {
            try
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
                bool retrieved = false;

                // Runs the Get-PrinterProperty cmdlet in a fresh PowerShell instance, which is
                // disposed when the using block ends.
                using (PowerShell powerShell = PowerShell.Create())
                {
                    powerShell.AddCommand("Get-PrinterProperty").AddParameter("PrinterName", printerName).AddParameter("PropertyName", propertyName);
                    // Only the first output object counts: its "Value" property goes into retValue
                    // and the loop stops. When the cmdlet yields nothing, retValue keeps whatever
                    // the caller passed in and false is returned. A cmdlet error that is not
                    // thrown leaves the output empty and so also gives false.
                    foreach (PSObject psObj in powerShell.Invoke())
                    {
                        retValue = psObj.Properties["Value"].Value;
                        retrieved = true;
                        break;
                    }
                }
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
                return retrieved;
            }
            catch (Exception e)
            {
                // Any thrown exception, including a terminating error from Invoke, is logged and
                // reported as false.
                Log.FATAL("SPDUtility", MethodBase.GetCurrentMethod().Name, "Exception,{0}", e.ToString());
                return false;
            }
        }

        ///<summary>
        ///システムフォントタグ情報取得
        ///</summary>
        ///<returns>
        ///システム登録されているフォント名 および そのPostScriptフォント名 のリストを一件格納したもの 格納したフォント名およびPostScriptフォント名のリストを                                 フォントリストに格納したもの
        ///</returns>
        public static unsafe ObservableCollection<FontData> GetSystemFontList()
        {
            // Lazy load: the native SPDFontLib.GetFontList(false) result is wrapped in a new
            // string and parsed once. Later calls return the cached collection without calling the
            // native library again.
            if (mSystemFontData == null)
            {
                mSystemFontData = GetFontDataList(new string(SPDFontLib.GetFontList(false)));
            }
            return mSystemFontData;
        }

        /// <summary>
        /// Parses the native font text into FontData groups. Each record ends with "%%" and holds a
        /// family name, a newline, then a PostScript name. For example,
        /// "FamA\nPsA1%%FamA\nPsA2%%FamB\nPsB%%" yields FamA with PsA1 and PsA2, then FamB with
        /// PsB. Text after the last "%%" is ignored.
        /// </summary>
        private static ObservableCollection<FontData> GetFontDataList(String fontString)
        {
            try
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "Start");

                ObservableCollection<FontData> fontList = new ObservableCollection<FontData>();

                // Null or empty input gives an empty, non-null list rather than null.
                if (fontString == "" || fontString == null)
                {
                    Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "No Exist Fonts.");
                    return fontList;
                }

                //フォントに使われている文字平体系。
                //description：説明

                string description;
                string familyName;
                string psName;
                int idx_b; //先頭文字の添え字
                int idx; //区切り文字の添え字

                idx_b = 0;
                do
                {
                    // Finds the end of the next record. With no further "%%", the loop stops, so a
                    // trailing fragment without a terminator is dropped.
                    idx = fontString.IndexOf("%%", idx_b);
                    if (idx == -1)
                    {
                        break;
                    }
                    description = fontString.Substring(idx_b, idx - idx_b);
                    //FontFamily情報部取得
                    int par_idx_b; //parsingの先頭文字の添え字
                    int par_idx; //parsingの区切り識別文字の添え字
                    par_idx_b = 0;
                    par_idx = 0;
                    // The family name is everything before the first newline in the record. A
                    // record without a newline makes IndexOf return -1, Substring throws, and the
                    // catch turns the whole result into null.
                    par_idx = description.IndexOf("\n", par_idx_b);
                    familyName = description.Substring(par_idx_b, par_idx - par_idx_b);
                    // The PostScript name is the rest of the record after that first newline, so
                    // any further newlines stay inside it.
                    par_idx_b = par_idx + 1;
                    par_idx = description.Length;
                    psName = description.Substring(par_idx_b, par_idx - par_idx_b);

                    //FontFamilyNameが同じものは同じListにする
                    if (fontList.Count(x => x.FontFamilyName == familyName) > 0)
                    {
                        // Records sharing a family name are merged: the PostScript name is
                        // appended to the first FontData with that family, and families keep the
                        // order in which they first appeared.
                        foreach (FontData fontElements in fontList)
                        {
                            if (fontElements.FontFamilyName == familyName)
                            {
                                fontElements.PostScriptName.Add(psName);
                                break;
                            }
                        }
                    }
                    else
                    {
                        FontData fd = new FontData();
                        fd.FontFamilyName = familyName;
                        fd.PostScriptName = new List<string>() { psName };
                        fontList.Add(fd);
                    }
                    Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "FontFamily:[{0}], PostScriptName:[{1}]", familyName, psName);
                    // Moves past the two-character delimiter to the start of the next record. The
                    // break above is the real loop exit, since idx is never -1 when the while
                    // condition is tested.
                    idx_b = idx + 2;
                } while (idx != -1);
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "End");
                return fontList;
            }
            catch (Exception e)
            {
                // Any exception gives null, not a partial list, which leaves the GetSystemFontList
                // cache empty so it will parse again next time.
                Log.FATAL("SPDUtility", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return null;
            }
        }

        /*-------------------------------------------------------------------*
        * 機　　能：入力した文字を暗号化する。
        * 説　　明：暗号化対象となる引数で渡された文字を暗号化し、
        * 　　　　　引数で指定したSaltの長さにしたがってSalt情報を
        * 　　　　　先頭に付加した文字列に変換する。
        * 　　　　　
        * 　　　　　使用方法：
        * 　　　　　1. 呼び出し側はoutputSizeに0を設定した状態でdll関数を
        * 　　　　　　 呼び出す。
        * 　　　　　2. ラッパーは呼び出し側としてdll関数を呼び出し。
        * 　　　　　　 その結果としてoutputSizeに必要なサイズが格納される。
        * 　　　　　3. 呼び出し側はoutputSizeに必要なサイズが格納された状態
        * 　　　　　　 で再度dll関数を呼び出す。
        * 　　　　　　 この呼び出しで返却された文字列が処理結果となる。
        * 　　　　　
        * 　　　　　他の列からはこのメソッドが呼び出し側としてDLLを呼び出す
        * 　　　　　ところから実行される。
        * 　　　　　
        * 　　　　　その為、呼び出し側は1.の呼び出しを行う必要はなく、2.以降を
        * 　　　　　連続で処理する様に実装する。
        * 引　　数：[in]inputStr  ：入力文字
        * [in]inputSize ：inputStrは入力文字（仕様の上位より仕様は継承）
        * [out]outputStr：出力文字
        * [out]outputSize：outputStrの長さ
        * [in]saltLength：Saltの長さ
        * 関 数 値：SPDPrintProcessor_SUCCESSが返る。
        * SPDPrintProcessor_SUCCESS：正常終了
        * SPDPrintProcessor_FAILED：異常終了
        * 補　　足：なし
        
        *--------------------------------------------------------------------*/
        public static bool EncryptString(string inputStr, int inputSize, StringBuilder outputStr, ref int outputSize, int saltLength)
        {
            try
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "Start");
                bool rtn = true;
                // With outputSize 0, a first native call fills outputSize with the size it needs,
                // and the call below then runs with that size. With a nonzero outputSize, only the
                // call below is made. EncryptPassword passes a null buffer with size 0, so both
                // calls then get a null buffer and only the size is learned. Its second
                // EncryptString call, with a real buffer and nonzero size, makes a single native
                // call.
                if (outputSize == 0)
                {
                    rtn = SPDCore.SPDEncryptString(inputStr, inputSize, outputStr, ref outputSize, saltLength);
                    if (rtn != true)
                    {
                        Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "Error SPDCore.SPDEncryptString()");
                        return rtn;
                    }
                }

                // The return value of this call alone decides the method's result once the sizing
                // step, if any, has succeeded.
                rtn = SPDCore.SPDEncryptString(inputStr, inputSize, outputStr, ref outputSize, saltLength);
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "End");
                return rtn;
            }
            catch (Exception e)
            {
                // An exception from the native call, for example an unloadable library, is logged
                // and reported as false.
                Log.FATAL("SPDUtility", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return false;
            }
        }

        /*-------------------------------------------------------------------*
        * 機　　能：暗号文字を復号化する。
        * 説　　明：復号化対象となる引数で渡された文字を復号化し、復号化した
        * 　　　　　文字列を返却する。
        * 　　　　　
        * 　　　　　使用方法：
        * 　　　　　1. 呼び出し側はoutputSizeに0を設定した状態でdll関数を
        * 　　　　　　 呼び出す。
        * 　　　　　2. ラッパーは呼び出し側としてdll関数を呼び出し。
        * 　　　　　　 その結果としてoutputSizeに必要なサイズが格納される。
        * 　　　　　3. 呼び出し側はoutputSizeに必要なサイズが格納された状態
        * 　　　　　　 で再度dll関数を呼び出す。
        * 　　　　　　 この呼び出しで返却された文字列が処理結果となる。
        * 　　　　　
        * 　　　　　他の列からはこのメソッドが呼び出し側としてDLLを呼び出す
        * 　　　　　ところから実行される。
        * 　　　　　
        * 　　　　　その為、呼び出し側は1.の呼び出しを行う必要はなく、2.以降を
        * 　　　　　連続で処理する様に実装する。
        * 引　　数：[in]inputStr  ：入力文字
        * [in]inputSize : inputStrは入力文字（実際にはDLL側を考え、
        * 上位の仕様を継承している。
        * [out]outputStr：出力文字
        * [out]outputSize：outputStrの長さ
        * [in]saltLength：Saltの長さ
        * 関 数 値：SPDPrintProcessor_SUCCESSが返る。
        * SPDPrintProcessor_SUCCESS：正常終了
        * SPDPrintProcessor_FAILED：異常終了
        * 補　　足：なし
        *--------------------------------------------------------------------*/
        public static bool DecryptString(string inputStr, int inputSize, StringBuilder outputStr, ref int outputSize, int saltLength)
        {
            try
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "Start");
                bool rtn = true;
                // Same sizing sequence as EncryptString, using SPDDecryptString: a zero outputSize
                // triggers an extra sizing call before the real one.
                if (outputSize == 0)
                {
                    rtn = SPDCore.SPDDecryptString(inputStr, inputSize, outputStr, ref outputSize, saltLength);
                    if (rtn != true)
                    {
                        Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "Error SPDCore.SPDDecryptString()");
                        return rtn;
                    }
                }

                rtn = SPDCore.SPDDecryptString(inputStr, inputSize, outputStr, ref outputSize, saltLength);
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "End");
                return rtn;
            }
            catch (Exception e)
            {
                Log.FATAL("SPDUtility", MethodBase.GetCurrentMethod().Name, "Exception : {0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// A password as the ticket holds it: EncryptString with saltLength (the ticket's SL), sized by a first call.
        /// </summary>
        /// <returns>The encrypted text; "" for an empty password or on failure.</returns>
        public static string EncryptPassword(string password, int saltLength)
        {
            // size starts at 0, so this first EncryptString call only learns the required length.
            // An empty password returns "" before any native call, and a null password throws on
            // Length.
            int size = 0;
            if (password.Length == 0 || !EncryptString(password, password.Length, null, ref size, saltLength))
            {
                return "";
            }
            // Capacity is one char more than the reported size; a reported 24 gives capacity 25.
            // size is now nonzero, so EncryptString makes a single native call that writes into
            // this builder.
            StringBuilder outputStr = new StringBuilder(size + 1);
            if (!EncryptString(password, password.Length, outputStr, ref size, saltLength))
            {
                Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "Error EncryptString");
                return "";
            }
            // The builder's text after the native call is the encrypted result; the same text with
            // the same saltLength is what DecryptPassword expects.
            return outputStr.ToString();
        }

        /// <summary>
        /// The password back from the ticket's text (EncryptPassword with the same saltLength).
        /// </summary>
        /// <returns>The password; "" for an empty text or on failure.</returns>
        public static string DecryptPassword(string text, int saltLength)
        {
            // Same two-phase sizing as EncryptPassword. An empty text returns "" with no native
            // call, and a failed sizing call returns "" as well.
            int size = 0;
            if (text.Length == 0 || !DecryptString(text, text.Length, null, ref size, saltLength))
            {
                return "";
            }
            // One char beyond the reported size. With size nonzero, DecryptString skips its sizing
            // step and fills this buffer directly.
            StringBuilder outputStr = new StringBuilder(size + 1);
            if (!DecryptString(text, text.Length, outputStr, ref size, saltLength))
            {
                Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "Error DecryptString");
                return "";
            }
            return outputStr.ToString();
        }


        /// <summary>
        /// 画像のウォーターマーク 画像サイズが変わらない場合は用紙サイズに合わせる
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="bRatioBaseWidth">アスペクト比が狂った場合横幅合わせてサイズ変更する場合はtrue</param>
        /// <param name="dbImageAspectRatio">画像高さ/画像横幅 アスペクト比が取得できた場合に指定する</param>
        /// <returns></returns>
        public static bool AdjustImageWatermarkSize(ref SPDPrintTicket ticket, bool bRatioBaseWidth = true, double dbImageAspectRatio = 0f)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");

            int nWidth = 0;
            int nHeight = 0;
            int nWatermarkLayer = 0;
            // Only layer value 2 goes on to the size adjustment. Every other layer value returns
            // true with nothing written to the ticket.
            ticket.Get(SettingIdentifier.WatermarkLayer, ref nWatermarkLayer);
            if (nWatermarkLayer != 2)
            {
                // 前面の場合はチェック不要
                return true;
            }

            int setWatermarkImageType = 0;
            // Defaults of 1 stay in place for any value the ticket Get leaves unchanged.
            int setWmImageHeight = 1;
            int setWmImageWidth = 1;
            int setWmImageRatioWidth = 1;
            int setWmImageRatioHeight = 1;

            ticket.Get(SettingIdentifier.WatermarkImageType, ref setWatermarkImageType);
            ticket.Get(SettingIdentifier.WmImageHeight, ref setWmImageHeight);
            ticket.Get(SettingIdentifier.WmImageWidth, ref setWmImageWidth);
            ticket.Get(SettingIdentifier.WmImageRatioWidth, ref setWmImageRatioWidth);
            ticket.Get(SettingIdentifier.WmImageRatioHeight, ref setWmImageRatioHeight);

            #region 具体的なサイズパターンの場合

            double dblOrgHeight = 1;
            double dblOrgWidth = 1;

            // Only image type 1 is resized. Every other type returns true without touching the
            // ticket.
            if (setWatermarkImageType == 1) // 画像サイズ使用
            {
                // With no ratio argument, the ratio is height/width from the ticket: 300 by 200
                // gives 1.5. This is double division, so a width of 0 gives infinity or NaN
                // instead of throwing.
                if (dbImageAspectRatio == 0)
                {
                    // 引数で画像のアスペクト比が指定されていない場合
                    dbImageAspectRatio = ((double)setWmImageHeight / (double)setWmImageWidth);
                }

                // サイズ指定されている合で横幅基準合わせる場合
                if (bRatioBaseWidth)
                {
                    // Width-based sizing keeps the ticket width and derives the height: width 200
                    // at ratio 1.5 gives height 300. Height-based sizing keeps the height and
                    // divides: height 300 at ratio 1.5 gives width 200. A passed ratio of 0.5 with
                    // width 200 gives height 100.
                    dblOrgWidth = setWmImageWidth;
                    dblOrgHeight = dblOrgWidth * dbImageAspectRatio;
                }
                else
                {
                    dblOrgHeight = setWmImageHeight;
                    dblOrgWidth = dblOrgHeight / dbImageAspectRatio;
                }
            }
            else
            {
                return true;
            }

            // The double-to-int casts truncate toward zero, so 133.7 becomes 133.
            nHeight = (int)dblOrgHeight;
            nWidth = (int)dblOrgWidth;
            #endregion

            long err = 0;
            // Height is written first. If that fails, nothing has changed yet and false is
            // returned.
            long setTicketResult = ticket.Set(SettingIdentifier.WmImageHeight, nHeight, ref err);
            if (setTicketResult != 0)
            {
                Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "PrintTicket Set Height Error,{0},{1}", nHeight.ToString(), setTicketResult.ToString());
                return false;
            }

            setTicketResult = ticket.Set(SettingIdentifier.WmImageWidth, nWidth, ref err);
            if (setTicketResult != 0)
            {
                Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "PrintTicket Set Width Error,{0},{1}", nWidth.ToString(), setTicketResult.ToString());
                // When the width write fails after the height succeeded, the height read earlier
                // is written back so only one dimension is not left changed. The result of that
                // restore is not checked, and false is returned either way.
                setTicketResult = ticket.Set(SettingIdentifier.WmImageHeight, setWmImageHeight, ref err);
                return false;
            }

            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return true;
        }


        /// <summary>
        /// Sets the resource path, then loads the language for langMgr.LCID from the directory that
        /// langMgr reports. Any non-SUCCESS result falls back to the English LCID from
        /// Define.DefaultLangResourceDir. The fallback's result is not checked, and the method
        /// returns nothing either way.
        /// </summary>
        public static void LoadLanguageWrapper(LanguageManager langMgr, string languageFullPath)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            //リソースファイルのパスを設定
            langMgr.SetLangResourcePath(languageFullPath);
            string resourceDllDirectoryPath = langMgr.ResourceDllDirectoryPath;

            //言語設定を読み込む（環境のロケールから言語ファイルを読み込む）
            if (SPDStatusCode.SUCCESS != langMgr.LoadLanguage(resourceDllDirectoryPath, langMgr.LCID))
            {
                //ロケールの言語ファイルが無い場合は、英語を読み込む（本来は必ず言語ファイルが用意されているはず）
                //環境言語ファイル
                langMgr.LoadLanguage(Define.DefaultLangResourceDir, Define.ENGLISH_LCID);
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        ///<summary>
        ///指定したWindowを強制的に最前面に持ってくる
        ///</summary>
        ///<param name="window">最前面に持ってきたいWindow</param>
        public static bool ForceActiveWindow(Window window)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            bool rtn = false;
            // The window must already have an HWND, because WindowInteropHelper.Handle is
            // IntPtr.Zero before the window's source exists.
            IntPtr dialogHandle = GetWindowHandle(window); //Windowハンドル
            IntPtr foregroundHandle = Win32Api.GetForegroundWindow(); //forgroundWindowのハンドル

            int PID;
            // Four bytes of unmanaged memory receive the current foreground lock timeout, so it
            // can be put back after the switch.
            IntPtr TimeoutValue = Marshal.AllocHGlobal(sizeof(int));
            // GetWindowThreadProcessId returns thread identifiers, which are what
            // AttachThreadInput takes. PID receives the process id of each window in turn.
            int foregroundThreadHandle = Win32Api.GetWindowThreadProcessId(foregroundHandle, out PID);
            int windowThreadHandle = Win32Api.GetWindowThreadProcessId(dialogHandle, out PID);
            // Attaching our window's thread input to the foreground thread lets
            // SetForegroundWindow succeed even though this thread does not own the foreground
            // window.
            Win32Api.AttachThreadInput(windowThreadHandle, foregroundThreadHandle, true);
            // Reads the system-wide lock timeout into the buffer, then sets it to 0 and broadcasts
            // the change with SPIF_SENDCHANGE, so the switch is not refused.
            Win32Api.SystemParametersInfo(Win32Api.SPI_GETFOREGROUNDLOCKTIMEOUT, 0, TimeoutValue, 0);
            Win32Api.SystemParametersInfo(Win32Api.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, (IntPtr)0, Win32Api.SPIF_SENDCHANGE);
            // SetForegroundWindow 実行
            rtn = Win32Api.SetForegroundWindow(dialogHandle);
            // Puts the saved timeout back, frees the buffer, then detaches the input queues,
            // undoing the setup in reverse. rtn still holds SetForegroundWindow's result.
            Win32Api.SystemParametersInfo(Win32Api.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, (IntPtr)Marshal.ReadInt32(TimeoutValue), Win32Api.SPIF_SENDCHANGE);
            Marshal.FreeHGlobal(TimeoutValue);
            Win32Api.AttachThreadInput(windowThreadHandle, foregroundThreadHandle, false);
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return rtn;
        }

        ///<summary>
        ///Windowのハンドルを取得する
        ///</summary>
        ///<param name="window">ハンドルを取得したいWindow</param>
        ///<returns>
        ///WindowのIntPtr
        ///</returns>
        public static IntPtr GetWindowHandle(Window window)
        {
            // Handle is IntPtr.Zero until the window's HWND has been created.
            WindowInteropHelper dialogHelper = new WindowInteropHelper(window);
            return dialogHelper.Handle;
        }

        ///<summary>
        ///windowのHandleをセットする
        ///</summary>
        ///<param name="window">ハンドルをセットしたいウィンドウ</param>
        public static void SetForegroundWindow(Window window)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // Unlike ForceActiveWindow, this makes a single SetForegroundWindow call with no
            // thread attach or timeout change, and discards the result.
            WindowInteropHelper dialogHelper = new WindowInteropHelper(window);
            Win32Api.SetForegroundWindow(dialogHelper.Handle);
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }
        
        ///<summary>
        /// 指定したテキストメッセージをアイコン[×]ダイアログ表示する
        ///</summary>
        ///<param name="context">プリンタ名を取得するために利用</param>
        ///<param name="message">変更するか選択するダイアログに表示するメッセージ</param>
        public static void ShowErrorMessage(SPDContext context, string message)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // The title is the printer name, a space, and a localized string loaded by ID. The box
            // is modal, so the caller blocks until OK is pressed.
            string dialogTitle = context.printerName + " " + context.langMgr.LoadString(649);
            System.Windows.Forms.MessageBox.Show(
            message,
            dialogTitle,
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Error);
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        ///<summary>
        /// 指定したテキストメッセージをアイコン[i]ダイアログ表示する
        ///</summary>
        ///<param name="context">プリンタ名を取得するために利用</param>
        ///<param name="message">変更するか選択するダイアログに表示するメッセージ</param>
        public static void ShowInfoMessage(SPDContext context, string message)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // Same layout as ShowErrorMessage, with a different title string ID and the
            // Information icon.
            string dialogTitle = context.printerName + " " + context.langMgr.LoadString(650);
            System.Windows.Forms.MessageBox.Show(
            message,
            dialogTitle,
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Information);
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        ///<summary>
        /// 指定したテキストメッセージをアイコン[！]ダイアログ表示する
        ///</summary>
        ///<param name="context">プリンタ名を取得するために利用</param>
        ///<param name="message">変更するか選択するダイアログに表示するメッセージ</param>
        public static void ShowWarningMessage(SPDContext context, string message)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // Same layout again, with its own title string ID and the Warning icon.
            string dialogTitle = context.printerName + " " + context.langMgr.LoadString(527);
            System.Windows.Forms.MessageBox.Show(
            message,
            dialogTitle,
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Warning);
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }
        
        ///<summary>
        /// PDFファイルのパスワードが正しくない場合
        ///</summary>
        ///<param name="password">パスワード</param>
        ///<param name="path">PDFのパス</param>
        public static unsafe int CheckPDFPassword(string password, string path)
        {
            // Two pointer-sized CoTaskMem blocks receive the SDK outputs: the opened document
            // object and a flag that is read below as a bool.
            IntPtr docObj = IntPtr.Zero;
            IntPtr lpNeedPassword = IntPtr.Zero;
            docObj = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
            lpNeedPassword = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
            // password.Length is passed as the length. rtn keeps the SDK result, which is returned
            // unless the flag check below overrides it.
            int rtn = SPDV4SDK.Open(path, password, password.Length, docObj, lpNeedPassword);

            // On 0, the document pointer is read out of docObj and closed at once, since only the
            // outcome of the open matters here.
            if (rtn == 0)
            {
                SPDV4SDK.Close((IntPtr)Marshal.PtrToStructure(docObj, typeof(IntPtr)));
            }
            // Reads the first byte of the flag block as a bool. Whenever it reads false, the
            // result becomes INVALID_PASSWORD, replacing even a 0 from Open.
            bool* checkNeedPassword = (bool*)lpNeedPassword.ToPointer();
            if (!*checkNeedPassword)
            {
                rtn = INVALID_PASSWORD;
            }
            // Both blocks are freed before the result is returned.
            Marshal.FreeCoTaskMem(lpNeedPassword);
            Marshal.FreeCoTaskMem(docObj);
            docObj = IntPtr.Zero;
            return rtn;
        }

        ///<summary>
        /// しおりファイル、電子スタンプ画像ファイル、ユーザー署名画像ファイルのパスチェック用
        ///</summary>
        ///<param name="checkPath">パス</param>
        public static bool CheckInvalidPath(string checkPath)
        {
            // Only the exact empty string skips every check and returns true.
            if (checkPath != "")
            {
                string[] SearchString = new string[]
                {
                    "*",
                    "?",
                    @"""",
                    "<",
                    ">",
                    "|",
                };

                // Any one of these characters anywhere in the path makes it invalid. For example,
                // "C:\out\a?.pdf" fails here before FileInfo is built.
                foreach (string str in SearchString)
                {
                    if (-1 != checkPath.IndexOf(str))
                    {
                        return false;
                    }
                }

                try
                {
                    // FileInfo resolves the path to its full form, and the path passes only if,
                    // after turning slashes into backslashes, it already equals that form. So
                    // "C:/a/b.pdf" becomes "C:\a\b.pdf" and passes, while "C:\a\..\b.pdf" resolves
                    // to "C:\b.pdf" and fails, as does any relative path. The comparison is
                    // ordinal and case-sensitive.
                    FileInfo fInfo = new FileInfo(checkPath);
                    // 複数スラッシュとドット(ピリオド)は絶対パスに変換して判定
                    if (checkPath.Replace("/", @"\") != fInfo.FullName)
                    {
                        return false;
                    }
                }
                catch
                {
                    // Any exception from FileInfo, such as one raised for a malformed path, counts
                    // as invalid.
                    return false;
                }
            }
            return true;
        }

        public static string GetPTPDFVersion(int UIPdfVersion)
        {
            // Maps UI index 0–5 to the version text stored in the ticket. Any other index,
            // negatives included, maps to "2.0", the same as 5.
            switch (UIPdfVersion)
            {
                case 0:
                    return "1.3";
                case 1:
                    return "1.4";
                case 2:
                    return "1.5";
                case 3:
                    return "1.6";
                case 4:
                    return "1.7";
                case 5:
                    return "2.0";
                default:
                    return "2.0";
            }
        }

        public static int GetUIPDFVersion(string PTPdfVersion)
        {
            // Inverse of GetPTPDFVersion. Unknown text, null included, maps to 5, so an
            // out-of-range index that makes a round trip comes back as 5.
            switch (PTPdfVersion)
            {
                case "1.3":
                    return 0;
                case "1.4":
                    return 1;
                case "1.5":
                    return 2;
                case "1.6":
                    return 3;
                case "1.7":
                    return 4;
                case "2.0":
                    return 5;
                default:
                    return 5;
            }
        }


        ///<summary>
        /// PDFversion連動処理記述
        ///</summary>
        public static bool ActionOnChangedPDFVersion(SPDContext context, int pdfVersion)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            long err = 0;
            long checkResult = 0;

            //ベースの設定に準拠する
            string forbaseTargetString = SPDUtility.GetPTPDFVersion(pdfVersion);
            // Step one validates the new version text against the Base ticket. A nonzero result is
            // shown to the user through SPDPtErrMessage.OutputMessage and false is returned before
            // anything is written.
            checkResult = context.ticket.Check(SettingIdentifier.StandardType, forbaseTargetString, CheckTarget.Base, ref err);
            if (checkResult != 0)
            {
                Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "Set StandardType on Base(err:{0},val:{1})", checkResult.ToString(), forbaseTargetString);
                SPDPtErrMessage.OutputMessage(context, SettingIdentifier.StandardType, SPDUtility.GetPTPDFVersion(pdfVersion), checkResult);
                return false;
            }

            //衝突要素抽出用に最新チケットで確認
            long chkCnf = 0;
            // Step two checks the same value against the Final ticket, only to collect the
            // conflicting settings as flags in chkCnf. The call's return value is not used.
            context.ticket.Check(SettingIdentifier.StandardType, forbaseTargetString, CheckTarget.Final, ref chkCnf);

            // With no conflicts, the version is written to Base and SetNotRecommendedValue adjusts
            // the permission bits. The Set result is not checked and true is returned.
            if (chkCnf == 0)
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END NO ERROR");
                context.ticket.Set(SettingIdentifier.StandardType, SPDUtility.GetPTPDFVersion(pdfVersion), ref err, CheckTarget.Base);

                SetNotRecommendedValue(context, pdfVersion);//作成チケットの整合性を取る（無難値へ値を変更する）
                return true;
            }
            else
            {
                //衝突エラーメッセージリストを取得
                ObservableCollection<ConflictErrorMessage> errText = SPDPtErrMessage.CreateMsgListForConflictedFlag(context, chkCnf, null);

                // errText holds one entry per conflicting setting decoded from chkCnf, giving the
                // item, its area name and its label for the message. The label below is chosen by
                // version index; an index outside 0–5 leaves it empty.
                string selectPDFver = "";

                switch (pdfVersion)
                {
                    case 0:
                        selectPDFver = context.langMgr.LoadString(130);
                        break;
                    case 1:
                        selectPDFver = context.langMgr.LoadString(131);
                        break;
                    case 2:
                        selectPDFver = context.langMgr.LoadString(132);
                        break;
                    case 3:
                        selectPDFver = context.langMgr.LoadString(133);
                        break;
                    case 4:
                        selectPDFver = context.langMgr.LoadString(134);
                        break;
                    case 5:
                        selectPDFver = context.langMgr.LoadString(135);
                        break;
                }


                //エラーメッセージ生成
                string message = context.langMgr.LoadString(681).Replace("%s", "{0}");
                // Resource strings use "%s" placeholders, converted to "{0}" for string.Format.
                // Both sentences are filled with the same label that also heads the first bullet
                // line.
                message = string.Format(message, context.langMgr.LoadString(683));
                string changeStr = context.langMgr.LoadString(682).Replace("%s", "{0}");
                changeStr = string.Format(changeStr, context.langMgr.LoadString(683));
                string mesForCombination = message + "\r\n･" + context.langMgr.LoadString(683) + ":" + selectPDFver + "\r\n\r\n" + changeStr;

                // One bullet per conflicting setting is added, skipping the version setting
                // itself, which already has its own line.
                foreach (ConflictErrorMessage conflictedVal in errText)
                {
                    //エラーメッセージにStandard分は含まないので重ねて表示しないように確認する
                    if (conflictedVal.item != SettingIdentifier.StandardType)
                    {
                        mesForCombination += "\r\n･" + conflictedVal.localAreaName + ":" + conflictedVal.itemNameNoUnderLine;
                    }
                }
                
                string dialogTitle = context.printerName + context.langMgr.LoadString(650);

                System.Windows.Forms.DialogResult selectValue = System.Windows.Forms.MessageBox.Show(
                    mesForCombination,
                    dialogTitle,
                    System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                    System.Windows.Forms.MessageBoxIcon.Information);

                // Cancel, which is also what closing the box returns when a Cancel button exists,
                // returns false with nothing written.
                if (selectValue == System.Windows.Forms.DialogResult.Cancel)
                {
                    //キャンセル
                    Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END User Canceled");
                    return false;
                }
                else if (selectValue == System.Windows.Forms.DialogResult.No)
                {
                    // No writes only the version and the SetNotRecommendedValue adjustments, then
                    // returns before the conflict loop, leaving the other conflicting settings as
                    // they are.
                    Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "End User No");
                    //Noの場合は変更した値のみを変更する
                    context.ticket.Set(SettingIdentifier.StandardType, SPDUtility.GetPTPDFVersion(pdfVersion), ref err, CheckTarget.Base);

                    SetNotRecommendedValue(context, pdfVersion);//作成チケットの整合性を取る（無難値へ値を変更する）
                    return true;
                }
                else if (selectValue == System.Windows.Forms.DialogResult.Yes)
                {
                    // Yes makes the same two writes as No, then falls through to the loop that
                    // rewrites each conflicting setting.
                    Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "User Yes");
                    //Yesの場合、たまたまBaseチケットで衝突先になっていた項目が再変更される＝すでに整合性が取れていた場合も
                    //確実に最新チケットにも変更前の値を反映しておく必要がある。
                    context.ticket.Set(SettingIdentifier.StandardType, SPDUtility.GetPTPDFVersion(pdfVersion), ref err, CheckTarget.Base);

                    SetNotRecommendedValue(context, pdfVersion);//作成チケットの整合性を取る（無難値へ値を変更する）

                }

                //衝突解消のために値を変更する
                long setMen = 0;

                // For each conflict, the version setting is skipped. The encryption level gets the
                // default for this version index from GetEncryptLevelByPDFVersion, so index 3
                // gives 1. Every other item goes to SetValueToResolveConflict, which logs and
                // ignores items it has no rule for. None of these Set results are checked.
                foreach (ConflictErrorMessage errorMessageVal in errText)
                {
                    SettingIdentifier itemId = errorMessageVal.item;

                    if (itemId == SettingIdentifier.StandardType)
                    {
                        //何もしない
                    }
                    else if (itemId == SettingIdentifier.EncryptLevel)
                    {
                        context.ticket.Set(SettingIdentifier.EncryptLevel, SPDUtility.GetEncryptLevelByPDFVersion(pdfVersion), ref setMen, CheckTarget.Base); //BASE
                    }
                    else
                    {
                        SPDUtility.SetValueToResolveConflict(context, errorMessageVal.item);
                    }
                }

                //解消しているかの確認は、次回ユーザーの指示が変わった際にチェックされるので実施しなくて問題ない。
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
                return true;
            }
        }

        ///<summary>
        ///標準タイプ
        /// </summary>
        public static bool ActionOnChangedStandard(SPDContext context, int standard)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            long err = 0;
            long checkResult = 0;

            //ベースの設定に準拠する
            checkResult = context.ticket.Check(SettingIdentifier.PdfStandard, standard, CheckTarget.Base, ref err);
            // Same Base-then-Final flow as ActionOnChangedPDFVersion, but the standard is passed
            // as an int. A nonzero Base result is shown to the user and returns false before
            // anything is written.
            if (checkResult != 0)
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "Set StandardType on Base(err:{0},val:{1})", checkResult.ToString(), standard.ToString());
                SPDPtErrMessage.OutputMessage(context, SettingIdentifier.PdfStandard, standard, checkResult);
                return false;
            }

            //衝突要素抽出用に最新チケットで確認
            long chkCnf = 0;
            // Only chkCnf matters here: it collects the flags of the settings that conflict with
            // the new standard in the Final ticket.
            context.ticket.Check(SettingIdentifier.PdfStandard, standard, CheckTarget.Final, ref chkCnf);

            // With no conflicts, only the standard is written. Unlike the version path,
            // SetNotRecommendedValue is not called.
            if (chkCnf == 0)
            {
                Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END NO ERROR");
                context.ticket.Set(SettingIdentifier.PdfStandard, standard, ref err, CheckTarget.Base);
                return true;
            }
            else
            {
                //衝突エラーメッセージリストを取得
                string selectPDFstd = "";
                string selectPDFver = "";
                // Standards 1–7 each pick a label and a companion version text: 1, 5 and 7 give
                // "1.4"; 2 and 3 give "1.7"; 4 and 6 give "1.3". Any other value leaves both
                // strings empty, and GetUIPDFVersion then maps the empty version text to index 5.
                switch (standard)
                {
                    case 1:
                        selectPDFstd = context.langMgr.LoadString(318);
                        selectPDFver = SPDUtility.GetPTPDFVersion(1);
                        break;
                    case 2:
                        selectPDFstd = context.langMgr.LoadString(319);
                        selectPDFver = SPDUtility.GetPTPDFVersion(4);
                        break;
                    case 3:
                        selectPDFstd = context.langMgr.LoadString(320);
                        selectPDFver = SPDUtility.GetPTPDFVersion(4);
                        break;
                    case 4:
                        selectPDFstd = context.langMgr.LoadString(321);
                        selectPDFver = SPDUtility.GetPTPDFVersion(0);
                        break;
                    case 5:
                        selectPDFstd = context.langMgr.LoadString(322);
                        selectPDFver = SPDUtility.GetPTPDFVersion(1);
                        break;
                    case 6:
                        selectPDFstd = context.langMgr.LoadString(323);
                        selectPDFver = SPDUtility.GetPTPDFVersion(0);
                        break;
                    case 7:
                        selectPDFstd = context.langMgr.LoadString(324);
                        selectPDFver = SPDUtility.GetPTPDFVersion(1);
                        break;

                }
                // The conflict list comes from the Final-ticket flags. It is built after the label
                // switch, but nothing in it depends on that order.
                ObservableCollection<ConflictErrorMessage> errText = SPDPtErrMessage.CreateMsgListForConflictedFlag(context, chkCnf, null);

                string message = context.langMgr.LoadString(681).Replace("%s", "{0}");
                message = string.Format(message, context.langMgr.LoadString(684));
                string changeStr = context.langMgr.LoadString(682).Replace("%s", "{0}");
                changeStr = string.Format(changeStr, context.langMgr.LoadString(684));
                string mesForCombination = message + "\r\n･" + context.langMgr.LoadString(684) + ":" + selectPDFstd + "\r\n\r\n" + changeStr;

                foreach (ConflictErrorMessage conflictedVal in errText)
                {
                    //エラーメッセージにStandard分は含まないので重ねて表示しないように確認する
                    if (conflictedVal.item != SettingIdentifier.PdfStandard)
                    {
                        mesForCombination += "\r\n･" + conflictedVal.localAreaName + ":" + conflictedVal.itemNameNoUnderLine;
                    }
                }

                string dialogTitle = context.printerName + context.langMgr.LoadString(650);

                System.Windows.Forms.DialogResult selectValue = System.Windows.Forms.MessageBox.Show(
                    mesForCombination,
                    dialogTitle,
                    System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                    System.Windows.Forms.MessageBoxIcon.Information);

                // Cancel returns false without writing the standard or touching any conflicting
                // setting.
                if (selectValue == System.Windows.Forms.DialogResult.Cancel)
                {
                    //キャンセル
                    Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END User Canceled");
                    return false;
                }
                else if (selectValue == System.Windows.Forms.DialogResult.No)
                {
                    //Noの場合は変更した値のみを変更する
                    Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "End User No");
                    // No writes the standard alone and returns before the conflict loop, leaving
                    // the conflicting settings in place.
                    context.ticket.Set(SettingIdentifier.PdfStandard, standard, ref err, CheckTarget.Base);
                    return true;
                }
                else if (selectValue == System.Windows.Forms.DialogResult.Yes)
                {
                    // Yes writes the standard, then falls through to the loop below that rewrites
                    // the conflicting settings.
                    Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "User Yes");
                    //Yesの場合、たまたまBaseチケットで衝突先になっていた項目が再変更される＝すでに整合性が取れていた場合も
                    //確実に最新チケットにも変更前の値を反映しておく必要がある。
                    context.ticket.Set(SettingIdentifier.PdfStandard, standard, ref err, CheckTarget.Base);
                }

                //衝突解消のために値を変更する
                long setMen = 0;

                foreach (ConflictErrorMessage errorMessageVal in errText)
                {
                    SettingIdentifier itemId = errorMessageVal.item;

                    // A conflicting version setting is set to the companion version text, and
                    // SetNotRecommendedValue runs for its index. The encryption level follows that
                    // same index; for example, standard 2 gives "1.7", which is index 4 and level
                    // 2. Anything else goes to SetValueToResolveConflict. Items are handled in
                    // list order, each independently.
                    switch (itemId)
                    {
                        case SettingIdentifier.PdfStandard:
                            //何もしない
                            break;
                        case SettingIdentifier.StandardType:
                            context.ticket.Set(SettingIdentifier.StandardType, selectPDFver, ref setMen, CheckTarget.Base);
                            SetNotRecommendedValue(context, SPDUtility.GetUIPDFVersion(selectPDFver));
                            break;
                        case SettingIdentifier.EncryptLevel:
                            int pdfVer = SPDUtility.GetUIPDFVersion(selectPDFver);
                            context.ticket.Set(SettingIdentifier.EncryptLevel, SPDUtility.GetEncryptLevelByPDFVersion(pdfVer), ref setMen, CheckTarget.Base); //BASE
                            break;
                        default:
                            SPDUtility.SetValueToResolveConflict(context, errorMessageVal.item);
                            break;
                    }
                }
            }
            //解消しているかの確認は、次回ユーザーの指示が変わった際にチェックされるので実施しなくて問題ない。
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            // Reached only on the Yes path, after every conflicting setting has had its rewrite
            // attempted.
            return true;
        }

        ///<summary>
        /// プロパティ＞詳細設定＞PDFセキュリティ＞[暗号化レベル]のデフォルト値をPDFバージョンによって変更する
        ///</summary>
        public static int GetEncryptLevelByPDFVersion(int pdfVersion)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            int encryPdfVer = 2;
            // Indexes 0–2 give 0, index 3 gives 1, and indexes 4 and 5, like any other value, give
            // 2.
            switch (pdfVersion)
            {
                case 0:
                    encryPdfVer = 0;
                    break;
                case 1:
                    encryPdfVer = 0;
                    break;
                case 2:
                    encryPdfVer = 0;
                    break;
                case 3:
                    encryPdfVer = 1;
                    break;
                case 4:
                    encryPdfVer = 2;
                    break;
                case 5:
                    encryPdfVer = 2;
                    break;
                default:
                    encryPdfVer = 2;
                    break;
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return encryPdfVer;
        }

        ///<summary>
        ///衝突項目は値を変更して解消を試みる
        ///</summary>
        public static void SetValueToResolveConflict(SPDContext context, SettingIdentifier conflictedItem)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "Start");
            long err = 0;

            //最終チケットを確認して選択された値がはじかれたら設定UIを無難値へ変更する
            int retMen = 0;
            int setMenedVal = 0;
            string StrSettingFileNameVal = "";
            // Each item with a rule gets a fixed fallback written to the Base ticket. Set results
            // are not checked, so a value the ticket rejects goes unnoticed here.
            switch (conflictedItem)
            {
                case SettingIdentifier.SheetBindingMode:
                case SettingIdentifier.SheetBindingMode2Sheet:
                case SettingIdentifier.SheetBindingMode2UpType:
                case SettingIdentifier.SheetBindingMode4UpType:
                case SettingIdentifier.SheetBindingMode8UpType:
                    // Every binding-mode variant, whichever one conflicted, is set to 0 on that
                    // same item.
                    setMenedVal = 0;
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;

                //同一面印刷
                case SettingIdentifier.DuplexConstant:
                    setMenedVal = 0;
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;

                case SettingIdentifier.WatermarkLayer:
                case SettingIdentifier.PdfStandard:
                    setMenedVal = 0;
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;

                case SettingIdentifier.ImageCompression:
                    setMenedVal = 4;
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;

                //電子サイン
                case SettingIdentifier.StampSignatureMode:
                    setMenedVal = 3; //ユーザ署名を選ぶほうが多いので、初期値が3 ユーザ署名画像  
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;

                case SettingIdentifier.PDFSecurity:
                    // Bitwise OR keeps every bit already set and adds 512. If 512 is already
                    // present, the same value is written back.
                    context.ticket.Get(conflictedItem, ref retMen); //すでに入っているところに確実に｜で接続する
                    setMenedVal = retMen | 512;
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;
                case SettingIdentifier.StampSignatureCornerSelect:
                    context.ticket.Get(conflictedItem, ref retMen); //すでに入っているところに確実に｜で接続する
                    setMenedVal = retMen | 512;
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;

                case SettingIdentifier.Resize:
                case SettingIdentifier.ResizeWidth:
                case SettingIdentifier.ResizeHeight:
                    // Any of the three resize items resets the Resize setting itself, not the
                    // width or height item that conflicted.
                    setMenedVal = 0; //capability[0.質のデフォルト]
                    context.ticket.Set(SettingIdentifier.Resize, setMenedVal, ref err, CheckTarget.Base);
                    break;

                //しおりタイプ
                case SettingIdentifier.BookmarkRule:
                    setMenedVal = 100; //利用しない
                    context.ticket.Set(conflictedItem, setMenedVal, ref err, CheckTarget.Base);
                    break;
                //しおりタイトル
                case SettingIdentifier.DocumentProperty:
                    StrSettingFileNameVal = "Document Title";
                    // The document property gets a fixed English string, the one string-valued
                    // fallback in this switch.
                    context.ticket.Set(conflictedItem, StrSettingFileNameVal, ref err, CheckTarget.Base);
                    break;
                default:
                    // Items with no rule are logged and left alone, returning before the End
                    // trace.
                    Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "Argument that is not assumed.");
                    return;
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "End");
        }

        ///<summary>
        ///PDFのバージョンによって推奨しない値が設定されている場合の変更
        ///</summary>
        public static void SetNotRecommendedValue(SPDContext context, int pdfVersion)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "Start");
            long err = 0;

            // Index 5 writes the print-permission value outright and passes the current
            // PDFSecurity bits through SPDPermissionUtility.SetAccessibilityPermission with true.
            // Every other index ORs 0xFF into the existing print-permission value.
            if (pdfVersion == 5)
            {
                //印刷の変更許可=変更不可 0xff0000
                context.ticket.Set(SettingIdentifier.PDFSecurityCanPrintTMP, 0xFF0000, ref err, CheckTarget.Base);
                //非IDのメタデータへの対応のチェック
                int retMen = 0;

                // Reads the current PDFSecurity bits so the permission helper changes them in
                // place rather than starting from zero.
                context.ticket.Get(SettingIdentifier.PDFSecurity, ref retMen);
                // The int-to-uint-to-int casts keep the bit pattern, so a set high bit comes back
                // unchanged.
                retMen = (int)SPDPermissionUtility.SetAccessibilityPermission((uint)retMen, true);

                context.ticket.Set(SettingIdentifier.PDFSecurity, retMen, ref err, CheckTarget.Base);
            }
            else
            {
                int retMen = 0;
                int setMen = 0;
                context.ticket.Get(SettingIdentifier.PDFSecurityCanPrintTMP, ref retMen); //すでに入っているところに確実に｜で接続する
                // Bits outside the low byte are kept: an existing 0x1200 becomes 0x12FF, and
                // 0xFF0000 becomes 0xFF00FF.
                setMen = retMen | 0xFF;
                context.ticket.Set(SettingIdentifier.PDFSecurityCanPrintTMP, setMen, ref err, CheckTarget.Base);
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "End");
        }

        ///<summary>
        ///クライアントが管理者権限で実行中かをチェックする
        ///</summary>
        ///<returns>
        ///管理者権限であるかの判定結果
        ///管理者権限での動作中：true、管理者権限での動作ではない：false
        ///</returns>
        public static Boolean IsAdministrator()
        {
            // Tests the role membership of the current process token. Under UAC, a member of the
            // administrators group running without elevation normally gets false here.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        ///<summary>
        /// SPDUIUtil.exe起動
        ///</summary>
        public static int LaunchSPDUIUtil(string cmd, bool isRunAdmin)
        {
            int ret = -1;
            // SPDUIUtilのパスを取得
            string SPDUIUtilPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\SPDUIUtil.exe";

            // The executable is expected next to this assembly, in the same directory
            // GetPrinterExtensionDir returns.
            Process process = new Process();

            // SPDUIUtil実行条件を設定し起動
            process.StartInfo.FileName = SPDUIUtilPath;
            // With UseShellExecute true, CreateNoWindow has no effect, so hiding the window relies
            // on WindowStyle.
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            if (isRunAdmin)
            {
                // The RunAs verb needs UseShellExecute to be true, which is set below for both
                // cases, and it makes Windows show the elevation prompt.
                process.StartInfo.Verb = "RunAs";
            }
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.Arguments = cmd;

            try
            {
                // The caller blocks until the utility exits, and its exit code is returned. Any
                // exception, including a declined elevation prompt, is swallowed and leaves -1,
                // the same value a utility exiting with -1 would give.
                process.Start();
                process.WaitForExit();
                ret = process.ExitCode;
            }
            catch (Exception)
            {
            }
            process.Close();

            return ret;
        }

        ///<summary>
        /// テキストボックス 変更後にイベント nullCheckBoxTextBoxControl.cs
        ///</summary>
        public static void TextChanged_Int32(ref TextBox textBox, ref string BeforeString)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            Int32 num = 0;
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TextBox,{0}", textBox.Text);

            // A lone sign counts as an unfinished entry and becomes the last good text, so typing
            // "-5" passes through "-". On parse failure, the last good text is restored. Empty
            // text is left alone and does not update BeforeString.
            if (textBox.Text == "+" || textBox.Text == "-")
            {
                // "-"だけ入力した場合はスルーする
                BeforeString = textBox.Text;
            }
            else if (Int32.TryParse(textBox.Text, out num))
            {
                // Int32.TryParse uses the current culture and allows surrounding whitespace. "12"
                // is kept, while "1a" and "99999999999", which overflows Int32, both revert.
                // Setting Text raises TextChanged again, so the restored text comes through this
                // handler once more.
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:OK");
                BeforeString = textBox.Text;
            }
            else
            {
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:NG");
                // プロパティツリーを上下するとイベントが発生するが、
                // その時はTextに文字が入っていないためスルー
                if (textBox.Text != "")
                {
                    textBox.Text = BeforeString;
                }
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        public static void TextChanged_UnsignedInt32(ref TextBox textBox, ref string BeforeString)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            Int32 num = 0;
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TextBox,{0}", textBox.Text);

            // Only "+" passes through unparsed. A lone "-" fails TryParse and reverts.
            if (textBox.Text == "+")
            {
                // "+"だけ入力した場合はスルーする
                BeforeString = textBox.Text;
            }
            else if (Int32.TryParse(textBox.Text, out num))
            {
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:OK");
                // Parsed negatives such as "-3" revert to the previous text. "-0" parses to 0, is
                // not below 0, and is kept.
                if (num < 0)
                {
                    // マイナスはスルー(数値入力IDはすべてプラスのみ)
                    Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "value is Minus");
                    textBox.Text = BeforeString;
                }
                else
                {
                    Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "value is Plus");
                    BeforeString = textBox.Text;
                }
            }
            else
            {
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:NG");
                // プロパティツリーを上下するとイベントが発生するが、
                // その時はTextに文字が入っていないためスルー
                if (textBox.Text != "")
                {
                    textBox.Text = BeforeString;
                }
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        public static void TextChanged_Double(ref TextBox textBox, ref string BeforeString)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            Double num = 0;
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TextBox,{0}", textBox.Text);

            // "-"だけ入力した場合はスルーする
            if (textBox.Text == "+" || textBox.Text == "-")
            {
                BeforeString = textBox.Text;
            }
            else if (Double.TryParse(textBox.Text, out num))
            {
                // Double.TryParse uses the current culture and accepts exponents and group
                // separators, so "1e3" is kept as typed, as is the culture's infinity symbol.
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:OK");
                BeforeString = textBox.Text;
            }
            else
            {
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:NG");
                // プロパティツリーを上下するとイベントが発生するが、
                // その時はTextに文字が入っていないためスルー
                if (textBox.Text != "")
                {
                    textBox.Text = BeforeString;
                }
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        public static void TextChanged_UnsignedDouble(ref TextBox textBox, ref string BeforeString)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            Double num = 0;
            Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TextBox,{0}", textBox.Text);

            // "+"だけ入力した場合はスルーする
            if (textBox.Text == "+")
            {
                BeforeString = textBox.Text;
            }
            else if (Double.TryParse(textBox.Text, out num))
            {
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:OK");
                // "-0" parses to negative zero, which is not less than 0, so it is kept. NaN text
                // also passes this test, because NaN compares false with 0.
                if (num < 0)
                {
                    // マイナスはスルー(数値入力IDはすべてプラスのみ)
                    Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "value is Minus");
                    textBox.Text = BeforeString;
                }
                else
                {
                    Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "value is Plus");
                    BeforeString = textBox.Text;
                }
            }
            else
            {
                Log.DEBUG("SPDUtility", MethodBase.GetCurrentMethod().Name, "TryParse:NG");
                // プロパティツリーを上下するとイベントが発生するが、
                // その時はTextに文字が入っていないためスルー
                if (textBox.Text != "")
                {
                    textBox.Text = BeforeString;
                }
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
        }

        ///<summary>
        ///アクセスキー表記を取り除いたメッセージを返却する
        ///</summary>
        public static string DeleteMessageAccessKey( string message)
        {
            // Removes every underscore, then cuts at the first "(" when it is not at position 0.
            // For example, "_Save(&S)" becomes "Save(&S)" and then "Save", and any text after the
            // closing parenthesis is dropped too. A string that starts with "(" keeps all of it.
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            // アンダーライン消去
            String strResult = message.Replace("_", "");

            // 「(@1)」、「(@2)」、「(&1)」、「(&2)」を削除
            int delBackCodeNum = strResult.IndexOf("(");
            if (0 < delBackCodeNum)
            {
                strResult = strResult.Substring(0, delBackCodeNum);
            }

            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return strResult;
        }

        ///<summary>
        /// サイレントモードかを判断する
        ///</summary>
        public static bool IsSilentMode(SPDContext context)
        {
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "START");
            bool retValue = false;

            int getPrintStart = 0;
            // A failed Get is logged, but the answer still comes from getPrintStart, which starts
            // at 0 and so gives false unless Get wrote a value.
            long getRet = context.ticket.Get(SettingIdentifier.PrintStart, ref getPrintStart);
            if (getRet != 0)
            {
                Log.ERROR("SPDUtility", MethodBase.GetCurrentMethod().Name, "PrintTicket Get Error,{0}", getRet.ToString());
            }

            // 0:起動時設定なし、1:サイレントモード、2,3(SilentModeRetryの設定で判断)
            if (getPrintStart == 1)
            {
                // Only 1 yields true. Every other value, including 2 and 3, returns false from
                // this method.
                retValue = true;
            }
            Log.TRACE("SPDUtility", MethodBase.GetCurrentMethod().Name, "END");
            return retValue;
        }
    }
}
