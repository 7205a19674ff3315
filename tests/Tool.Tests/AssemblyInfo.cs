using Xunit;

// The program keeps its state in static members, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
