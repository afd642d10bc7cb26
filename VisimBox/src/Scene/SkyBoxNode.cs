/*
 * Scene node that owns a SkyboxData and draws it through the render context's DrawSkybox. It saves
 * the data as a SkyboxData child element and loads it back from that element. Copying gives the
 * target node its own copy of the data, and Dispose releases the texture references before base
 * cleanup.
 */
using System;
using System.ComponentModel;
using System.Xml;
using VisimBox.Renderer.RenderObjects;
using VisiMath;

namespace VisimBox.Scene
{
    public class SkyBoxNode : Node, IRenderable
    {
        protected SkyboxData skybox;


        [TypeConverter(typeof(ExpandableObjectConverter))]
        [Category("Rendering data"), Description("Skybox data")]
        public SkyboxData Skybox
        {
            get { return skybox; }
        }

        /// <summary>
        /// Leaves skybox null until ReadInternalData or CopyData fills it.
        /// </summary>
        public SkyBoxNode()
        {
        }

        public SkyBoxNode(XmlReader reader) : base(reader)
        {
        }

        public override RenderFlags DefaultRenderFlags
        {
            get { return RenderFlags.Normal; }
        }

        /// <summary>
        /// Stores the given data as it is, without loading textures, so the caller is responsible
        /// for calling LoadTextures.
        /// </summary>
        public SkyBoxNode(Node owner, SkyboxData skb) : base(owner)
        {
            skybox = skb;
            Visible = true;
            DontSave = false;
        }

        /// <summary>
        /// The array must hold exactly six names, otherwise SkyboxData throws. The textures are
        /// loaded straight away.
        /// </summary>
        public SkyBoxNode(Node owner, string[] textures, Vector3 scale) : base(owner)
        {
            skybox = new SkyboxData(textures, scale);
            skybox.LoadTextures();
            Visible = true;
            DontSave = false;
        }

        public override void WriteInternalData(XmlWriter writer)
        {
            base.WriteInternalData(writer);
            writer.WriteStartElement("SkyboxData");
            skybox.WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Nothing is copied when the target is not a SkyBoxNode or when this node has no skybox.
        /// Otherwise the target gets a new SkyboxData, which loads and references its own textures.
        /// </summary>
        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            SkyBoxNode st = targetNode as SkyBoxNode;
            if (st == null)
            {
                Console.DebugLine(FullName + " asked to do copy to different node type!");
                return;
            }
            if (skybox == null) return;
            st.skybox = new SkyboxData(skybox);
        }

        /// <summary>
        /// The base class gets the first chance at each element. Only a SkyboxData element is
        /// handled here, and anything else returns false.
        /// </summary>
        public override bool ReadInternalData(XmlReader reader)
        {
            if (base.ReadInternalData(reader)) return true;
            switch (reader.Name)
            {
                case "SkyboxData":
                    // The reader constructor only parses the element, so LoadTextures is needed to
                    // fetch the textures.
                    skybox = new SkyboxData(reader);
                    skybox.LoadTextures();
                    break;
                default:
                    return false;
            }
            return true;
        }

        public void OnRender(VisimBox.Renderer.RendererEventArgs args)
        {
            args.RC.DrawSkybox(ref skybox);
        }

        public void RenderGeometry(VisimBox.Renderer.RendererEventArgs args)
        {
        }

        /// <summary>
        /// The skybox reports no bounding object, and its center is a default-constructed vector.
        /// </summary>
        public VisiMath.Geometry.IGeometry GetBoundingObject()
        {
            return null;
        }

        public VisiMath.Vector3 GetCenter()
        {
            return new Vector3();
        }

        /// <summary>
        /// Releases the texture references and drops the data before the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            if (skybox != null)
            {
                skybox.Dispose();
                skybox = null;
            }

            base.Dispose();
        }
    }
}
