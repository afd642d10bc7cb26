/*
 * Combines a translation, a quaternion rotation and a per-axis scale, all three kept in fields,
 * and UpdateMatrix builds the matrix from them. UniformScale reports one shared value only when
 * all three axes agree within 0.0001 and returns 0 otherwise. WriteXml uses that result to choose
 * between a short UniformScale element and a full Scale element. It is written to XML with the
 * type "FullTrans".
 */
using System.Xml;
using System.Xml.Serialization;

namespace VisiMath
{
    public class Transformation : QTransformation
    {
        protected Vector3 _scale;

        public override bool Scalable
        {
            get { return true; }
        }

        public Transformation()
        {
            // Starts at unit scale, so a new transformation does not shrink points to a single
            // point.
            _scale = new Vector3(1, 1, 1);
        }

        public override void UpdateMatrix()
        {
            // Builds the matrix from scale, rotation and position in a single call.
            trans = Matrix4.CreateTransformation(ref _scale, ref _q, ref _position);
            changed = false;
        }

        public override Vector3 Scale
        {
            get
            {
                return _scale;
            }
            set
            {
                _scale = value;
                changed = true;
            }
        }

        public override float UniformScale
        {
            get
            {
                // For example, a scale of (2,2,2.00005) gives 2, while (1,2,1) gives 0. A true
                // uniform scale of zero also gives 0.
                if (MathTools.AlmostEqual(_scale.X, _scale.Y, 0.0001f) && MathTools.AlmostEqual(_scale.X, _scale.Z, 0.0001f))
                {
                    return _scale.X;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Goes through Scale so that the object is marked as changed and notifies.
                Scale = new Vector3(value);
            }
        }

        public override void GetAll(out Vector3 pos, out Quaternion rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = _q;
            scale = _scale;
            // Through the property, so the uniform scale is 0 when the axes differ.
            uniscale = UniformScale;
        }

        public override void GetAll(out Vector3 pos, out Vector3 rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = _q.GetRPY();
            scale = _scale;
            uniscale = UniformScale;
        }

        public override void SetCurrentState(TransformationState state)
        {
            // Applies all three parts of the state, and each setter marks the object as changed.
            Position = state.Position;
            Rotation = state.Rotation;
            Scale = state.Scale;
        }

        public override void ReadXml(XmlReader reader)
        {
            if (reader["type"] != "FullTrans") return;
            // Set before reading, so the matrix is rebuilt even when no child element is found.
            changed = true;
            while(reader.Read())
            {
            // IsStartElement moves past whitespace first. Child elements may come in any order,
            // and the loop ends at the first node that is not a start element.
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
                else if (reader.Name == "Scale")
                {
                    _scale.ReadXml(reader);
                }
                else if (reader.Name == "UniformScale")
                {
                    float scale = XMLHelper.FloatFromString(reader["scale"]);
                    // A scale of zero, or a missing attribute that parses to zero, is skipped and
                    // leaves the current scale as it is.
                    if (scale != 0)
                        UniformScale = scale;
                }
            }
            else
            {
                return;
            }
            }
        }
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", "FullTrans");
            writer.WriteStartElement("Translation");
            _position.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Rotation");
            _q.WriteXml(writer);
            writer.WriteEndElement();
            
            // When the axes agree, only the X value is written, using the XMLHelper.CF format. An
            // all-zero scale reports 0 here, so it is written as a full Scale element.
            if (this.UniformScale != 0)
            {
                writer.WriteStartElement("UniformScale");
                writer.WriteAttributeString("scale", _scale.X.ToString(XMLHelper.CF));
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement("Scale");
                _scale.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
        public override string ToString()
        {
            return "FullTrans to pos " + _position.ToString() + " rot " + _q.ToString() + " scale " + _scale.ToString();
        }

        public override ITransformation GetCopy()
        {
            Transformation mt = new Transformation();
            mt._position = this._position;
            mt._changed = true;
            mt._q = this._q;
            // Copies the position, rotation and scale fields, and marks the copy as changed so its
            // matrix is built the first time it is read.
            mt._scale = this._scale;
            return mt;
        }
    }
}
