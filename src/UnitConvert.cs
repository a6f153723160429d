/*
 * Converts between an internal standard value and the value shown in a display unit named by a
 * string, and checks shown input against limits given in standard units. Convert divides or
 * multiplies by a fixed factor per unit and rounds. ConvertBack writes the inverse into its ref
 * argument without rounding, while returning the shown value rounded the same way. ScopeCheck runs
 * both limits through Convert so they match the input's display unit, and reports a violation in a
 * message box. Units not listed pass through unchanged.
 */
using System;
using System.Diagnostics;

namespace Bravevia.Laser.CommonControls
{
    public static class UnitConvert
    {
        /// <summary>
        /// Picks a factor and precision from the unit string and rounds the result. The factors
        /// show the standard units: time in ms, speed in mm/min, pressure in bar, acceleration in
        /// mm/s^2 and jerk in mm/s^3. Math.Round uses banker's rounding, so an exact half goes to
        /// the even neighbour: 2.5 with "ms" shows as 2.
        /// </summary>
        public static Double Convert(Double standardValue, String curUnit, Double cardinalNum = 0)
        {
            Double showValue = 0;

            switch (curUnit)
            {
                case "s":
                    // 1500 ms shows as 1.5 s.
                    showValue = Math.Round(standardValue / 1000, 3);
                    break;
                case "ms":
                    showValue = Math.Round(standardValue, 0);
                    break;
                case "mm/min":
                    showValue = Math.Round(standardValue, 0);
                    break;
                case "mm/s":
                    // Per minute to per second: 600 mm/min shows as 10 mm/s.
                    showValue = Math.Round(standardValue / 60, 3);
                    break;
                case "m/min":
                    // 2500 mm/min shows as 2.5 m/min.
                    showValue = Math.Round(standardValue / 1000, 3);
                    break;
                case "in/min":    //英制速度 1inch=25.4mm
                    // 254 mm/min shows as 10 in/min.
                    showValue = Math.Round(standardValue / 25.4, 3);
                    break;
                case "%":
                    // Percent of cardinalNum: 50 against a cardinal of 200 shows as 25. With the
                    // default cardinalNum of 0, the double division gives infinity or NaN instead
                    // of throwing, and Math.Round passes that through.
                    showValue = Math.Round(standardValue / cardinalNum * 100, 3);
                    break;
                case "MPa":
                    // 1 MPa is 10 bar, so 15 bar shows as 1.5 MPa; the psi case uses 14.5038 psi
                    // per bar.
                    showValue = Math.Round(standardValue / 10, 3);
                    break;
                case "psi":
                    showValue = Math.Round(standardValue * 14.5038, 3);
                    break;
                case "bar":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "mm":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "r/min":
                    showValue = Math.Round(standardValue / 6, 3);
                    break;
                case "deg/s^2":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "deg/s^3":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "mm/s^3":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "mm/s^2":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "m/min^2":
                    // 1 mm/s^2 is 0.001 m per (1/60 min)^2, which is 3.6 m/min^2. The jerk case
                    // below uses 60^3 / 1000 = 216 the same way.
                    showValue = Math.Round(standardValue * 3.6, 3);
                    break;
                case "m/min^3":
                    showValue = Math.Round(standardValue * 216, 3);
                    break;
                case "G(10m/s^2)":
                    // 10 m/s^2 is 10000 mm/s^2, so 19600 shows as 1.96; the jerk case uses the
                    // same divisor.
                    showValue = Math.Round(standardValue / 10000, 3);
                    break;
                case "G(10m/s^3)":
                    showValue = Math.Round(standardValue / 10000, 3);
                    break;
                case "h":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "v":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "ms(QCW)":
                    // "ms(QCW)" and "2f" keep two decimals, while the other pass-through units
                    // keep three.
                    showValue = Math.Round(standardValue, 2);
                    break;
                case "A":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "2f":
                    showValue = Math.Round(standardValue, 2);
                    break;
                case "3f":
                    showValue = Math.Round(standardValue, 3);
                    break;
                case "deg":
                    showValue = Math.Round(standardValue, 3);
                    break;

                default:
                    // A null or unknown unit lands here, and the value comes back unrounded.
                    showValue = standardValue;
                    break;
            }

            return showValue;
        }

        /// <summary>
        /// Reverses Convert for a value typed in the display unit. The return value is the input
        /// rounded to the unit's precision, but standardValue comes from the unrounded input:
        /// 1.23456 with "s" returns 1.235 and sets standardValue to 1234.56. Each case has to stay
        /// the inverse of its Convert case, or a value changes when it is shown again.
        /// </summary>
        public static Double ConvertBack(Double showValue, String curUnit, ref Double standardValue, double cardinalNum = 0)
        {
            Double retShowValue = 0;

            switch (curUnit)
            {
                case "s":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue * 1000;
                    break;
                case "ms":
                    retShowValue = Math.Round(showValue, 0);
                    standardValue = showValue;
                    break;
                case "mm/min":
                    retShowValue = Math.Round(showValue, 0);
                    standardValue = showValue;
                    break;
                case "mm/s":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue * 60;
                    break;
                case "m/min":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue * 1000;
                    break;
                case "in/min":
                    retShowValue = Math.Round(showValue, 3);
                    //英制速度 1inch=25.4mm
                    standardValue = showValue * 25.4;
                    break;
                case "%":
                    retShowValue = Math.Round(showValue, 3);
                    // 25 percent of a cardinal of 200 gives 50; with the default cardinal of 0,
                    // every input becomes 0.
                    standardValue = showValue / 100 * cardinalNum;
                    break;
                case "MPa":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue * 10;
                    break;
                case "psi":
                    retShowValue = Math.Round(showValue, 3);
                    // Divides by psi per bar: 145.038 psi gives 10 bar.
                    standardValue = showValue / 14.5038;
                    break;
                case "bar":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "mm":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "r/min":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue * 6;
                    break;
                case "deg/s^2":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "deg/s^3":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "mm/s^3":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "mm/s^2":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "m/min^2":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue / 3.6;
                    break;
                case "m/min^3":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue / 216;
                    break;
                case "G(10m/s^2)":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue * 10000;
                    break;
                case "G(10m/s^3)":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue * 10000;
                    break;
                case "h":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "v":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "ms(QCW)":
                    retShowValue = Math.Round(showValue, 2);
                    standardValue = showValue;
                    break;
                case "A":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "2f":
                    retShowValue = Math.Round(showValue, 2);
                    standardValue = showValue;
                    break;
                case "3f":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                case "deg":
                    retShowValue = Math.Round(showValue, 3);
                    standardValue = showValue;
                    break;
                default:
                    retShowValue = showValue;
                    // Unknown or null units copy the value unchanged into both results.
                    standardValue = showValue;
                    break;
            }

            return retShowValue;
        }

        /// <summary>
        /// 按照范围验证数据，超范围返回false，否则返回true
        /// </summary>
        public static Boolean ScopeCheck(Double showValue, Object minValue, Object maxValue, String curUnit, Double cardinalNum = 0)
        {
            // With neither bound given, every value passes.
            if (minValue == null && maxValue == null)
            {
                return true;
            }

            // Both limits are in standard units and are converted with the input's unit and
            // cardinal, and rounded too, so the comparison happens in display units. For example,
            // a maximum of 60000 with "m/min" becomes 60, and an input of 75 fails. A bound left
            // null keeps 0 here but is never compared.
            Double minConvertValue = 0, maxConvertValue = 0;
            if (minValue != null)
            {
                minConvertValue = Convert(System.Convert.ToDouble(minValue), curUnit, cardinalNum);
            }
            if (maxValue != null)
            {
                maxConvertValue = Convert(System.Convert.ToDouble(maxValue), curUnit, cardinalNum);
            }

            // Bounds are inclusive, so a value equal to a limit passes. A violation calls
            // CustomMessageBox.ShowOK with a localized message and the process name as caption,
            // then returns false.
            if (minValue == null)
            {
                if (showValue > maxConvertValue)
                {
                    CustomMessageBox.ShowOK(string.Format(Localizer.LS("LaserControls.ParamInputValueRange_OMin", "验证失败: 输入值应小于{0}."), maxConvertValue), Process.GetCurrentProcess().ProcessName, Localizer.LS("UI.Confirm", "确定"), "Error");
                    return false;
                }
            }
            else if (maxValue == null)
            {
                if (showValue < minConvertValue)
                {
                    CustomMessageBox.ShowOK(string.Format(Localizer.LS("LaserControls.ParamInputValueRange_OMax", "验证失败: 输入值应大于{0}."), minConvertValue), Process.GetCurrentProcess().ProcessName, Localizer.LS("UI.Confirm", "确定"), "Error");
                    return false;
                }
            }
            else
            {
                if (showValue > maxConvertValue || showValue < minConvertValue)
                {
                    CustomMessageBox.ShowOK(string.Format(Localizer.LS("LaserControls.InputRange", "验证失败: 输入值应在[{0}, {1}]之间."), minConvertValue, maxConvertValue), Process.GetCurrentProcess().ProcessName, Localizer.LS("UI.Confirm", "确定"), "Error");
                    return false;
                }
            }

            return true;
        }
    }
}
