/*
 * Divides an axis-aligned XY rectangle around Center into SizeX by SizeY equal cells, and maps
 * points and boxes to the single cell that holds them. Every lookup goes through
 * TransformPosition. A point outside the grid, or a box that spans more than one cell, maps to the
 * grid itself. HierarchicalSpatialCell's AddObject with an explicit index routes through GetNode,
 * so an object that fits no single cell is force-added to the grid. Z only bounds MyIndex and
 * never affects the cell mapping.
 */
using System;
using System.Diagnostics;
using VisiMath.Collisions;
using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    public class Grid2D<TObject, TGridCell> : HierarchicalSpatialCell<TObject, TGridCell> where TObject : ISpatialyIndexable where TGridCell : ISpatialCell<TObject>
    {
        int SizeX, SizeY;
        float ScaleX, ScaleY;
        /// <summary>
        /// Cached reciprocals, so TransformPosition multiplies rather than divides.
        /// </summary>
        float InvScaleX, InvScaleY;
        Vector3 Center;
        TGridCell[,] Cells;


        public Grid2D(int sizex, int sizey, Vector3 center, float scalex, float scaley) : this(sizex, sizey, center, scalex, scaley, float.NegativeInfinity, float.PositiveInfinity)
        {

        }

        public Grid2D(int sizex, int sizey, Vector3 center, float scalex, float scaley, float floor, float ceiling)
        {
            Debug.Assert(sizex > 0, "Can't create grid with zero X size!");
            Debug.Assert(sizey > 0, "Can't create grid with zero X size!");


            Debug.Assert(scalex > 0, "Can't create grid with zero X size!");
            Debug.Assert(scaley > 0, "Can't create grid with zero X size!");

            // Entries start at TGridCell's default value; no cell objects are created here.
            Cells = new TGridCell[sizex, sizey];
            SizeX = sizex;
            SizeY = sizey;
            InvScaleX = 1 / scalex;
            InvScaleY = 1 / scaley;
            ScaleX = scalex;
            ScaleY = scaley;

            Center = center;

            // Bounds are Center ± half the grid's extent in X and Y, and floor to ceiling in Z;
            // Center.X 10, SizeX 4, ScaleX 2 gives X 6 to 14.
            Vector3 mysize = new Vector3(center.X - 0.5F * sizex * scalex, center.Y - 0.5F * sizey * scaley, floor);
            Vector3 maxsize = new Vector3(center.X + 0.5F * sizex * scalex, center.Y + 0.5F * sizey * scaley, ceiling);
            MyIndex = new AABox(ref mysize, ref maxsize);
        }

        #region ISpatialCell<TObject> Members

        /// <summary>
        /// Returns the grid itself, not null, when X or Y is outside the grid; Z is never checked.
        /// </summary>
        public override ISpatialCell<TObject> GetNode(ref Vector3 position)
        {
            int x, y;
            if (!TransformPosition(position, out x, out y))
                return this;

            return Cells[x, y];
        }

        public override ISpatialCell<TObject> GetNode(ref Vector3 center, float radius)
        {
            Vector3 mins = new Vector3(ref center);
            mins.X -= radius;
            mins.Y -= radius;

            Vector3 maxs = new Vector3(ref center);
            maxs.X += radius;
            maxs.Y += radius;

            return GetNode(ref mins, ref maxs);
        }

        /// <summary>
        /// Cells are axis-aligned rectangles, so two corners in one cell put the whole box in it.
        /// With the grid above and the same Y cell, X 12.5 and 13.5 both give i 3 and select that
        /// cell, while X 11.5 and 13.5 give 2 and 3, so the grid is returned.
        /// </summary>
        public override ISpatialCell<TObject> GetNode(ref Vector3 minimum, ref Vector3 maximum)
        {
            int x1, y1, x2, y2;
            bool check1 = TransformPosition(minimum, out x1, out y1);
            bool check2 = TransformPosition(maximum, out x2, out y2);
            if (check1 && check2 && x1 == x2 && y1 == y2)
                return Cells[x1, y1];
            return this;
        }

        public override ISpatialCell<TObject> GetNode(ref ISpatialIndex index)
        {
            AABox box = index.AsBox;
            return GetNode(ref box.Minimum, ref box.Maximum);
        }



        /// <summary>
        /// Cell index is the offset from the grid's low corner divided by the cell size, rounded
        /// down. Example: Center.X 10, ScaleX 2, SizeX 4, X 13 gives 3.5, so i is 3.
        /// </summary>
        protected bool TransformPosition(Vector3 position, out int i, out int j)
        {
            // position is a struct copy, so changing it leaves the caller's value alone.
            position -= Center;

            position.X *= InvScaleX;
            position.Y *= InvScaleY;

            // Adding half the size shifts the origin to the low corner. A point exactly on the max
            // edge (X 14 above) gives i 4, which equals SizeX, so it counts as outside.
            i = (int)Math.Floor(position.X + 0.5F * SizeX); j = (int)Math.Floor(position.Y + 0.5F * SizeY);

            if (i < 0 || i >= SizeX || j < 0 || j >= SizeY)
                return false;
            return true;
        }


        #endregion

        #region IHierarchicalSpatialCell<TObject> Members

        public override int SubNodeCount
        {
            get
            {
                return SizeX * SizeY;
            }
        }

        public override ISpatialIndex GetSubNodeIndex(int index)
        {
            int x, y;
            if (!GetNodeIndex(index, out x, out y))
                return null;
            return Cells[x, y].Index;
        }

        /// <summary>
        /// The flat index is row-major with X varying fastest, index = j * SizeX + i; SizeX 4 and
        /// index 9 give i 1, j 2.
        /// </summary>
        protected bool GetNodeIndex(int index, out int i, out int j)
        {
            j = index / SizeX;
            i = index % SizeX;
            if (j >= SizeY)
                return false;
            return true;
        }

        public override ISpatialCell<TObject> GetSubNode(int index)
        {
            int x, y;
            if (!GetNodeIndex(index, out x, out y))
                return null;
            return Cells[x, y];
        }
        
        /// <summary>
        /// Grid2D always finds deepest node. Since there's no difference in performance it's useless to actually use this method! Just call GetNode directly.
        /// </summary>
        public override ISpatialCell<TObject> GetSubNode(ref ISpatialIndex index)
        {
            return GetNode(ref index);
        }

        #endregion

    }
}
