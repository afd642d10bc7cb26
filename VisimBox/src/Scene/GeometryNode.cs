/*
 * Scene node that holds a geometry object and turns it into a render mesh through the engine's
 * MeshMan. The mesh is built at the requested quality and vertex type, and only when
 * UpdateRenderBuffer finds that no mesh exists yet. Picking first rejects rays that miss the
 * bounding object and then asks the geometry for the exact hit. The geometry and its settings are
 * written as Settings and Geometry XML elements, read back the same way, and deep-copied when the
 * node is cloned.
 */
using System;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using VisiMath;
using VisiMath.Geometry;

using System.Xml.Serialization;


namespace VisimBox.Scene
{
    /// <summary>
    /// Node which is a container for Geometry objects
    /// </summary>
    public class GeometryNode : NodeMesh
    {
        protected IGeometry GeoObject;
        protected float RequiredQuality;
        protected Type VertexType;

        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                return VisimBox.Scene.RenderFlags.Normal;
            }
        }

        public GeometryNode() : base()
        {
        }

        public GeometryNode(System.Xml.XmlReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// A null vertexType falls back to the geometry's preferred type, so geoobject must not be
        /// null in that case.
        /// </summary>
        public GeometryNode(Node parent, IGeometry geoobject, Type vertexType, IRenderMaterial mat, float quality = 0.5f):
            base(parent, (Mesh)null, mat)
        {
            GeoObject = geoobject;
            RequiredQuality = quality;
            if (vertexType != null) VertexType = vertexType;
            else VertexType = geoobject.PreferredVertexType;
            DontSave = false;
        }

        public GeometryNode(IGeometry geoobject, Type vertexType, IRenderMaterial mat, float quality = 0.5f):
            this(null, geoobject, vertexType, mat, quality){}

        public GeometryNode(IGeometry geoobject, IRenderMaterial mat, float quality = 0.5f):
            this(null, geoobject, null, mat, quality) { }
        
        /// <summary>
        /// Gives a ready mesh with quality 0, so UpdateRenderBuffer does not build a new mesh while
        /// this one is set.
        /// </summary>
        public GeometryNode(IGeometry geoobject, Mesh mesh, IRenderMaterial mat):
            this(null, geoobject, null, mat, 0f)
        {
            _RenderMesh = mesh;
        }

        //
        // Render
        //
        public override void UpdateRenderBuffer(RendererEventArgs args)
        {
            base.UpdateRenderBuffer(args);
            if (GeoObject != null && _RenderMesh == null)
            {
                CreateMesh();
            }
        }

        /// <summary>
        /// Any previous mesh loses this node's reference and is disposed before the replacement is
        /// created. The replacement comes from the global engine instance's MeshMan, using the
        /// stored quality and vertex type.
        /// </summary>
        public virtual void CreateMesh()
        {
            if (_RenderMesh != null)
            {
                _RenderMesh.RemoveReference(this);
                _RenderMesh.Dispose();
            }

            _RenderMesh = VisimEngine.Instance.Renderer.MeshMan.Create(GeoObject, RequiredQuality, VertexType);
            _RenderMesh.AddReference(this);
        }

       /// <summary>
        /// Intersection testing 
        /// </summary>
        protected override bool PickNodeInternal( ref NodeIntersectionInfo intersinfo)
        {
            // Acts only as an early reject. The hit data from the bounding test is discarded.
            if (BoundingObject != null)
            {
                IIntersectionInfo iinfo = new IntersectionInfo();
                iinfo.Distance = intersinfo.Distance;
                if (!BoundingObject.GetIntersectionInfo(intersinfo.PickingRay, ref iinfo)) return false;
            }

            if (GeoObject != null)
            {
                // The geometry writes its detailed hit data into a boxed copy of intersinfo, which
                // is copied back.
                IIntersectionInfo iinfo = intersinfo;
                if (!GeoObject.GetIntersectionInfo(intersinfo.PickingRay, ref iinfo)) return false;
                intersinfo.Distance = iinfo.Distance;
                intersinfo.GeoObject = iinfo.GeoObject;
                intersinfo.IntersectionPoint = iinfo.IntersectionPoint;
            }

            intersinfo.NodeObject = this;
            return true;
        }

        //
        // Data I/O
        //

        public override bool ReadInternalData(System.Xml.XmlReader reader)
        {

            // Elements the base class handles are taken first. Only Geometry and Settings are
            // handled here.
            if (base.ReadInternalData(reader)) return true;
            
            switch (reader.Name)
            {
                case "Geometry":
                    GeoObject = GeoFactory.ReadXml(reader);
                    // A failed geometry read is only logged, and the element still counts as
                    // handled.
                    if (GeoObject == null)
                    {
                        Console.DebugLine("GeometryNode loading: loading geometry failed!");
                    }
                    break;

                case "Settings":
                    RequiredQuality = XMLHelper.FloatFromString(reader["Quality"]);
                    string vertextypestr = reader["VertexType"];
                    VertexType = VertexFactory.GetTypeFromName(vertextypestr);
                    break;

                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Quality is written only when it is nonzero, so reading it back depends on how XMLHelper
        /// treats a missing attribute. VertexType must be set, because its ToString is written. The
        /// Geometry element is always present and is empty when there is no geometry.
        /// </summary>
        public override void WriteInternalData(System.Xml.XmlWriter writer)
        {
            string geotype;
            if (GeoObject == null) geotype = "null";
            else geotype = GeoObject.GetType().Name;

            base.WriteInternalData(writer);
            writer.WriteStartElement("Settings");
            
            //write quality
            if (RequiredQuality != 0f)
            {
                XMLHelper.WriteFloatAttribute(writer, "Quality", RequiredQuality);
            }
            
            writer.WriteAttributeString("geotype", geotype);
            writer.WriteAttributeString("VertexType", VertexType.ToString());

            writer.WriteEndElement();

            writer.WriteStartElement("Geometry");
            if (GeoObject != null)
            {
                GeoObject.WriteXml(writer);
            }

            writer.WriteEndElement();

        }

        /// <summary>
        /// Data needs to be copied inside, if you override. Always call this!
        /// </summary>
        protected override void CopyData(Node targetNode)
        {
            // The geometry is copied with GetCopy rather than shared. A target of another node
            // type is logged, and it receives only the base data.
            base.CopyData(targetNode);
            GeometryNode other = targetNode as GeometryNode;
            if (other == null)
            {
                Console.DebugLine(FullName + " asked to do copy to different node type!");
                return;
            }
            if (GeoObject != null)
            {
                other.GeoObject = GeoObject.GetCopy();
            }
            other.RequiredQuality = this.RequiredQuality;
            other.VertexType = this.VertexType;

        }
    }
}
