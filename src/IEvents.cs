using System;
using System.Runtime.InteropServices;

// Interface to receive events

namespace ViewMateProfessional
{
    /// <summary>
    /// Dispatch-only event interface; the GUID must match the viewer's event interface or no events
    /// arrive.
    /// </summary>
    [ComImport]
    [Guid("7EE6E396-8880-4565-8435-7F257234C6A6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface IEvents
    {
        /// <summary>
        /// The viewer calls by dispatch ID, so this must stay 1.
        /// </summary>
        [DispId(1)]
        void OnDone(int ProcessID);
    }

    /// <summary>
    /// A handler of the viewer's OnDone event.
    /// </summary>
    public delegate void IEvents_OnDoneEventHandler(int ProcessID);

    /// <summary>
    /// The event interface a program subscribes through; the runtime creates the provider
    /// named here on the viewer's event source.
    /// </summary>
    [ComEventInterface(typeof(IEvents), typeof(IEvents_EventProvider))]
    public interface IEvents_Event
    {
        event IEvents_OnDoneEventHandler OnDone;
    }
}
