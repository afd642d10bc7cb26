using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using VisiMath;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace VisiMath
{
    // vector3 has the same memory layout as D3DVector!
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>, IXmlSerializable
    {
        /// <summary>
        /// Mutable struct. Instance methods change the vector in place, so calling one on a copy,
        /// such as a property result, changes only that copy.
        /// </summary>
        public float X;
        public float Y;
        public float Z;

        /// <summary>
        /// These are readonly fields, so a mutating call on one of them works on a hidden copy and
        /// leaves the field unchanged.
        /// </summary>
        public static readonly Vector3 UnitX = new Vector3(1.0f, 0.0f, 0.0f);
        public static readonly Vector3 UnitY = new Vector3(0.0f, 1.0f, 0.0f);
        public static readonly Vector3 UnitZ = new Vector3(0.0f, 0.0f, 1.0f);

        public static readonly Vector3 Zero =  new Vector3(0.0f, 0.0f, 0.0f);
        public static readonly Vector3 One =  new Vector3(1.0f, 1.0f, 1.0f);
        /// <summary>
        /// All three components are NaN, but IsValid looks only at X.
        /// </summary>
        public static readonly Vector3 Invalid =  new Vector3(float.NaN);

        /// <summary>
        /// Three floats in sequence, so this is 12 bytes.
        /// </summary>
        public static readonly int SizeInBytes = Marshal.SizeOf(typeof(Vector3));


        #region Constructors

        /// <summary>
        /// Allows to initialize a Vector3 from three coordinates.
        /// </summary>
        public Vector3(float val)
        {
            X = val; Y = val; Z = val;
        }
        /// <summary>
        /// Allows to initialize a Vector3 from three coordinates.
        /// </summary>
        public Vector3(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }
        /// <summary>
        /// Makes a copy of a Vector3.
        /// </summary>
        public Vector3(Vector3 vec)
        {
            X = vec.X; Y = vec.Y; Z = vec.Z;
        }
        /// <summary>
        /// Makes a copy of a Vector3.
        /// </summary>
        public Vector3(ref Vector3 vec)
        {
            X = vec.X; Y = vec.Y; Z = vec.Z;
        }
        /// <summary>
        /// Allows to initialize a Vector3 by copying vector with a scale applied
        /// </summary>
        public Vector3(Vector3 vec, float scale)
        {
            X = vec.X * scale; Y = vec.Y * scale; Z = vec.Z * scale;
        }
        /// <summary>
        /// Allows to initialize a Vector3 by copying vector with a scale applied
        /// </summary>
        public Vector3(ref Vector3 vec, float scale)
        {
            X = vec.X * scale; Y = vec.Y * scale; Z = vec.Z * scale;
        }
        /// <summary>
        /// Makes a vector from teh float array
        /// </summary>
        /// <param name="field">Float array with 3 elements</param>
        /// <exception cref="ArgumentException">If input array has less then 3 elements</exception>
        public Vector3(float[] field)
        {
            // Elements after the third are ignored.
            if (field.Length < 3)
                throw new System.ArgumentException("Attempt to initialize Vector3 with float field with less then 3 elements");
            X = field[0]; Y = field[1]; Z = field[2];
        }

        #endregion

        #region Explicit functional

        /// <summary>
        /// Assigns new values to the vectors existing values.
        /// </summary>
        public void Assign(float val)
        {
            X = val; Y = val; Z = val;
        }
        /// <summary>
        /// Assigns new values to the vectors existing values.
        /// </summary>

        public void Assign(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }
        /// <summary>
        /// Assigns new values from vec to the vectors existing values.
        /// </summary>
        public void Assign(ref Vector3 vec)
        {
            X = vec.X; Y = vec.Y; Z = vec.Z;
        }
        /// <summary>
        /// Assigns new values from vec to the vectors existing values with a scale applied.
        /// </summary>
        public void Assign(ref Vector3 vec, float scale)
        {
            X = scale * vec.X; Y = scale * vec.Y; Z = scale * vec.Z;
        }
        /// <summary>
        /// Assings new values from float array to the vectors existing values.
        /// </summary>
        /// <param name="field">Float array with 3 elements</param>
        /// <exception cref="ArgumentException">If input array has less then 3 elements</exception>
        public void Assign(float[] field)
        {
            if (field.Length < 3)
                throw new System.ArgumentException("Attempt to initialize Vector3 with float field with less then 3 elements");
            X = field[0]; Y = field[1]; Z = field[2];
        }
        /// <summary>
        /// Simply marks current vector invalid. Make it's X field equals to NaN.
        /// </summary>
        public void MakeInvalid()
        {
            // Setting X alone is enough, because IsValid tests only X.
            X = float.NaN;
        }

        #endregion

        #region Vector algebra

        /// <summary>
        /// Inverses vector.
        /// </summary>
        public void Invert()
        {
            X = -X; Y = -Y; Z = -Z;
        }
        /// <summary>
        /// Calculates new vector as a sum of two vectors.
        /// </summary>
        public void Add(ref Vector3 vec)
        {
            X += vec.X; Y += vec.Y; Z += vec.Z;
        }
        /// <summary>
        /// Calculates new vector as a sum of two vectors.
        /// </summary>

        public void Add(Vector3 vec)
        {
            X += vec.X; Y += vec.Y; Z += vec.Z;
        }

        public void Add(float x, float y, float z)
        {
            X += x; Y += y; Z += z;
        }

        public void AddScaled(Vector3 vec, float scale)
        {
            AddScaled(ref vec, scale);
        }
        /// <summary>
        /// Calculates new vector as a sum of two vectors where second vector is scalled.
        /// </summary>
        public void AddScaled(ref Vector3 vec, float scale)
        {
            X += vec.X * scale; Y += vec.Y * scale; Z += vec.Z * scale;
        }
        /// <summary>
        /// Calculates new vector as a substraction of two vectors.
        /// </summary>
        public void Substract(float x, float y, float z)
        {
            X -= x; Y -= y; Z -= z;
        }
        /// <summary>
        /// Calculates new vector as a substraction of two vectors.
        /// </summary>
        public void Substract(ref Vector3 vec)
        {
            X -= vec.X; Y -= vec.Y; Z -= vec.Z;
        }
        /// <summary>
        /// Calculates new vector as a substraction of two vectors.
        /// </summary>
        public void Substract(Vector3 vec)
        {
            X -= vec.X; Y -= vec.Y; Z -= vec.Z;
        }
        /// <summary>
        /// Scales whole vector.
        /// </summary>
        public void Mul(float newscale)
        {
            X *= newscale; Y *= newscale; Z *= newscale;
        }
        /// <summary>
        /// Divides whole vector. With no checks for zeroes.
        /// </summary>
        public void Divide(float div)
        {
            // A zero divisor follows float rules: nonzero components become infinity and zero
            // components become NaN.
            X /= div; Y /= div; Z /= div;
        }
        /// <summary>
        /// Normalizes vector.
        /// </summary>
        public void Normalize()
        {
            float lenght = Length;
            // A zero vector is left unchanged instead of becoming NaN. Example: (3, 4, 0) has
            // length 5 and becomes (0.6, 0.8, 0).
            if (lenght != 0.0f)
            {
                Mul(1.0f / Length);
            }
        }
        /// <summary>
        /// Normalizes vector using fast estimated square root.
        /// </summary>
        public void NormalizeFast()
        {
            float invlength = MathTools.InverseSqrFast((X*X+Y*Y+Z*Z));

            // The result is an approximation, so the length ends up only close to 1.
            Mul(invlength); // we multiple by inv so we won't make additional checks for division by zeroes
        }
        /// <summary>
        /// Transforms a vector by a specified 3x3 matrix.
        /// Use Matrix4x4.Transform instead whenever possible.
        /// </summary>
        public void Transform(ref Matrix3 mat)
        {
            mat.Transform(ref this);
        }
        public void Transform(ref Matrix4 mat)
        {
            mat.Transform(ref this);
        }
        /// <summary>
        /// Clamps vector within min and max
        /// </summary>
        public void Clamp(ref Vector3 min, ref Vector3 max)
        {
            // Min is tested before max. A NaN component fails both comparisons and is kept as is.
            X = X < min.X ? min.X : X > max.X ? max.X : X;
            Y = Y < min.Y ? min.Y : Y > max.Y ? max.Y : Y;
            Z = Z < min.Z ? min.Z : Z > max.Z ? max.Z : Z;
        }
        public void ClampMin(ref Vector3 min)
        {
            if (X < min.X) X = min.X;
            if (Y < min.Y) Y = min.Y;
            if (Z < min.Z) Z = min.Z;
        }
        public void ClampMax(ref Vector3 max)
        {
            if (X > max.X) X = max.X;
            if (Y > max.Y) Y = max.Y;
            if (Z > max.Z) Z = max.Z;
        }
        /// <param name="target">Vector to interpolate to </param>
        /// <param name="inter">Interpolation factor 0 - 1 </param>
        public void Interpolate(ref Vector3 target, float inter)
        {
            // inter is not clamped; values outside 0 to 1 extrapolate. Example: X 2, target 6,
            // inter 0.25 gives 3, and inter 2 gives 10.
            X = X + inter * (target.X - X);
            Y = Y + inter * (target.Y - Y);
            Z = Z + inter * (target.Z - Z);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Provides the vector fields as a float array. Mostly useful by _internal_ math classes.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public float[] Array { get { return new float[] { X, Y, Z }; } set { if (value.Length >= 3) Assign(value); else throw new ArgumentException("Vector3: Float array must contain at least 3 elements"); } }
        /// <summary>
        /// Provides a way of accessing members of the vector as of the array.
        /// </summary>
        /// <param name="index">Indexes the vector. 0 - X, 1 - Y, 2 - Z.</param>
        /// <exception cref="ArgumentException">Index is bigger than 2.</exception>
        public float this[int index]
        {
            get
            {
                // An index outside 0 to 2 throws ArgumentException, not IndexOutOfRangeException.
                switch (index)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    default: throw new ArgumentException("Indexing out of the vector", "index");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: X = value; break;
                    case 1: Y = value; break;
                    case 2: Z = value; break;
                    default: throw new ArgumentException("Indexing out of the vector", "index");
                }
            }
        }
        /// <summary>
        /// Gets whether or not the vector has valid values.
        /// </summary>
        /// <returns>Returns true if the vector is valid, and false if it's invalid.</returns>
        public bool IsValid()
        {
            if (float.IsNaN(X)) return false; return true;
        }
        /// <summary>
        /// Gets whether the vector is normalized or not.
        /// </summary>
        public bool IsNormalized()
        {
            // This is an exact float compare, so a vector normalized with rounding error can
            // report false.
            if (LengthSquared == 1.0f) return true; return false;
        }
        /// <summary>
        /// Gets or sets the length of the vector.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when value is negative or infinity.
        /// </exception>
        [XmlIgnore,ReadOnly(true)]
        public float Length
        {
            get { return (float)Math.Sqrt(LengthSquared); }
            set 
            {
                if (value < 0.0f) throw new ArgumentOutOfRangeException("value", value, "Cannot set negative lenght to vector3");
                // A zero vector has no direction to scale. Example of a valid call: (3, 4, 0) set
                // to length 10 is multiplied by 2, giving (6, 8, 0).
                if (Equals(Zero))
                {
                    throw new ArgumentException("Cannot set length to zero vector");
                }
                Mul(value / Length);
            }
        }
        /// <summary>
        /// Gets an approximated length of the vector.
        /// </summary>
        [XmlIgnore,Browsable(false)]
        public float LengthFast
        {
            // Approximate, since it is the reciprocal of an estimated inverse square root.
            get { return 1.0f / MathTools.InverseSqrFast((X * X + Y * Y + Z * Z)); }
        }
        /// <summary>
        /// Gets the square of the vector length.
        /// </summary>
        /// <returns>Returns the the square of the vector length.</returns>
        /// <remarks>This property avoids the costly square root operation required by the Length property. This makes it more suitable for comparisions.</remarks>
        [XmlIgnore,Browsable(false)]
        public float LengthSquared
        {
            get { return (X * X + Y * Y + Z * Z); }
        }
        /// <summary>
        /// Calculates distance between the two vectors.
        /// </summary>
        public float Distance(Vector3 vec2)
        {
            return Distance(ref vec2);
        }
        /// <summary>
        /// Calculates distance between the two vectors.
        /// </summary>
        public float Distance(ref Vector3 vec2)
        {
            float disSq = ((X - vec2.X) * (X - vec2.X)) + ((Y - vec2.Y) * (Y - vec2.Y)) + ((Z - vec2.Z) * (Z - vec2.Z));
            return (float)Math.Sqrt(disSq);
        }

        public float DistanceFast(Vector3 vec2)
        {
            return DistanceFast(ref vec2);
        }
        public float DistanceFast(ref Vector3 vec2)
        {
            float disSq = ((X - vec2.X) * (X - vec2.X)) + ((Y - vec2.Y) * (Y - vec2.Y)) + ((Z - vec2.Z) * (Z - vec2.Z));
            return 1.0f / MathTools.InverseSqrFast(disSq);
        }

        public float DistanceSquared(Vector3 vec2)
        {
            return DistanceSquared(ref vec2);
        }
        public float DistanceSquared(ref Vector3 vec2)
        {
            return ((X - vec2.X) * (X - vec2.X)) + ((Y - vec2.Y) * (Y - vec2.Y)) + ((Z - vec2.Z) * (Z - vec2.Z));
        }
        /// <summary>
        /// Calculates dot product between the vectors.
        /// </summary>
        /// <returns>Result, representing dot product.</returns>
        public float Dot(ref Vector3 vec2)
        {
            return X * vec2.X + Y * vec2.Y + Z * vec2.Z;
        }
        /// <summary>
        /// Calculates dot product between the vectors.
        /// </summary>
        /// <returns>Result, representing dot product.</returns>
        public float Dot(Vector3 vec2)
        {
            return X * vec2.X + Y * vec2.Y + Z * vec2.Z;
        }
        /// <summary>
        /// Calculates cross product of two vectors.
        /// </summary>
        public Vector3 Cross(ref Vector3 vec2)
        {
            return new Vector3(Y * vec2.Z - Z * vec2.Y, Z * vec2.X - X * vec2.Z, X * vec2.Y - Y * vec2.X);
        }
        /// <summary>
        /// Calculates cross product of two vectors.
        /// </summary>
        public Vector3 Cross(Vector3 vec2)
        {
            return Cross(ref vec2);
        }
        /// <summary>
        /// Calculates mixed product of three vectors.
        /// </summary>
        public float Mixed(ref Vector3 v2, ref Vector3 v3)
        {
            // Computes (this x v2) . v3.
            return Cross(ref v2).Dot(ref v3);
        }
        /// <summary>
        /// Creates copy of vector with length = 1
        /// </summary>
        public Vector3 NormalizedCopy()
        {
            Vector3 res = new Vector3(this);
            res.Normalize();
            return res;
        }
        /// <summary>
        /// Calculates angle between two vectors in radians.
        /// </summary>
        public float Angle(Vector3 v2)
        {
            // v2 is a copy, so the caller's vector is not normalized. A zero vector stays zero,
            // the dot is 0, and the result is pi/2.
            Vector3 v1 = NormalizedCopy();
            v2.Normalize();
            return (float)Math.Acos(MathTools.Clamp(v1.Dot(ref v2), -1, 1));
        }
        /// <summary>
        /// Calculates angle between two vectors in radians. Both vectors must be normalized!
        /// </summary>
        public float AngleNorm(ref Vector3 v2)
        {
            // if you're sure the vectors are normalized
            return (float)Math.Acos(MathTools.Clamp(this.Dot(ref v2), -1, 1));
        }
        

        #endregion

        #region Operator Overloads

        public static Vector3 operator +(Vector3 left, Vector3 right)
        {
            // left is a by-value copy, so the in-place Add changes only the returned value.
            left.Add(ref right);
            return left;
        }
        public static Vector3 operator -(Vector3 left, Vector3 right)
        {
            left.Substract(ref right);
            return left;
        }
        public static Vector3 operator -(Vector3 vec)
        {
            vec.Invert();
            return vec;
        }
        public static Vector3 operator *(Vector3 vec, float scale)
        {
            vec.Mul(scale);
            return vec;
        }
        public static Vector3 operator *(float scale, Vector3 vec)
        {
            vec.Mul(scale);
            return vec;
        }
        public static Vector3 operator /(Vector3 vec, float scale)
        {
            vec.Divide(scale);
            return vec;
        }

        // These are different semantic comparisons with reference
        public static bool operator ==(Vector3 left, Vector3 right)
        {
            // Exact component compare. NaN never equals NaN, so Invalid != Invalid.
            return left.Equals(right);
        }
        public static bool operator !=(Vector3 left, Vector3 right)
        {
            return !left.Equals(right);
        }
        public static bool operator <(Vector3 left, Vector3 right)
        {
            // Ordering uses squared length only. (1, 0, 0) and (0, 1, 0) are neither < nor >, yet
            // they are !=.
            return (left.LengthSquared < right.LengthSquared);
        }
        public static bool operator >(Vector3 left, Vector3 right)
        {
            return (left.LengthSquared > right.LengthSquared);
        }
        public static bool operator <=(Vector3 left, Vector3 right)
        {
            return (left.LengthSquared <= right.LengthSquared);
        }
        public static bool operator >=(Vector3 left, Vector3 right)
        {
            return (left.LengthSquared >= right.LengthSquared);
        }

        #endregion

        #region Operators (static)

        /// <summary>
        /// Calculates dot product between the vectors.
        /// </summary>
        /// <returns>Result, representing dot product of two vectors.</returns>
        public static float Dot(ref Vector3 v1, ref Vector3 v2)
        {
            return v1.Dot(ref v2);
        }
        /// <summary>
        /// Calculates cross product of two vectors.
        /// </summary>
        /// <returns>Result, representing cross product of two vectors.</returns>
        public static Vector3 Cross(ref Vector3 v1, ref Vector3 v2)
        {
            return v1.Cross(ref v2);
        }
        /// <summary>
        /// Calculates cross product of two vectors.
        /// </summary>
        /// <returns>Result, representing cross product of two vectors.</returns>
        public static Vector3 Cross(Vector3 v1, Vector3 v2)
        {
            return Vector3.Cross(ref v1, ref v2);
        }
        /// <summary>
        /// Calculates mixed product of three vectors: c * (a x b).
        /// </summary>
        /// <returns>Result, representing mixed product of three vectors.</returns>
        public static float MixedProduct(ref Vector3 v1, ref Vector3 v2, ref Vector3 v3)
        {
            return v1.Mixed(ref v2, ref v3);
        }
        /// <summary>
        /// Creates copy of vector with length = 1
        /// </summary>
        public static Vector3 Normalize(ref Vector3 v)
        {
            Vector3 res = new Vector3(v);
            res.Normalize();
            return res;
        }
        /// <summary>
        /// Creates copy of vector with length = 1
        /// </summary>
        public static Vector3 Normalize(Vector3 v)
        {
            return Normalize(ref v);
        }
        /// <summary>
        /// Calculates new vector as a sum of two vectors.
        /// </summary>
        public static void Add(ref Vector3 v1, ref Vector3 v2, out Vector3 res)
        {
            // Each component reads only its own inputs, so res may be the same variable as v1 or
            // v2.
            res.X = v1.X + v2.X; res.Y = v1.Y + v2.Y; res.Z = v1.Z + v2.Z;
        }
        /// <summary>
        /// Calculates new vector as a sum of two vectors.
        /// </summary>
        public static Vector3 Add(ref Vector3 v1, ref Vector3 v2)
        {
            return new Vector3(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
        }
        /// <summary>
        /// Calculates new vector as a substraction of two vectors.
        /// </summary>
        public static void Substract(ref Vector3 v1, ref Vector3 v2, out Vector3 res)
        {
            res.X = v1.X - v2.X; res.Y = v1.Y - v2.Y; res.Z = v1.Z - v2.Z;
        }
        /// <summary>
        /// Calculates new vector as a substraction of two vectors.
        /// </summary>
        public static Vector3 Substract(ref Vector3 v1, ref Vector3 v2)
        {
            return new Vector3(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
        }
        /// <summary>
        /// Scales whole vector.
        /// </summary>
        public static void Mul(ref Vector3 v1, float newscale, out Vector3 res)
        {
            res.X = v1.X * newscale; res.Y = v1.Y * newscale; res.Z = v1.Z * newscale;
        }
        /// <summary>
        /// Scales whole vector.
        /// </summary>
        public static Vector3 Mul(ref Vector3 v1, float newscale)
        {
            return new Vector3(v1.X * newscale, v1.Y * newscale, v1.Z * newscale);
        }
        /// <summary>
        /// Divides whole vector. With no checks for zeroes.
        /// </summary>
        public static Vector3 Divide(ref Vector3 v1, float div)
        {
            Vector3 res = new Vector3(v1);
            res.Divide(div);
            return res;
        }
        /// <summary>
        /// Divides whole vector. With no checks for zeroes.
        /// </summary>
        public static void Divide(ref Vector3 v1, float div, out Vector3 res)
        {
            res = new Vector3(v1);
            res.Divide(div);
        }
        /// <summary>
        /// Finds minimum in three vectors
        /// </summary>
        public static Vector3 Minimum(ref Vector3 v1, ref Vector3 v2, ref Vector3 v3)
        {
            float x = MathTools.Min(v1.X, float.MaxValue);
            x = MathTools.Min(v2.X, x);
            x = MathTools.Min(v3.X, x);

            float y = MathTools.Min(v1.Y, float.MaxValue);
            y = MathTools.Min(v2.Y, y);
            y = MathTools.Min(v3.Y, y);

            float z = MathTools.Min(v1.Z, float.MaxValue);
            z = MathTools.Min(v2.Z, z);
            z = MathTools.Min(v3.Z, z);

            return new Vector3(x, y, z);
        }
        /// <summary>
        /// Finds maximum in three vectors
        /// </summary>
        public static Vector3 Maximum(ref Vector3 v1, ref Vector3 v2, ref Vector3 v3)
        {
            // float.MinValue is the most negative finite float, not the smallest positive one.
            float x = MathTools.Max(v1.X, float.MinValue);
            x = MathTools.Max(v2.X, x);
            x = MathTools.Max(v3.X, x);

            float y = MathTools.Max(v1.Y, float.MinValue);
            y = MathTools.Max(v2.Y, y);
            y = MathTools.Max(v3.Y, y);

            float z = MathTools.Max(v1.Z, float.MinValue);
            z = MathTools.Max(v2.Z, z);
            z = MathTools.Max(v3.Z, z);

            return new Vector3(x, y, z);
        }
        /// <summary>
        /// Clamps vector within minimum and maximum. 
        /// </summary>
        public static void Clamp(ref Vector3 v1, ref Vector3 min, ref Vector3 max, out Vector3 res)
        {
            res = new Vector3(v1);
            res.Clamp(ref min, ref max);
        }
        /// <summary>
        /// Clamps vector within minimum 
        /// </summary>
        public static void ClampMin(ref Vector3 v1, ref Vector3 min, out Vector3 res)
        {
            res = new Vector3(v1);
            res.ClampMin(ref min);
        }
        /// <summary>
        /// Clamps vector within maximum
        /// </summary>
        public static void ClampMax(ref Vector3 v1, ref Vector3 max, out Vector3 res)
        {
            res = new Vector3(v1);
            res.ClampMax(ref max);
        }
        /// <summary>
        /// Clamps vector within minimum and maximum. 
        /// </summary>
        public static Vector3 Clamp(ref Vector3 v1, ref Vector3 min, ref Vector3 max)
        {
            Vector3 res = new Vector3(v1);
            res.Clamp(ref min, ref max);
            return res;
        }
        /// <summary>
        /// Clamps vector within minimum and maximum. 
        /// </summary>
        public static Vector3 ClampMin(Vector3 v1, ref Vector3 min)
        {
            v1.ClampMin(ref min);
            return v1;
        }
        /// <summary>
        /// Clamps vector within minimum and maximum. 
        /// </summary>
        public static Vector3 ClampMax(Vector3 v1, ref Vector3 max)
        {
            v1.ClampMax(ref max);
            return v1;
        }
        /// <summary>
        /// Interpolates between source and target vectors.
        /// </summary>
        /// <param name="source">Source vector to interpolate from.</param>
        /// <param name="target">Target vector to interpolate to.</param>
        /// <param name="inter">Interpolation factor from 0 to 1. 0 - source, 1 - target.</param>
        /// <returns>Interpolated vector.</returns>
        public static void Interpolate(ref Vector3 source, ref Vector3 target, float inter, out Vector3 result)
        {
            // Per component, so result may be the same variable as source or target. inter is not
            // clamped.
            result.X = inter * (target.X - source.X) + source.X;
            result.Y = inter * (target.Y - source.Y) + source.Y;
            result.Z = inter * (target.Z - source.Z) + source.Z;
        }
        /// <summary>
        /// Interpolates between source and target vectors.
        /// </summary>
        /// <param name="source">Source vector to interpolate from.</param>
        /// <param name="target">Target vector to interpolate to.</param>
        /// <param name="inter">Interpolation factor from 0 to 1. 0 - source, 1 - target.</param>
        /// <returns>Interpolated vector.</returns>
        public static Vector3 Interpolate(ref Vector3 source, ref Vector3 target, float inter)
        {
            Vector3 res = new Vector3(source);
            res.Interpolate(ref target, inter);
            return res;
        }
        /// <summary>
        /// Moves position along a specified direction by a distance.
        /// </summary>
        public static Vector3 MoveInDirection(ref Vector3 origin, ref Vector3 direction, float distance)
        {
            Vector3 res;
            MoveInDirection(ref origin, ref direction, distance, out res);
            return res;
        }
        public static void MoveInDirection(ref Vector3 origin, ref Vector3 direction, float distance, out Vector3 newpos)
        {
            // direction is not normalized, so the distance is multiplied by its length. Example:
            // direction (0, 2, 0), distance 3 moves 6 units.
            newpos = direction;
            newpos.Mul(distance);
            newpos.Add(origin);
        }

        #endregion
    
        #region Comparison/Equality Overrides

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", X, Y, Z);
        }
        public override int GetHashCode()
        {
            // XOR makes permuted components collide. Example: (1, 2, 3) and (3, 2, 1) hash the
            // same.
            return (X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode());
        }
        public override bool Equals(object obj)
        {
            if (!(obj is Vector3)) return false; return Equals((Vector3)obj);
        }

        public bool Equals(Vector3 other)
        {
            return X == other.X && Y == other.Y && Z == other.Z;
        }
        public bool Equals(ref Vector3 other)
        {
            return X == other.X && Y == other.Y && Z == other.Z;
        }

        /// <summary>
        /// Clamps all three angles (x,y,z) of the vector to values between 0 and 2PI
        /// </summary>
        public void ClampRPY()
        {
            X = MathTools.ClampRotation(X);
            Y = MathTools.ClampRotation(Y);
            Z = MathTools.ClampRotation(Z);
        }
        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema() { return null; }

        public void ReadXml(XmlReader reader)
        {
            // Reads attributes of the current element only and does not move the reader.
            XMLHelper.FloatFromString(reader["X"], out X);
            XMLHelper.FloatFromString(reader["Y"], out Y);
            XMLHelper.FloatFromString(reader["Z"], out Z);
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes attributes onto an element the caller has opened. The rootname overload opens
            // and closes its own element.
            XMLHelper.WriteFloatAttribute(writer, "X", X);
            XMLHelper.WriteFloatAttribute(writer, "Y", Y);
            XMLHelper.WriteFloatAttribute(writer, "Z", Z);
        }
        public void WriteXml(XmlWriter writer, string rootname)
        {
            writer.WriteStartElement(rootname);
                WriteXml(writer);
            writer.WriteEndElement();
        }

        #endregion
    }
}
