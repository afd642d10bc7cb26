/*
 * Holds a ray as an origin plus a direction, which the vector constructors, FromDirection,
 * FromTwoPoints, the factory helpers and Transform keep at unit length, so distances along it are
 * in the same units as positions. Point and ray distances and the intersection tests work from
 * Origin and Direction, either directly with dot and cross products or by passing both by ref to
 * MathTools. Overloads that take another IGeometry hand the call to that object. The ray converts
 * only to points or lines, and it reads and writes itself as XML with Origin and Direction child
 * elements.
 */
using System;
using System.Xml;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Infinite ray object
    /// </summary>
	public class Ray : BaseGeometry
	{
        public Vector3 Origin;
        /// <summary>
        /// Distance and TravelTo expect this to be unit length; assigning the public field directly
        /// skips the normalization that FromDirection performs.
        /// </summary>
        public Vector3 Direction;

        public Ray(XmlReader reader)
            : base(reader)
        {
            
        }

        public Ray()
        {
            // Defaults to a ray from the origin along +Z.
            FromDirection(Vector3.Zero, Vector3.UnitZ);
        }

		public Ray(Vector3 ori, Vector3 dir)
        {
            FromDirection(ori, dir);
        }

        public void FromDirection(Vector3 ori, Vector3 dir)
        {
            Origin = ori;
            Direction = dir;
            Direction.Normalize();
        }

        public void FromTwoPoints(Vector3 start, Vector3 second)
        {
            Origin = start;
            // Example: start (1,1,0) and second (4,5,0) give (3,4,0), which normalizes to
            // (0.6,0.8,0).
            second.Substract(ref start);
            Direction = second;
            Direction.Normalize();
        }

        public static Ray CreateFromPoints(Vector3 start, Vector3 second)
        {
            Ray rval = new Ray();
            rval.FromTwoPoints(start, second);
            return rval;
        }

        public static Ray CreateFromDirection(Vector3 ori, Vector3 dir)
        {
            Ray rval = new Ray();
            rval.FromDirection(ori, dir);
            return rval;
        }

		//uses 4x4 affine transform for position, and 3x3 transform for direction!
		public void Transform(ref Matrix4 mat)
		{
			mat.TransformFast(ref Origin);
			mat.TransformNormalFast(ref Direction);
            // Passing the transformed values through FromDirection renormalizes Direction, since
            // the matrix may scale its length.
            FromDirection(Origin, Direction);
		}

        public Vector3 TravelTo(float distance)
        {
            Vector3 rval;
            TravelTo(distance, out rval);
            return rval;
        }

        /// <summary>
        /// Adds Direction times distance to Origin: origin (1,0,0), direction (0,1,0) and distance
        /// 3 give (1,3,0).
        /// </summary>
        public void TravelTo(float distance, out Vector3 rval)
        {
            rval = Origin;
            rval.X += Direction.X * distance;
            rval.Y += Direction.Y * distance;
            rval.Z += Direction.Z * distance;
        }

        public override System.Type PreferredVertexType
        {
            get { return typeof(PositionVertex); }
        }

        public override bool IsPrimitive
        {
            get { return false; }
        }

        public override bool IsContainer
        {
            get { return false; }
        }

        public override Vector3 Center
        {
            get { return Origin; }
        }

        public override float Distance(ref Vector3 pos)
        {
            // This overload never returns NaN, because it measures points behind the origin to
            // Origin instead.
            return Distance(pos, false);
        }

        public float DistanceToLineSegment(ref Vector3 l1,ref Vector3 l2, bool frontOnly = true)
        {
            return MathTools.DistanceRayToLineSegment(ref Origin,ref Direction,ref l1,ref l2,frontOnly);
        }

        /// <summary>
        /// The sign test dots Direction with pos minus Origin, so "in front"
        /// is decided from the ray origin.
        /// </summary>
        public float Distance(Vector3 pos, bool frontOnly = true)
        {
            Vector3 rel = pos;
            rel.Substract(ref Origin);
            float dotted = Direction.Dot(ref rel);
            // A negative dot means pos lies behind the origin. With frontOnly the result is NaN;
            // otherwise the distance to Origin itself is used.
            if(dotted < 0)
            {
                if (frontOnly)
                {
                    return float.NaN;
                }
                return Origin.Distance(ref pos);
            }
            // pos becomes Origin − pos, and its cross product with the unit Direction has the
            // perpendicular distance as its length. Example: origin (0,0,0), direction (1,0,0) and
            // pos (3,4,0) give a cross with (-3,-4,0) of (0,0,-4), length 4.
            pos.Mul(-1);
            pos.Add(ref Origin);
            return Direction.Cross(ref pos).Length;
        }

        public override float Distance(Ray ray, bool frontOnly = false)
        {
            // The other ray's origin and direction are passed first, then this ray's.
            return MathTools.DistanceTwoRays(ref ray.Origin,ref ray.Direction,ref Origin,ref Direction,frontOnly);
        }

        public override float Distance(IGeometry obj)
        {
            return obj.Distance(this, false);
        }

        public override bool Intersects(Ray ray)
        {
            // Requires an exact 0.0 from the front-only distance, so rays that miss by rounding
            // error do not count.
            if (Distance(ray, true) == 0.0f)
                return true;
            else 
                return false;
        }

        public override bool Intersects(IGeometry obj)
        {
            return obj.Intersects(this);
        }

        public override bool ContainsPosition(Vector3 pos)
        {
            // Only an exact zero distance counts; points behind the origin give NaN, which never
            // equals 0.
            if(Distance(pos,true)==0)
            {
                return true;
            }
            return false;
        }

        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float dist;
            Vector3 result;

            if(MathTools.IntersectionTwoRays(ref obj.Origin,ref obj.Direction,ref Origin,ref Direction,out dist,out result))
            {
                // As in the mesh version, inters.Distance holds the best so far, and only a nearer
                // crossing replaces it.
                if(dist<inters.Distance)
                {
                    inters.Distance = dist;
                    inters.IntersectionPoint = result;
                    inters.GeoObject = this;
                    return true;
                }
            }
            return false;
        }

        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            float fraction;
            // fraction is the solver's parameter along the tested ray; it is scaled by maxdistance
            // below.
            float dist = MathTools.DistanceTwoRays(ref ray.Origin, ref ray.Direction, ref Origin, ref Direction, out fraction, true);
            if (float.IsNaN(dist))
                return -1;
            // The result is -1 when the closest approach is undefined or farther than radius;
            // otherwise, with fraction 0.2 and maxdistance 50, the result is 10.
            if (dist > radius)
                return -1;
            return fraction * maxdistance;
        }

        public override PrimitiveTypes PreferredPrimitive
        {
            get
            {
                return PrimitiveTypes.LineList;
            }
        }

        public override IGeometry ConvertToPrimitive(System.Type VertexType, PrimitiveTypes primType, float quality = 0, int vertexlimit = 0)
        {
            // Only LineList and PointList are produced; any other primitive type returns null.
            switch (primType)
            {
                case PrimitiveTypes.LineList:
                    return ToLines(VertexType, quality, vertexlimit);
                case PrimitiveTypes.PointList:
                    return ToPoints(VertexType, quality, vertexlimit);
            }
            return null;
        }

        public override Point3DList ToPoints(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            Point3DList rval = new Point3DList(VertexType, 100);
            // Samples 100 points by passing i from 0 to 99 as the distance to
            // Vector3.MoveInDirection from Origin.
            for (int i = 0; i < 100; i++)
            {
                rval.Vertices[i] = rval.Vertices[i].CreateNew(Vector3.MoveInDirection(ref Origin,ref Direction,i));
            }
            return rval;
        }

        public override LineList ToLines(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            LineList rval = new LineList(VertexType, 2);
            rval.Vertices[0] = rval.Vertices[0].CreateNew(Origin);
            // The ray is output as one segment from Origin to the point 10000 along Direction.
            rval.Vertices[1] = rval.Vertices[1].CreateNew(Vector3.MoveInDirection(ref Origin, ref Direction,10000));
            return rval;
        }

        public override TriangleList ToTriangles(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            //can't create triangle list from 1 dimensional object LOL!
            return null;
        }

        public override IndexedMesh ToIndexedMesh(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            //can't create from 1 dimensional object LOL!
            return null;
        }


        public override void ReadXml(XmlReader reader)
        {
            // The type attribute must equal the runtime class name that WriteXml stores, or
            // ArgumentException is thrown.
            if (reader["type"] != GetType().Name) throw new ArgumentException("IGeometry:ReadXML - wrong xml node type!");
            // Origin and Direction may come in either order, and other start elements are ignored;
            // the loop returns at the first node that is not a start element. Direction is read as
            // stored and is not renormalized.
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Origin")
                    {
                        Origin.ReadXml(reader);
                    }
                    else if (reader.Name == "Direction")
                    {
                        Direction.ReadXml(reader);
                    }
                }
                else
                    return; //read ended
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            // The attribute is written before the child elements, because XmlWriter accepts
            // attributes only while the element has no content yet.
            writer.WriteAttributeString("type", GetType().Name);
            writer.WriteStartElement("Origin");
            Origin.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Direction");
            Direction.WriteXml(writer);
            writer.WriteEndElement();
        }

        public override IGeometry GetCopy()
        {
            // The copy goes through the vector constructor, so Direction is renormalized.
            return new Ray(Origin, Direction);
        }
    }
}
