using Xunit;

// The engine stand-in, the settings and the game client are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
