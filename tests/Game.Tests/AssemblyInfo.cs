using Xunit;

// The game has singletons: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
