using System;

namespace ProjectFileTypes
{
  /// <summary>
  /// Helpers for project file extensions.
  /// </summary>
  internal static class SlbProjectExtensions
  {
    #region Properties
    /// <summary>
    /// Gets a string containing the project file extensions separated by the semicolon character.
    /// </summary>
    /// <value>The information project file extensions filter.</value>
    public static string AllProjectExtensions
    {
      // Yields "slbx; *.slb", built from the two extension fields below.
      get
      {
        return SlbProjectExtensions.BinaryExtension + "; *." + SlbProjectExtensions.TextExtension;
      }
    } // AllProjectExtensions
    #endregion

    /// <summary>
    /// Determines whether the specified path ends with the text project extension.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>A value indicating if the specified path ends with the text project extension.</returns>
    public static bool HasSlbExtension(string path)
    {
      // Only null throws. A blank path trims to empty and returns false.
      if (path == null)
        throw new ArgumentNullException("path");

      // Trailing whitespace is dropped before matching, so "plan.slb " still counts.
      path = path.Trim();

      // Case is ignored and no dot is required, so "PLAN.SLB" matches and "plan.slbx" does not.
      return path.EndsWith(SlbProjectExtensions.TextExtension, StringComparison.OrdinalIgnoreCase);
    } // HasSlbExtension

    /// <summary>
    /// Determines whether the specified path is a text information project path.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>A value indicating if the specified path is a text information project path.</returns>
    public static bool HasSlbSuffix(string path)
    {
      if (path == null)
        throw new ArgumentNullException("path");

      // Same test as HasSlbExtension: trimmed, case-insensitive match on "slb".
      path = path.Trim();

      return path.EndsWith(SlbProjectExtensions.TextExtension, StringComparison.OrdinalIgnoreCase);
    } // HasSlbSuffix

    /// <summary>
    /// Determines whether the specified path ends with the binary project extension.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>A value indicating if the specified path ends with the binary project extension.</returns>
    public static bool HasSlbxExtension(string path)
    {
      if (path == null)
        throw new ArgumentNullException("path");

      // The path must end in "slbx", so a text "slb" path never matches here.
      return path.Trim().EndsWith(SlbProjectExtensions.BinaryExtension, StringComparison.OrdinalIgnoreCase);
    } // HasSlbxExtension

    #region Public Fields

    /// <summary>
    /// String representing the file extension for a Project
    /// in binary format.
    /// </summary>
    public static readonly string BinaryExtension = "slbx";

    /// <summary>
    /// String representing the file extension for a Project
    /// in XML text format.
    /// </summary>
    public static readonly string TextExtension = "slb";
    #endregion
  } // SlbProjectExtensions
} // ProjectFileTypes
