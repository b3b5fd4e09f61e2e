using Xunit;

// The program keeps its settings, language and player prefs in static state, as the engine did.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
