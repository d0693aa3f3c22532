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
      return path.EndsWith(FileExtensionInfo.WalFileExtension, StringComparison.OrdinalIgnoreCase);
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

      return path.EndsWith(FileExtensionInfo.WalFileExtension, StringComparison.OrdinalIgnoreCase);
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
      return path.Trim().EndsWith(FileExtensionInfo.InputFileExtension, StringComparison.OrdinalIgnoreCase);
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
        return FileExtensionInfo.InputFileExtension + "; *." + FileExtensionInfo.WalFileExtension;
      }
    } // AllProjectExtensions

    /// <summary>
    /// The extension of the project data file, as drag and drop compares it.
    /// </summary>
    public static string FileExtensionDataFile
    {
      get
      {
        return FileExtensionInfo.InputFileExtension;
      }
    } // FileExtensionDataFile

    /// <summary>
    /// The extension of the older (legacy) project data file.
    /// </summary>
    public static string FileExtensionDataFileOld
    {
      get
      {
        return FileExtensionInfo.WalFileExtension;
      }
    } // FileExtensionDataFileOld

    /// <summary>
    /// Determines whether the specified path is a legacy project, read only through the legacy
    /// import: the "wal" extension, or "wa4", which the command line reads in test mode.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>A value indicating if the specified path is a legacy project.</returns>
    public static bool IsLegacyInputFile(string path)
    {
      return FileExtensionInfo.HasWalExtension(path) || path.Trim().EndsWith(FileExtensionInfo.LegacyTestExtension, StringComparison.OrdinalIgnoreCase);
    } // IsLegacyInputFile

    /// <summary>
    /// Determines whether the specified path is a legacy project (see <see cref="IsLegacyInputFile"/>).
    /// </summary>
    public static bool IsLegacyProjectFile(string path)
    {
      return FileExtensionInfo.IsLegacyInputFile(path);
    } // IsLegacyProjectFile

    /// <summary>
    /// Determines whether the specified path is imported rather than opened (see <see cref="IsLegacyInputFile"/>).
    /// </summary>
    public static bool IsImportFile(string path)
    {
      return FileExtensionInfo.IsLegacyInputFile(path);
    } // IsImportFile

    /// <summary>
    /// Determines whether the specified path is shown as imported after loading, so it is saved
    /// as a new project (see <see cref="IsLegacyInputFile"/>).
    /// </summary>
    public static bool IsBundleFile(string path)
    {
      return FileExtensionInfo.IsLegacyInputFile(path);
    } // IsBundleFile

    /// <summary>
    /// The Wall document extension in its binary form
    /// </summary>
    public static readonly string InputFileExtension = "walx";

    /// <summary>
    /// The Wall document extension in its Xml text form
    /// </summary>
    public static readonly string WalFileExtension = "wal";

    /// <summary>
    /// The legacy extension the command line test mode reads besides "wal".
    /// </summary>
    private static readonly string LegacyTestExtension = "wa4";
  } // FileExtensionInfo
} // ProjectFileTypes
