// The game and its engine stand-in keep static state (as Unity does): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
