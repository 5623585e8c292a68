/*
 * Certificate check options as bit values 1, 2 and 4, with zero meaning none.
 */
namespace SyvaVel.Model
{
    public class CheckFlagParam
    {
        public const int CERTCHECK_NON = 0;
        public const int CERTCHECK_EXPIRE = 1;
        public const int CERTCHECK_CRL = 2;
        public const int CERTCHECK_CHAIN = 4;
    }
}
