using Xunit;

// Tests that run the engine stand-in share its one scene, clock and log, so they run one at a time.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }
