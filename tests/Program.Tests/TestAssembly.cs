using Xunit;

// The jobs share static state (the managers pool, the settings handler, the registry): run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
