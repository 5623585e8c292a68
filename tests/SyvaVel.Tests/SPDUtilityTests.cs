/*
 * Checks SPDUtility's file-access and PDF-password tests, its system font list, and SPDCore's
 * encode and decode filter for font lists. The encode and decode calls use a two-call pattern. A
 * first call with a null buffer reports the length needed, and a second call fills a StringBuilder
 * of that size. The final comparison shows that decoding returns the encoded list.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using SyvaVel.Model;
using Xunit;

namespace SyvaVel.Tests
{
    /// <summary>
    /// The checks of src/Model/SPDUtility.cs over the maker's libraries (SPDUtil, SPDV4SDK, SPDFontLib) and the
    /// font-list filter of src/Model/SPDCore.cs over the SPDCoreWrp stand-in.
    /// </summary>
    public class SPDUtilityTests
    {
        [Fact]
        public void HasPermissionTellsAReadableFileFromAMissingOrReadOnlyOne()
        {
            // GetTempFileName creates an empty file, so the first checks run on a file that
            // exists. The finally block clears ReadOnly before deleting because File.Delete can
            // fail on a read-only file.
            string file = Path.GetTempFileName();
            try
            {
                Assert.True(SPDUtility.HasPermission(file, SPDUtility.SPDRight.Read));
                // Write access is checked on the directory that holds the temp file, not on the
                // file itself.
                Assert.True(SPDUtility.HasPermission(Path.GetDirectoryName(file), SPDUtility.SPDRight.Write));
                Assert.False(SPDUtility.HasPermission(file + ".missing", SPDUtility.SPDRight.Read));

                File.SetAttributes(file, FileAttributes.ReadOnly);
                // The same file that passed the read check fails a write check once it is
                // read-only.
                Assert.False(SPDUtility.HasPermission(file, SPDUtility.SPDRight.Write));
            }
            finally
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData("watermark-user", true)]
        [InlineData("wrong", false)]
        public void CheckPDFPasswordAcceptsOnlyTheRightPassword(string password, bool accepted)
        {
            string pdf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "protected.pdf");

            // CheckPDFPassword returns 0 when the password opens the file and non-zero otherwise.
            Assert.Equal(accepted, SPDUtility.CheckPDFPassword(password, pdf) == 0);
        }

        [Fact]
        public void SystemFontListGroupsFacesByFamily()
        {
            // Single requires exactly one entry for the family. Its faces are collected in
            // PostScriptName.
            var dejaVuSans = SPDUtility.GetSystemFontList().Single(f => f.FontFamilyName == "DejaVu Sans");

            Assert.Contains("DejaVuSans", dejaVuSans.PostScriptName);
            Assert.Contains("DejaVuSans-Bold", dejaVuSans.PostScriptName);
        }

        [Fact]
        public void EncodedFontListDecodesBack()
        {
            // Sixteen NUL characters pad the list. TrimEnd removes them from the expected text, so
            // the decoded result must come back without them.
            string list = "DejaVu Sans\nDejaVuSans-Bold\n%%" + new string('\0', 16);
            int encodedLength = 0;
            // A null buffer asks only for the encoded length, which then sizes the StringBuilder
            // for the second call.
            Assert.True(SPDCore.SPDEncodeFilter(list, list.Length, null, ref encodedLength));
            StringBuilder encoded = new StringBuilder(encodedLength);
            Assert.True(SPDCore.SPDEncodeFilter(list, list.Length, encoded, ref encodedLength));

            int decodedLength = 0;
            string text = encoded.ToString();
            // Decoding repeats the two calls, taking its input length from the encoded text.
            Assert.True(SPDCore.SPDDecodeFilter(text, text.Length, null, ref decodedLength));
            StringBuilder decoded = new StringBuilder(decodedLength);
            Assert.True(SPDCore.SPDDecodeFilter(text, text.Length, decoded, ref decodedLength));

            Assert.Equal(list.TrimEnd('\0'), decoded.ToString());
        }
    }
}
