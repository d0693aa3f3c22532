/*
 * Holds the namespace URI string that names the units XML schema, as a compile-time constant.
 */
namespace UnitConversion;

internal sealed class UnitsSchemaConstants
{
	public const string UnitsSchemaUri = "http://meldaza.org/schemas/xml/spSPL/Units_1_0_0/";
}
