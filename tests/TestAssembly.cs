using Xunit;

// The tests share the stand-in servers' ports, the user's code folder and Core's settings file:
// they run one class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
