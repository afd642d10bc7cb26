/*
 * Models a cylinder as a segment from Bottom to Top with a radius, and answers distance,
 * containment and sweep queries against it. Setting either end runs Recalc, which caches the
 * centre, the axis vector, its length and the unit axis. The point, ray and segment distances
 * subtract the radius only when the helper's axis parameter p lies in [0, 1]. ReadXml reads the
 * child names and type attribute that WriteXml writes, then calls Recalc.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using VisiMath.Collisions;
namespace VisiMath.Geometry
{
    /// <summary>
    /// Describes a cylinder connecting to endpoitns
    /// </summary>
    public class Cylinder:BaseGeometry,IVolumetric,IGeometry,IXmlSerializable,IConvexObject
    {
        // public
        /// <summary>
        /// start or bottom end of Cylinder
        /// </summary>
        public Vector3 Bottom
        {
            get { return _Bottom; }
            // Each end setter reruns Recalc, so Center, Length and the axis stay in step with the
            // ends.
            set { _Bottom = value; Recalc(); }
        }
        /// <summary>
        /// end or top of cylinder
        /// </summary>
        public Vector3 Top
        {
            get { return _Top; }
            set { _Top = value; Recalc(); }
        }

        public float Length
        {
            get
            {
                return _Length;
            }
        }


        public float Radius
        {
             get { return _Radius; }
             // No Recalc is needed here, because no cached field depends on the radius; Volume and
             // the distance methods read _Radius when called.
             set { _Radius = value; }
        }

        // protected 

        /// <summary>
        /// Direction from bottom to top
        /// </summary>
        protected Vector3 Direction;
        protected Vector3 Normal;
        protected float _Length;

        /// <summary>
        /// The centre is the midpoint of the ends, Direction keeps the length _Length, and Normal
        /// is Direction scaled by 1/_Length. With equal ends, _Length is 0 and that factor is
        /// infinite in float arithmetic.
        /// </summary>
        protected void Recalc()
        {
            _Center = _Top + _Bottom;
            _Center.Mul(0.5f);
            Direction = _Top -  _Bottom;
            _Length = Direction.Length;
            Normal = new Vector3(ref Direction, 1/_Length);
        }

         /// <summary>
         /// The defaults give a unit-length cylinder of radius 1 along Z, centred on the origin.
         /// </summary>
         protected Vector3 _Bottom =new Vector3(0,0,-0.5f);
         protected Vector3 _Top =new Vector3(0,0,0.5f);
         protected Vector3 _Center = new Vector3(0, 0, 0);
         protected float _Radius = 1.0f;

        /// <summary>
        /// The fields are assigned directly, bypassing the setters, so Recalc must follow to set
        /// the cached values.
        /// </summary>
        public Cylinder(Vector3 start, Vector3 end, float rad)
        {
            _Bottom = start;
            _Top = end;
            Radius = rad;
            Recalc();
        }

        /// <summary>
        /// This body does not call Recalc; Direction, Normal and _Length are set only if ReadXml
        /// runs.
        /// </summary>
        public Cylinder(XmlReader reader):base(reader)
        {

        }

        public Cylinder()
        {
             Recalc();
        }

        #region IGeometry Xml

        public override bool IsPrimitive
        {
            get { return false; }
        }

        public override Vector3 Center
        {
            get { return _Center; }
        }

        public override bool IsContainer
        {
            get { return false; }
        }
        #endregion // IGeometry

        #region Distances
        /// <summary>
        /// The radius is subtracted, clamped at 0, only for p in [0, 1]. A point 3 units beside the
        /// middle of a radius-1 cylinder gives 2, and a point inside the radius gives 0. Outside
        /// that range, the helper's distance is returned unchanged.
        /// </summary>
        public override float Distance(ref Vector3 pos)
        {
            float p;
            float dist = MathTools.DistanceVectorLineSegment(ref _Top, ref _Bottom, ref pos, out p);
            if (p < 0 || p > 1) 
                return dist;
            return MathTools.ClampMin(dist - _Radius, 0);
        }

        /// <summary>
        /// A NaN from the helper is returned before p is checked; otherwise the point-distance rule
        /// applies.
        /// </summary>
        public override float Distance(Ray ray, bool frontOnly=false)
        {
            float p;
            float dist = MathTools.DistanceRayToLineSegment(ref ray.Origin, ref ray.Direction, ref _Top, ref _Bottom, out p,frontOnly);
            if (float.IsNaN(dist))
                return float.NaN;
            if (p < 0 || p > 1) 
                return dist;
            return MathTools.ClampMin(dist - _Radius, 0);
        }

        /// <summary>
        /// Only p, the axis parameter, decides whether the radius is subtracted; u is not used.
        /// </summary>
        public override float DistanceLineSegment(ref Vector3 pos1,ref Vector3 pos2)
        {
            float p, u;
            float dist = MathTools.DistanceTwoLineSegments(ref _Top, ref _Bottom,ref pos1,ref pos2, out p, out u);
            if (p < 0 || p > 1) 
                return dist;
            return MathTools.ClampMin(dist - _Radius, 0);
        }

        /// <summary>
        /// Unlike the point and segment distances, this subtracts the radius without checking where
        /// along the axis the closest point lies.
        /// </summary>
        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            float dist = MathTools.DistanceLineSegmentTriangle(ref _Top, ref _Bottom, ref pos1, ref pos2, ref pos3);

            // could go other way around...

            return MathTools.ClampMin(dist - _Radius, 0);

        }

        /// <summary>
        /// The quad is split along the p1–p3 diagonal, so the corners must be given in order around
        /// it; the smaller of the two distances wins.
        /// </summary>
        public override float DistanceQuad(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 p4)
        {
            float dist1 = DistanceTriangle(ref p1, ref p2, ref p3);
            float dist2 = DistanceTriangle(ref p3, ref p4, ref p1);
            if (dist1 < dist2)
                return dist1;
            return dist2;
        }


        /// <summary>
        /// Any touch or overlap with the sphere gives 0.
        /// </summary>
        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            float dist = Distance(ref center);
            return MathTools.ClampMin(dist - radius, 0);
        }

        public override bool ContainsPosition(Vector3 pos)
        {
            if (Distance(ref pos) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// not supported for cylinders
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="inters"></param>
        /// <returns></returns>
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            // This always reports no hit and leaves inters untouched.
            return false;
        }


        /// <summary>
        /// Does a Sweep Test on the Primitive with the geometry
        /// Returns distance where geometry will hit this Primitive assuming that primitive doesnt moves
        /// </summary>
        /// <param name="radius"></param>
        /// <param name="ray"></param>
        /// <param name="maxdistance"></param>
        /// <returns></returns>
        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            //one corner
            Vector3 heading = ray.Origin;
            // end is Direction scaled by maxdistance and added to Origin. The swept segment
            // therefore runs from Origin to that position.
            Vector3 end = ray.Origin + new Vector3(ref ray.Direction, maxdistance);
            // The moving sphere sweeps the segment from Origin to end. Its gap to the axis always
            // loses the moving radius, and loses _Radius only when p lies in [0, 1].
            float p,u;
            //two ray
            float dist = MathTools.DistanceTwoLineSegments(ref _Top, ref _Bottom, ref heading, ref end, out p, out u) - radius;
            //check center
            if (p >= 0 && p <= 1) 
                dist -= _Radius;//if not it. will allready be ok
            // Negative values are clamped to 0.
            dist = MathTools.ClampMin(dist, 0);
            // A gap of 0 means contact. u, the parameter on the swept segment at closest approach,
            // scales maxdistance: u 0.4 with maxdistance 10 gives 4. Otherwise the method returns
            // -1.
            if (dist == 0)
            {
                //good
                return u * maxdistance ;
            }
            return -1;

        }



        #endregion // Distances

        #region Meta


        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.TriangleList; }
        }

        public override Type PreferredVertexType
        {
            get { return typeof(NormalVertex); }
        }

        public override Point3DList ToPoints(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            TriangleList tlist = ToTriangles(vertextype, quality, vertexlimit);
            return tlist.ToPoints();
        }

        public override LineList ToLines(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            TriangleList tlist = ToTriangles(vertextype, quality, vertexlimit);
            return tlist.ToLines();

        }
        public override TriangleList ToTriangles(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            return null;
        }

        public override IndexedMesh ToIndexedMesh(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            TriangleList tlist = ToTriangles(vertextype, quality, vertexlimit);
            return tlist.ToIndexedMesh();
        }

        #endregion //Meta

        #region Xml

        /// <summary>
        /// The type attribute must equal this class's name, or an ArgumentException is thrown.
        /// Bottom, Top and Radius children are read, other names are skipped, and the loop stops at
        /// the first non-start node; Recalc then rebuilds the cached fields.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            //start tag already read
            if (reader["type"] != this.GetType().Name)
                throw new ArgumentException("IGeometry:ReadXML - wrong xml node type!");
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Bottom")
                    {
                        _Bottom.ReadXml(reader);
                    }
                    else if (reader.Name == "Top")
                    {
                        _Top.ReadXml(reader);
                    }
                    else if (reader.Name == "Radius")
                    {
                        _Radius = XMLHelper.ReadAsFloat(reader);
                    }
                }
                else
                    break;
            }
            Recalc();
        }

        /// <summary>
        /// The type attribute must precede the child elements, because attributes cannot follow
        /// content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            //start element should be written

            writer.WriteAttributeString("type", this.GetType().Name);
            _Bottom.WriteXml(writer,"Bottom");
            _Top.WriteXml(writer,"Top");
            XMLHelper.WriteFloat(writer, "Radius", Radius);
        }
        #endregion
        #region Copying
        /// <summary>
        /// Gets back a copy of this object
        /// </summary>
        /// <returns></returns>
        public override IGeometry GetCopy()
        {
            // The main constructor runs Recalc, so the copy derives its own cached fields.
            return new Cylinder(_Bottom, _Top, Radius);
        }
        #endregion // Copying

        public float Volume
        {
            // Computed as πr²L from the cached length; the defaults give π ≈ 3.14.
            get { return MathTools.Pi * _Radius * _Radius * _Length; }
        }




        #region IConvexObject Member

        public ConvexObjectType BaseType
        {
            get { return ConvexObjectType.Implicit; }
        }

        /// <summary>
        /// Reports no vertices; GetVertex returns a default Vector3 for any index.
        /// </summary>
        public int VertexCount
        {
            get { return 0; }
        }

        public void GetVertex(int index, out Vector3 vertex)
        {
            vertex = new Vector3();
        }

        public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
        {
            vertex = new Vector3();
        }
        #endregion
    }
}
