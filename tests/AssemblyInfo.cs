using Xunit;

// Mono's test host crashed now and then (a native fault in a pool thread) while test classes ran
// in parallel; one class at a time it did not.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
