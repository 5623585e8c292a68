/*
 * Checks that SPDPermissionUtility turns print and edit list positions into a uint PDF permission
 * word and reads them back, and that it sets and clears single flags. Each test builds a word with
 * a setter or from the enum flags, then reads it back with the matching getter. Setters take the
 * current word and return a new one.
 */
using SyvaVel.Model;
using Xunit;

namespace SyvaVel.Tests
{
    /// <summary>
    /// Permission rules of src/Model/SPDPermissionUtility.cs: list positions to PDF permission bits and back.
    /// </summary>
    public class PermissionTests
    {
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void PrintIndexRoundTrips(int index)
        {
            // Every bit is set in the input word, so index 0 only reads back if the setter clears
            // print bits as well as setting them.
            uint p = SPDPermissionUtility.SetPrintPermissionIndex(index, 0xFFFFFFFF);

            Assert.Equal(index, SPDPermissionUtility.GetPrintPermissionIndex(p));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void EditIndexRoundTripsAndKeepsOtherBits(int index)
        {
            // The input word holds only 0x10, which GetCopyPermission reads as copy allowed. The
            // edit setter must leave that bit alone for any index.
            uint p = SPDPermissionUtility.SetEditPermissionIndex(index, 0x10);

            Assert.Equal(index, SPDPermissionUtility.GetEditPermissionIndex(p));
            Assert.True(SPDPermissionUtility.GetCopyPermission(p).Value);
        }

        [Fact]
        public void HighResolutionWithoutFaithfulPrintMeansNoPrinting()
        {
            // The high-resolution flag on its own, without the other print bit, maps to list
            // position 0.
            uint p = (uint)PrintPermissionStatus.kAllowPrintingAtHighResolution;

            Assert.Equal(0, SPDPermissionUtility.GetPrintPermissionIndex(p));
        }

        [Fact]
        public void MixedEditBitsFallBackToNoEditing()
        {
            // Two edit flags that match no single list entry give position 0 rather than either
            // entry.
            uint p = (uint)(EditPermissionStatus.kEditTextWords | EditPermissionStatus.kEditDocumentAssembly);

            Assert.Equal(0, SPDPermissionUtility.GetEditPermissionIndex(p));
        }

        [Fact]
        public void AccessibilityBitIsSetAndCleared()
        {
            // Setting from 0 and then clearing shows that false removes the bit rather than
            // leaving it as it was.
            uint p = SPDPermissionUtility.SetAccessibilityPermission(0, true);
            Assert.True(SPDPermissionUtility.GetAccessibilityPermission(p).Value);

            p = SPDPermissionUtility.SetAccessibilityPermission(p, false);
            Assert.False(SPDPermissionUtility.GetAccessibilityPermission(p).Value);
        }
    }
}
