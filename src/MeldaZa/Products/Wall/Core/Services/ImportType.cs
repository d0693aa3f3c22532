/*
 * Names what can be imported: grids, loads, or load cases with combinations.
 */
namespace MeldaZa.Products.Wall.Core.Services
{
    internal enum ImportType
    {
        Grids,
        Loads,
        LoadCasesAndCombinations
    }
}
