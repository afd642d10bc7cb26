/*
 * Holds a position, rotation and scale transform as one Matrix4 and exposes it both as the whole
 * matrix and as separate parts. Position, rotation (a quaternion or roll/pitch/yaw angles) and
 * scale each have a setter that splits the matrix into its parts, replaces one part and rebuilds
 * the matrix, then raises ChangeCallback through OnChange. The move, rotate and rescale helpers
 * work only through those virtual properties, so a subclass that overrides the properties also
 * changes what the helpers do. A stack of TransformationState snapshots lets callers save a pose
 * with PushState and restore it with PopState. The matrix is written to and read from XML with the
 * type attribute "generic", which TransformationFactory uses to choose the class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace VisiMath
{
    public class BaseTransformation : ITransformation, IXmlSerializable
    {
        /// <summary>
        /// The matrix that every getter in this class reads. The subclasses keep their own fields
        /// and rebuild this matrix from them.
        /// </summary>
        protected Matrix4 trans;

        /// <summary>
        /// The backing delegate for the ChangeCallback event. Its add and remove accessors update
        /// it without a lock.
        /// </summary>
        private TransformationCallback ChangeCallback_;

        public BaseTransformation()
        {
            // Starts as the identity, so a new transformation maps each point to itself.
            trans = Matrix4.Identitity;
        }

        public BaseTransformation(ref Matrix4 mat)
        {
            trans = new Matrix4(ref mat);
        }

        /// <summary>
        /// Movable, Rotable and Scalable are all false here. Each subclass that keeps that part in
        /// its own field overrides the matching flag to true.
        /// </summary>
        [XmlIgnore]
        public virtual bool Movable
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool Rotable
        {
            get { return false; }
        }

        [XmlIgnore]
        public virtual bool Scalable
        {
            get { return false; }
        }

        /// <summary>
        /// Splits trans once into uniform scale, per-axis scale, rotation and translation. This
        /// overload then turns the quaternion into roll/pitch/yaw angles with GetRPY.
        /// </summary>
        public virtual void GetAll(out Vector3 pos, out Vector3 rot, out Vector3 scale, out float uniscale)
        {
            Quaternion q;
            trans.Deconstruct(out uniscale, out scale, out q, out pos);
            rot = q.GetRPY();
        }

        public virtual void GetAll(out Vector3 pos, out Quaternion rot, out Vector3 scale, out float uniscale)
        {
            trans.Deconstruct(out uniscale, out scale, out rot, out pos);
        }

        /// <summary>
        /// Takes a snapshot through the virtual GetAll, so a subclass reports the values of its own
        /// fields. The uniform scale that GetAll returns is dropped; only position, rotation and
        /// per-axis scale are kept.
        /// </summary>
        public TransformationState GetCurrentState()
        {
            TransformationState state = new TransformationState();
            float scale;
            GetAll(out state.Position, out state.Rotation, out state.Scale, out scale);
            return state;
        }

        /// <summary>
        /// Builds a new matrix from the snapshot's scale, rotation and position, replacing trans
        /// completely, and then notifies subscribers.
        /// </summary>
        public virtual void SetCurrentState(TransformationState state)
        {
            trans = Matrix4.CreateTransformation(ref state.Scale, ref state.Rotation, ref state.Position);
            OnChange();
        }


        /// <summary>
        /// Holds the snapshots for PushState and PopState. The initial capacity of one only sets
        /// its starting size; the stack grows as needed.
        /// </summary>
        protected Stack<TransformationState> StateStack = new Stack<TransformationState>(1);

        public virtual void PushState()
        {
            StateStack.Push(GetCurrentState());
        }

        /// <summary>
        /// On an empty stack, Stack.Pop throws InvalidOperationException, which the catch swallows,
        /// so nothing changes. The catch also swallows any exception thrown by SetCurrentState.
        /// </summary>
        public virtual void PopState()
        {
            try
            {
                TransformationState state = StateStack.Pop();
                this.SetCurrentState(state);
            }
            catch
            {}
        }

        /// <summary>
        /// Removes the newest snapshot without applying it, so the current pose is kept. An empty
        /// stack is ignored.
        /// </summary>
        public virtual void UndoPushState()
        {
            try
            {
                TransformationState state = StateStack.Pop();
            }
            catch
            { }
        }


        /// <summary>
        /// Unlike the other setters, assigning the matrix here raises no change notification.
        /// </summary>
        [XmlIgnore]
        public virtual Matrix4 TransMatrix
        {
            get { return trans; }
            set { this.trans = value; }
        }

        /// <summary>
        /// Each accessor reads the current delegate, combines it with the handler or removes the
        /// handler, and stores the result with CompareExchange only if no other thread changed the
        /// field in the meantime. If another thread did, the loop retries with the new value.
        /// Removing the last handler leaves the field null.
        /// </summary>
        public event TransformationCallback ChangeCallback
        {
            add
            {
                TransformationCallback oldValue;
                TransformationCallback newValue;
                do
                {
                    oldValue = this.ChangeCallback_;
                    newValue = (TransformationCallback)Delegate.Combine(oldValue, value);
                }
                while (System.Threading.Interlocked.CompareExchange(
                    ref this.ChangeCallback_,
                    newValue,
                    oldValue) != oldValue);
            }
            remove
            {
                TransformationCallback oldValue;
                TransformationCallback newValue;
                do
                {
                    oldValue = this.ChangeCallback_;
                    newValue = (TransformationCallback)Delegate.Remove(oldValue, value);
                }
                while (System.Threading.Interlocked.CompareExchange(
                    ref this.ChangeCallback_,
                    newValue,
                    oldValue) != oldValue);
            }
        }

        /// <summary>
        /// Calls every subscribed handler with this object as the argument. It does nothing when
        /// there are no subscribers.
        /// </summary>
        protected void OnChange()
        {
            if (ChangeCallback_ != null)
                ChangeCallback_(this);
        }

        //** Movable methods **//

        protected virtual void MulMatrix(ref Matrix4 m)
        {
            // Puts m first in the product with the current matrix. Rescale relies on this, while
            // RescaleLocal works through the scale properties instead.
            trans = Matrix4.Multiply(ref m, ref trans);
            OnChange();
        }

        /// <summary>
        /// Reads and writes only the translation part of the matrix, so rotation and scale stay as
        /// they were.
        /// </summary>
        [TypeConverter(typeof(VectorConvertor))]
        public virtual Vector3 Position
        {
            get
            {
                return this.trans.Translation;
            }
            set
            {
                trans.Translation = value;
                OnChange();
            }
        }

        /// <summary>
        /// X, Y and Z each copy the translation, change one component and write the whole vector
        /// back before notifying.
        /// </summary>
        [XmlIgnore]
        public float X
        {
            get { return this.trans.Translation.X; }
            set { Vector3 temp = this.trans.Translation; temp.X = value; trans.Translation = temp; OnChange(); }
        }

        [XmlIgnore]
        public float Y
        {
            get { return this.trans.Translation.Y; }
            set { Vector3 temp = this.trans.Translation; temp.Y = value; trans.Translation = temp; OnChange(); }
        }

        [XmlIgnore]
        public float Z
        {
            get { return this.trans.Translation.Z; }
            set { Vector3 temp = this.trans.Translation; temp.Z = value; trans.Translation = temp; OnChange(); }
        }

        //** Rotable methods **//


        public virtual Quaternion Rotation
        {
            get {
                float scale;
                Vector3 v, pos;
                Quaternion q;
                // Decomposed, so that a scale in the matrix does not end up in the rotation.
                trans.Deconstruct(out scale, out v, out q, out pos);
                return q;
            }
            // Splits the matrix so that the per-axis scale v and the position survive. The old
            // rotation is thrown away and the matrix is rebuilt with the new one.
            set {
                float scale;
                Vector3 v, pos;
                Quaternion tempq;
                trans.Deconstruct(out scale, out v, out tempq, out pos);
                trans = Matrix4.CreateTransformation(ref v, ref value, ref pos);
                OnChange();
            }
        }

        /// <summary>
        /// The components are X for roll, Y for pitch and Z for yaw, matching the single-angle
        /// properties below. The getter goes through the virtual Rotation property.
        /// </summary>
        [XmlIgnore]
        public virtual Vector3 RPY
        {
            get
            {
                return Rotation.GetRPY();
            }
            set
            {
                float scale;
                Vector3 v, pos;
                Quaternion tempq;
                trans.Deconstruct(out scale, out v, out tempq, out pos);
                // The angles are turned into a quaternion, and the matrix is rebuilt with the
                // scale and position that the split above kept.
                tempq = Quaternion.CreateFromRPY(ref value);
                trans = Matrix4.CreateTransformation(ref v, ref tempq, ref pos);
                OnChange();
            }
        }

        [XmlIgnore]
        public float PitchAngle
        {
            get { return RPY.Y; }
            set { Vector3 temp = RPY; temp.Y = value; RPY = temp; OnChange(); }
        }

        [XmlIgnore]
        public float YawAngle
        {
            get { return RPY.Z; }
            set { Vector3 temp = RPY; temp.Z = value; RPY = temp; OnChange(); }
        }

        [XmlIgnore]
        public float RollAngle
        {
            get { return RPY.X; }
            set { Vector3 temp = RPY; temp.X = value; RPY = temp; OnChange(); }
        }


        //** Scalable methods **//

        public virtual float UniformScale
        {
            get
            {
                return this.trans.GetUniformScale();
            }
            // Replaces all three axis scales with value and keeps rotation and position. For
            // example, a scale of (1,2,3) set to 2 becomes (2,2,2).
            set
            {
                float scale;
                Vector3 v, pos;
                Quaternion q;
                trans.Deconstruct(out scale, out v, out q, out pos);
                v.Assign(value, value, value);
                trans = Matrix4.CreateTransformation(ref v, ref q, ref pos);
                OnChange();
            }
        }

        [TypeConverter(typeof(VectorConvertor))]
        public virtual Vector3 Scale
        {
            get
            {
                // GetScale also returns a uniform scale, which this getter ignores; only the
                // per-axis vector is returned.
                Vector3 sca;
                float unisc;
                trans.GetScale(out unisc, out sca);
                return sca;
            }
            set
            {
                // Rebuilds the matrix with the new per-axis scale, keeping the current rotation
                // and position.
                float scale;
                Vector3 v, pos;
                Quaternion q;
                trans.Deconstruct(out scale, out v, out q, out pos);
                trans = Matrix4.CreateTransformation(ref value, ref q, ref pos);
                OnChange();
            }
        }

        //** Overall movement and rotation functions **//

        public void Move(ref Vector3 movement)
        {
            // Adds movement in world axes. It goes through the virtual Position property, so
            // subclasses update their own fields.
            Position = Position + movement;
        }

        public void Move(Vector3 movement)
        {
            Position = Position + movement;
        }

        public void Move(ref Quaternion q, float distance)
        {
            // Turns the X axis by q and uses the result as the step. For example, an identity q
            // with a distance of 2 moves by (2,0,0).
            Vector3 movement = q * new Vector3(distance, 0, 0);
            Move(ref movement);
        }

        public void Move(ref Vector3 axis, float angle, float distance)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(ref axis, angle);
            Move(ref q, distance);
        }

        public void Move(ref Vector3 direction, float distance)
        {
            // Multiplies direction by distance with Vector3.Mul and moves by the result in world
            // axes.
            Vector3 movement = Vector3.Mul(ref direction, distance);
            Move(ref movement);
        }

        public virtual void MoveLocal(ref Vector3 movement)
        {
            // Turns movement by the current rotation first, so the step is taken along the
            // object's own axes rather than the world axes.
            Vector3 dist = Rotation * movement;
            Move(ref dist);
        }

        public void MoveLocal(ref Quaternion q, float distance)
        {
            // Builds the step the same way as Move(ref q, distance), then turns it again by the
            // current rotation in MoveLocal.
            Vector3 movement = q * new Vector3(distance, 0, 0);
            MoveLocal(ref movement);
        }

        public void MoveLocal(ref Vector3 axis, float angle, float distance)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(ref axis, angle);
            MoveLocal(ref q, distance);
        }

        public void MoveLocal(ref Vector3 direction, float distance)
        {
            Vector3 movement = Vector3.Mul(ref direction, distance);
            MoveLocal(ref movement);
        }

        public void Rotate(ref Quaternion q)
        {
            // Multiplies q on the right of the current rotation, while RotateLocal multiplies it
            // on the left. Quaternion products depend on order, so the two give different results
            // unless the rotations share an axis.
            Rotation = Rotation * q;
        }

        public void Rotate(ref Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(ref axis, angle);
            Rotate(ref q);
        }

        public void Rotate(ref Vector3 rpy)
        {
            Quaternion q = Quaternion.CreateFromRPY(ref rpy);
            Rotate(ref q);
        }

        public void Rotate(Vector3 rpy)
        {
            Rotate(ref rpy);
        }

        public void RotateLocal(ref Quaternion q)
        {
            Rotation = q * Rotation;
        }

        public void RotateLocal(ref Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(ref axis, angle);
            // Applies the same product order as RotateLocal(ref q) directly, without calling it.
            Rotation = q * Rotation;
        }

        public void RotateLocal(ref Vector3 rpy)
        {
            Quaternion q = Quaternion.CreateFromRPY(ref rpy);
            Rotation = q * Rotation;
        }

        public void RotateLocal(Vector3 rpy)
        {
            RotateLocal(ref rpy);
        }

        /// <summary>
        /// Pitch turns about the Z axis by the negated angle, Yaw about Y and Roll about X. All
        /// three go through RotateLocal.
        /// </summary>
        public void Pitch(float angle)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, -angle);
            RotateLocal(ref q);
        }

        public void Yaw(float angle)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(Vector3.UnitY, angle);
            RotateLocal(ref q);
        }

        public void Roll(float angle)
        {
            Quaternion q = Quaternion.CreateFromAxisAngle(Vector3.UnitX, angle);
            RotateLocal(ref q);
        }


        public void Rescale(float scalefactor)
        {
            // Builds a scale matrix and applies it with MulMatrix. MoveTransformation overrides
            // MulMatrix with an empty body, and its subclasses keep that override, so Rescale does
            // nothing for them.
            Matrix4 m = Matrix4.CreateScale(scalefactor);
            MulMatrix(ref m);
        }

        public void Rescale(ref Vector3 scalefactor)
        {
            Matrix4 m = Matrix4.CreateScale(ref scalefactor);
            MulMatrix(ref m);
        }

        public void RescaleLocal(float scalefactor)
        {
            // Reads UniformScale, multiplies it by scalefactor and writes it back through the
            // setter, which sets all three axes to the product.
            UniformScale *= scalefactor;
        }

        public void RescaleLocal(ref Vector3 scalefactor)
        {
            // Multiplies axis by axis. For example, a scale of (1,2,3) rescaled by (2,2,2) becomes
            // (2,4,6).
            Vector3 temp = this.Scale;
            this.Scale = new Vector3(temp.X * scalefactor.X, temp.Y * scalefactor.Y, temp.Z * scalefactor.Z);
        }

        public Vector3 GetPointInWorldSpace(Vector3 point)
        {
            // Transforms the local copy of point, so the caller's value is untouched. TransMatrix
            // is read so that a lazily rebuilt matrix is up to date.
            TransMatrix.Transform(ref point);
            return point;
        }

        /* methods for datatype-type-specific change */

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // Returning null tells the XML serializer that no schema is supplied.
            return null;
        }

        public virtual void ReadXml(System.Xml.XmlReader reader)
        {
            // For any other type value, the method returns without moving the reader.
            if (reader["type"] != "generic") return;
            // Steps into the outer element and then into the TransformationMatrix wrapper, before
            // the Matrix4 is deserialized with an XmlSerializer built for its runtime type.
            reader.ReadStartElement();
            reader.ReadStartElement("TransformationMatrix");
            System.Xml.Serialization.XmlSerializer sl = new System.Xml.Serialization.XmlSerializer(trans.GetType());
            this.trans = (Matrix4)sl.Deserialize(reader);
            reader.ReadEndElement();
            // The reader is left on the outer end element, as the other transformations leave it.
            reader.MoveToContent();
        }

        public virtual void WriteXml(System.Xml.XmlWriter writer)
        {
            // The caller writes the enclosing element. The type attribute must come before any
            // child element, and both TransformationFactory and ReadXml dispatch on it.
            writer.WriteAttributeString("type", "generic");
            writer.WriteStartElement("TransformationMatrix");
            System.Xml.Serialization.XmlSerializer sl = new System.Xml.Serialization.XmlSerializer(trans.GetType());
            sl.Serialize(writer, this.trans);
            writer.WriteEndElement();
        }

        public virtual ITransformation GetCopy()
        {
            // The copy gets only the matrix. Change subscribers and saved snapshots are not
            // carried over.
            BaseTransformation bt = new BaseTransformation();
            bt.trans = this.trans;
            return bt;
        }

        public override string ToString()
        {
            return "BasicTransformation";
        }
    }
}
