using Xunit;

// The client keeps its session in static classes (GlobalState, ServiceClient, Constants.Values).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
