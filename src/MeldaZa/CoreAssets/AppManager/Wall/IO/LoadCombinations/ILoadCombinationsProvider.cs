/*
 * Loads load combinations from a file path, returning them inside a parse result.
 */
namespace MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations
{
    internal interface ILoadCombinationsProvider
    {

		#region Methods
	
        Parsing.ParseResult<
    	    	MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations.Model.LoadCombinations>
    	    	LoadCombinations(string pFilePath);
		#endregion Methods
    }
}
