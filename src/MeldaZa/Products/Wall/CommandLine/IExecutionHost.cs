using CommandlineSupport;

namespace MeldaZa.Products.Wall.CommandLine
{
	/// <summary>
	/// Runs one command-line job from the parsed options.
	/// </summary>
	internal interface IExecutionHost
	{
		void Execute(CliOptions options);
	}
}
