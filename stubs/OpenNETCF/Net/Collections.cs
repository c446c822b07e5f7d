/*
 * Stand-in: OpenNETCF.Net.AdapterCollection and AccessPointCollection. Each call of the adapter
 * hands out a new collection, so a caller's Clear() empties only its own copy.
 */
using System.Collections;
using System.Collections.Generic;

namespace OpenNETCF.Net
{
    /// <summary>
    /// Two list-backed collections that only this assembly can fill through internal Add; callers
    /// can enumerate, clear and, for access points, count them.
    /// </summary>
    public class AdapterCollection : IEnumerable<Adapter>
    {
        private List<Adapter> m_List = new List<Adapter>();

        internal void Add(Adapter adapter)
        {
            m_List.Add(adapter);
        }

        public void Clear()
        {
            m_List.Clear();
        }

        public IEnumerator<Adapter> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
    }

    public class AccessPointCollection : IEnumerable<AccessPoint>
    {
        private List<AccessPoint> m_List = new List<AccessPoint>();

        internal void Add(AccessPoint ap)
        {
            m_List.Add(ap);
        }

        public int Count
        {
            get { return m_List.Count; }
        }

        public void Clear()
        {
            m_List.Clear();
        }

        public IEnumerator<AccessPoint> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
    }
}
