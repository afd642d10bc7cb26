/*
 * Adds a rotation, kept as the quaternion _q, to the inherited translation, and UpdateMatrix
 * builds the matrix from both. The Rotation setter normalizes the quaternion, while the RPY setter
 * converts angles to a quaternion; both mark the object as changed. Scale still reports one and
 * ignores writes. It is written to XML with the type "QTrans", with Translation and Rotation
 * children that ReadXml accepts in either order.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace VisiMath
{
    public class QTransformation : MoveTransformation
    {
        protected Quaternion _q = Quaternion.Identity;


        public override bool Rotable
        {
            get { return true; }
        }

        public override Quaternion Rotation
        {
            get { return _q; }
            // Normalizing keeps _q a unit quaternion before it is stored.
            set { value.Normalize();  _q = value; changed = true; }
        }
        public override Vector3 RPY
        {
            get { return _q.GetRPY(); }
            set { _q = Quaternion.CreateFromRPY(ref value); changed = true; }
        }

        public override void UpdateMatrix()
        {
            // Builds the matrix from the rotation and the translation only, with no scale.
            trans = Matrix4.CreateTransformation(ref _q, ref _position);
            changed = false;
        }

        public override void GetAll(out Vector3 pos, out Quaternion rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = _q;
            scale = new Vector3(1);
            uniscale = 1;
        }

        public override void GetAll(out Vector3 pos, out Vector3 rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = _q.GetRPY();
            scale = new Vector3(1);
            uniscale = 1;
        }

        public override void SetCurrentState(TransformationState state)
        {
            // Takes the position and rotation from the state, and each setter marks the object as
            // changed. The state's scale is ignored.
            Position = state.Position;
            Rotation = state.Rotation;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", "QTrans");
            writer.WriteStartElement("Translation");
            _position.WriteXml(writer);
            writer.WriteEndElement();
            // The Rotation element holds the XML that the quaternion writes for itself.
            writer.WriteStartElement("Rotation");
            _q.WriteXml(writer);
            writer.WriteEndElement();
        }
        public override void ReadXml(XmlReader reader)
        {
            if (reader["type"] != "QTrans") return;
            // Set before reading, so the matrix is rebuilt even when no child element is found.
            changed = true;
            while (reader.Read())
            {
                // IsStartElement first moves past whitespace. Start elements with other names are
                // ignored, and the loop ends at the first node that is not a start element, such
                // as the closing tag.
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
                }
                else
                {
                    return;
                }
            }
        }
        public override string ToString()
        {
            return "QTrans to " + _position.ToString() + " and rot " + _q.ToString();
        }

        public override ITransformation GetCopy()
        {
            // Copies the position and rotation fields, and marks the copy as changed so its matrix
            // is built the first time it is read.
            QTransformation mt = new QTransformation();
            mt._position = this._position;
            mt._changed = true;
            mt._q = this._q;
            return mt;
        }
    }
}
