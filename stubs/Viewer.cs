// Stands in for the viewer's COM event source: the viewer is a Windows program and there is no COM here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ViewMateProfessional;

public class Viewer : IConnectionPointContainer, IConnectionPoint
{
    private readonly SortedDictionary<int, IEvents> sinks = new SortedDictionary<int, IEvents>();
    private int lastCookie;

    public int Connections => sinks.Count;

    public void Done(int processID)
    {
        foreach (IEvents sink in sinks.Values)
        {
            sink.OnDone(processID);
        }
    }

    public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
    {
        if (riid != typeof(IEvents).GUID)
        {
            throw new COMException("No such connection point", unchecked((int)0x80040200));
        }
        ppCP = this;
    }

    public void Advise(object pUnkSink, out int pdwCookie)
    {
        pdwCookie = ++lastCookie;
        sinks.Add(pdwCookie, (IEvents)pUnkSink);
    }

    public void Unadvise(int dwCookie) => sinks.Remove(dwCookie);

    /// <summary>
    /// Enumeration and interface queries throw in this stub, whereas a COM connection point
    /// container or point returns an enumerator, its interface ID or its container.
    /// </summary>
    public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotImplementedException();
    public void GetConnectionInterface(out Guid pIID) => throw new NotImplementedException();
    public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotImplementedException();
    public void EnumConnections(out IEnumConnections ppEnum) => throw new NotImplementedException();
}
