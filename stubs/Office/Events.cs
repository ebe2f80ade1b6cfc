// Stand-in for the COM connection points through which Outlook raises its events: an event source object answers
// IConnectionPointContainer.FindConnectionPoint for the source interfaces (IIDs) it raises, sinks Advise on the
// point, and raising an event calls, on every advised sink, the method whose DispId the event has in the source
// interface the sink implements (as IDispatch::Invoke does for a dispinterface sink).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>Stand-in: base of the stand-in objects that raise events to advised sinks.</summary>
    public abstract class EventSource : IConnectionPointContainer
    {
        private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200), CONNECT_E_CANNOTCONNECT = unchecked((int)0x80040202);
        private readonly Dictionary<Guid, Point> _points = new Dictionary<Guid, Point>();

        /// <summary>The source interfaces (IIDs) the object raises its events through.</summary>
        protected EventSource(params string[] iids)
        {
            foreach (var iid in iids) _points[new Guid(iid)] = new Point(this, new Guid(iid));
        }

        /// <summary>Stand-in: the number of sinks advised on all points of the object.</summary>
        public int AdvisedSinks { get { return _points.Values.Sum(p => p.Sinks.Count); } }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            Point point;
            if (!_points.TryGetValue(riid, out point)) throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            ppCP = point;
        }

        /// <summary>Raises the event with this DispId on every advised sink; returns the arguments, ref ones as the sinks left them.</summary>
        protected object[] Raise(int dispId, params object[] args)
        {
            foreach (var point in _points.Values)
                foreach (var sink in point.Sinks.Values.ToList())
                {
                    var method = sink.GetType().GetInterfaces().Where(i => i.GUID == point.Iid).SelectMany(i => i.GetMethods())
                        .FirstOrDefault(m => m.GetCustomAttributes(typeof(DispIdAttribute), false).Cast<DispIdAttribute>().Any(d => d.Value == dispId));
                    if (method != null) method.Invoke(sink, args);
                }
            return args;
        }

        private class Point : IConnectionPoint
        {
            private readonly EventSource _container;
            private int _nextCookie;
            internal readonly Guid Iid;
            internal readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();

            internal Point(EventSource container, Guid iid) { _container = container; Iid = iid; }

            public void GetConnectionInterface(out Guid pIID) { pIID = Iid; }
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = _container; }
            public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }

            public void Advise(object pUnkSink, out int pdwCookie)
            {
                if (!pUnkSink.GetType().GetInterfaces().Any(i => i.GUID == Iid))
                    throw new COMException("The sink does not implement " + Iid, CONNECT_E_CANNOTCONNECT);
                pdwCookie = ++_nextCookie;
                Sinks[pdwCookie] = pUnkSink;
            }

            public void Unadvise(int dwCookie)
            {
                if (!Sinks.Remove(dwCookie)) throw new COMException("No connection " + dwCookie, CONNECT_E_NOCONNECTION);
            }
        }
    }
}
