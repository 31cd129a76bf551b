using Xunit;

// The engine stand-in keeps its state in statics: test classes must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
