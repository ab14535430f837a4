/*
 * Subscribes two OnDone handlers through the interop event provider, raises Done for each
 * command-line process ID, removes the first handler and raises again, then disposes the provider
 * and prints the remaining connection count.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using ViewMateProfessional;

// Does the runtime's part: creates the event provider that IEvents_Event names on the viewer.
Viewer viewer = new Viewer();
IEvents_Event events = (IEvents_Event)Activator.CreateInstance(typeof(IEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider, viewer);
IEvents_OnDoneEventHandler first = id => Console.WriteLine($"first handler: process {id} done");
IEvents_OnDoneEventHandler second = id => Console.WriteLine($"second handler: process {id} done");
events.OnDone += first;
events.OnDone += second;
DoneAll();
events.OnDone -= first;
DoneAll();
((IDisposable)events).Dispose();
Console.WriteLine($"connections: {viewer.Connections}");

void DoneAll()
{
    foreach (string arg in args)
    {
        // A non-numeric argument makes int.Parse throw.
        viewer.Done(int.Parse(arg));
    }
}
