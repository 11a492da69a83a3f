using System;
using System.Linq;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts from a reset engine and fails on any exception the stand-in logged, unless it
/// clears Host.Log itself because the error is what it is about.
public abstract class EngineTest : IDisposable
{
    protected EngineTest() => Host.Reset();

    public void Dispose() => Assert.Empty(Host.Exceptions.ToArray());
}
