/*
 * Keeps the rotation as roll, pitch and yaw angles in _rpy, with X for roll, Y for pitch and Z for
 * yaw, as WriteXml names them. A quaternion is built only when one is asked for. UpdateMatrix
 * clamps the angles in place, then builds the matrix from them and the inherited translation. It
 * is written to XML with the type "RPYTrans", and its Rotation element carries the three angles as
 * attributes rather than as child content.
 */
using System.Xml;
using System.Xml.Serialization;

namespace VisiMath
{
    public class RPYTransformation : MoveTransformation
    {
        /// <summary>
        /// Starts as the zero vector, so no rotation.
        /// </summary>
        protected Vector3 _rpy;

        public override bool Rotable
        {
            get { return true; }
        }

        public override Vector3 RPY
        {
            get { return _rpy; }
            set { _rpy = value; changed = true; }
        }

        public override Quaternion Rotation
        {
            // A new quaternion is built on every read. The setter stores the angles that GetRPY
            // produces from the given quaternion.
            get { return Quaternion.CreateFromRPY(ref _rpy); }
            set { _rpy = value.GetRPY(); changed = true; }
        }

        public override void UpdateMatrix()
        {
            // Clamping changes _rpy itself, so a read of RPY after a rebuild returns the clamped
            // angles.
            _rpy.ClampRPY();
            trans = Matrix4.CreateTransformation(ref _rpy, ref _position);
            changed = false;
        }

        public override void GetAll(out Vector3 pos, out Quaternion rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = Quaternion.CreateFromRPY(ref _rpy);
            scale = new Vector3(1);
            uniscale = 1;
        }

        public override void GetAll(out Vector3 pos, out Vector3 rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = _rpy;
            scale = new Vector3(1);
            uniscale = 1;
        }

        public override void SetCurrentState(TransformationState state)
        {
            // Rotation comes back in angle form, as the Rotation setter gives it.
            Rotation = state.Rotation;
            // Rotation is set before Position.
            Position = state.Position;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", "RPYTrans");
            writer.WriteStartElement("Translation");
            _position.WriteXml(writer);
            writer.WriteEndElement();
            // Unlike QTransformation, the Rotation element has no child content; the angles are
            // stored as Roll, Pitch and Yaw attributes.
            writer.WriteStartElement("Rotation");
            XMLHelper.WriteFloatAttribute(writer, "Roll", _rpy.X);
            XMLHelper.WriteFloatAttribute(writer, "Pitch", _rpy.Y);
            XMLHelper.WriteFloatAttribute(writer, "Yaw", _rpy.Z);
            writer.WriteEndElement();
        }

        public override ITransformation GetCopy()
        {
            RPYTransformation mt = new RPYTransformation();
            mt._position = this._position;
            mt._changed = true;
            // Copies the position and angle fields, and marks the copy as changed so its matrix is
            // built the first time it is read.
            mt._rpy = this._rpy;
            return mt;
        }

        public override void ReadXml(XmlReader reader)
        {
            if (reader["type"] != "RPYTrans") return;
            // Set before reading, so the matrix is rebuilt even when no element is read.
            changed = true;
            // Walks element by element and stops at the first one that is neither Translation nor
            // Rotation, or at the end tag; whitespace is stepped over.
            while (reader.Read())
            {
                reader.MoveToContent();
                if (reader.Name == "Translation")
                {
                    _position.ReadXml(reader);
                }
                else if (reader.Name == "Rotation")
                {
                    // Reads back the three attributes that WriteXml writes, using the matching
                    // XMLHelper parser.
                    _rpy.X = XMLHelper.FloatFromString(reader["Roll"]);
                    _rpy.Y = XMLHelper.FloatFromString(reader["Pitch"]);
                    _rpy.Z = XMLHelper.FloatFromString(reader["Yaw"]);
                }
                else
                {
                    return;
                }
            }
        }

        public override string ToString()
        {
            return "RPYTrans to " + _position.ToString() + " and rot: " + _rpy.ToString();
        }
    }
}
