namespace Helpers
{
	/// <summary>
	/// Extensions for char values.
	/// </summary>
	internal static class CharExtensions
	{
		/// <summary>
		/// Determines whether the character is a lowercase greek letter.
		/// </summary>
		/// <returns>
		/// True if char is lowercase greek alphabet
		/// </returns>
		public static bool IsGreekLowercase(this char thisChar)
		{
			// The range U+03B1 to U+03C9 is inclusive. It includes final sigma but not accented
			// lowercase letters such as U+03AC.
			if (
				thisChar >= 945 //alpha
				&& thisChar <= 969 //omega
				)
				return true;

			return false;
		} // IsGreekLowercase
	} // CharExtensions
} // Helpers
