/*
 * Tests pin how UnitConvert maps stored standard values to shown ones: Convert scales and rounds
 * per unit, and ConvertBack returns the rounded shown value while writing the unrounded standard
 * value through its ref argument. ScopeCheck compares a shown value with bounds given as standard
 * values.
 */
using Xunit;

namespace Bravevia.Laser.CommonControls.Tests
{
    public class UnitConvertTests
    {
        [Fact]
        public void ConvertShowsStandardValuesRoundedPerUnit()
        {
            Assert.Equal(1.5, UnitConvert.Convert(1500, "s"));
            // 6000 / 60 = 100, so standard speeds are per minute; for in/min, 254 / 25.4 = 10.
            Assert.Equal(100, UnitConvert.Convert(6000, "mm/s"));
            Assert.Equal(10, UnitConvert.Convert(254, "in/min"));
            Assert.Equal(1.235, UnitConvert.Convert(1234.5678, "s"));
            // The test expects 2.5 ms to show as 2, not 3.
            Assert.Equal(2, UnitConvert.Convert(2.5, "ms"));
            Assert.Equal(1.23, UnitConvert.Convert(1.23456, "2f"));
            // The third argument is the whole, so 50 of 200 shows as 25 percent.
            Assert.Equal(25, UnitConvert.Convert(50, "%", 200));
            // A unit it does not know comes back unscaled and unrounded.
            Assert.Equal(1.23456, UnitConvert.Convert(1.23456, "kg"));
        }

        [Fact]
        public void ConvertBackRoundsTheShownValueButStoresEveryDigit()
        {
            double standard = 0;
            Assert.Equal(1.235, UnitConvert.ConvertBack(1.2346, "s", ref standard));
            // 1.2346 s is stored as 1234.6 and compared to nine decimals, which allows for
            // floating-point error in the multiplication.
            Assert.Equal(1234.6, standard, 9);

            Assert.Equal(25, UnitConvert.ConvertBack(25, "%", ref standard, 200));
            Assert.Equal(50, standard);

            Assert.Equal(1.23456, UnitConvert.ConvertBack(1.23456, "kg", ref standard));
            Assert.Equal(1.23456, standard);
        }

        [Fact]
        public void ConvertBackIsTheInverseOfConvertForAccelerationAndJerk()
        {
            double standard = 0;
            // The factors are 3.6 for m/min^2 and 216 for m/min^3, which is 3.6 × 60; ConvertBack
            // divides them out again.
            Assert.Equal(2160, UnitConvert.Convert(600, "m/min^2"));
            UnitConvert.ConvertBack(2160, "m/min^2", ref standard);
            Assert.Equal(600, standard, 9);

            Assert.Equal(129600, UnitConvert.Convert(600, "m/min^3"));
            UnitConvert.ConvertBack(129600, "m/min^3", ref standard);
            Assert.Equal(600, standard, 9);
        }

        [Fact]
        public void ScopeCheckPassesValuesInsideTheConvertedBounds()
        {
            // Bounds are standard values: 12000 mm/min shows as 12 m/min, and a bound itself passes.
            Assert.True(UnitConvert.ScopeCheck(12, 0, 12000, "m/min"));
            Assert.True(UnitConvert.ScopeCheck(-5, null, 12000, "m/min"));
            // A null bound leaves that side open; a lower bound of 1000 shows as 1 m/min, so 500
            // passes.
            Assert.True(UnitConvert.ScopeCheck(500, 1000, null, "m/min"));
            Assert.True(UnitConvert.ScopeCheck(500, null, null, "m/min"));
        }
    }
}
