/*
 * Builds full paths for the wall output files numbered 52, 53 and 1 by joining a directory with
 * names from OutputFileSet.BuildFileName, and compares byte arrays element by element.
 */
using Alphaleonis.Win32.Filesystem;
using MeldaZa.Kernel.Fem.ResFiles.Output;

namespace EngineSupport;

/// <summary>Provides helpers that build paths of engine output files in a directory and compare byte arrays.</summary>
internal static class WallFileHelper
{
    public static string CombineOutput52(string dir)
    {
        return Path.Combine(dir, OutputFileSet.BuildFileName(OutputFileKind.Wall, 52));
    }

    public static string CombineOutput53(string dir)
    {
        return Path.Combine(dir, OutputFileSet.BuildFileName(OutputFileKind.Wall, 53));
    }

    public static string CombineOutput1(string dir)
    {
        return Path.Combine(dir, OutputFileSet.BuildFileName(OutputFileKind.Wall, 1));
    }

    internal static bool ArraysEqual(byte[] arr1, byte[] arr2)
    {
        // The same array reference, including two nulls, counts as equal before any length is
        // read.
        if (arr1 == arr2)
            return true;
        // Arrays of different lengths differ at once; otherwise the loop stops at the first
        // mismatch, so {1,2,3} against {1,2,4} returns false at index 2.
        if (arr1.Length != arr2.Length)
            return false;
        for (int index = 0; index < arr1.Length; ++index)
        {
            if (arr1[index] != arr2[index])
                return false;
        }

        return true;
    }
}
