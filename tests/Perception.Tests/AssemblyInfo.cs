using Xunit;

// The program keeps its managers as singletons: tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
