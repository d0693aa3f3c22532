/*
 * Static helpers that turn template text into typed values, holding no state.
 * TryParseOrderedExpression strips an optional "#number " prefix that gives an order.
 * TryParseParameterValue converts text into a ParameterValue according to the parameter type.
 * TryParseUnitType maps a unit name to UnitType.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;

namespace TemplateParsing
{
	internal sealed class TemplateValueParser
	{
		/// <summary>
		/// Blank input returns true with order -1 and the input unchanged. A prefix of '#', digits
		/// and one whitespace character sets the order: "#3 a+b" gives order 3 and expression
		/// "a+b", while "#x a" keeps order -1 and the whole text. A digit run beyond int range
		/// makes int.Parse throw OverflowException instead of returning false.
		/// </summary>
		public static bool TryParseOrderedExpression(string input, out string expression, out int order)
		{
			order = -1;
			if (string.IsNullOrWhiteSpace(input))
			{
				expression = input;
				return true;
			}
			Match match = TemplateValueParser.OrderedExpressionPattern.Match(input);
			if (match.Success)
			{
				expression = match.Groups["Expression"].Value;
				if (match.Groups["Order"].Success)
				{
					order = int.Parse(match.Groups["Order"].Value, CultureInfo.InvariantCulture);
				}
				return true;
			}
			expression = input;
			return false;
		}

		/// <summary>
		/// List-typed integers and doubles parse a single element value, not a whole list. Numbers
		/// use the invariant culture, so "1.5" parses as a double and "1,5" fails. List and
		/// LoadTypeList keep the raw text and always succeed. Any other type throws.
		/// </summary>
		public static bool TryParseParameterValue(TemplateParameterType type, string text, out ParameterValue value)
		{
			value = null;
			switch (type)
			{
			case TemplateParameterType.Boolean:
			{
				bool flag;
				// bool.TryParse accepts "true" or "false" in any letter case.
				if (bool.TryParse(text, out flag))
				{
					value = new ParameterValue(flag);
					return true;
				}
				return false;
			}
			case TemplateParameterType.Integer:
			case TemplateParameterType.IntegerList:
			{
				int num;
				if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
				{
					value = new ParameterValue(num);
					return true;
				}
				return false;
			}
			case TemplateParameterType.Double:
			case TemplateParameterType.DoubleList:
			{
				double num2;
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out num2))
				{
					value = new ParameterValue(num2);
					return true;
				}
				return false;
			}
			case TemplateParameterType.List:
			case TemplateParameterType.LoadTypeList:
				value = new ParameterValue(text);
				return true;
			default:
				throw new ArgumentOutOfRangeException("type", type, null);
			}
		}

		/// <summary>
		/// Matching ignores letter case and surrounding spaces, so " Force/Area " gives
		/// ForcePerArea. Empty text is a valid None and returns true. Unknown text also yields None
		/// but returns false. A null unitText throws on Trim.
		/// </summary>
		public static bool TryParseUnitType(string unitText, out MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType unitType)
		{
			string text = unitText.Trim().ToLowerInvariant();
			switch (text)
			{
			case "":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.None;
				return true;
			case "rotation":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Rotation;
				return true;
			case "moment":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Moment;
				return true;
			case "force/area":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.ForcePerArea;
				return true;
			case "force/length":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.ForcePerLength;
				return true;
			case "area/length":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.AreaPerLength;
				return true;
			case "stress":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Stress;
				return true;
			case "weight/volume":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.WeightVolume;
				return true;
			case "force":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Force;
				return true;
			case "structure":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Structure;
				return true;
			case "area":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Area;
				return true;
			case "moment/length":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.MomentPerLength;
				return true;
			case "angle":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Angle;
				return true;
			case "rotational stiffness":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.RotationalStiffness;
				return true;
			case "strain":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Strain;
				return true;
			case "translation":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Translation;
				return true;
			case "young's modulus":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.YoungModulus;
				return true;
			case "strength":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Strength;
				return true;
			case "linear stiffness":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.LinearStiffness;
				return true;
			case "section":
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.Section;
				return true;
			default:
				unitType = MeldaZa.CoreAssets.AppManager.Wall.Templates.UnitType.None;
				return false;
			}
		}

		/// <summary>
		/// An optional '#digits whitespace' prefix is captured as Order, then everything else,
		/// newlines included, as Expression.
		/// </summary>
		private static readonly Regex OrderedExpressionPattern = new Regex("(#(?<Order>\\d+)\\s)?(?<Expression>.*)", RegexOptions.Singleline | RegexOptions.CultureInvariant | RegexOptions.Compiled);
	}
}
