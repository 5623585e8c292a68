namespace SyvaVel.Model
{
    /// <summary>
    /// One entry of the embedded-font lists: the font name shown and written into the font list.
    /// </summary>
    public class FontDisplayName
    {
        public string FontName { get; set; }
    }
}
