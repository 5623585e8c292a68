using System.Runtime.InteropServices;

namespace SyvaVel.Model
{
    /// <summary>
    /// How the save dialog of /c is shown.
    /// </summary>
    public enum SaveDialogStatus
    {
        /// <summary>No dialog; only an existing file is confirmed.</summary>
        NOT_SHOW_DIALOG = 0,
        /// <summary>The save dialog, with the overwrite warning.</summary>
        SHOW_DIALOG = 1,
        /// <summary>The save dialog without the overwrite warning.</summary>
        SHOW_DIALOG_WITHOUT_WARNING = 2
    }

    /// <summary>
    /// The save-dialog parameters the driver shares through a named memory mapping: the dialog type and the output
    /// path (in: the suggested path, out: the chosen one), a fixed MAX_PATH wide-character field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SAVEDLGPARAM
    {
        public SaveDialogStatus showDialogType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string outputPath;
    }
}
