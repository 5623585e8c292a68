/*
 * Lists result codes as signed integers, so the codes with the high bit set need unchecked casts
 * from their hex form.
 */
namespace SyvaVel
{
    internal enum HRESULT
    {
        S_OK = 0x0000,
        S_FALSE = 0x0001,
        S_PT_NO_CONFLICT = 0x40001,
        E_ACCESSDENIED = unchecked((int)0x80070005),
        E_INVALIDARG = unchecked((int)0x80070057),
        E_OUTOFMEMORY = unchecked((int)0x8007000E),
        ERROR_NOT_FOUND = unchecked((int)0x80070490)
    }
}
