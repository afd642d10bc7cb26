/*
 * A camera that is a quaternion transformation with a cached perspective projection and a view
 * matrix built from its rotation and position. GetProjectionTransformation recomputes the
 * projection only when the viewport size differs from the stored one. GetViewTransformation
 * rebuilds the view matrix only when changed is set, and the inverse projection is computed lazily
 * and reset by CalcProjection. GetPickingRay and GetViewingNormal use the size, projection and
 * view matrix left by those calls, so those calls should run first.
 */
using System;
using System.Xml;

using VisiMath;
using VisiMath.Geometry;

namespace VisimBox.Renderer
{
    /// <summary>
    /// Provides a simple camera for viewing the scene.
    /// </summary>
    public class StandardCamera : QTransformation, ICamera
    {

        #region Projection Specs
        /// <summary>
        /// Provides width for the projection matrix.
        /// </summary>
        protected int Width;

        /// <summary>
        /// Provides height for the projection matrix.
        /// </summary>
        protected int Height;

        /// <summary>
        /// Horizontal field of view.
        /// </summary>
        protected float FoV;
        /// <summary>
        /// Znear distance for the projection matrix.
        /// </summary>
        protected float zNear;
        /// <summary>
        /// Zfar distance for the projection matrix.
        /// </summary>
        protected float zFar;

        /// <summary>
        /// Valid projection matrix, unless one of the global parameters has changed.
        /// </summary>
        protected Matrix4 ProjectionMatrix;
        /// <summary>
        /// False until the inverse is first needed; CalcProjection clears it whenever the
        /// projection changes.
        /// </summary>
        protected bool InvProjValid = false;
        protected Matrix4 _InvertedProjection;
        #endregion

        #region View Specs
        /// <summary>
        /// Valid view matrix. Only invalidated, when the baseclass is.
        /// </summary>
        protected Matrix4 ViewMatrix;

        #endregion

        #region Constructors
        public StandardCamera()
            : this(MathTools.QuarterPi)
        {

        }
        public StandardCamera(float fov)
            : this(fov, 0.3f, 300.0f)
        {
        }

        public StandardCamera(float fov, float znear, float zfar)
        {
            // A size of -100 cannot match a real viewport size, so the first
            // GetProjectionTransformation call always computes the projection.
            Width = -100;
            Height = -100;

            FoV = fov;
            zNear = znear;
            zFar = zfar;

            ViewMatrix = Matrix4.Identitity;
            ProjectionMatrix = Matrix4.Identitity;

            // Setting changed makes the first GetViewTransformation build the view matrix; until
            // then ViewMatrix and ProjectionMatrix are identity.
            changed = true;
            trans = Matrix4.Identitity;
        }

        #endregion

        #region Matrix Calculation
        protected void CalcProjection()
        {
            // The aspect ratio is Width over Height in float, so 800 by 600 gives 1.333. A Height
            // of 0 yields an infinite or NaN aspect instead of an exception.
            Matrix4.CreatePerspective(FoV, (float)Width / (float)Height, zNear, zFar, out ProjectionMatrix);
            InvProjValid = false;
        }

        #endregion

        #region ITransformation

        public override void UpdateMatrix()
        {
            // The doubled products are the terms of the usual formula that turns a quaternion into
            // a rotation matrix R.
            float xy2 = 2 * _q.X * _q.Y;
            float xz2 = 2 * _q.X * _q.Z;
            float yz2 = 2 * _q.Y * _q.Z;
            float xw2 = 2 * _q.X * _q.W;
            float zw2 = 2 * _q.Z * _q.W;
            float yw2 = 2 * _q.Y * _q.W;

            float xx2 = 2 * _q.X * _q.X;
            float yy2 = 2 * _q.Y * _q.Y;
            float zz2 = 2 * _q.Z * _q.Z;

            // The three view rows are the second row of R, the negated third row and the first
            // row. With the identity quaternion they become (0,1,0), (0,0,-1) and (1,0,0), so view
            // x is world y, view y is negative world z, and view z is world x.
            ViewMatrix.m00 = xy2 + zw2;
            ViewMatrix.m01 = 1 - xx2 - zz2;
            ViewMatrix.m02 = yz2 - xw2;

            ViewMatrix.m10 = -xz2 + yw2;
            ViewMatrix.m11 = -yz2 - xw2;
            ViewMatrix.m12 = -1 + xx2 + yy2;

            ViewMatrix.m20 = 1 - yy2 - zz2;
            ViewMatrix.m21 = xy2 - zw2;
            ViewMatrix.m22 = xz2 + yw2;

            ViewMatrix.m30 = 0.0f;
            ViewMatrix.m31 = 0.0f;
            ViewMatrix.m32 = 0.0f;

            // Each translation entry is minus its view row dotted with the position, which puts
            // the camera at the view origin. For example, identity rotation at position (5,0,0)
            // gives m23 = -5, so that point maps to view z 0.
            ViewMatrix.m03 = -(xy2 + zw2) * _position.X - (1 - xx2 - zz2) * _position.Y - (yz2 - xw2) * _position.Z;
            ViewMatrix.m13 = -(-xz2 + yw2) * _position.X - (-yz2 - xw2) * _position.Y - (-1 + xx2 + yy2) * _position.Z;
            ViewMatrix.m23 = -(1 - yy2 - zz2) * _position.X - (xy2 - zw2) * _position.Y - (xz2 + yw2) * _position.Z;
            ViewMatrix.m33 = 1;

            base.UpdateMatrix();
        }
        #endregion

        #region ISystemCoupling Members

        public override void ReadXml(XmlReader reader)
        {
            // Only the QCamera tag written by WriteXml is accepted. Reading ends at the first
            // content node that is not a start tag.
            if (reader["type"] != "QCamera")
                return;

            _changed = true;
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Translation")
                    {
                        _position.ReadXml(reader);
                    }
                    else if (reader.Name == "Rotation")
                    {
                        _q.ReadXml(reader);
                    }
                    else if (reader.Name == "CameraSettings")
                    {
                        zNear = XMLHelper.FloatFromString(reader["ZNear"]);
                        zFar = XMLHelper.FloatFromString(reader["ZFar"]);
                        FoV = XMLHelper.FloatFromString(reader["FOV"]);

                        MathTools.ClampMin(ref zNear, 0.001F);
                        // The minimum comes from zNear, so the far plane stays beyond the near plane.
                        MathTools.ClampMin(ref zFar, zNear + 0.5F);
                        MathTools.Clamp(ref FoV, 0.001F, MathTools.Pi - 0.1F);
                        // GetProjectionTransformation recalculates only when the size changes, so
                        // this call is what applies the values just read. Before any viewport size
                        // is known, the aspect is -100 over -100, which is 1.
                        CalcProjection();
                    }

                }
                else
                    return;
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", "QCamera");
            writer.WriteStartElement("Translation");
            _position.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Rotation");
            _q.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("CameraSettings");
            XMLHelper.WriteFloatAttribute(writer, "ZNear", zNear);
            XMLHelper.WriteFloatAttribute(writer, "ZFar", zFar);
            XMLHelper.WriteFloatAttribute(writer, "FOV", FoV);
            writer.WriteEndElement();
        }

        public override string ToString()
        {
            return "QCamera on " + _position.ToString() + " and rot " + _q.ToString();
        }
        #endregion

        #region ICamera Members/Methods
        /// <summary>
        /// Returns the projection matrix for the given viewport size. The matrix is recalculated
        /// when the size has changed.
        /// </summary>
        public Matrix4 GetProjectionTransformation(int width, int height)
        {
            if (width != Width || height != Height)
            {
                Width = width;
                Height = height;
                CalcProjection();
            }

            return ProjectionMatrix;
        }

        public Matrix4 GetViewTransformation()
        {
            // While changed is false, UpdateMatrix is skipped and the cached ViewMatrix is
            // returned.
            if (changed)
                UpdateMatrix();
            return ViewMatrix;
        }

        /// <summary>
        /// Returns a ray from the position of this camera through the mousex mousey 
        /// position on screen.
        /// </summary>
        public Ray GetPickingRay(float mousex, float mousey)
        {
            Ray rc = new Ray();
            if (GetPickingRay(mousex, mousey, rc))
                return rc;
            else
                return null;
        }

        public bool GetPickingRay(float mousex, float mousey, Ray ray)
        {
            // Translate mouse to screenspace
            mousex = 2 * mousex / Width - 1;
            // Both coordinates are mapped to the range -1..1, with y flipped because window rows
            // grow downward; on an 800 by 600 window, (400, 0) becomes (0, 1).
            mousey = 2 * (Height - mousey) / Height - 1;

            if (!InvProjValid)
            {
                _InvertedProjection = Matrix4.Invert(ref ProjectionMatrix);
                InvProjValid = true;
            }

            // Points at screen depth 0 and 1 are unprojected to give the near and far ends of the
            // ray.
            Vector3 near = _InvertedProjection.Multiply(new Vector3(mousex, mousey, 0.0F));
            Vector3 far = _InvertedProjection.Multiply(new Vector3(mousex, mousey, 1.0F));

            // The inverse view is recomputed on every call and uses ViewMatrix as it is, without
            // checking changed.
            Matrix4 InvertedView = Matrix4.Invert(ref ViewMatrix);

            InvertedView.TransformFast(ref near);
            InvertedView.TransformFast(ref far);

            ray.FromTwoPoints(near, far);
            return true;
        }
        /// <summary>
        /// Returns the normal of the plane viewed by screen center.
        /// </summary>
        public Vector3 GetViewingNormal()
        {
            if (!InvProjValid)
            {
                _InvertedProjection = Matrix4.Invert(ref ProjectionMatrix);
                InvProjValid = true;
            }

            // The screen center at depth 1 is unprojected and then transformed by trans rather
            // than by the inverse view matrix.
            Vector3 rc = _InvertedProjection.Multiply(new Vector3(0,0,1));

            trans.TransformFast(ref rc);

            rc.Normalize();

            return rc;
        }
        #endregion

        #region LookAt
        /// <summary>
        /// Rotates this camera so that it looks from its position to the given point.
        /// </summary>
        /// <param name="position">The point to look at.</param>
        public void LookAt(Vector3 position)
        {
            Vector3 dir = position - _position;

            // A target at the camera's own position leaves the rotation unchanged, and so does a
            // target lying exactly along +X after normalizing.
            if (dir.LengthSquared == 0.0F)
                return;

            dir.Normalize();
            if (dir.X == 1.0F)
                return;

            Quaternion rc;
          

            Vector3 up = Vector3.UnitZ;

            rc = Quaternion.LookAt(dir, up);
            // Assigning through the virtual Rotation property means an FPSCamera applies its own
            // setter here.
            Rotation = rc;
        }
        #endregion


        public override ITransformation GetCopy()
        {
            // The copy keeps position, rotation and FoV but gets the default clip planes 0.3 and
            // 300. Its size of -100 makes its first GetProjectionTransformation compute a fresh
            // projection.
            StandardCamera rc = new StandardCamera();
            rc._position = _position;
            rc._changed = true;
            rc._q = _q;
            rc.FoV = FoV;
            return rc;
        }
    }
}
