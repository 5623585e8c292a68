namespace SyvaVel.ViewModel
{
    /// <summary>
    /// One entry of the paper size list: the name shown, the PageMediaSize option name and the size in
    /// microns.
    /// </summary>
    public class PageMediaSizeViewContent
    {
        public string DisplayName { get; set; }

        public string PageMediaSizeName { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
