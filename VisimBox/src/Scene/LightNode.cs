/*
 * A scene node that keeps an attached light in step with the node's world transformation and draws
 * a debug sphere and direction lines for it. UpdateLight reads the world transform on every
 * TimeTick, after construction from a light and after ReadXml, and writes position and/or
 * direction into the light, rebuilding the line endpoints for directional and spot lights. The
 * node registers itself as a consumer of the light, the debug material and the debug mesh with
 * AddReference, and releases each with RemoveReference in Dispose. ResourceDisposing and
 * ResourceReplaced let those resources clear or swap the slots. The debug material and mesh are
 * fetched lazily by fixed names from the engine's managers, so all light nodes reuse one of each.
 */
using System;
using System.Collections.Generic;
using VisiMath;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Resources;

namespace VisimBox.Scene
{
    public class LightNode : RenderableNode, IResourceConsumer
    {

        /// <summary>
        /// Sphere mesh drawn in RenderGeometry; it is fetched on the first render and referenced by
        /// this node until Dispose or ResourceDisposing clears it.
        /// </summary>
        Mesh DebugMesh;

        /// <summary>
        /// Material set on the render buffer; on first creation it gets the RGBA bytes 0xff, 0xff,
        /// 0x00, 0x80, which is half-transparent yellow.
        /// </summary>
        IRenderMaterial DebugMaterial;

        /// <summary>
        /// Segment endpoints in pairs: elements 2i and 2i+1 form one line, five lines in all. It
        /// stays null until UpdateLight runs for a directional or spot light.
        /// </summary>
        Vector3[] LightLines;

        ILight bx;

        /// <summary>
        /// The setter only swaps the field and adds or removes no reference, so the constructor,
        /// CopyData and ReadInternalData call AddReference and RemoveReference themselves.
        /// </summary>
        [System.ComponentModel.Description("Light object associated to the node"), 
        System.ComponentModel.Category("Light data"),
        System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public ILight LightObject
        {
            get { return bx; }
            set { bx = value; }
        }

        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                return RenderFlags.Light;
            }
        }

        Matrix4 worldtrans = Matrix4.Identitity;


        public LightNode(System.Xml.XmlReader reader) : base(reader) 
        {
            Visible = true;
            // A sphere at the origin with radius 1, which is also the shape the shared debug mesh
            // is built from.
            BoundingObject = new VisiMath.Geometry.Sphere(new Vector3(0f), 1f);
        }

        public LightNode() 
        {
            // No light is attached here, so UpdateLight returns false until LightObject is set.
            Visible = true;
            BoundingObject = new VisiMath.Geometry.Sphere(new Vector3(0f), 1f);
        }

        /// <summary>
        /// Create nodes for specified light. It REFERENCES THE LIGHT!
        /// </summary>
        /// <param name="light">Light attached to the node</param>
        public LightNode(ILight light)
        {
            Visible = true;
            BoundingObject = new VisiMath.Geometry.Sphere(new Vector3(0f), 1f);
            LightObject = light;
            // The light must not be null. Referencing it lets the light reach this node through
            // ResourceDisposing and ResourceReplaced.
            light.AddReference(this);
            // Places the light from the current transform at once instead of waiting for the first
            // tick.
            UpdateLight(0.0);
        }

        /// <summary>
        /// Five parallel lines, each 5 units long along -X, starting from the origin and from unit
        /// offsets on ±Y and ±Z. The array is allocated once and reused.
        /// </summary>
        protected void CreateLinesDirectional()
        {
            if (LightLines == null) LightLines = new Vector3[5*2];
            LightLines[0] = new Vector3( 0f);
            LightLines[1] = new Vector3(-5,0,0);
            LightLines[2] = new Vector3(0,1,0);
            LightLines[3] = new Vector3(-5,1,0);
            LightLines[4] = new Vector3(0,-1,0);
            LightLines[5] = new Vector3(-5,-1,0);
            LightLines[6] = new Vector3(0,0,1);
            LightLines[7] = new Vector3(-5,0,1);
            LightLines[8] = new Vector3(0,0,-1);
            LightLines[9] = new Vector3(-5,0,-1);
        }

        /// <summary>
        /// An axis line of length 5 along +X plus four cone edges. SpotAngle is in degrees; with
        /// 30, cos is about 0.866 and sin is 0.5, so the edges end at (4.33, ±2.5, 0) and (4.33, 0,
        /// ±2.5).
        /// </summary>
        protected void CreateLinesSpot()
        {
            if (LightLines == null) LightLines = new Vector3[5 * 2];
            LightLines[0] = new Vector3(0f);
            LightLines[1] = new Vector3(5,0,0);
            LightLines[2] = new Vector3(0);
            float angle = MathTools.DegToRad(LightObject.SpotAngle);
            LightLines[3] = new Vector3(5f*MathTools.Cos(angle), -5f * MathTools.Sin(angle), 0);
            LightLines[4] = new Vector3(0);
            LightLines[5] = new Vector3(5f*MathTools.Cos(angle), 5f * MathTools.Sin(angle), 0);
            LightLines[6] = new Vector3(0);
            LightLines[7] = new Vector3(5f*MathTools.Cos(angle), 0f, -5f * MathTools.Sin(angle));
            LightLines[8] = new Vector3(0);
            LightLines[9] = new Vector3(5f * MathTools.Cos(angle), 0f, 5f * MathTools.Sin(angle));
        }

        //Be sure to call this while node has changes to full transformation
        public virtual bool UpdateLight(double time)
        {
            // Without a light nothing changes, and TimeTick takes the false result to mean the
            // light did not change.
            if (LightObject == null) return false;
            Matrix4 LocalTr = Matrix4.Identitity;
            GetWorldTransformation(ref LocalTr);
            // Local +X is the light's forward axis. Only the rotation part is applied to it, so
            // the node's translation never affects the direction.
            Vector3 dir = new Vector3(1,0,0);
            switch (LightObject.LightType)
            {
                case LightTypes.Directional:
                    LightObject.Direction = LocalTr.Rotation.Multiply(ref dir);
                    CreateLinesDirectional();
                    break;
                case LightTypes.Position:
                    // Position lights get no lines; RenderGeometry draws lines only for
                    // directional and spot lights.
                    LightObject.Position = LocalTr.Translation;
                    break;
                case LightTypes.Spot:
                    LightObject.Position = LocalTr.Translation;
                    LightObject.Direction = LocalTr.Rotation.Multiply(ref dir);
                    CreateLinesSpot();
                    break;
                default:
                    break;
            }
            // True whenever a light exists, including types the switch does not handle.
            return true;
        }

        public override bool TimeTick(double time)
        {
            // Called before and apart from the || below, so the light is updated even when
            // base.TimeTick returns true and short-circuiting would have skipped it.
            bool LightTimeTicked = UpdateLight(time);
            if (base.TimeTick(time) || LightTimeTicked) return true;
            return false;
        }

        public override void Dispose()
        {
            if (LightObject != null)
            {
                LightObject.RemoveReference(this);
                // Also removes the light from the renderer's light manager, looked up by the
                // light's name.
                VisimEngine.Instance.Renderer.LightMan.Remove(LightObject.Name);
                LightObject = null;
            }
            if (DebugMaterial != null)
            {
                DebugMaterial.RemoveReference(this);
                DebugMaterial = null;
            }
            if (DebugMesh != null)
            {
                DebugMesh.RemoveReference(this);
                DebugMesh = null;
            }
            base.Dispose();
        }

        #region IResourceConsumer Members

        public void ResourceDisposing(IResource resource)
        {
            // Matches by type, not by identity: any disposing ILight clears LightObject, and the
            // same holds for the material and the mesh.
            if (resource as ILight != null) LightObject = null;
            if (resource as IRenderMaterial != null) DebugMaterial = null;
            if (resource as Mesh != null) DebugMesh = null;
        }

        public bool ResourceReplaced(IResource original, IResource newresource)
        {
            // Only the first matching slot is replaced. The light slot is only matched when
            // original is an ILight.
            if (original is ILight && original as ILight == LightObject)
            {
                LightObject = newresource as ILight;
                return true;
            }
            if (original is IRenderMaterial && original as IRenderMaterial == DebugMaterial)
            {
                DebugMaterial = newresource as IRenderMaterial;
                return true;
            }
            if (original as Mesh == DebugMesh)
            {
                DebugMesh = newresource as Mesh;
                return true;
            }
            // False tells Resource.ReplaceReferences that nothing here matched; it then keeps this
            // node's reference and reports failure.
            return false;
        }

        #endregion

        public override void CreateRenderBuffer()
        {
            base.CreateRenderBuffer();
            if (DebugMaterial == null)
            {
                // Found by a fixed name and created only if missing, so every light node shares
                // one material. Each node adds one reference of its own.
                MaterialManager mm = VisimEngine.Instance.Renderer.MaterialMan;

                if (mm.Contains("LightSphereDebugMaterial"))
                {
                    DebugMaterial = mm["LightSphereDebugMaterial"];
                }
                else
                {
                    DebugMaterial = mm.Add("LightSphereDebugMaterial", new ColorByte(0xff, 0xff, 0x00, 0x80));
                }
                DebugMaterial.AddReference(this);
            }
            // Assigned on every call, so a rebuilt buffer gets the same material.
            BufferedItem.Material = DebugMaterial;            
        }

        public override void RenderGeometry(Renderer.RendererEventArgs args)
        {

            if (DebugMesh == null)
            {
                MeshManager mm = VisimEngine.Instance.Renderer.MeshMan;

                if (mm.Contains("LightSphereDebugObject"))
                {
                    DebugMesh = mm["LightSphereDebugObject"];
                }
                else
                {
                    // The first node to render builds the mesh from its own bounding sphere, and
                    // later nodes reuse that mesh by name.
                    VisiMath.Geometry.IndexedMesh mesh = BoundingObject.ToIndexedMesh<NormalVertex>(0.2f, 0);
                    DebugMesh = mm.Add(mesh, "LightSphereDebugObject", 1f);
                }

                DebugMesh.AddReference(this);
            }
            // The sphere is drawn on every call, even when no light is attached.
            DebugMesh.Render(args.RC);

            if (LightLines == null || LightObject == null) return;
            // Lines exist only once UpdateLight has run with a light, and are skipped when the
            // light is gone.
            switch (LightObject.LightType)
            {
                case LightTypes.Directional:
                case LightTypes.Spot:
                    // Length / 2 gives the five segments, each drawn from element 2i to element
                    // 2i+1.
                    for (int i = 0; i < LightLines.Length / 2; i++)
                        args.RC.DrawLine3D(ref LightLines[i * 2], ref LightLines[i * 2 + 1]);
                    break;
            }
        }

        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            LightNode ln = targetNode as LightNode;
            if (ln == null)
            {
                // The base data has already been copied at this point; only the light copy is
                // skipped.
                Console.DebugLine(this.FullName + " asked to do copy to different node type!");
                return;
            }
            //Make copyes of the light
            if (LightObject != null)
            {
                // The target gets its own copy, so changes to one light do not affect the other.
                // The target node references its copy.
                ln.LightObject = VisimEngine.Instance.Renderer.LightMan.CreateCopy(LightObject);
                // The target references its own copy so that the copy can reach the target node
                // through the consumer callbacks.
                if (ln.LightObject != null) ln.LightObject.AddReference(ln);
            }
        }

        public override bool ReadInternalData(System.Xml.XmlReader reader)
        {
            // The base class gets the first chance at each element; only "Light" is handled here,
            // and any other name returns false so the caller knows it was not consumed.
            if (base.ReadInternalData(reader)) return true;
            switch (reader.Name)
            {
                case "Light":
                    // Drops this node's reference to the old light before reading a new one. The
                    // light read from XML is referenced here.
                    if (LightObject != null)
                    {
                        // Drops the old reference so that the replaced light no longer lists this
                        // node as a consumer.
                        LightObject.RemoveReference(this);
                    }
                    LightManager lm = VisimEngine.Instance.Renderer.LightMan;
                    LightObject = lm.ReadFromXml(reader);
                    if (LightObject != null) LightObject.AddReference(this);
                    break;
                default:
                    return false;
            }
            return true;
        }

        public override void WriteInternalData(System.Xml.XmlWriter writer)
        {
            base.WriteInternalData(writer);
            // The Light element is always written, left empty when there is no light.
            writer.WriteStartElement("Light");
            if (LightObject != null)
            {
                LightObject.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            base.ReadXml(reader);
            // Runs after the transform and the light have been read, so the light and its lines
            // are valid before the first tick.
            UpdateLight(0.0);
        }
    }
}
