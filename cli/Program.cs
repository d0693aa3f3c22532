/*
 * Command-line entry point that passes every argument to CommandlineApp.Run.
 */
using System;
using MeldaZa.Products.Wall.CommandLine;

internal static class Program
{
    [STAThread]
    private static void Main(string[] args) => CommandlineApp.Run(args);
}
