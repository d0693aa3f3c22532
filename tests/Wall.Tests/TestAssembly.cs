using Xunit;

// The solver and the design engines keep their model in static state, and the command-line
// tests redirect the console: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
