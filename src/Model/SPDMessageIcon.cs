namespace SyvaVel.Model
{
    /// <summary>
    /// Icon of the program's message box.
    /// </summary>
    public enum SPDMessageIcon
    {
        SPD_INFO,
        SPD_WARNING,
        SPD_ERROR
    }
}
