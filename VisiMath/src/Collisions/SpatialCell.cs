/*
 * Holds objects in a tree of cells, each with an index region, an optional owner cell, a portal
 * list and an object list. Placement works upward: GetNode checks whether this cell's index fully
 * contains a query index and otherwise asks its owner, so lookups and AddObject end at the nearest
 * enclosing ancestor or yield null past the root. MoveObject uses the same climb to rehome an
 * object, and AddObject records the chosen cell in obj.Cell. Queries and pair generation filter
 * objects by a bitwise AND of their CollisionGroup with a mask, whose default of ulong.MaxValue
 * matches any nonzero group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VisiMath.Geometry;


using System.Xml.Serialization;
using System.Xml.Schema;


namespace VisiMath.Collisions {
    /// <summary>
    /// TObject must expose SpatialIndex, CollisionGroup and a writable Cell, which the methods
    /// below read and set.
    /// </summary>
    public class SpatialCell<TObject> : ISpatialCell<TObject>
        where TObject : ISpatialyIndexable {

        #region data
        /// <summary>
        /// Region of this cell; every containment test and every GetNode decision delegates to it,
        /// so it must be set before any of those are called.
        /// </summary>
        protected ISpatialIndex MyIndex;
        protected List<ISpatialPortal<TObject>> Portals;
        protected List<TObject> MyObjects;

        /// <summary>
        /// Parent used by GetNode to climb; null marks a root, where a query this cell cannot hold
        /// yields null.
        /// </summary>
        protected SpatialCell<TObject> _Owner;
        #endregion

        #region properties
        public virtual ISpatialIndex Index { get { return MyIndex; } }
        public ISpatialCell<TObject> Owner { get { return _Owner; } }
        public int PortalCount { get { if (Portals == null) return 0; return Portals.Count; } }
        public int ObjectCount { get { if (MyObjects == null) return 0; return MyObjects.Count; } }
        #endregion


        #region constructors
        public SpatialCell(SpatialCell<TObject> owner = null) {
            _Owner = owner;
            Portals = new List<ISpatialPortal<TObject>>();
            MyObjects = new List<TObject>();
        }
        #endregion
        #region methods
        public virtual bool ContainsFully(ref ISpatialIndex index) {
            return MyIndex.ContainsFully(ref index);
        }

        public virtual bool Contains(ref ISpatialIndex index) {
            return MyIndex.Contains(ref index);
        }


        /// <summary>
        /// An index past the end gives null rather than throwing, while a negative index still
        /// reaches the List indexer and throws there.
        /// </summary>
        public ISpatialPortal<TObject> GetPortal(int index) {
            if (index >= Portals.Count) return null;
            return Portals[index];
        }

        /// <summary>
        /// Each overload wraps its geometry in the index type chosen by GetPrefferedIndex, so a
        /// subclass can change the index shape by overriding those methods alone.
        /// </summary>
        public virtual ISpatialCell<TObject> GetNode(ref Vector3 position) {
            ISpatialIndex prefferedIndex = GetPrefferedIndex(ref position);
            return GetNode(ref prefferedIndex);
        }

        public virtual ISpatialCell<TObject> GetNode(ref Vector3 center, float radius) {
            ISpatialIndex prefferedIndex = GetPrefferedIndex(ref center,radius);
            return GetNode(ref prefferedIndex);
        }

        public virtual ISpatialCell<TObject> GetNode(ref Vector3 minimum, ref Vector3 maximum) {
            ISpatialIndex prefferedIndex = GetPrefferedIndex(ref minimum,ref maximum);
            return GetNode(ref prefferedIndex);
        }

        public virtual ISpatialIndex GetPrefferedIndex(ref Vector3 position) {
            return new Point3D(position);
        }

        public virtual ISpatialIndex GetPrefferedIndex(ref Vector3 center, float radius) {
            return new Sphere(center, radius);
        }

        public virtual ISpatialIndex GetPrefferedIndex(ref Vector3 min, ref Vector3 max) {
            return new AABox(ref min,ref max);
        }

        public virtual ISpatialCell<TObject> GetNode(ISpatialIndex index) {
            return GetNode(ref index);
        }

        /// <summary>
        /// Returns the first cell on the path from this cell up through its owners whose index
        /// fully contains the query; the walk never descends into other cells. Null means not even
        /// the root contains it.
        /// </summary>
        public virtual ISpatialCell<TObject> GetNode(ref ISpatialIndex index) {
            if (MyIndex.ContainsFully(ref index))
                return this;
            if (_Owner == null) return null;
            return _Owner.GetNode(ref index);
        }


        /// <summary>
        /// The initial capacity is only a size guess: the full count when every group is wanted,
        /// half of it when filtering. An object matches when its CollisionGroup shares at least one
        /// set bit with the mask, so group 0b0101 matches mask 0b0100, and group 0 never matches.
        /// </summary>
        public virtual IEnumerable<TObject> GetObjects(ulong CollisionGroup = ulong.MaxValue) {
            int cap = (CollisionGroup == ulong.MaxValue) ? MyObjects.Count : MyObjects.Count / 2;
            List<TObject> res = new List<TObject>(cap);

            foreach (TObject o in MyObjects) {
                if ((o.CollisionGroup & CollisionGroup) != 0) res.Add(o);
            }
            return res;
        }

        /// <summary>
        /// Writes matches into list from startindex, overwriting existing slots and appending once
        /// past the end, and returns how many were written. Example: a list of 3 items, startindex
        /// 2 and two matches: slot 2 is overwritten, one item is appended, the list grows to 4 and
        /// 2 is returned.
        /// </summary>
        public virtual int GetObjects(List<TObject> list, int startindex, ulong CollisionGroup = ulong.MaxValue) {
            int n = 0;
            foreach (TObject o in MyObjects) {
                if ((o.CollisionGroup & CollisionGroup) != 0) {
                    if (startindex < list.Count)
                        list[startindex] = o;
                    else
                        list.Add(o);
                    ++n; ++startindex;
                }
            }
            return n;
        }

        public virtual int GetObjectCount(ulong CollisionGroup = ulong.MaxValue) {
            int res = 0;
            foreach (TObject o in MyObjects) {
                if ((o.CollisionGroup & CollisionGroup) != 0) {
                    ++res;
                }
            }
            return res;
        }

        /// <summary>
        /// Returns 0 at once when this cell fails Contains for the query, then counts objects that
        /// pass the same mask test as GetObjectCount and whose own index reports Contains for the
        /// query.
        /// </summary>
        public virtual int GetObjectCount(ref ISpatialIndex index, ulong CollisionGroup = ulong.MaxValue) {
            if (!Contains(ref index)) return 0;
            int res = 0;
            foreach (TObject o in MyObjects) {
                if ((o.CollisionGroup & CollisionGroup) != 0) {
                    if (o.SpatialIndex.Contains(ref index)) {
                        ++res;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Without force, the object's own index picks the cell: GetNode finds this cell or an
        /// ancestor, and the call is re-run on that ancestor, which then finds itself and adds with
        /// force. If no cell contains the index, nothing is added. With force, the object is
        /// appended here with no containment check and its Cell is set to this cell.
        /// </summary>
        public virtual void AddObject(TObject obj, bool force = false) {
            if (!force) {
                var node = GetNode(obj.SpatialIndex);
                if (node == this) AddObject(obj, true);
                else if (node != null) node.AddObject(obj, false);
            } else {
                MyObjects.Add(obj);
                obj.Cell = this;
            }
        }

        /// <summary>
        /// The index is assigned first because AddObject places the object by obj.SpatialIndex.
        /// </summary>
        public virtual void AddObject(TObject obj, ref ISpatialIndex index, bool force = false) {
            obj.SpatialIndex = index;
            AddObject(obj, force);
        }

        public virtual bool RemoveObject(TObject obj) {
            if (MyObjects == null) return false;
            return MyObjects.Remove(obj);
        }

        /// <summary>
        /// Returns new cell that contains the object
        /// </summary>
        public virtual ISpatialCell<TObject> MoveObject(TObject obj,ref ISpatialIndex newindex) {
            // When this cell fully contains the new index, the object takes that index and is
            // appended unless it is already in this list. Otherwise the ancestor found by GetNode
            // repeats the call, and because that ancestor fully contains the index, the recursion
            // stops there.
            if (ContainsFully(ref newindex)){
                obj.SpatialIndex = newindex;
                if(!MyObjects.Contains(obj)){
                    AddObject(obj, true);
                }
                return this;
            }else{
                // GetNode can return null when no ancestor contains newindex; null is then returned.
                var ncell = GetNode(newindex);
                if (ncell == null) return null;
                return ncell.MoveObject(obj, ref newindex);
            }
        }


        /// <summary>
        /// Returns null rather than an empty list when no pair is found.
        /// </summary>
        public List<SpatialPair<TObject>> GenerateCollisions(ulong collision = ulong.MaxValue) {
            List<SpatialPair<TObject>> list = new List<SpatialPair<TObject>>();
            int count = GenerateCollisions(list, 0, collision);
            if (count == 0) return null;
            return list;
        }

        /// <summary>
        /// Tests each unordered pair once: j starts after i, so n objects give at most n(n-1)/2
        /// tests, for example 6 for 4 objects, and with 0 or 1 objects the outer loop does not run.
        /// A pair is reported when both objects pass the mask and the first object's index reports
        /// Contains for the second's. Pairs are stored in list the same way GetObjects stores
        /// objects, and the number of pairs is returned.
        /// </summary>
        public virtual int GenerateCollisions(List<SpatialPair<TObject>> list, int startindex, ulong collision = ulong.MaxValue) {
            int count = 0;
            SpatialPair<TObject> spair;
            ISpatialIndex tindex;
            for (int i = 0; i < MyObjects.Count - 1; ++i) {
                if ((MyObjects[i].CollisionGroup & collision) == 0) continue;
                for (int j = i + 1; j < MyObjects.Count; ++j) {
                    if ((MyObjects[j].CollisionGroup & collision) == 0) continue;
                    // Copied to a local because Contains takes the index by ref, and a property
                    // value cannot be passed by ref.
                    tindex = MyObjects[j].SpatialIndex;
                    if (MyObjects[i].SpatialIndex.Contains(ref tindex)) {
                        spair = new SpatialPair<TObject>(MyObjects[i], MyObjects[j]);
                        if (startindex < list.Count) {    // if there is spare space write it there
                            list[startindex] = spair;
                        } else list.Add(spair);
                        ++startindex;
                        ++count;
                    }
                }
            }
            return count;
        }
        #endregion
    }
}
