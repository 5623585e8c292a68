namespace SyvaVel.LangResource
{
    /// <summary>
    /// String ids of the language DLL named after their numbers.
    /// </summary>
    public enum ResId
    {
        IDS_STR0517 = 517,
        IDS_STR0527 = 527
    }
}
