/*
 * Pairs a font family name with its PostScript names, kept as a list.
 */
using System.Collections.Generic;

namespace SyvaVel.Model
{
    public class FontData
    {
        public string FontFamilyName { get; set; }
        public List<string> PostScriptName { get; set; } // UI上のfontNameは、複数のPostScriptName 全角または半角により別れるが、共通化するため、リスト型の[0]要素を参照info.FamilyPostScriptName[0]など
    }
}
