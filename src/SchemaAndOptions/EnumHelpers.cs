/*
 * Turns raw integers into enum values and maps stiffener, load case and reinforcement enums to
 * localized display strings from Strings. ConvertToEnum checks non-flag values against the defined
 * members and masks flag values down to known bits. Each label method throws
 * ArgumentOutOfRangeException for a value without a case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.Localizer;

namespace SchemaAndOptions
{
    internal static class EnumHelpers
    {
        /// <summary>
        /// T must be an enum whose underlying type is int, because values are unboxed through
        /// object to int and back. The IConvertible constraint alone doesn't ensure this.
        /// </summary>
        public static T ConvertToEnum<T>(int value) where T : IConvertible
        {
            var enumType = typeof(T);
            if (!enumType.IsEnum) { throw new InvalidOperationException("TEnum must be an enum type."); }

            var flagsAttribute = enumType
                .GetCustomAttributes(false)
                .OfType<FlagsAttribute>()
                .FirstOrDefault();

            // Flags enums are combined bit by bit here, so combinations that aren't declared
            // members are still accepted.
            if (flagsAttribute != null)
            {
                // With members 1, 2 and 4, an input of 13 gives 1|4 = 5, and bit 8 is dropped. A
                // member spanning several bits is added whole once any one of its bits is set, and
                // a zero member never matches.
                var stuffs = Enum.GetValues(enumType).OfType<T>().ToList();
                var result = 0;
                foreach (var stuff in stuffs)
                {
                    var num = (int)(object)stuff;
                    if ((value & num) > 0)
                    {
                        result |= num;
                    }
                }

                // No IsDefined check is made here, so an input with no known bits returns the zero
                // value.
                return (T)(object)result;
            }
            else
            {
                // An undefined value such as 7 fails the IsDefined check and throws
                // ArgumentException, which names both the value and the enum type.
                var result = (T)(object)value;
                if (!Enum.IsDefined(enumType, result)) { throw new ArgumentException($"The value {value} for enum {enumType.Name} is unknown."); }

                return result;
            }
        }

        public static string GetSectionTypeLabel(StiffenerSectionType type)
        {
            switch (type)
            {
                // The default sits first but only catches values that match no case below.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
                case StiffenerSectionType.Round: return Strings.StringRound;
                case StiffenerSectionType.Rectangle: return Strings.StringRectangle;
            }
        }

        public static string GetFlangeProjectionLabel(StiffenerFlangeProjection projection)
        {
            switch (projection)
            {
                default:
                    throw new ArgumentOutOfRangeException(nameof(projection), projection, null);
                // ToTheLeft maps to the front label and ToTheRight to the back label.
                case StiffenerFlangeProjection.ToTheLeft: return Strings.StringTotheFront;
                case StiffenerFlangeProjection.AtTheMiddle: return Strings.StringAtTheMiddle;
                case StiffenerFlangeProjection.ToTheRight: return Strings.StringToTheBack;
            }
        }

        public static string GetLoadCaseTypeLabel(LoadCaseType loadCaseType)
        {
            switch (loadCaseType)
            {
                default:
                    throw new ArgumentOutOfRangeException(nameof(loadCaseType), loadCaseType, null);
                case LoadCaseType.Dead: return Strings.StringDead_PASCAL;
                case LoadCaseType.Live: return Strings.StringLive_PASCAL;
                case LoadCaseType.Snow: return Strings.StringSnow_PASCAL;
                case LoadCaseType.Wind: return Strings.StringWind_PASCAL;
                case LoadCaseType.EQ: return Strings.StringEq;
                case LoadCaseType.Soil: return Strings.StringSoil_PASCAL;
                case LoadCaseType.Others: return Strings.StringOthers;
            }
        }

        /// <summary>
        /// Builds a new dictionary of the four layouts on each call, so a caller can change its
        /// copy without affecting others.
        /// </summary>
        public static Dictionary<StiffenerReinforcementLayout, string> GetReinforcementLayoutLabels()
        {
            return new Dictionary<StiffenerReinforcementLayout, string>
                {
                    { StiffenerReinforcementLayout.ParallelToWall, Strings.StringParallelToWall },
                    { StiffenerReinforcementLayout.NormalToWall, Strings.StringNormalToWall },
                    { StiffenerReinforcementLayout.Rectangular, Strings.StringRectangular },
                    { StiffenerReinforcementLayout.Circular, Strings.StringCircular },
                };
        }
    }
}
