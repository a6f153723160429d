/*
 * Tests UnitService, which turns metric values, unit names and whole messages into the units of
 * the system chosen by the static UnitSystem. A setting of 1 selects inches and converts each
 * mapped unit through a unit map, while 0 passes everything through unchanged. Units are looked up
 * lower-cased, and AddUnitMap can extend the map.
 */
using System;
using Xunit;

namespace Bravevia.Laser.CommonControls.Tests
{
    /// <summary>
    /// UnitService.UnitSystem is static, so every test that sets or reads it stays in this class,
    /// whose tests xunit runs one at a time. Each test puts the metric system back.
    /// </summary>
    public class UnitServiceTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance for each test and calls Dispose after it, so the reset runs
        /// even when an assertion fails.
        /// </summary>
        public void Dispose()
        {
            UnitService.UnitSystem = 0;
        }

        [Fact]
        public void InchSystemConvertsValuesUnitsAndMessages()
        {
            UnitService.UnitSystem = 1;

            Assert.True(UnitService.IsInchSystem());
            Assert.Equal(1, UnitService.MetricToSLU(25.4, "mm"), 9);
            Assert.Equal(25.4, UnitService.MetricFromSLU(1, "mm"), 9);
            Assert.Equal("in/min", UnitService.MetricToSLU_Unit("mm/min"));
            // Numbers before a mapped unit are converted and written with four decimals: 100 /
            // 25.4 = 3.93700…, shown as 3.9370.
            Assert.Equal("[0.0000, 3.9370] in", UnitService.MetricToSLU_Msg("[0, 100] mm"));
        }

        [Fact]
        public void MetricSystemPassesEverythingThrough()
        {
            UnitService.UnitSystem = 0;

            Assert.False(UnitService.IsInchSystem());
            Assert.Equal(25.4, UnitService.MetricToSLU(25.4, "mm"));
            Assert.Equal(1, UnitService.MetricFromSLU(1, "mm"));
            Assert.Equal("mm/min", UnitService.MetricToSLU_Unit("mm/min"));
            Assert.Equal("[0, 100] mm", UnitService.MetricToSLU_Msg("[0, 100] mm"));
        }

        [Fact]
        public void UnitsAreLookedUpLowerCasedAndUnknownOnesPassThrough()
        {
            UnitService.UnitSystem = 1;

            Assert.True(UnitService.NeedToSLU("MM/Min"));
            Assert.False(UnitService.NeedToSLU("kg"));
            Assert.False(UnitService.NeedToSLU(null));
            Assert.Equal(1, UnitService.MetricToSLU(25.4, "MM"), 9);
            Assert.Equal(25.4, UnitService.MetricToSLU(25.4, "kg"));
            // A blank unit is treated like an unknown one and passes through.
            Assert.Equal(25.4, UnitService.MetricToSLU(25.4, " "));
            Assert.Equal("kg", UnitService.MetricToSLU_Unit("kg"));
        }

        [Fact]
        public void ObjectDatumThatIsNullOrNotANumberGivesZero()
        {
            UnitService.UnitSystem = 1;

            // Null and non-numeric text give 0 rather than throwing; "50.8" parses to 50.8, and
            // 50.8 / 25.4 = 2.
            Assert.Equal(0, UnitService.MetricToSLU((object)null, "mm"));
            Assert.Equal(0, UnitService.MetricToSLU((object)"abc", "mm"));
            Assert.Equal(2, UnitService.MetricToSLU((object)"50.8", "mm"), 9);
        }

        [Fact]
        public void MessagesMatchTheLongestUnitAndKeepOtherText()
        {
            UnitService.UnitSystem = 1;

            // mm/min is matched as one unit rather than as mm followed by /min, so both the number
            // and the unit change: 1000 / 25.4 = 39.3701.
            Assert.Equal("speed 39.3701 in/min", UnitService.MetricToSLU_Msg("speed 1000 mm/min"));
            // ms is not converted, yet its number is still written with four decimals in the inch
            // system.
            Assert.Equal("wait 100.0000 ms", UnitService.MetricToSLU_Msg("wait 100 ms"));
            Assert.Equal("no metric here", UnitService.MetricToSLU_Msg("no metric here"));
        }

        [Fact]
        public void UnitDigitsAreFourOnlyInTheInchSystem()
        {
            UnitService.UnitSystem = 1;
            Assert.Equal(4, UnitService.UnitDigits());
            // Only 1 counts as the inch system; any other value, here 2, gives three digits.
            UnitService.UnitSystem = 2;
            Assert.Equal(3, UnitService.UnitDigits());
            UnitService.UnitSystem = 0;
            Assert.Equal(3, UnitService.UnitDigits());
        }

        [Fact]
        public void AddUnitMapAddsNewUnitsRefusesZeroAndKeepsExistingOnes()
        {
            UnitService.UnitSystem = 1;

            // The cm entry stays in the static map after this test, because Dispose resets only
            // UnitSystem.
            UnitService.AddUnitMap("cm", "in", 2.54);
            Assert.Equal(1, UnitService.MetricToSLU(2.54, "cm"), 9);

            // Adding a unit that is already mapped keeps its first target, so mm still maps to in.
            UnitService.AddUnitMap("mm", "ft", 304.8);
            Assert.Equal("in", UnitService.MetricToSLU_Unit("mm"));

            // A zero factor throws, and the unit is not added to the map.
            Assert.Throws<ArgumentException>(() => UnitService.AddUnitMap("dm", "in", 0));
            Assert.False(UnitService.NeedToSLU("dm"));
        }
    }
}
