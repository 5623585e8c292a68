namespace SyvaVel.ViewModel
{
    /// <summary>
    /// This holds one font family name for the text watermark font list.
    /// </summary>
    internal class FontComboBoxViewContent
    {
        public string FontName { get; set; }
    }
}
