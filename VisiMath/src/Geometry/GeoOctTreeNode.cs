using System;
using System.Collections.Generic;
using System.Linq;
using VisiMath.Collisions;
namespace VisiMath.Geometry
{
    #region GeoOctTreeNode
   /// <summary>
   /// One cube of the octree, with its lower corner at Corner and edge length Size. Children are
   /// stored in Nodes by octant index, where bit 0 is +X, bit 1 is +Y and index 4 and up is +Z.
   /// Triangles are kept in the smallest node whose cube fully holds their bounding box.
   /// </summary>
   public class GeoOctTreeNode
    {
        GeoOctTreeNode[] Nodes;
        GeoOctTreeNode Parent;
        GeoOctTree Master;
        List<IGeometry> GeoObjects;
        List<ColTriangle> Triangles;
        Vector3 Corner;
        float Size;
        /// <summary>
        /// Stays true until a triangle is stored here directly. Queries use it to skip the
        /// per-triangle loop, and children being present does not clear it.
        /// </summary>
        bool Empty = true;
        public GeoOctTreeNode(GeoOctTree master, GeoOctTreeNode parent, Vector3 corner, float size)
        {
            this.Master = master;
            this.Parent = parent;
            Nodes = new GeoOctTreeNode[8];
            GeoObjects = new List<IGeometry>();
            Triangles = new List<ColTriangle>();
            this.Corner = corner;
            this.Size = size;
        }

        public void Add(IndexedMesh mesh, Transformation trans = null)
        {
            TriangleList tlist = mesh.ToTriangles(0);
            Add(tlist, trans);
        }

        public void Add(TriangleList tlist, Transformation trans = null)
        {
            Vector3[] pos = tlist.GetAllPositions();
            if (trans != null)
                trans.TransMatrix.TransformFast(pos);

            Add(pos);
        }




        public void Add(Vector3[] vertices)
        {
            // Vertices are read as consecutive triples. Any one or two leftover vertices past the
            // last full triple are ignored.
            int trianglecount = vertices.Length / 3;
            for (int i = 0; i < trianglecount; i++)
            {
                ColTriangle tri = new ColTriangle();
                tri.Construct(ref vertices[i * 3], ref vertices[i * 3 + 1], ref vertices[i * 3 + 2]);
                AddTriangle(ref tri);
            }
            
        }

        /// <summary>
        /// add a triangle
        /// Fullly subdivides to the end and fills all placeholder
        /// </summary>
        /// <param name="ct"></param>
        public void AddTriangle(ref ColTriangle ct)
        {
            Vector3 min = Vector3.Minimum(ref ct.Points[0], ref ct.Points[1], ref ct.Points[2]);
            Vector3 max = Vector3.Maximum(ref ct.Points[0], ref ct.Points[1], ref ct.Points[2]);

            // The walk may grow the tree upward when the box lies outside this node, so the node
            // returned can be an ancestor or a new root.
            GeoOctTreeNode node = this.GetNode(ref min, ref max, true, 0, true, 0);
            
            node.ForceAddTriangle(ref ct);


        }


        public void ForceAddTriangle(ref ColTriangle tri)
        {
            Triangles.Add(tri);
            Empty = false;
        }



        #region Assist Functions
        /// <summary>
        /// check if the Node contains the given bounding box
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public bool ContainsFully(ref Vector3 min, ref Vector3 max)
        {
            return MathTools.ContainsFully(ref Corner, Size, ref min, ref max);
        }

        /// <summary>
        /// check if the node contains the sphere
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        public bool Contains(ref Vector3 center, float radius)
        {
            return MathTools.Intersects(ref center, radius, ref Corner, Size);
        }

        #endregion // Assist Functions

        #region Query


        #region intersections
        /// <summary>
        /// Adds contactcollisions to pre existing list, starting at given index to a maximum
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public int AddMyContactCollision(ref Vector3 center, float radius, List<CollisionInfo> list, int index, int limit = 0, bool dontcheck = false)
        {
            // With dontcheck set the caller has already tested the sphere against this cube, so
            // the test is skipped.
            if (!dontcheck)
                if (!Contains(ref center, radius))
                    return 0;
            // A limit of zero means there is no cap.
            if (limit == 0)
                limit = int.MaxValue;
            int add = 0;
           
            for (int i = 0; i < Triangles.Count; i++)
            {
                // No more hits are written once limit is reached.
                if (add >= limit)
                    return add;
                // Hits are written into CollisionInfo objects that already exist in the list, and
                // the list is never grown. Running out of slots ends the scan early.
                if (index == list.Count)
                    return add;
                Vector3 pos; float pen;
                if (Triangles[i].IntersectionSphere(ref center, radius, out pos, out pen))
                {
                    // The CollisionInfo in the slot is changed in place rather than replaced. Its
                    // fields can only be written this way if CollisionInfo is a reference type.
                    CollisionInfo ci = list[index];
                    ci.ContactNormal = Triangles[i].Normal;
                    ci.ContactPoint1 = pos;
                    ci.Penetration = pen;
                    // Index is this node's own triangle index, not a position in the whole tree.
                    ci.Index = i;
                    ci.UserData = Triangles[i].UserData;
                    add++;
                    index++;

                }
            }
            return add;
        }

        /// <summary>
        /// Starts travelling down to adds contactcollisions to pre existing list, starting at given index to a maximum
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="list"></param>
        /// <param name="index"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public int AddContactCollisionDownWard(ref Vector3 center, float radius, List<CollisionInfo> list, int index, int limit = 0)
        {
            if (!Contains(ref center, radius))
                return 0;
            // A limit of zero means there is no cap.
            if (limit == 0)
                limit = int.MaxValue;
            int add = 0;
            if (!Empty)
                add = AddMyContactCollision(ref center, radius, list, index, limit,false);

            if (add >= limit)
                return add;
            index += add;
            // From here on, limit holds the remaining budget, and index is the next free slot
            // handed to the children.
            limit -= add;
            for (int i = 0; i < 8; i++)
            {
                var node = Nodes[i];
                if (node != null)
                {
                    int toadd = node.AddContactCollisionDownWard(ref center, radius, list, index, limit);
                    add += toadd;
                    index += toadd;
                    limit -= toadd;
                    // limit counts only what is left, so the walk stops once it is used up.
                    if (limit <= 0)
                        return add;
                }


            }
            return add;
        }

       /// <summary>
       /// Adds contactcollisions starting at Parent
       /// </summary>
       /// <param name="center"></param>
       /// <param name="radius"></param>
       /// <param name="list"></param>
       /// <param name="index"></param>
       /// <param name="limit"></param>
       /// <returns></returns>
        public int AddContactCollision(ref Vector3 center, float radius, List<CollisionInfo> list, int index,int limit = 0)
        {
            if (limit == 0)
                limit = int.MaxValue;

            // Only this node and its descendants are searched.
            int add=AddContactCollisionDownWard(ref center, radius, list, index,limit);
            if (add > limit)
                return add;
            limit -= add;

            //Parent covers this node and will be checked automatically
            if (Parent == null)
                return add;

            return add;


        }

        #endregion // Intersections


        #region RayCast



        /// <summary>
        /// Raycast compared with the technical information
        /// </summary>
        /// <param name="Origin"></param>
        /// <param name="Direction"></param>
        /// <returns></returns>
        public float MyRayCast(Vector3 Origin, Vector3 Direction)
        {
            float inters=float.PositiveInfinity;
            for (int i = 0; i < Triangles.Count; i++)
            {
                float hit = Triangles[i].RayIntersection(ref Origin, ref Direction);
                // The nearest hit wins. Triangles that miss are assumed to return a value no
                // smaller than a real hit, such as infinity.
                inters = MathTools.Min(inters, hit);
            }
            return inters;
        }


        /// <summary>
        /// does the node contain the Positon?
        /// </summary>
        /// <param name="origin"></param>
        /// <returns></returns>
        public bool ContainsPos(ref Vector3 origin)
        {
            // The test is inclusive on both faces, so a point lying on a shared face belongs to
            // both neighbours.
            if (origin.X < Corner.X || origin.X > Corner.X + Size)
                return false;
            else if (origin.Y < Corner.Y || origin.Y > Corner.Y + Size)
                return false;
            else if (origin.Z < Corner.Z || origin.Z > Corner.Z + Size)
                return false;
            return true;
        }



        /// <summary>
        /// does the node contain the Postion
        /// </summary>
        /// <param name="position"></param>
        /// <param name="downonly"></param>
        /// <returns></returns>
        public GeoOctTreeNode GetNode(ref Vector3 position, bool downonly=false)
        {
            // With downonly false, a point outside this cube is passed up to the parent until some
            // ancestor holds it. With downonly true, the method returns null instead.
            if (!ContainsPos(ref position))
            {
                if (!downonly)
                {
                    if (Parent != null)
                        return Parent.GetNode(ref position, false);
                }
                return null;
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    var node = Nodes[i];
                    if (node != null)
                    {
                        var abc = node.GetNode(ref position, true);
                        if (abc != null)
                            return abc;
                    } 
                }
                // No child holds the point, so this node is the deepest one that does.
                return this;
            }
        }



        /// <summary>
        /// Returns the ray distance to the nearest hit in the Tree
        /// </summary>
        /// <param name="Origin"></param>
        /// <param name="Direction"></param>
        /// <returns></returns>
        public float RayCast(Vector3 Origin, Vector3 Direction, bool starting = true)
        {
            if (starting)
            {
                // The search starts from the deepest node holding the origin, so only triangles
                // near the origin are tested first.
                var node = GetNode(ref Origin, false); //cheap function now
                if (node == null)
                    return float.PositiveInfinity;
                else
                    return node.RayCast(Origin, Direction, false);
            }
            else
            {
                // On later levels the origin has been moved forward along the ray, so it may now
                // lie outside this node.
                if (!ContainsPos(ref Origin))
                    return float.PositiveInfinity;
                float inters = float.PositiveInfinity;
                if (!Empty)//quick-check
                    inters = MyRayCast(Origin, Direction);
                // Any hit in this node is returned at once. Its distance is measured from the
                // moved origin, not from the ray's first origin.
                if (inters < float.PositiveInfinity)
                    return inters;
                if (Parent == null) //nothing found, didnt hit
                    return inters;
                // With no hit here, the origin steps forward by this node's Size along Direction.
                // The search then starts again from the parent with starting left at true, so the
                // new origin is located anew. Descendant triangles are never tested here. For
                // example, Size 4 and Direction (1,0,0) move the origin by 4 along X.
                Origin.AddScaled(ref Direction, Size);
                return Parent.RayCast(Origin, Direction);
            }
        }


        
        


        #endregion // raycasts

        #region tradicional
        /// <summary>
        /// gets the node that contains the given perimeter or parent if not
        /// </summary>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <param name="createnew"></param>
        /// <returns></returns>
        public GeoOctTreeNode GetNode(ref Vector3 center, float radius,
            bool createnew = true, float sizelimit = 0,
            bool createnewboss = true,float bosssizelimit = 0) 
        {
            // The sphere is replaced by the cube that bounds it: center ± radius on each axis.
            Vector3 min = center;
            Vector3 max = center;
            max.Add(radius, radius, radius);
            min.Substract(radius, radius, radius);
            return GetNode(ref min, ref max, createnew, sizelimit, createnewboss, bosssizelimit);
        }

        /// <summary>
        /// gets the node that contains the given perimeter or parent if not
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="createnew"></param>
        /// <returns></returns>
        public GeoOctTreeNode GetNode(ref Vector3 min, ref Vector3 max,
            bool createnew = true,float sizelimit = 0,
            bool createnewboss=true,float bosssizelimit=0) 
        {
            float size;
            if (ContainsFully(ref min, ref max))
            {
                // For example, with Corner (0,0,0) and Size 8, child 5 has its corner at (4,0,4)
                // and a Size of 4.
                size = Size / 2; //new half size
                int i = 0;
                for (; i < 8; i++)
                {
                    Vector3 newcorner = Corner;
                    if (i > 3)//upperhalf -> z
                        newcorner.Z += size;
                    switch (i % 4)
                    {
                        case 1:
                            newcorner.X += size; break;
                        case 2:
                            newcorner.Y += size; break;
                        case 3:
                            newcorner.X += size;
                            newcorner.Y += size; break;
                    }
                    if (MathTools.ContainsFully(ref newcorner, size, ref min, ref max))
                    {//falls in einen Octnode

                        if (Nodes[i] != null)
                        {
                            //child exists ask it
                            return Nodes[i].GetNode(ref min, ref max, createnew, sizelimit);
                        }
                        else
                        {
                            if (createnew)//none created
                            {
                                // A new child is made only while its half size stays above
                                // sizelimit. With the default of 0 the tree keeps splitting until
                                // the box no longer fits in any one octant.
                                if (size > sizelimit)// node dont have to much info or is to small
                                {
                                    GeoOctTreeNode newnode = new GeoOctTreeNode(Master,this, newcorner, size);  //does by itself: Master, parent, corner, size
                                    Nodes[i] = newnode;
                                    return newnode.GetNode(ref min, ref max, createnew, sizelimit);
                                }
                            }
                        }
                    }
                }
                //our own data
                return this;
            }
            else//does not fit in our parent, forward to parent
            {
                if (Parent == null) //fits into none, so build a new high octtree
                {
                    if (createnewboss)
                    {
                        // A new root doubles the size. It grows toward negative coordinates on
                        // every axis where min lies below this corner, and grows positive on the
                        // others. This node becomes the child at the matching octant index.
                        if (bosssizelimit == 0 || this.Size * 2 < bosssizelimit)
                        {
                            Vector3 bosscorner = Corner;
                            int index = 0;
                            for (int i = 0; i < 3; i++)
                                if (min[i] < Corner[i])
                                {
                                    bosscorner[i] -= Size;
                                    index += (1 << i); //left side treed
                                }
                            GeoOctTreeNode boss = new GeoOctTreeNode(Master, null, bosscorner, Size * 2);
                            boss.Nodes[index] = this;
                            Parent = boss;
                            // Master.TopNode is moved up each time the tree grows, so the root is
                            // always the newest top.
                            Master.TopNode = boss;
                            
                        }
                    }
                    else
                        return this;
                }
                // For a new root with createnewboss set, the walk goes on from it. Growth repeats
                // until a root holds the box, or until bosssizelimit stops it, and then this
                // node is returned.
                if (Parent == null)
                    return this;
                return Parent.GetNode(ref min, ref max, createnew, sizelimit, createnewboss, bosssizelimit);
            }
        }
        #endregion // tradicinal
        #endregion // Query
    }
    #endregion // GeoOctTreeNode
}
