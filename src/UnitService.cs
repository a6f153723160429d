/*
 * Converts values, unit names and free text from metric to the imperial system when UnitSystem is
 * nonzero. It uses a shared map from lower-case metric unit strings to a target unit and a factor.
 * The static constructor seeds the map and AddUnitMap can extend it. With UnitSystem 0 or an
 * unmapped unit, input comes back as is. Messages are rewritten with a regex that is built from
 * the map's keys on first use and then kept.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bravevia.Laser.CommonControls
{
    /// <summary>
    /// 定义米制数据转换所需的信息
    /// </summary>
    public struct UnitMap
    {
        /// <summary>
        /// Gets or sets the source unit.
        /// </summary>
        /// <value>
        /// The source unit.
        /// </value>
        public string SourceUnit { get; set; }

        /// <summary>
        /// Gets or sets the tragetunit.
        /// </summary>
        /// <value>
        /// The tragetunit.
        /// </value>
        public string TragetUnit { get; set; }

        /// <summary>
        /// Gets or sets the factor.
        /// </summary>
        /// <value>
        /// The factor.
        /// </value>
        public Double Factor { get; set; }
    }

    public static class UnitService
    {
        #region 私有域

        /// <summary>
        /// 英制系统
        /// </summary>
        private const Double MM_INCH_FACTOR = 25.4;

        /// <summary>
        /// 米制长度单位
        /// </summary>
        private const String METRIC_LENGTH_UNIT = "mm";

        /// <summary>
        /// 米制速度单位
        /// </summary>
        private const String METRIC_SPEED_UNIT = "mm/min";

        /// <summary>
        /// 米制加速度单位
        /// </summary>
        private const String METRIC_ACCELERATION_UNIT = "mm/s^2";

        /// <summary>
        /// 米制加加速度单位
        /// </summary>
        private const String METRIC_JERK_UNIT = "mm/s^3";

        /// <summary>
        /// 米制单个脉冲的移动距离单位
        /// </summary>
        private const String METRIC_PERPULSE_UNIT = "mm/p";

        /// <summary>
        /// 英制长度单位
        /// </summary>
        private const String IMPERIAL_LENGTH_UNIT = "in";

        /// <summary>
        /// 英制速度单位
        /// </summary>
        private const String IMPERIAL_SPEED_UNIT = "in/min";

        /// <summary>
        /// 英制加速度单位
        /// </summary>
        private const String IMPERIAL_ACCELERATION_UNIT = "in/s^2";

        /// <summary>
        /// 英制加加速度单位
        /// </summary>
        private const String IMPERIAL_JERK_UNIT = "in/s^3";

        /// <summary>
        /// 英制单个脉冲的移动距离单位
        /// </summary>
        private const String IMPERIAL_PERPULSE_UNIT = "in/p";

        /// <summary>
        /// 1 mm = 1000 μm
        /// </summary>
        private const String METRIC_LENGTH_UNIT_EX = "um";

        /// <summary>
        /// 1 in = 1000 mil
        /// </summary>
        private const String IMPERIAL_LENGTH_UNIT_EX = "mil";

        private const String TIME_MS_UNIT = "ms";

        private const String TIME_MIN_UNIT = "min";

        /// <summary>
        /// 匹配米制的正则模板
        /// </summary>
        private const String METRIC_REGEX_STR = @"((-?\d+\.?\d*)|((\(|\[)[^\(\)\[\]]*(\)|\])))\s*({0})";

        /// <summary>
        /// 匹配数字的正则
        /// </summary>
        private const String NUMBER_REGEX_STR = @"(-?\d+\.?\d*)";

        /// <summary>
        /// 单位转换的映射表
        /// </summary>
        private static ConcurrentDictionary<String, UnitMap> unitMaps;
        
        /// <summary>
        /// 匹配米制
        /// </summary>
        private static Regex metricRegex;

        /// <summary>
        /// 匹配数字
        /// </summary>
        private static Regex numberRegex;

        /// <summary>
        /// 当前的米制/英制系统切换 
        /// </summary> 
        private static int? unitSystem = 0;

        #endregion

        #region 构造

        /// <summary>
        /// Initializes the <see cref="UnitService"/> class.
        /// </summary>
        static UnitService()
        {
            // mm => in
            unitMaps = new ConcurrentDictionary<string, UnitMap>();
            // Each metric entry divides by 25.4: 254 mm becomes 10 in, and 254 um becomes 10 mil,
            // since a mil is 25.4 um. AddUnitMap also uses TryAdd, so it cannot replace these
            // seeds.
            unitMaps.TryAdd(UnitService.METRIC_LENGTH_UNIT, new UnitMap { SourceUnit = UnitService.METRIC_LENGTH_UNIT, TragetUnit = UnitService.IMPERIAL_LENGTH_UNIT, Factor = UnitService.MM_INCH_FACTOR });
            unitMaps.TryAdd(UnitService.METRIC_SPEED_UNIT, new UnitMap { SourceUnit = UnitService.METRIC_SPEED_UNIT, TragetUnit = UnitService.IMPERIAL_SPEED_UNIT, Factor = UnitService.MM_INCH_FACTOR });
            unitMaps.TryAdd(UnitService.METRIC_ACCELERATION_UNIT, new UnitMap { SourceUnit = UnitService.METRIC_ACCELERATION_UNIT, TragetUnit = UnitService.IMPERIAL_ACCELERATION_UNIT, Factor = UnitService.MM_INCH_FACTOR });
            unitMaps.TryAdd(UnitService.METRIC_JERK_UNIT, new UnitMap { SourceUnit = UnitService.METRIC_JERK_UNIT, TragetUnit = UnitService.IMPERIAL_JERK_UNIT, Factor = UnitService.MM_INCH_FACTOR });
            unitMaps.TryAdd(UnitService.METRIC_PERPULSE_UNIT, new UnitMap { SourceUnit = UnitService.METRIC_PERPULSE_UNIT, TragetUnit = UnitService.IMPERIAL_PERPULSE_UNIT, Factor = UnitService.MM_INCH_FACTOR });

            // μm => mil
            unitMaps.TryAdd(UnitService.METRIC_LENGTH_UNIT_EX, new UnitMap { SourceUnit = UnitService.METRIC_LENGTH_UNIT_EX, TragetUnit = UnitService.IMPERIAL_LENGTH_UNIT_EX, Factor = UnitService.MM_INCH_FACTOR });

            // 单位统一
            unitMaps.TryAdd(UnitService.TIME_MS_UNIT, new UnitMap { SourceUnit = UnitService.TIME_MS_UNIT, TragetUnit = UnitService.TIME_MS_UNIT, Factor = 1 });
            // ms and min map to themselves with factor 1. NeedToSLU reports them as convertible
            // and messages reformat their numbers, but values keep their size.
            unitMaps.TryAdd(UnitService.TIME_MIN_UNIT, new UnitMap { SourceUnit = UnitService.TIME_MIN_UNIT, TragetUnit = UnitService.TIME_MIN_UNIT, Factor = 1 });

            //common
            numberRegex = new Regex(NUMBER_REGEX_STR);
        }
        #endregion


        #region 公共方法

        /// <summary> 
        /// 当前使用的单位系统 
        /// </summary> 
        public static int UnitSystem 
        { 
            get 
            {
                // Null reads as 0. The conversions below run for any nonzero value, while
                // IsInchSystem and UnitDigits test for exactly 1.
                if (unitSystem.HasValue)
                {
                    return unitSystem.Value;
                }
                else
                {
                    return 0;
                }
            }

            set 
            {
                unitSystem = value;
            }
        }

        public static Double MetricToSLU(Double datum, String unit)
        {
            // Returns datum unchanged in system 0, for a blank unit, or for a unit not in the map.
            // Otherwise it divides: 50.8 with "MM" gives 2, because the lookup lower-cases the
            // unit.
            if (UnitSystem == 0 ||
                String.IsNullOrWhiteSpace(unit) ||
                !unitMaps.TryGetValue(unit.ToLower(), out UnitMap unitMap))
            {
                return datum;
            }

            return datum / unitMap.Factor;
        }

        public static Double MetricToSLU(Object datum, String unit)
        {
            Double dDatum;
            if (datum == null ||
                !Double.TryParse(datum.ToString(), out dDatum))
            {
                // A null or unparsable value gives 0 rather than being passed through; parsing
                // uses the current culture.
                return 0;
            }
            return UnitService.MetricToSLU(dDatum, unit);
        }

        public static String MetricToSLU_Str(Double datum, String unit)
        {
            Double dest = UnitService.MetricToSLU(datum, unit);
            return dest.ToString();
        }

        public static Double MetricFromSLU(Double datum, String unit)
        {
            if (UnitSystem == 0 ||
                String.IsNullOrWhiteSpace(unit) ||
                !unitMaps.TryGetValue(unit.ToLower(), out UnitMap unitMap))
            {
                return datum;
            }

            // Inverse of MetricToSLU under the same pass-through rules: 2 with "mm" gives 50.8.
            return datum * unitMap.Factor;
        }

        public static String MetricToSLU_Unit(String unit)
        {
            if (UnitSystem == 0 ||
                String.IsNullOrWhiteSpace(unit) ||
                !unitMaps.TryGetValue(unit.ToLower(), out UnitMap unitMap))
            {
                return unit;
            }

            // A mapped unit gives its target name, so "mm/min" becomes "in/min". An unmapped unit
            // comes back exactly as passed, case included.
            return unitMap.TragetUnit;
        }

        /// <summary>
        /// 当前是否为英制系统
        /// </summary>
        public static Boolean IsInchSystem()
        {
            return UnitSystem == 1;
        }

        /// <summary>
        /// 米制转换为当前的使用单位系统
        /// </summary>
        public static String MetricToSLU_Msg(String msg)
        {
            // Every seeded key contains the letter m, so a message without one cannot hold a
            // seeded unit and is returned at once. A unit added through AddUnitMap without an m is
            // skipped by this test.
            if (UnitSystem == 0 ||
                String.IsNullOrWhiteSpace(msg) ||
                msg.IndexOf('m') == -1)
            {
                return msg;
            }

            // Built once from the keys present at that moment, so units added later are not
            // matched in messages.
            if (metricRegex == null)
            {
                metricRegex = new Regex(GenerateRegexStr());
            }

            return metricRegex.Replace(msg, (match) =>
            {
                // Group 6 is the unit, and numPart is everything the match holds before it: a
                // number or a bracketed list, plus any whitespace. For "Offset 12.7 mm", unit is
                // "mm" and numPart is "12.7 ".
                String unit = match.Groups[6].ToString(),
                       targetUnit = unit,
                       numPart = match.ToString().Substring(0, match.Groups[6].Index - match.Index);

                // 匹配到的米制单位转换
                return numberRegex.Replace(numPart, (m) =>
                {
                    Double datum;
                    if (Double.TryParse(m.ToString(), out datum))
                    {
                        // Each number in numPart is divided by the factor and printed with four
                        // decimals, and the unit is swapped only if at least one number parsed. So
                        // "12.7 mm" becomes "0.5000 in", "[0, 254] mm" becomes "[0.0000, 10.0000]
                        // in", and "5 min" becomes "5.0000 min". The regex is case-sensitive, so
                        // the matched unit is always an exact key.
                        targetUnit = unitMaps[unit].TragetUnit;
                        return (datum / unitMaps[unit].Factor).ToString("f4");
                    }
                    else
                    {
                        // 转换失败后，保留原始数据
                        return m.ToString();
                    }
                }) + targetUnit;
            });
        }


        /// <summary> 
        /// 判定给定单位是否需要进行米制/英制的转换 
        /// </summary> 
        /// <param name="unit">需要判断的单位</param> 
        /// <returns>判定给定单位是否需要进行米制/英制的转换 </returns> 
        public static Boolean NeedToSLU(String unit)
        {
            // Null gives false. Lower-casing makes seeded units match in any case, and the answer
            // does not depend on UnitSystem.
            return unit != null && unitMaps.ContainsKey(unit.ToLower());
        }

        /// <summary>
        /// 给定当前系统下的长度单位，判定输入框的小数位应该设置为几位
        /// 毫米制系统下，设置为3，英制系统下为4
        /// </summary>
        public static Int32 UnitDigits() 
        {
            //目前的英制只有一种
            if (UnitSystem == 1) 
            {
                return 4;
            }
            return 3; // metric
        }

        /// <summary>
        /// 动态添加单位转换映射关系
        /// </summary>
        /// <param name="sourceUnit">转换前的单位</param>
        /// <param name="targetUnit">转换后的单位</param>
        /// <param name="factor">转换基准</param>
        public static void AddUnitMap(string sourceUnit, string targetUnit, double factor)
        {
            // Rejects zero, negative and tiny factors, since the conversions divide or multiply by
            // the factor. Through TryAdd, an existing key is kept and the call returns without
            // notice. Lookups lower-case the unit, so only a lower-case sourceUnit is reachable
            // from MetricToSLU, MetricFromSLU, MetricToSLU_Unit and NeedToSLU.
            if (factor <= 0.000000001)
            {
                throw new ArgumentException($"尝试添加转换倍率为0的单位转换映射关系,Source:{sourceUnit}; Target: {targetUnit}");
            }
            unitMaps.TryAdd(sourceUnit, new UnitMap { SourceUnit = sourceUnit, TragetUnit = targetUnit, Factor = factor });
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 生成提取米制数据的正则表达式
        /// </summary>
        private static String GenerateRegexStr()
        {
            // Units are sorted longest first so the regex alternation tries "mm/min" before "mm"
            // or "min". With "mm" first, "100 mm/min" would match only "mm" and leave "/min"
            // behind.
            List<String> units = new List<string>(unitMaps.Keys);
            
            // 长的应该能够先匹配
            units.Sort((s1, s2) => 
            {
                if (s1 == s2)
                {
                    return 0;
                }

                Int32 diff = s1.Length - s2.Length;
                if (diff == 0)
                {
                    return 1;
                }
                else
                {
                    return -diff;
                }
            });

            // Regex.Escape protects characters such as ^ in "mm/s^2". The joined list fills the
            // {0} slot, which is capture group 6 read by MetricToSLU_Msg.
            return String.Format(METRIC_REGEX_STR, String.Join("|", units.ConvertAll(Regex.Escape).ToArray()));
        }
        #endregion
    }
}
