/*
 * A first-person camera built on StandardCamera that passes every rotation it is given through
 * ClosestYZ and saves itself to XML under the type tag FPSCamera. ReadXml accepts only elements
 * with that tag, so an element written by StandardCamera under QCamera is ignored, and the reverse
 * holds too. The parameterless and fov-only constructors use the clip planes 0.3 and 300.
 */
using System;
using VisiMath;
using System.Xml;

namespace VisimBox.Renderer
{
    public class FPSCamera : StandardCamera
    {
        public FPSCamera()
            : base()
        {

        }
        public FPSCamera(float fov)
            : base(fov, 0.3f, 300.0f)
        {

        }
        public FPSCamera(float fov, float znear, float zfar)
            : base(fov, znear, zfar)
        {

        }

        public override Quaternion Rotation
        {
            get
            {
                return _q;
            }
            set
            {
                // Setting changed makes the next GetViewTransformation call UpdateMatrix, so the
                // view matrix picks up the new rotation.
                value.Normalize();
                _q = value.ClosestYZ();
                changed = true;
            }
        }

        #region ISystemCoupling Members

        public override void ReadXml(XmlReader reader)
        {
            if (reader["type"] != "FPSCamera")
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
                        // The values are clamped in this order because the lower bound for zFar
                        // depends on the clamped zNear. For example, ZNear 0 and ZFar 0.2 become
                        // 0.001 and 0.501, and an FOV of 4 becomes Pi minus 0.1.
                        zNear = XMLHelper.FloatFromString(reader["ZNear"]);
                        zFar = XMLHelper.FloatFromString(reader["ZFar"]);
                        FoV = XMLHelper.FloatFromString(reader["FOV"]);

                        MathTools.ClampMin(ref zNear, 0.001F);
                        // The minimum comes from zNear, so the far plane stays beyond the near plane.
                        MathTools.ClampMin(ref zFar, zNear + 0.5F);
                        MathTools.Clamp(ref FoV, 0.001F, MathTools.Pi - 0.1F);
                    }

                }
                else
                    return;
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            // The type attribute is written first because an XmlWriter accepts attributes only
            // before the element has any child content, and ReadXml checks this value.
            writer.WriteAttributeString("type", "FPSCamera");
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
            return "FPSCamera on " + _position.ToString() + " and rot " + _q.ToString();
        }
        #endregion

        public override ITransformation GetCopy()
        {
            // Only position, rotation and FoV carry over, so the copy keeps the clip planes 0.3
            // and 300 from the parameterless constructor.
            FPSCamera rc = new FPSCamera();
            rc._position = _position;
            rc._changed = true;
            rc._q = _q;
            rc.FoV = FoV;
            return rc;
        }
    }
}
