/*
 * Keeps only a translation, in _position, and rebuilds the inherited matrix only when needed.
 * Setters mark the object as changed, and reading TransMatrix calls UpdateMatrix to rebuild trans
 * first. Rotation and scale always report identity and ignore writes, and MulMatrix does nothing,
 * so the inherited rotate and rescale helpers have no effect, while the move helpers work through
 * Position. QTransformation, RPYTransformation and Transformation build on this class by adding
 * fields and overriding UpdateMatrix. It is written to XML with the type "MoveTrans".
 */
using System.Xml;
using System.Xml.Serialization;

namespace VisiMath
{
    public class MoveTransformation : BaseTransformation
    {

        protected Vector3 _position = new Vector3(0);
        /// <summary>
        /// Marks that _position or a subclass field has changed since trans was last built.
        /// </summary>
        protected bool _changed = false;

        /// <summary>
        /// Every assignment, whether true or false, raises OnChange. This includes the reset to
        /// false inside UpdateMatrix.
        /// </summary>
        protected bool changed
        {
            get { return _changed; }
            set
            {
                _changed = value;
                OnChange();
            }
        }

        public override bool Movable
        {
            get { return true; }
        }

        public override Vector3 Position
        {
            get { return _position; }
            // Only stores the value and marks the object as changed. trans is not updated until
            // TransMatrix is read.
            set { _position = value; changed = true; }
        }

        public virtual void UpdateMatrix()
        {
            // A pure translation matrix. Subclasses override this method to include rotation and
            // scale.
            trans = Matrix4.CreateTranslation(ref _position);
            changed = false;
        }

        [XmlIgnore]
        public override Matrix4 TransMatrix
        {
            get
            {
                // Rebuilds the matrix only when something has changed, so repeated reads do no
                // extra work.
                if (changed)
                    UpdateMatrix();
                return trans;
            }
            // Assignments are ignored, because the matrix is always derived from the fields.
            set { }
        }

        public override Quaternion Rotation
        {
            get { return Quaternion.Identity; }
            set { }
        }

        public override Vector3 RPY
        {
            get { return Vector3.Zero; }
            set { }
        }

        public override Vector3 Scale
        {
            get
            {
                return Vector3.One;
            }
            set { }
        }

        public override float UniformScale
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Empty, so Rescale has no effect on this class or its subclasses.
        /// </summary>
        protected override void MulMatrix(ref Matrix4 m)
        {

        }

        /// <summary>
        /// Reports the fields directly, with an identity rotation and a scale of one.
        /// </summary>
        public override void GetAll(out Vector3 pos, out Quaternion rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = Quaternion.Identity;
            scale = new Vector3(1);
            uniscale = 1;
        }

        public override void GetAll(out Vector3 pos, out Vector3 rot, out Vector3 scale, out float uniscale)
        {
            pos = _position;
            rot = new Vector3();
            scale = new Vector3(1);
            uniscale = 1;
        }

        /// <summary>
        /// Takes only the position from the state; its rotation and scale are ignored.
        /// </summary>
        public override void SetCurrentState(TransformationState state)
        {
            Position = state.Position;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", "MoveTrans");
            // The Translation element holds the XML that _position writes for itself.
            writer.WriteStartElement("Translation");
            _position.WriteXml(writer);
            writer.WriteEndElement();
        }

        public override void ReadXml(XmlReader reader)
        {
            if (reader["type"] != "MoveTrans") return;
            // Expects Translation as the first child element and leaves the reader on the end tag,
            // as the other kinds do.
            reader.ReadToDescendant("Translation");
            _position.ReadXml(reader);
            reader.Skip();
            reader.MoveToContent();
            // Setting this last makes the next read of TransMatrix rebuild from the loaded
            // position.
            changed = true;
        }

        public override string ToString()
        {
            return "MoveTrans to " + _position.ToString();
        }


        public override ITransformation GetCopy()
        {
            MoveTransformation mt = new MoveTransformation();
            mt._position = this._position;
            // Sets the backing field directly, so the new object raises no notification, and its
            // matrix is built the first time it is read.
            mt._changed = true;
            return mt;
        }
    }
}
