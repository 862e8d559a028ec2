/*
 * Checks medal lookup and Task timing with no scene, driving Engine.Frame directly; the assembly
 * attribute keeps tests from running in parallel, since they share static engine state.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules that need no scene.
/// </summary>
public class RulesTests
{
    /// <summary>
    /// A time equal to a threshold wins that medal; past Platinum there is no next.
    /// </summary>
    [Theory]
    [InlineData(39.9f, null, "Bronze")]
    [InlineData(40f, "Bronze", "Silver")]
    [InlineData(100f, "Silver", "Gold")]
    [InlineData(300f, "Platinum", null)]
    public void NearestMedalsAreTheLastReachedAndTheNext(float time, string won, string next)
    {
        Medal left, right;
        Medal.GetNearestMedals(time, out left, out right);
        Assert.Equal(won, left?.Name);
        Assert.Equal(next, right?.Name);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TaskCallsBackOnceAtItsEnd(bool destroyOnEnd)
    {
        var calls = 0;
        // The callback fires once, on the third frame after Run.
        var task = Task.Create<Task>(0.05f, destroyOnEnd).EndCallback(() => calls++);
        Engine.Frame();
        Assert.Equal(0, calls);
        task.Run();
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(0, calls);
        Engine.Frame();
        Assert.Equal(1, calls);
        for (var i = 0; i < 10; i++) Engine.Frame();
        Assert.Equal(1, calls);
        Assert.Equal(destroyOnEnd, task == null);
    }
}
