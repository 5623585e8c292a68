/*
 * Operation codes as distinct powers of two, so combinations such as GetArchive with SetLogPath
 * (17) stay decodable.
 */
using SyvaVel.Model;
namespace SyvaVel.Model
{
    public class SPDUIUtilOperate
    {
        public const int SPDOp_GetArchive = 1;
        public const int SPDOp_SetArchive = 2;
        public const int SPDOp_SetLangPath = 4;
        public const int SPDOp_SetLogFlag = 8;
        public const int SPDOp_SetLogPath = 16;
    }
}
