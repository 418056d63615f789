using Xunit;

// Several tests go through the same files under the program's base folder (history, config).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
