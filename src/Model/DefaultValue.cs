namespace SyvaVel.Model
{
    /// <summary>
    /// Values the image compression page shows when the ticket holds none (the capabilities' defaults).
    /// </summary>
    public enum DefaultValue
    {
        ColorCompressionQuality = 75,
        DownsamplingDPI = 150,
    }
}
