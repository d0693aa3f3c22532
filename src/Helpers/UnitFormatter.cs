using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Helpers
{
  /// <summary>
  /// Extensions for Int objects.
  /// </summary>
  internal static class UnitFormatter
  {
    /// <summary>
    /// Converts this instance of an int into a corresponding
    /// 'DxF' style integer identifier.[ex. 78.FormatAsFixed()]
    ///      <code language="cs">
    /// myId.FormatAsFixed() // yields "F78"
    ///      </code>
    /// </summary>
    /// <example>
    /// Example usage:
    /// <code language="cs">
    /// int myId = mySampleObject.Id;
    /// String strId =  myId.FormatAsFixed();
    /// //strId is "F78"
    /// </code>
    /// </example>
    /// <param name="value">Integer that will be converted</param>
    /// <returns>An integer in the string format 'F#' </returns>
    public static string FormatAsFixed(this int value)
    {
      // Invariant culture keeps the digits and minus sign the same in every locale: 78 gives "F78"
      // and -5 gives "F-5".
      return "F" + value.ToString(CultureInfo.InvariantCulture);
    } // FormatAsFixed
  } // UnitFormatter
} // Helpers
