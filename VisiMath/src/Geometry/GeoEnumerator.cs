/*
 * Walks an IGeoContainer by index, reading Count and the current element from the container at
 * each step rather than from a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace VisiMath.Geometry
{
    public class GeoEnumerator<T> : IEnumerator<IGeometry>, IDisposable
        where T : IGeometry
    {
        private IGeoContainer<T> parent = null;
        /// <summary>
        /// -1 means before the first element; MoveNext increments before comparing with Count.
        /// </summary>
        private int index = -1;

        public GeoEnumerator(IGeoContainer<T> par)
        {
            parent = par;
        }

        public IGeometry Current
        {
            get { return parent[index]; }
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get { return parent[index]; }
        }

        public bool MoveNext()
        {
            index++;
            if (index >= parent.Count) return false;
            return true;
        }

        public void Reset()
        {
            index = -1;
        }
    }
}
