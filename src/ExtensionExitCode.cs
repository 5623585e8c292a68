namespace SyvaVel
{
    /// <summary>
    /// Exit codes of the /s and /c starts. OK is 0, which the completion dialog also reads as "not set yet".
    /// </summary>
    public enum ExtensionExitCode
    {
        OK = 0,
        INTERNAL_ERROR = 1,
        ERR_INVALID_COMMAND = 2,
        ERR_INVALID_PRINTTICKET = 3,
        CANCELED = 4
    }
}
