namespace SyvaVel.Model
{
    /// <summary>
    /// Main tabs of the settings screen.
    /// </summary>
    public enum GLOBAL_NAVIGATION
    {
        BASE,
        LAYOUT,
        QUALITY,
        EMBEDDEDFONT,
        SECURITY,
        DOCUMENTINFO,
        TIMESTAMP
    }

    /// <summary>
    /// Sub-tabs of the settings screen.
    /// </summary>
    public enum LOCAL_NAVIGATION
    {
        BASESETTING,
        PAGESETTING,
        WATERMARK,
        IMAGECOMPRESSION,
        PDFOBJECTCOMPRESSION,
        EMBEDDEDFONT,
        SECURITY,
        DOCUMENTINFO,
        STANDARD,
        VIEWPREFERENCE,
        TIMESTAMP
    }
}
