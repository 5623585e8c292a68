namespace SyvaVel.Model
{
    /// <summary>
    /// Result codes of the program's own operations. SUCCESS is 0; in /c mode the code becomes the
    /// process exit code, so every failure is a distinct non-zero value.
    /// </summary>
    public enum SPDStatusCode
    {
        SUCCESS = 0,
        DIALOG_CANCEL = 1,
        DIALOG_FAILURE_READ_FILE = 2,
        DIALOG_FAILURE_WRITE_FILE = 3,
        ERROR_INVALID_PARAMETER = 10,
        ERROR_LANG_DISABLE_DLL_PATH = 20,
        ERROR_LANG_FAILURED_LOAD_DLL = 21,
        ERROR_LANG_LCID_NOT_EXISTS = 22,
        ERROR_SECDLG_PKI_SET_PRINTTICKET = 30,
        ERROR_SECDLG_PKI_INVALID_RECIPIENT = 31,
        ERROR_SECDLG_PKI_CREATR_PKCS7OBJ = 32,
        EXCEPTION_UNKNOWN = 99
    }
}
