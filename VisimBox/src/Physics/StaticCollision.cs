/*
 * Keeps a static collision shape for the physics scene: a material, a geometry and a tag for the
 * geometry's kind. XML reading, XML writing and node copying are built on top of the PhysNode
 * versions. Reading offers each element to the base first, and handles StaticGeo, Material and
 * StaticGeoType only when the base declines it. Writing and copying both depend on the geometry:
 * with no geometry, the type tag is neither written nor copied. The node draws nothing itself.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using VisimBox.Scene;
using VisiMath;
using VisiMath.Geometry;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;

namespace VisimBox.Physics
{
    public class StaticCollision : PhysNode
    {
        public PhysMaterial Material;
        public IGeometry StaticGeometry;
        public StaticCollisionType GeoType;

        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                return RenderFlags.PhysicalCollision;
            }
        }

        public StaticCollision()
            : base() { }

        public StaticCollision(XmlReader reader)
            : base(reader) { }

        #region IStaticData Members

        override public bool ReadInternalData(XmlReader reader)
        {
            // Base elements take priority. Returning true means the element was consumed; false
            // reports it as not handled here.
            if (base.ReadInternalData(reader)) return true;
            else if (reader.Name == "StaticGeo")
            {
                StaticGeometry = GeoFactory.ReadXml(reader);
                return true;
            }
            else if (reader.Name == "Material")
            {
                Material = new PhysMaterial(reader);
                return true;
            }
            else if (reader.Name == "StaticGeoType")
            {
                string str = reader.ReadString();
                try
                {
                    // Enum.Parse is case-sensitive and also accepts the text of an underlying
                    // numeric value.
                    GeoType = (StaticCollisionType)Enum.Parse(typeof(StaticCollisionType), str);
                }
                catch
                {
                    Console.DebugLine("Static geometry loading - static geo type failure, unknown type " + str);
                    // A bad type name reports the element as not handled, and GeoType keeps
                    // whatever value it had before.
                    return false;
                }
                return true;
            }
            else return false;
        }

        public override void WriteInternalData(XmlWriter writer)
        {
            base.WriteInternalData(writer);
            if (Material != null)
            {
                Material.WriteXml(writer, "Material");
            }
            // Without geometry, neither the type tag nor StaticGeo is written, so a node read back
            // from this XML keeps its default GeoType.
            if (StaticGeometry == null) return;
            writer.WriteElementString("StaticGeoType", GeoType.ToString());
            writer.WriteStartElement("StaticGeo");
            StaticGeometry.WriteXml(writer);
            writer.WriteEndElement();
        }


        protected override void CopyData(VisimBox.Scene.Node targetNode)
        {
            base.CopyData(targetNode);
            StaticCollision scn = targetNode as StaticCollision;
            if (scn == null)
            {
                Console.DebugLine(this.FullName + " asked to do copy to different node type!");
                return;
            }
            // With no source geometry, the target keeps its own type, geometry and material, even
            // when this node has a material.
            if (this.StaticGeometry == null) return;
            scn.GeoType = GeoType;
            scn.StaticGeometry = StaticGeometry.GetCopy();
            // The material is rebuilt through its copy constructor rather than shared. A null
            // material leaves the target's material unchanged.
            if (Material != null) scn.Material = new PhysMaterial(Material);

        }


        #endregion

        public override void RenderGeometry(RendererEventArgs args)
        {
            // empty renderable, no drawing here
        }
    }
}
