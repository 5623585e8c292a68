/*
 * Loads a per-language resource DLL as a native module and reads localized strings from it through
 * Win32 calls. LoadLanguage fixes which DLL is current. Its handle in mHandle is then shared by
 * LoadString and GetLCIDString until ReleaseResourceDLL frees it. LoadResourceDLL,
 * SetLangResourcePath, the finalizer and Finalizer all call ReleaseResourceDLL. DLL file names
 * carry their LCID between a fixed prefix and extension, and GetLanguageList and SetLCID parse it
 * back out. Relative DLL paths are resolved to the printer extension folder before they are
 * checked or loaded.
 */
using SyvaVel.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace SyvaVel.LangResource
{
    public class LanguageManager
    {
        /// <summary>
        /// String ids of the language DLL that the model reads by name.
        /// </summary>
        public enum StringIndexCode
        {
            /// <summary>
            /// Cast to int, this ID goes to LoadString like the literal IDs used elsewhere, and
            /// yields "" if the loaded DLL has no such string.
            /// </summary>
            UNKOWN_USER = 711
        }

        /// <summary>
        /// Module handle returned by LoadLibrary. IntPtr.Zero means no DLL is loaded, and
        /// LoadString, LoadLanguage and ReleaseResourceDLL each test for it before using the
        /// handle.
        /// </summary>
        IntPtr mHandle;

        /// <summary>
        /// Starts at Define.ENGLISH_LCID and changes only when LoadLanguage succeeds or SetLCID
        /// parses a file name. After SetLangResourcePath it can therefore name a language whose DLL
        /// is not loaded.
        /// </summary>
        int mLCID;
        /// <summary>
        /// Set by LoadLanguage from the folder argument made absolute, and by SetLangResourcePath
        /// from the resolved DLL path's directory.
        /// </summary>
        string mDirectoryPath = "";
        /// <summary>
        /// After LoadLanguage this keeps the folder as it was given, so it may be relative. After
        /// SetLangResourcePath it is already resolved.
        /// </summary>
        string mFullPath = "";


        /// <summary>
        /// Matches the native export looked up in GetLCIDString: an int LCID in and an int resource
        /// ID out, where a negative result counts as failure.
        /// </summary>
        private delegate int GETLCIDRESOURCEID(int lcid);


        /// <summary>
        /// Nothing is loaded here. LoadLanguage must succeed before LoadString or GetLCIDString
        /// return anything but an empty string.
        /// </summary>
        public LanguageManager()
        {
            mHandle = IntPtr.Zero;
            mLCID = Define.ENGLISH_LCID;
            mDirectoryPath = "";
        }

        /// <summary>
        /// Frees the native module if the owner never called Finalizer. Running both is harmless,
        /// because ReleaseResourceDLL does nothing once the handle is zero.
        /// </summary>
        ~LanguageManager()
        {
            ReleaseResourceDLL();
        }

        /// <summary>
        /// Frees the DLL deterministically. Afterwards LoadString returns "" until LoadLanguage
        /// runs again, and since the handle is zero, even the same LCID is then reloaded.
        /// </summary>
        public void Finalizer()
        {
            ReleaseResourceDLL();
        }

        public int LCID { get { return mLCID; } }
        
        public string ResourceDllDirectoryPath { get{ return mDirectoryPath; } } // 분석　対応

        public string ResouceDllFullPath{ get{ return mFullPath; } } // Widnows用　対応
        

        //========================================================================================
        // 리소스ＤＬＬ를　읽어　들여　문자열을　획득　
        //========================================================================================
        // IN ①resourceID(int) : 리소스名

        // OUT「string」: 불러　들인　리소스　문자열
        //　　　　　　　　다른　경우　""를　첨부
        //========================================================================================
        public string LoadString(int resourceID)
        {
            try
            {
                Int32 ret = 0;
                StringBuilder sb = null;
                // ＤＬＬ　언로드　상태
                if (mHandle.Equals(IntPtr.Zero))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Unloaded ResourceDLL.");
                    return "";
                }

                sb = new StringBuilder(Define.RESOURCE_STRING_MAX);
                // The buffer capacity and the count passed to LoadString are the same
                // Define.RESOURCE_STRING_MAX, so a longer resource string is cut to fit.
                ret = Win32Api.LoadString(mHandle, resourceID, sb, Define.RESOURCE_STRING_MAX);
                // Win32 LoadString returns the number of characters copied, so both a missing ID
                // and an empty resource string give 0 and end with "".
                if (ret == 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Failued LoadString.");
                    return "";
                }
                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "LoadString : {0}", sb.ToString());
                return sb.ToString();
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return "";
            }
        }

        //========================================================================================
        // 지정된　LCID（언어　코드）에　따라　리소스을　액세스　
        //========================================================================================
        // IN ①resourceFolderPath(string) : 리소스　DLL　폴더　（풀　패스　권장　「C:/Temp」)

        //　　②lcid(int) : 세트하고　있는　LCID　코드　（인증　형　국제　지역　코드 「.NetFrameWork」）

        // OUT「SPDStatusCode」: 상태　보　(속성 상태　코드를　참조　)
        //========================================================================================
        public SPDStatusCode LoadLanguage(string resourceFolderPath, int lcid)
        {
            try
            {
                string fullPath;
                SPDStatusCode ret = SPDStatusCode.SUCCESS;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // 잘못된　경로
                if (resourceFolderPath == null)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid Parameter.");
                    return SPDStatusCode.ERROR_INVALID_PARAMETER;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "[params],resourceFolderPath : {0},lcid : {1}", resourceFolderPath, lcid);


                // 변환　없는　경우　:: 그대로　복귀
                if (lcid.Equals(mLCID) && (mHandle != IntPtr.Zero))
                {
                    Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                    return ret;
                }

                // 액세스　경로　생성
                fullPath = CreateResourceDLLFullPath(resourceFolderPath, lcid);

                // 액세스　검증
                if (ValidateResourcePath(fullPath) == false)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "ResourceDllPath Not Exist.");
                    // 리소스　DLL　없습니다
                    return SPDStatusCode.ERROR_LANG_LCID_NOT_EXISTS;
                }

                // ＤＬＬ　해　제　과　리소스　읽기　들여　획득
                ret = LoadResourceDLL(fullPath);
                if (!ret.Equals(SPDStatusCode.SUCCESS))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Error LoadResourceDLL.");
                    return ret;
                }

                // The fields change only after a successful load. A failed load leaves them
                // describing the previous language, while mHandle may already be zero because
                // LoadResourceDLL released the old module first.
                mDirectoryPath = ChangeRelativeDirectoryPathToAbsolutePath(resourceFolderPath);
                mLCID = lcid;
                mFullPath = fullPath;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                return ret;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return SPDStatusCode.EXCEPTION_UNKNOWN;
            }
        }

        //========================================================================================
        // 리소스가 존재하는 지역을 반환
        //========================================================================================
        // IN ①resourceFolderPath(string) : 리소스　DLL　폴더　（풀　패스　권장　「C:/Temp」)

        // OUT: 통과하지　경　로에　있던　LCID　리스트
        //　　　　　　　　읽기　불능　이　경우　Null
        public List<int> GetLanguageList(string resourceFolderPath)
        {
            try
            {
                // null means an unusable folder or an exception. An empty list means the folder
                // exists but holds no DLL name that parses to a number.
                List<int> retVal = null;
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                if (resourceFolderPath.Equals(null))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid ResourceFolderPath.");
                    return retVal;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "[params],resourceFolderPath : {0}", resourceFolderPath);

                //전달된　리소스　폴더　없는　경우　Null　리턴
                if (Directory.Exists(resourceFolderPath) == false)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Invalid ResourceFolderPath.");
                    return retVal;
                }

                retVal = new List<int>();

                string[] retStrings = Directory.GetFiles(resourceFolderPath, "DriverLanguage*.dll");
                //('DriverLanguage???.dll')　통과하지　목록을　가져옴
                //???는　10진수

                //통과하지　경로에　리소스　사전이　없을　때
                if (retStrings.Count() == 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Not Exist LangResource DLL.");
                    return retVal;
                }

                foreach (var item in retStrings)
                {
                    string fileName = Path.GetFileName(item); // ...\Resource\DriverLanguage1033.dll ==>DriverLanguage1033.dll

                    // Works only while the fixed search pattern's prefix and extension have the
                    // same lengths as Define.ResourceDLLName and Define.ResourceDLLExt. A name
                    // with nothing between them yields "", which TryParse rejects. A name shorter
                    // than both throws here, and the catch returns null for the whole list.
                    string lcid = fileName.Substring(Define.ResourceDLLName.Length, fileName.Length - Define.ResourceDLLName.Length - Define.ResourceDLLExt.Length); // 1033

                    int lcidValue = 0;
                    // TryParse accepts leading zeros and a sign. Two files such as one with 1033
                    // and one with 01033 both yield 1033, and both are added.
                    if (int.TryParse(lcid, out lcidValue))
                    {
                        retVal.Add(lcidValue);
                        Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "AddLCID : {0}", lcid);
                    }

                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                return retVal;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return null;
            }
        }




        // Windows 전용
        public bool SetLangResourcePath(string path)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // For a relative path only the file name survives: Lang\x.dll becomes the
                // extension folder plus x.dll. A null path throws from Path.GetFullPath, and the
                // catch below turns that into false.
                path = ChangeRelativePathToAbsolutePath(path);

                if (path.Equals(null))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Path is null.");
                    return false;
                }

                Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "[params],fullPath : {0}", path);

                if (ValidateResourcePath(path) == false)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Disable DllFullPath.");
                    //DLL이　Invalid.
                    return false;
                }
                // Records path and LCID only; the library itself is not loaded here. The library
                // loaded before is released, so that LoadLanguage loads this one even when its LCID
                // is already current.
                ReleaseResourceDLL();
                mFullPath = path;
                // SetLCID validates the path again and falls back to Define.ENGLISH_LCID when the
                // name carries no number. Its returned string is ignored here.
                SetLCID(path);

                // Taken from the resolved path, so this points at the extension folder when a
                // relative name was given.
                mDirectoryPath = Path.GetDirectoryName(path);

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                return true;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return false;
            }
        }


        public String GetLCIDString(int lcid)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                GETLCIDRESOURCEID getLCIDResourceID = null;

                string retVal = "";
                IntPtr fPtr = IntPtr.Zero;

                //관리　대상　지역　있는　리소스　DLL에서　함수`GetLCIDResourceID`을　해당하는　포인터에　Get
                fPtr = Win32Api.GetProcAddress(mHandle, Define.GETLCIDFUNCNAME);
                // A loaded DLL without the export named by Define.GETLCIDFUNCNAME ends here with
                // "".
                if (fPtr.Equals(IntPtr.Zero))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetProcAddress Error.");
                    return retVal;
                }
                getLCIDResourceID = (GETLCIDRESOURCEID)Marshal.GetDelegateForFunctionPointer(fPtr, typeof(GETLCIDRESOURCEID)); //String 획득　FncPtr
                if (getLCIDResourceID.Equals(IntPtr.Zero))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetDelegateForFunctionPointer Error.");
                    return retVal;
                }

                //GetLCIDResourceID을　불러　내　리소스　ID의　언어　이름을　
                int ret = getLCIDResourceID(lcid);
                // The export maps an LCID to a string resource ID in the same DLL. That ID is then
                // read with LoadString, so the language name comes out in the loaded DLL's
                // language.
                if (ret < 0)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "GetLCIDResourceID Error.,ret = {0}", ret);
                    return retVal;
                }
                retVal = LoadString(ret);

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                return retVal;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Joins the parts with one backslash and no check. Folder C:\Res with LCID 1041 gives
        /// C:\Res\ + ResourceDLLName + 1041 + ResourceDLLExt, and a folder already ending in a
        /// separator gets a doubled one.
        /// </summary>
        private string CreateResourceDLLFullPath(string resourceFolderPath, int lcid)
        {
            string fullPath = resourceFolderPath + "\\" + Define.ResourceDLLName + lcid.ToString() + Define.ResourceDLLExt;
            Log.DEBUG(GetType().Name, MethodBase.GetCurrentMethod().Name, "Create FullPath = {0}", fullPath);
            return fullPath;
        }







        // DLL파일을　읽어　들여　핸들을　얻는다
        private SPDStatusCode LoadResourceDLL(string fullPath)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                /*경로　검증*/
                if (ValidateResourcePath(fullPath) == false)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Disable ResourceDLL Path.");
                    return SPDStatusCode.ERROR_LANG_DISABLE_DLL_PATH;
                }

                // Releasing first keeps at most one module loaded by this instance. The previous
                // strings are gone even if the new LoadLibrary then fails.
                ReleaseResourceDLL();

                // A relative path is loaded from the extension folder, where it was validated.
                mHandle = Win32Api.LoadLibrary(ChangeRelativePathToAbsolutePath(fullPath));

                if (mHandle.Equals(IntPtr.Zero))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Error LoadLibrary.");
                    return SPDStatusCode.ERROR_LANG_FAILURED_LOAD_DLL;
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

                return SPDStatusCode.SUCCESS;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return SPDStatusCode.EXCEPTION_UNKNOWN;
            }
        }

        /// <summary>
        /// Idempotent: a zero handle returns SUCCESS at once. The handle is zeroed even when
        /// FreeLibrary fails, which is only logged as a warning, so callers see SUCCESS unless an
        /// exception is thrown.
        /// </summary>
        private SPDStatusCode ReleaseResourceDLL()
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                if (mHandle.Equals(IntPtr.Zero))
                {
                    Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                    return SPDStatusCode.SUCCESS;
                }

                if (Win32Api.FreeLibrary(mHandle) == false)
                {
                    Log.WARNING(GetType().Name, MethodBase.GetCurrentMethod().Name, "Error FreeLibrary.");
                }

                mHandle = IntPtr.Zero;

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");

                return SPDStatusCode.SUCCESS;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return SPDStatusCode.EXCEPTION_UNKNOWN;
            }
        }

        /*
       // DLL에서　LCID읽어　들이기　
       // DLL　파일명으로　부터　확인하고　아닌　경우　릴리스하지　않고　원명으로　변경
       */
        private string SetLCID(string fullPath)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "Start");

                if (ValidateResourcePath(fullPath) == false)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Disable ResourceDLL Path.");
                    mLCID = Define.ENGLISH_LCID;
                    return "";
                }

                // The last piece after splitting on Define.SEPARATION_CHARS is taken as the file
                // name. A name with 1041 between prefix and extension sets mLCID to 1041, while an
                // unparsable middle falls back to English rather than keeping the old value. A
                // name shorter than prefix plus extension throws in Substring, so the catch
                // returns "" and mLCID stays as it was.
                string[] path_array = fullPath.Split(Define.SEPARATION_CHARS);
                string fileName = path_array[path_array.Count() - 1];   //"DriverLanguage???.dll"
                string lcid = fileName.Substring(Define.ResourceDLLName.Length, fileName.Length - Define.ResourceDLLName.Length - Define.ResourceDLLExt.Length);
                int outValue = 0;
                if (int.TryParse(lcid, out outValue))
                {
                    mLCID = outValue;
                }
                else
                {
                    Log.WARNING(GetType().Name, MethodBase.GetCurrentMethod().Name, "Not Found LCID.");
                    //Not found lcid
                    mLCID = Define.ENGLISH_LCID;
                }
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "End");
                return lcid;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return "";
            }
        }

        /*
       // 검증 프로세스
          ①경로　아래　DLL　있다
          ②경로　안에　폴더명（언어　코드）와　파일　명　있다　

       // OUT　falase：어디까지나　폴더　대상으로　DLL 포맷 확인하지　않는다
       */
        private bool ValidateResourcePath(string path)
        {
            try
            {
                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "START");

                // Resolving here means a relative name is checked where LoadResourceDLL will load
                // it, in the extension folder.
                path = ChangeRelativePathToAbsolutePath(path);

                if (!File.Exists(path))
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "File Not Exist.");
                    return false;
                }

                // After resolution this rejects only paths that contain no character from
                // Define.SEPARATION_CHARS at all.
                if (IsEnoughPathComponent(path) == false)
                {
                    Log.ERROR(GetType().Name, MethodBase.GetCurrentMethod().Name, "Path component a few.");
                    return false;
                }

                Log.TRACE(GetType().Name, MethodBase.GetCurrentMethod().Name, "END");
                return true;
            }
            catch (Exception ex)
            {
                Log.FATAL(GetType().Name, MethodBase.GetCurrentMethod().Name, "Exception,{0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Two or more pieces means at least one separator: C:\Res\a.dll passes, a.dll fails.
        /// </summary>
        private bool IsEnoughPathComponent(string fullPath)
        {
            if (fullPath.Split(Define.SEPARATION_CHARS).Count() < 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rooted paths are returned unchanged. A relative one keeps only its file name, appended
        /// to SPDUtility.GetPrinterExtensionDir() with no separator added. Path.GetFullPath is used
        /// only to take that name.
        /// </summary>
        public string ChangeRelativePathToAbsolutePath(string path)
        {
            if (!Path.IsPathRooted(path))
            {
                string dllName = Path.GetFileName(Path.GetFullPath(path));
                path = SPDUtility.GetPrinterExtensionDir() + dllName;
            }
            return path;
        }

        /// <summary>
        /// Unlike the file version, a relative folder resolves against the process's current
        /// directory. Rooted folders pass through unchanged. Example: Res becomes Res\, then
        /// C:\Work\Res\ under GetFullPath, then C:\Work\Res. Without the added separator
        /// GetDirectoryName would give C:\Work.
        /// </summary>
        public string ChangeRelativeDirectoryPathToAbsolutePath(string path)
        {
            string newPath = path;

            if (!Path.IsPathRooted(newPath))
            {
                if (!newPath.EndsWith("\\") && !newPath.EndsWith("/"))
                {
                    newPath += "\\"; //디렉토리로　인식하기　위함
                }
                newPath = Path.GetDirectoryName(Path.GetFullPath(newPath));
            }
            return newPath;
        }
    }
}
