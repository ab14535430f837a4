/*
 * Bridges a COM connection-point event source to .NET delegates. The provider looks up the
 * connection point for the events interface only when the first handler is added. Each added
 * handler gets its own sink object, which is advised to that point, and the returned cookie is
 * kept for a later unadvise. Removing the last handler releases the connection point and clears
 * the state, so the next add calls Init again. Add, remove and finalization all lock on the
 * provider instance.
 */
#pragma warning disable 1591
#pragma warning disable 0419
#pragma warning disable 1574
#pragma warning disable 1587
using ViewMateProfessional;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Microsoft.Win32;
using System.Collections;

namespace ViewMateProfessional
{
	[System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.None), System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
	public sealed partial class IEvents_SinkHelper : IEvents
	{
		/// <summary>
		/// Cookie returned by Advise; remove_OnDone and the finalizer pass it to Unadvise to detach
		/// this sink.
		/// </summary>
		public int m_dwCookie;
		public IEvents_OnDoneEventHandler m_OnDoneDelegate;
		public void OnDone(int ProcessID)
		{
			// With no delegate assigned, the event is simply dropped.
			if (m_OnDoneDelegate != null)
			{
				m_OnDoneDelegate.Invoke(ProcessID);
			}
		}
		internal IEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_OnDoneDelegate = null;
		}
	}
	internal sealed partial class IEvents_EventProvider : IEvents_Event, IDisposable
	{
		/// <summary>
		/// Held weakly, so the provider does not by itself keep the event source alive.
		/// </summary>
		private WeakReference m_wkConnectionPointContainer;
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
		private ArrayList m_aEventSinkHelpers;
		private void Init()
		{
			// The connection point is found by the GUID of the events interface.
			Guid interfaceId = typeof(IEvents).GUID;
			((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref interfaceId, out m_ConnectionPoint);
			m_aEventSinkHelpers = new ArrayList();
		}
		public void add_OnDone(IEvents_OnDoneEventHandler handler)
		{
			IEvents_SinkHelper sinkHelper = null;
			bool lockTaken = default(bool);
			try
			{
				Monitor.Enter(this, ref lockTaken);
				// Null before the first add and after the last remove, so Init runs again and
				// builds a fresh sink list.
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				sinkHelper = new IEvents_SinkHelper();
				m_ConnectionPoint.Advise(sinkHelper, out int cookie);
				sinkHelper.m_dwCookie = cookie;
				sinkHelper.m_OnDoneDelegate = handler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}
		event IEvents_OnDoneEventHandler IEvents_Event.OnDone
		{
			add { add_OnDone(value); }
			remove { remove_OnDone(value); }
		}
		public void remove_OnDone(IEvents_OnDoneEventHandler handler)
		{
			int count = default(int);
			int index = default(int);
			IEvents_SinkHelper sinkHelper = null;
			bool lockTaken = default(bool);
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_aEventSinkHelpers != null)
				{
					count = m_aEventSinkHelpers.Count;
					index = 0;
					if (0 >= count)
					{
						return;
					}
					while (true)
					{
						sinkHelper = (IEvents_SinkHelper)m_aEventSinkHelpers[index];
						// Only the first sink whose delegate equals the handler is detached, so a
						// handler added twice needs two removes.
						if (sinkHelper.m_OnDoneDelegate != null && sinkHelper.m_OnDoneDelegate.Equals(handler))
						{
							break;
						}
						index++;
						if (index >= count)
						{
							return;
						}
					}
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					// count was read before RemoveAt, so a count of 1 means the list is now empty;
					// for example, one sink, then one remove, leads here.
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}
		public IEvents_EventProvider(object RCWEventSource)
			: base()
		{
			m_wkConnectionPointContainer = new WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)RCWEventSource, false);
		}
		~IEvents_EventProvider()
		{
			bool lockTaken = default(bool);
			try
			{
				Monitor.Enter(this, ref lockTaken);
				if (m_ConnectionPoint != null)
				{
					foreach (IEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
					{
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
					}
					Marshal.ReleaseComObject(m_ConnectionPoint);
				}
			}
			catch (Exception)
			{
				// A finalizer must let no exception out.
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(this);
				}
			}
		}
		public void Dispose()
		{
			// Runs the finalizer body through reflection, then suppresses the GC's own
			// finalization so the cleanup does not run twice.
			GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
	}
}
#pragma warning restore 1591
