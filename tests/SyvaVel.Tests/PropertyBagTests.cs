/*
 * Wraps a fresh PrinterPropertyBag in the queue, driver and user property-bag classes and checks
 * their typed Get/Set pairs. Set returns 0 when it writes and -1 when the property refuses the
 * write. A missing key reads as -1 for ints and null for strings. The class sits in the xUnit
 * "Log" collection, so its tests do not run in parallel with other classes in that collection.
 */
using PrinterExtensionComAPI.Host;
using SyvaVel.Model.PropertyBag;
using Xunit;

namespace SyvaVel.Tests
{
    /// <summary>
    /// The queue, driver and user property-bag classes (src/Model/PropertyBag) over the stand-in host's bag.
    /// </summary>
    [Collection("Log")]
    public class PropertyBagTests
    {
        [Fact]
        public void StoredIntAndStringComeBackAndSetReturnsZero()
        {
            // A new bag per test, so no key set by another test can be read here.
            SPDQueuePropertyBag queue = new SPDQueuePropertyBag(new PrinterPropertyBag());

            Assert.Equal(0, queue.LogFlag.Set(4));
            Assert.Equal(0, queue.DriverLanguage.Set("DriverLanguage1041.dll"));

            Assert.Equal(4, queue.LogFlag.Get());
            Assert.Equal("DriverLanguage1041.dll", queue.DriverLanguage.Get());
        }

        [Fact]
        public void MissingKeyGivesMinusOneForIntAndNullForString()
        {
            SPDQueuePropertyBag queue = new SPDQueuePropertyBag(new PrinterPropertyBag());

            Assert.Equal(-1, queue.ImageMaxSize.Get());
            Assert.Null(queue.SerialPath.Get());
        }

        [Fact]
        public void DriverVersionRefusesWritesAndKeepsStoredValue()
        {
            PrinterPropertyBag bag = new PrinterPropertyBag();
            // The value goes straight into the underlying bag under its raw key, because the
            // wrapper's own Set refuses it.
            bag.SetString("DriverVersion", "1.0.0.0");
            SPDDriverPropertyBag driver = new SPDDriverPropertyBag(bag);

            Assert.Equal(-1, driver.DriverVersion.Set("2.0.0.0"));
            Assert.Equal("1.0.0.0", driver.DriverVersion.Get());
        }

        [Theory]
        [InlineData(null, "")]
        [InlineData("lang.dll", "lang.dll")]
        public void InitUserPropBagSeedsEmptyLanguagePathOnlyWhenAbsent(string stored, string expected)
        {
            PrinterPropertyBag bag = new PrinterPropertyBag();
            // A null theory value stands for a bag where LanguagePath was never written.
            if (stored != null)
            {
                bag.SetString("LanguagePath", stored);
            }
            SPDUserPropertyBag user = new SPDUserPropertyBag(bag);

            Assert.True(user.InitUserPropBag());
            // An absent key is seeded with "", and an existing value is kept as it was.
            Assert.Equal(expected, user.LanguagePath.Get());
        }
    }
}
