using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

using VisiMath.Geometry;
using VisiMath.Collisions;


namespace VisiMath.Collisions
{
    /// <summary>
    /// HierarchicalSpatialCell holds references to root node. So it can easily find it's node! WARNING: constructor doesn't provide Root reference! You
    /// should always assign it after creation!
    /// </summary>
    public abstract class HierarchicalSpatialCell<TObject, TSubCell> 
        : SpatialCell<TObject>, IHierarchicalSpatialCell<TObject> 
        where TObject : ISpatialyIndexable 
    {
        /// <summary>
        /// Set only through the Root property. Neither this class nor its constructor assigns it,
        /// so it stays null until the creator sets it.
        /// </summary>
        ISpatialCell<TObject> _Root;
        #region IHierarchicalSpatialCell<TObject> Members

        public abstract int SubNodeCount
        {
            get;
        }

        public abstract ISpatialCell<TObject> GetSubNode(int index);

        /// <summary>
        /// Provides access to the root node. WARNING: it's never assigned by the hierarchical 
        /// node itself! Must be assigned after creation! 
        /// </summary>
        public ISpatialCell<TObject> Root
        {
            get
            {
                return _Root;
            }
            set
            {
                _Root = value;
            }
        }

        /// <summary>
        /// Counts sub-nodes at every depth. Each direct child counts as one, plus its own total.
        /// Example: 2 children, each with 3 leaf cells, gives 2 + 6 = 8.
        /// </summary>
        public virtual int TotalSubNodeCount
        {
            get {
                int res = 0;
                for (int i = SubNodeCount, f = 0; f < i; f++)
                {
                    // count number of sub-nodes

                    ISpatialCell<TObject> cell = GetSubNode(f);
                    IHierarchicalSpatialCell<TObject> hcell = cell as IHierarchicalSpatialCell<TObject>;
                    res++;
                    if (hcell != null)
                    {
                        res += hcell.TotalSubNodeCount;
                    }
                }
                return res;
            }
        }

        public virtual ISpatialIndex GetSubNodeIndex(int index)
        {
            ISpatialCell<TObject> subcell = GetSubNode(index);
            if (subcell == null)
                return null;
            return subcell.Index;
        }

        /// <summary>
        /// Returns sub-node containing a specified index.
        /// </summary>
        public virtual ISpatialCell<TObject> GetSubNode(ref ISpatialIndex index)
        {
            // if it's completely outside of the node returns null
            if (!Contains(ref index))
                return null;

            // go through the subnode to find the one which contains the global position
            for (int i = SubNodeCount, x = 0; x < i; x++)
            {
                ISpatialCell<TObject> subcell = GetSubNode(x);

                IHierarchicalSpatialCell<TObject> hcell = subcell as IHierarchicalSpatialCell<TObject>;
                if (hcell != null)
                {
                    // go deeper into the hierarchy if the subnode contains deeper node
                    ISpatialCell<TObject> res = hcell.GetSubNode(ref index);
                    // A hierarchical child that does not hold the index returns null. The loop
                    // then moves on to the next sibling instead of stopping.
                    if (res != null)
                        return res;
                }
                else
                {
                    // otherwise just check bounding box whether a position is inside!
                    if (subcell.ContainsFully(ref index))
                        return subcell;
                }
            }

            // no subnode contains the index
            return null;
        }

        /// <summary>
        /// Counts total number subs sub-objects overall the hierarchy.
        /// </summary>
        public override int GetObjectCount(ulong CollisionGroup = ulong.MaxValue)
        {
 	        // Counts this cell's own objects first, then adds each sub-node's count. Each sub-node
 	        // recurses through its own override.
 	        int res = base.GetObjectCount(CollisionGroup);
            for (int i = SubNodeCount, f = 0; f < i; f++)
            {
                ISpatialCell<TObject> subcell = GetSubNode(f);
                res += subcell.GetObjectCount(CollisionGroup);
            }
            return res;
        }

        /// <summary>
        /// Counts number of objects for defined index. Shouldn't be used too often for performance consideration.
        /// </summary>
        public override int GetObjectCount(ref ISpatialIndex index, ulong CollisionGroup = ulong.MaxValue)
        {
            int res = base.GetObjectCount(ref index, CollisionGroup);
            for (int i = SubNodeCount, f = 0; f < i; f++)
            {
                ISpatialCell<TObject> subcell = GetSubNode(f);
                res += subcell.GetObjectCount(ref index, CollisionGroup);
            }
            return res;
        }

        public override bool RemoveObject(TObject obj)
        {
            // This cell's own list is checked first. The search stops at the first cell that
            // removes the object, so an object is expected to be filed in one cell only.
            if (base.RemoveObject(obj))
                return true;

            for (int i = SubNodeCount, f = 0; f < i; f++)
            {
                ISpatialCell<TObject> subcell = GetSubNode(f);
                if (subcell.RemoveObject(obj))
                    return true;
            }
 	        return false;
        }

        public override void AddObject(TObject obj, bool force = false)
        {
            // With force, the object goes into this cell's own list without looking for a deeper
            // cell. Otherwise the cell is chosen from the object's SpatialIndex.
            if (force)
            {
                base.AddObject(obj, force);
            }
            else
            {
                ISpatialCell<TObject> cell = GetNode(obj.SpatialIndex);
                if (cell != this && cell != null)
                    cell.AddObject(obj, force);
                else
                    base.AddObject(obj, true);
            }
        }

        public override void AddObject(TObject obj, ref ISpatialIndex index, bool force = false)
        {
            if (!force)
            {
                ISpatialCell<TObject> cell = GetNode(ref index);
                // When GetNode returns this cell or null (the index spans several sub-cells or
                // lies outside them), the object is stored here rather than handed down.
                if (cell != this && cell != null)
                {
                    cell.AddObject(obj, ref index, false);
                    return;
                }
            }
            // The index is written to the object before the forced add, so the stored SpatialIndex
            // matches the cell that holds it.
            obj.SpatialIndex = index;
            AddObject(obj, true);
        }

        public override ISpatialCell<TObject> MoveObject(TObject obj, ref ISpatialIndex newindex)
        {
            // Only objects in this cell's own list are moved here. Any other object is passed to
            // the cell recorded in its Cell property.
            if (MyObjects.Contains(obj))
            {
                ISpatialCell<TObject> newcell = GetNode(newindex);
                if (newcell != this && newcell != null)
                {
                    // The object leaves this list before the forced add into the new cell, so it
                    // is never filed in two lists at once.
                    MyObjects.Remove(obj);
                    obj.SpatialIndex = newindex;
                    newcell.AddObject(obj, true);
                    return newcell;
                }
                obj.SpatialIndex = newindex;
                return this;
            }
            else
            {
                // obj.Cell must hold an ISpatialCell<TObject>. Any other value makes parent null.
                ISpatialCell<TObject> parent = obj.Cell as ISpatialCell<TObject>;
                return parent.MoveObject(obj, ref newindex);
            }
        }

        #endregion

        /// <summary>
        /// Root is not set here and must be assigned by whoever creates the cell.
        /// </summary>
        protected HierarchicalSpatialCell()
            : base(null)
        { }
    }


}
