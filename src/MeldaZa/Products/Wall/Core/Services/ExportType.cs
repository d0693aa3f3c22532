/*
 * Names what can be exported; unlike import, export also offers all combinations.
 */
namespace MeldaZa.Products.Wall.Core.Services
{
    enum ExportType
    {
        Grids,
        Loads,
        LoadCasesAndCombinations,
        AllCombinations
    }
}
