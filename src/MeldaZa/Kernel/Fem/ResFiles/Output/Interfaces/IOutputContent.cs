/*
 * Declares a block of output data that reads and writes itself by name in an output file and
 * exposes its rows.
 */
namespace MeldaZa.Kernel.Fem.ResFiles.Output.Interfaces
{
    public interface IOutputContent
    {
        void ReadFrom(string name, OutputFile file);

        void WriteTo(string name, OutputFile file);

        long GetByteLength();

        IOutputMap Map { get; }

        int RowsCount { get; }

        object[] GetRow(int rowIndex);
    }
}
