/*
 * Declares a contract for an object's placement in space that can be read or set as one matrix or
 * as separate position, rotation and scale values. The same values can also be changed step by
 * step through the Move, Rotate and Rescale groups, each of which has Local-suffixed variants. It
 * extends IXmlSerializable, so every implementer also supplies XML reading and writing.
 */
using System.Xml.Serialization;

namespace VisiMath
{
    public interface ITransformation : IXmlSerializable
    {
        Matrix4 TransMatrix { get; set; }

        Vector3 Position { get; set; }
        float X { get; set; }
        float Y { get; set; }
        float Z { get; set; }

        Quaternion Rotation { get; set; }
        Vector3 RPY { get; set; }
        float PitchAngle { get; set; }
        float YawAngle { get; set; }
        float RollAngle { get; set; }

        float UniformScale { get; set; }
        Vector3 Scale { get; set; }

        bool Movable { get; }
        bool Rotable { get; }
        bool Scalable { get; }

        /// <summary>
        /// Hands back position, rotation, per-axis scale and uniform scale in one call through out
        /// parameters.
        /// </summary>
        void GetAll(out Vector3 pos, out Vector3 rot, out Vector3 scale, out float uniscale);

        event TransformationCallback ChangeCallback;
        void PushState();
        void PopState();
        void UndoPushState();

        /// <summary>
        /// The ref overloads need an assignable variable, not a temporary expression; the by-value
        /// Move and Rotate overloads accept any Vector3 expression.
        /// </summary>
        void Move(ref Vector3 movement);
        void Move(Vector3 movement);
        void Move(ref Quaternion q, float distance);
        void Move(ref Vector3 axis, float angle, float distance);
        void Move(ref Vector3 direction, float distance);

        void MoveLocal(ref Vector3 movement);
        void MoveLocal(ref Quaternion q, float distance);
        void MoveLocal(ref Vector3 axis, float angle, float distance);
        void MoveLocal(ref Vector3 direction, float distance);

        void Rotate(ref Quaternion q);
        void Rotate(ref Vector3 axis, float angle);
        void Rotate(ref Vector3 rpy);
        void Rotate(Vector3 rpy);

        void RotateLocal(ref Quaternion q);
        void RotateLocal(ref Vector3 axis, float angle);
        void RotateLocal(ref Vector3 rpy);
        void RotateLocal(Vector3 rpy);
        void Pitch(float angle);
        void Yaw(float angle);
        void Roll(float angle);

        void Rescale(float scalefactor);

        
        void Rescale(ref Vector3 scalefactor);

        void RescaleLocal(float scalefactor);

        void RescaleLocal(ref Vector3 scalefactor);

        Vector3 GetPointInWorldSpace(Vector3 point);

        /// <summary>
        /// The result is typed as the interface, so callers can copy without knowing the
        /// implementing class.
        /// </summary>
        ITransformation GetCopy();
    }
}
