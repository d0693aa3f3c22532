/*
 * Command-line entry point that hands the raw arguments to Bootstrapper.
 */
using CommandlineSupport;

namespace MeldaZa.Products.Wall.CommandLine
{
	public static class CommandlineApp
	{
		public static void Run(string[] args)
		{
			Bootstrapper.Run(args);
		}
	}
}
