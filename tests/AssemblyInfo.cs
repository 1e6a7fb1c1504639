using Xunit;

// The map classes keep their settings in static state read from the working folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
