/*
 * Picks a list separator for a culture: a comma, or a semicolon when that culture's decimal
 * separator begins with a comma, so list items and decimals never collide.
 */
using System;
using System.Globalization;

namespace MeldaZa.CoreAssets.Infrastructure.Data
{
  internal static class ListSeparatorHelper
  {
    internal static char GetListSeparator(IFormatProvider formatProvider)
    {
      char separator = ',';
      NumberFormatInfo numberFormat = NumberFormatInfo.GetInstance(formatProvider);
      if (numberFormat.NumberDecimalSeparator.Length > 0 && separator == numberFormat.NumberDecimalSeparator[0])
        separator = ';';
      return separator;
    }
  }
}
