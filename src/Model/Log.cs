/*
 * Static pass-through to SPDUILib.Log. Every method forwards its arguments unchanged to the method
 * of the same name there and adds no state, filtering or formatting of its own. Level checks, file
 * handling and the meaning of logFlag are therefore whatever that library does.
 */
namespace SyvaVel.Model
{
    // spdlog を SPDUILib のデリゲートで利用する際の簡便化する機能
    // printerExtension で呼び出し元である printer-control には、SPDUILibConfig.Client であった
    // アセンブリバージョンは、printerExtension のものになることに注意
    public static class Log
    {
        /// <summary>
        /// Nothing here checks that Init has run before the logging methods are called; call order
        /// is left to the library.
        /// </summary>
        public static void Init(string path)
        {
            SPDUILib.Log.Init(path);
            return;
        }

        public static void Free()
        {
            SPDUILib.Log.Free();
            return;
        }


        public static void SetLogLevel(int logFlag)
        {
            SPDUILib.Log.SetLogLevel(logFlag);
            return;
        }

        /// <summary>
        /// args is already an object[], so it is passed on as that same array rather than wrapped
        /// again, and the callee sees exactly these arguments.
        /// </summary>
        public static void DEBUG(string className, string methodName, string format, params object[] args)
        {
            SPDUILib.Log.DEBUG(className, methodName, format, args);
        }

        public static void TRACE(string className, string methodName, string format, params object[] args)
        {
            SPDUILib.Log.TRACE(className, methodName, format, args);
        }

        public static void INFO(string className, string methodName, string format, params object[] args)
        {
            SPDUILib.Log.INFO(className, methodName, format, args);
        }

        public static void WARNING(string className, string methodName, string format, params object[] args)
        {
            SPDUILib.Log.WARNING(className, methodName, format, args);
        }

        public static void ERROR(string className, string methodName, string format, params object[] args)
        {
            SPDUILib.Log.ERROR(className, methodName, format, args);
        }

        public static void FATAL(string className, string methodName, string format, params object[] args)
        {
            SPDUILib.Log.FATAL(className, methodName, format, args);
        }
    }
}
