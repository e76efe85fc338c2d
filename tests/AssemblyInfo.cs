using Xunit;

// The game's singletons and the engine stand-in's frame loop are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
