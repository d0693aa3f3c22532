using System;
namespace ProjectFileTypes
{
  /// <summary>
  /// Helpers for wall file extensions.
  /// </summary>
  internal static class FileExtensionInfo
  {
    /// <summary>
    /// Determines whether the specified path ends with the text
    /// wall extension.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>A value indicating if the specified path ends with the text wall extension.</returns>
    public static bool HasWalExtension(string path)
    {
      // Only null throws. A blank path trims to empty and returns false.
      if (path == null)
        throw new ArgumentNullException("path");

      path = path.Trim();

      // Case is ignored and no dot is required. "wall.WAL " matches after trimming, but
      // "wall.walx" does not.
      return path.EndsWith(FileExtensionInfo.TextExtension, StringComparison.OrdinalIgnoreCase);
    } // HasWalExtension

    /// <summary>
    /// Determines whether the specified path is a text Wall path.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>A value indicating if the specified path is a text Walls path.</returns>
    public static bool HasWalSuffix(string path)
    {
      if (path == null)
        throw new ArgumentNullException("path");

      // Same test as HasWalExtension.
      path = path.Trim();

      return path.EndsWith(FileExtensionInfo.TextExtension, StringComparison.OrdinalIgnoreCase);
    } // HasWalSuffix

    /// <summary>
    /// Determines whether the specified path ends with the binary wall extension.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>A value indicating if the specified path ends with the binary wall extension.</returns>
    public static bool HasWalxExtension(string path)
    {
      if (path == null)
        throw new ArgumentNullException("path");

      // Trims first, so "wall.walx  " matches. A text "wal" path never matches.
      return path.Trim().EndsWith(FileExtensionInfo.BinaryExtension, StringComparison.OrdinalIgnoreCase);
    } // HasWalxExtension

    /// <summary>
    /// Gets a string containing all the known walls file extensions separated by the semicolon character.
    /// </summary>
    /// <value>The Wall file extensions filter.</value>
    public static string AllProjectExtensions
    {
      get
      {
        // Yields "walx; *.wal", the same shape as the project filter.
        return FileExtensionInfo.BinaryExtension + "; *." + FileExtensionInfo.TextExtension;
      }
    } // AllProjectExtensions

    /// <summary>
    /// The Wall document extension in its binary form
    /// </summary>
    public static readonly string BinaryExtension = "walx";

    /// <summary>
    /// The Wall document extension in its Xml text form
    /// </summary>
    public static readonly string TextExtension = "wal";
  } // FileExtensionInfo
} // ProjectFileTypes
