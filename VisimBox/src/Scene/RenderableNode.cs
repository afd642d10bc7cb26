/*
 * Extends the scene node with rendering and picking. Each frame, OnRender refreshes a lazily
 * created buffer item with the world matrix and squared camera distance, queues it, and can draw
 * the bounding object as a wireframe. Picking moves the world ray into local space through the
 * inverse world matrix, tests the bounding object there, maps a hit back to world space, and then
 * tests the children in world space. The bounding object is read, written and deep-copied along
 * with the rest of the node's data.
 */
using System;
using System.Xml;
using VisiMath;
using VisiMath.Geometry;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;

namespace VisimBox.Scene
{
    public abstract class RenderableNode : Node, IRenderable
    {


        /// <summary>
        /// Created on the first UpdateRenderBuffer call and reused afterwards.
        /// </summary>
        protected RenderBufferItem BufferedItem = null;

        public abstract void RenderGeometry(RendererEventArgs args);

        #region properties

        IGeometry _boundingObject;
        [System.ComponentModel.Description("Bounding object (don't touch it!)")]
        [System.ComponentModel.Category("Rendering data")]
        public IGeometry BoundingObject
        {
            get { return _boundingObject; }
            set { _boundingObject = value; }
        }

        /// <summary>
        /// Built from BoundingObject the first time it is needed and kept for later frames.
        /// </summary>
        protected LineList BoundingObjectWireFrame = null;

        bool _renderbound = false;
        [System.ComponentModel.Category("Rendering data")]
        [System.ComponentModel.Description("If set to true, Bounding object will be rendered around as wireframe (with zbuffer off)")]
        public bool RenderBoundObject { get { return _renderbound; } set { _renderbound = value; } }

        #endregion

        /// <summary>
        /// Picked up by the Node constructor, so renderable nodes start with Normal.
        /// </summary>
        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                return RenderFlags.Normal;
            }
        }
		
		#region constructors, destructors, ..

		public RenderableNode() : this((Node)null) {}
        /// <summary>
        /// Renderable nodes start visible, unlike plain nodes.
        /// </summary>
        public RenderableNode(Node parent) : base(parent) 
        {
            this.Visible = true;
        }
        public RenderableNode(XmlReader reader)
            : base(reader)
        {
            this.Visible = true;
        }

		#endregion
		
		#region collision detection

        #region intersection tests

        /// <summary>
        /// With Pickable false, only this node's own test is skipped; children are still tested
        /// through base.PickNode with the restored world ray.
        /// </summary>
        protected override bool PickNode(ref NodeIntersectionInfo intersinfo)
        {
            bool ret = false;
            if (this.Pickable)
            {
                Vector3 origin = intersinfo.PickingRay.Origin;
                Vector3 dir = intersinfo.PickingRay.Direction;
                float nearest = intersinfo.Distance, scale = 1;
                //move picking ray to local coordinates
                Matrix4 trans = Matrix4.Identitity;
                bool hastrans = this.GetWorldTransformation(ref trans);
                if (hastrans)
                {
                    Matrix4 inv = Matrix4.Invert(ref trans);
                    // A scaling matrix makes local lengths along the ray scale times the world
                    // ones, so the nearest distance so far is carried over too.
                    Vector3 localdir = dir;
                    inv.TransformNormalFast(ref localdir);
                    // Example: a uniform world scale of 2 and a unit direction give a local
                    // direction of length 0.5, so a nearest distance of 10 becomes 5, and a local
                    // hit at 3 is returned as 3 / 0.5 = 6.
                    scale = localdir.Length;
                    intersinfo.PickingRay.Transform(ref inv);
                    intersinfo.Distance = nearest * scale;
                }
                ret = PickNodeInternal(ref intersinfo);
                if (hastrans)
                {
                    // The ray is rebuilt from the saved world origin and direction so siblings and
                    // children see world space. Without a hit, the earlier nearest distance is put
                    // back.
                    intersinfo.PickingRay.FromDirection(origin, dir);
                    if (ret)
                    {
                        // The hit point and its distance are carried back into world space.
                        intersinfo.IntersectionPoint = trans.Multiply(intersinfo.IntersectionPoint);
                        intersinfo.Distance /= scale;
                    }
                    else intersinfo.Distance = nearest;
                }
            }
            // base.PickNode comes first in the expression, so children are always tested. The
            // result is true if this node or any child hit.
            return base.PickNode(ref intersinfo) || ret;
        }

        /// <summary>
        /// Tests the bounding object against the local ray. On a hit, this node becomes the picked
        /// node and the record takes the distance, geometric object and point from the geometry
        /// test.
        /// </summary>
        protected virtual bool PickNodeInternal(ref NodeIntersectionInfo intersinfo)
        {
            if (this.BoundingObject != null)
            {
                IIntersectionInfo info = intersinfo;
                if (this.BoundingObject.GetIntersectionInfo(intersinfo.PickingRay, ref info))
                {
                    intersinfo.NodeObject = this;
                    intersinfo.Distance = info.Distance;
                    intersinfo.GeoObject = info.GeoObject;
                    intersinfo.IntersectionPoint = info.IntersectionPoint;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #endregion

        #region rendering

        public virtual void OnRender(RendererEventArgs args)
        {
            // The buffer is refreshed before queuing so the renderer gets this frame's matrix and
            // camera distance.
            UpdateRenderBuffer(args);

            args.RC.AddRenderItem(BufferedItem);

            // The bounding wireframe is drawn when RenderBoundObject is set or bit 32 is set in
            // the frame's flags, and only when a bounding object exists.
            if ((RenderBoundObject || (args.RenderFlags & 32ul) != 0) && this.BoundingObject != null)
            {
                if (this.BoundingObjectWireFrame == null)
                {
                    this.BoundingObjectWireFrame = this.BoundingObject.ToLines(0.1f, 0);
                }

                // Without a valid world matrix the wireframe is drawn untransformed.
                if (BufferedItem.TransValid)
                    args.RC.SetTransformation(ref BufferedItem.Trans);
                else
                    args.RC.SetTransformation(Matrix4.Identitity);
                args.Renderer.MaterialMan["default"].Activate(args);
                // The depth-test setting is saved and restored, so the wireframe shows through
                // other geometry without changing later draws.
                bool ZBuf = args.RC.ZBufferUsing;
                args.RC.ZBufferUsing = false;
                args.RC.RenderGeometry(this.BoundingObjectWireFrame);
                args.RC.ZBufferUsing = ZBuf;

            }
        }

        public virtual void CreateRenderBuffer()
        {
            BufferedItem = new RenderBufferItem();
            BufferedItem.Item = this;
            BufferedItem.TransValid = false;
        }

        /// <summary>
        /// Recreates render buffer 
        /// </summary>
        /// <param name="args">Render arguments (the camera position is needed for distance sorting)</param>
        public virtual void UpdateRenderBuffer(RendererEventArgs args)
        {
            if (BufferedItem == null)
            {
                CreateRenderBuffer();
            }
            // TransValid is false when no node up the chain has a transform, and the distance
            // below then uses the origin.
            BufferedItem.TransValid = this.GetWorldTransformation(ref BufferedItem.Trans);
            if (args.Camera == null) BufferedItem.CameraDistance = 0;
            else
            {
                Vector3 temp;
                if (BufferedItem.TransValid) temp = BufferedItem.Trans.Translation;
                else temp = new Vector3();
                // Squared distance from the camera to the world translation; for example, a
                // translation of (3, 4, 0) and a camera at the origin give 25. Without a camera
                // the distance is 0.
                BufferedItem.CameraDistance = args.Camera.Position.DistanceSquared(ref temp);

                
            }

        }

        #endregion

        #region get

        public virtual IGeometry GetBoundingObject()
        {
            return this.BoundingObject;
        }

        public virtual Vector3 GetCenter()
        {
            // Returns the local transform position, not the world one, and zero when there is no
            // transform.
            if (Trans != null) return Trans.Position;
            return new Vector3();
        }

        #endregion

        #region xml

        public override bool ReadInternalData(XmlReader reader)
        {
            // Base fields are tried first; only names the base rejects are checked here.
            if (base.ReadInternalData(reader)) return true;
            switch (reader.Name)
            {
                case "BoundingObject":
                    this.BoundingObject = VisiMath.Geometry.GeoFactory.ReadXml(reader);
                    break;

                default: return false;

            }
            return true;
        }

        public override void WriteInternalData(System.Xml.XmlWriter writer)
        {
            base.WriteInternalData(writer);
            if (this.BoundingObject != null)
            {
                writer.WriteStartElement("BoundingObject");
                this.BoundingObject.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
        #endregion

        #region copying

        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            RenderableNode n = targetNode as RenderableNode;
            if (n == null)
            {
                VisimBox.Console.DebugLine(FullName + " asked to do copy to different node type!");
                return;
            }
            if (BoundingObject == null) return;
            // The bounding geometry is deep-copied but the wireframe is not, so the copy builds
            // its own when first needed.
            n.BoundingObject = this.BoundingObject.GetCopy();
        }
        #endregion
    }
}
