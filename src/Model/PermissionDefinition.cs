namespace SyvaVel.Model
{
    /// <summary>
    /// List positions of the print permission choices.
    /// </summary>
    public enum PrintDefinition
    {
        PrintNotAllowed = 0,
        LowResolutionPrint = 1,
        FaithfulPrint = 2
    }

    /// <summary>
    /// List positions of the editing permission choices.
    /// </summary>
    public enum EditDefinition
    {
        NotAllowEditing = 0,
        FontsColorsUsingTools = 1,
        OtherCommentsFormFields = 2,
        FormFields = 3,
        Assembly = 4
    }

    /// <summary>
    /// Print bits of the PDF permission value P (bit 3 print, bit 12 high-quality print).
    /// </summary>
    public enum PrintPermissionStatus : uint
    {
        kAllowFaithfulPrintRendering = 0x4,
        kAllowPrintingAtHighResolution = 0x800
    }

    /// <summary>
    /// Editing bits of the PDF permission value P (bit 4 modify, bit 6 annotations, bit 9 form fill-in, bit 11 assembly).
    /// </summary>
    public enum EditPermissionStatus : uint
    {
        kEditTextWords = 0x8,
        kAddOrModifyTextAnnotations = 0x20,
        kFormFillIn = 0x100,
        kEditDocumentAssembly = 0x400
    }
}
