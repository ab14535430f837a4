/*
 * Checks, against the stub viewer, how the event provider named by the ComEventInterface attribute
 * maps subscriptions onto connection-point sinks: each += advises one sink, each -= unadvises one
 * sink of a matching handler, and Dispose unadvises them all.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using ViewMateProfessional;
using Xunit;

public class EventProviderTests
{
    private readonly Viewer viewer = new Viewer();
    private readonly IEvents_Event events;

    public EventProviderTests()
    {
        events = (IEvents_Event)Activator.CreateInstance(typeof(IEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider, viewer);
    }

    [Fact]
    public void SubscribedHandlersGetTheProcessID()
    {
        List<int> first = new List<int>(), second = new List<int>();
        events.OnDone += first.Add;
        events.OnDone += second.Add;
        Assert.Equal(2, viewer.Connections);
        viewer.Done(7);
        Assert.Equal(new[] { 7 }, first);
        Assert.Equal(new[] { 7 }, second);
    }

    [Fact]
    public void UnsubscribingRemovesOneSinkOfThatHandler()
    {
        List<string> calls = new List<string>();
        IEvents_OnDoneEventHandler twice = id => calls.Add("twice");
        IEvents_OnDoneEventHandler once = id => calls.Add("once");
        // Removing a handler that was never added unadvises nothing.
        events.OnDone -= once;
        events.OnDone += twice;
        events.OnDone += twice;
        events.OnDone += once;
        events.OnDone -= twice;
        // A new lambda is a different delegate from every added one, so no sink is removed.
        events.OnDone -= id => { };
        Assert.Equal(2, viewer.Connections);
        viewer.Done(1);
        // The stub calls sinks in ascending cookie order, so whichever twice sink was removed, the
        // survivor's cookie precedes once's.
        Assert.Equal(new[] { "twice", "once" }, calls);
    }

    [Fact]
    public void DisposeDisconnectsEverySink()
    {
        List<int> calls = new List<int>();
        events.OnDone += calls.Add;
        events.OnDone += id => calls.Add(-id);
        ((IDisposable)events).Dispose();
        Assert.Equal(0, viewer.Connections);
        viewer.Done(3);
        Assert.Empty(calls);
    }
}
