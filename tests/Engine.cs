using Xunit;

// Tests share the engine stand-in's static state, so they run one after another.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
