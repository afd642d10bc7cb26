/*
 * A four-component float vector struct with in-place arithmetic, static forms that return or fill
 * an out value, length and angle helpers, and XML attribute serialization. Instance methods such
 * as Add, Mul and Normalize change the vector itself, while the operators receive copies, modify
 * them and return them. A vector counts as invalid when X is NaN, the marker that MakeInvalid sets
 * and that Invalid carries. XML reading and writing go through XMLHelper with one attribute per
 * component, so ReadXml expects the names WriteXml produces.
 */
using System;
using System.Runtime.InteropServices;

using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace VisiMath {
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector4 : IEquatable<Vector4>, IXmlSerializable {
        #region Constants
        public static readonly Vector4 UnitX = new Vector4(1, 0, 0, 0);
        public static readonly Vector4 UnitY = new Vector4(0, 1, 0, 0);
        public static readonly Vector4 UnitZ = new Vector4(0, 0, 1, 0);
        public static readonly Vector4 UnitW = new Vector4(0, 0, 0, 1);
        public static readonly Vector4 Zero = new Vector4(0, 0, 0, 0);
        public static readonly Vector4 One = new Vector4(1, 1, 1, 1);
        /// <summary>
        /// All four components are NaN. Because NaN never equals NaN, Invalid == Invalid is false;
        /// test with IsValid instead.
        /// </summary>
        public static readonly Vector4 Invalid = new Vector4(float.NaN);
        /// <summary>
        /// Measured from the sequential layout of four floats, which gives 16 bytes.
        /// </summary>
        public static readonly int SizeInBytes = Marshal.SizeOf(new Vector4());
        #endregion

        #region Variables
        public float X;
        public float Y;
        public float Z;
        public float W;
        #endregion

        #region constructors
        public Vector4(float val) {
            X = Y = Z = W = val;
        }

        public Vector4(float x, float y, float z, float w) {
            X = x; Y = y; Z = z; W = w;
        }

        public Vector4(Vector4 vec) {
            X = vec.X; Y = vec.Y; Z = vec.Z; W = vec.W;
        }

        public Vector4(ref Vector4 vec) {
            X = vec.X; Y = vec.Y; Z = vec.Z; W = vec.W;
        }
        
        /// <summary>
        /// W is set to 1, the homogeneous weight of a point.
        /// </summary>
        public Vector4(ref Vector3 vec) {
            X = vec.X; Y = vec.Y; Z = vec.Z; W = 1.0f;
        }
            
        public Vector4(ref Vector3 vec, float w) {
            X = vec.X; Y = vec.Y; Z = vec.Z; W = w;
        }

        /// <summary>
        /// Elements beyond the first four are ignored.
        /// </summary>
        public Vector4(float[] field) {
            if (field.Length < 4)
                throw new ArgumentException("Attempt to initialize Vector4 with float field with less then 4 elements");
            X = field[0]; Y = field[1]; Z = field[2]; W = field[3];
        }

        /// <summary>
        /// All fields are zeroed first because a struct constructor must assign every field before
        /// it calls an instance method such as ReadXml.
        /// </summary>
        public Vector4(XmlReader reader) {
            X = Y = Z = W = 0.0f;

            ReadXml(reader);
        }
        #endregion

        #region member methods

             /// <summary>
             /// Sets all four components to val.
             /// </summary>
             public void Assing(float val) {
            X = val; Y = val; Z = val; W = val;
        }

        public void Assign(float x, float y, float z, float w) {
            X = x; Y = y; Z = z; W = w;
        }

        public void Assign(ref Vector4 vec) {
            X = vec.X; Y = vec.Y; Z = vec.Z; W = vec.W;
        }

        public void Assign(float[] field) {
            if (field.Length < 4)
                throw new ArgumentException("Attempt to initialize Vector4 with float field with less then 3 elements");
            X = field[0]; Y = field[1]; Z = field[2]; W = field[3];
        }

        /// <summary>
        /// Makes the vector invalid (aka set X to Nan)
        /// </summary>
        public void MakeInvalid() {
            // Only X is marked, and only X is what IsValid checks.
            X = float.NaN;
        }

        /// <summary>
        /// Changes the sign of the elements
        /// </summary>
        public void Invert() {
            X = -X; Y = -Y; Z = -Z; W = -W;
        }

        public void Add(ref Vector4 vec) {
            X += vec.X;
            Y += vec.Y;
            Z += vec.Z;
            W += vec.W;
        }

        public void Add(Vector4 vec) {
            this.Add(ref vec);
        }

        public void Add(float x, float y, float z, float w) {
            X += x; Y += y; Z += z; W += w;
        }

        public void Substract(float x, float y, float z, float w) {
            X -= x; Y -= y; Z -= z; W -= w;
        }

        public void Substract(ref Vector4 vec) {
            X -= vec.X; Y -= vec.Y; Z -= vec.Z; W -= vec.W;
        }

        public void Substract(Vector4 vec) {
            this.Substract(ref vec);
        }

        public void Mul(float newscale) {
            X *= newscale; Y *= newscale; Z *= newscale; W *= newscale;
        }

        public void Divide(float div) {
            X /= div; Y /= div; Z /= div; W /= div;
        }

        public void Normalize() {
            // A zero vector is left unchanged. Example: (0, 3, 0, 4) has length 5 and becomes (0,
            // 0.6, 0, 0.8).
            float norm = Length;
            if (norm != 0.0f) {
                this.Mul(1 / Length);
            }
        }
        
        public void NormalizeFast(){
            // Scales by MathTools.InverseSqrFast of the squared length, an approximate reciprocal
            // square root, and does not make the zero test that Normalize makes.
            float norm = MathTools.InverseSqrFast(X*X+Y*Y+Z*Z+W*W);
            this.Mul(norm);
        }

        public void Transform(ref Matrix3 mat ){
            // Delegates to the matrix, which updates this vector through the ref.
            mat.Transform(ref this);
        }

        public void Transform(ref Matrix4 mat ){
            mat.Transform(ref this);
        }
        
        public void Clamp(ref Vector4 min, ref Vector4 max) {
            // For each component, a value below min becomes min, otherwise a value above max
            // becomes max. Example: X = 5 with min 0 and max 3 gives 3. If min exceeds max, values
            // under min take min, since that test runs first.
            X = X < min.X ? min.X : X > max.X ? max.X : X;
            Y = Y < min.Y ? min.Y : Y > max.Y ? max.Y : Y;
            Z = Z < min.Z ? min.Z : Z > max.Z ? max.Z : Z;
            W = W < min.W ? min.W : W > max.W ? max.W : W;
        }

        public void ClampMin(ref Vector4 min) {
            if (X < min.X) X = min.X;
            if (Y < min.Y) Y = min.Y;
            if (Z < min.Z) Z = min.Z;
            if (W < min.W) W = min.W;
        }

        public void ClampMax(ref Vector4 max) {
            if (X > max.X) X = max.X;
            if (Y > max.Y) Y = max.Y;
            if (Z > max.Z) Z = max.Z;
            if (W > max.W) W = max.W;
        }
        
        public void Interpolate(ref Vector4 target, float inter) {
            // Moves toward target by the fraction inter: 0 keeps the vector, 1 reaches target, and
            // values outside 0..1 extrapolate. Example: X = 2, target 6 and inter 0.25 give 3.
            X += inter * (target.X - X);
            Y += inter * (target.Y - Y);
            Z += inter * (target.Z - Z); 
            W += inter * (target.W - W);
        }

        

        [XmlIgnore]            
        public float[] Array {
            get {
                // Returns a fresh array on each call, so writing into it does not change the
                // vector.
                float[] res = new float[4];
                res[0] = X; res[1] = Y; res[2] = Z; res[3] = W;
                return res;
            }
            set {
                // Needs at least four elements; extra ones are ignored.
                if (value.Length >= 4) {
                    Assign(value);
                } else {
                    throw new System.ArgumentException("Vector4: Float array must contain at least 4 elements");
                }
            }
        }
        [XmlIgnore]
        public Vector3 XYZ {
            get {
                return new Vector3(X , Y , Z);
            }
            set {
                // W is left unchanged.
                X = value.X;
                Y = value.Y;
                Z = value.Z;
            }
        }
        
        public float this[int index] {
            // An out-of-range index throws ArgumentException naming the index parameter, not
            // ArgumentOutOfRangeException.
            get {
                switch(index){
                case 0 : return X;
                case 1 : return Y;
                case 2 : return Z;
                case 3 : return W;
                default :
                    throw new ArgumentException("Indexing out of the vector", "index");
                }
            }
            set {
                switch(index){
                case 0 : X = value; break;
                case 1 : Y = value; break;
                case 2 : Z = value; break;
                case 3 : W = value; break;
                default :
                    throw new ArgumentException("Indexing out of the vector", "index");
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Determines if the vector is valid (eg. not NaN in any component)
        /// </summary>
        /// <returns> True if this vector is valid, false if not</returns>
        public bool IsValid() {
            // Only X is tested, matching MakeInvalid.
            if (float.IsNaN(X)) return false;
            return true;
        }

        /// <summary>
        /// Checks if vector is normalized or not (lenght = 1.0f)
        /// </summary>
        /// <returns>True if its normalized, false if not</returns>
        public bool IsNormalized() {
            // Exact float comparison, so a vector from Normalize can miss 1 by rounding and report
            // false.
            if (LengthSquared == 1.0f) return true;
            return false;
        }
        [XmlIgnore]
        public float Length {
            get { return (float)Math.Sqrt(LengthSquared); }
            set {
                // Rejects negative lengths and the exact zero vector, which has no direction, then
                // rescales. Example: (0, 3, 0, 4) set to length 10 is multiplied by 10/5 = 2,
                // giving (0, 6, 0, 8).
                if (value < 0) throw new ArgumentOutOfRangeException("value", value, "Cannot set negative lenght to Vector4");
                if (this.Equals(Vector4.Zero))
                    throw new System.ArgumentException("Cannot set length to zero vector");
                this.Mul(value / Length);
            }
        }
        [XmlIgnore]
        public float LengthFast {
            get {
                // Takes the reciprocal of MathTools.InverseSqrFast, so the result approximates the
                // square root.
                return 1.0f / MathTools.InverseSqrFast(X * X + Y * Y + Z * Z + W * W);
            }
        }
        [XmlIgnore]
        public float LengthSquared {
            get {
                return X * X + Y * Y + Z * Z + W * W;
            }
        }
        #endregion

        #region mathemathical methods
        public float Distance(ref Vector4 vec2) {
            float lsqr = (X - vec2.X) * (X - vec2.X) + (Y - vec2.Y) * (Y - vec2.Y) + (Z - vec2.Z) * (Z - vec2.Z)
                + (W - vec2.W) * (W - vec2.W);
            return (float)Math.Sqrt(lsqr);
        }

        public float DistanceFast(ref Vector4 vec2) {
            float lsqr = (X - vec2.X) * (X - vec2.X) + (Y - vec2.Y) * (Y - vec2.Y) + (Z - vec2.Z) * (Z - vec2.Z)
                + (W - vec2.W) * (W - vec2.W);
            // Same approximation as LengthFast, applied to the squared distance.
            return 1.0f / MathTools.InverseSqrFast(lsqr);
        }
        
        public float DistanceSquared(ref Vector4 vec2) {
            // Skips the square root; ordering by squared distance matches ordering by distance.
            return (X - vec2.X) * (X - vec2.X) + (Y - vec2.Y) * (Y - vec2.Y) + (Z - vec2.Z) * (Z - vec2.Z)
                + (W - vec2.W) * (W - vec2.W);
        }

        /// <summary>
        /// Returns the dot product between two vectors
        /// </summary>
        /// <param name="vec2"> second vector</param>
        public float Dot(ref Vector4 vec2) {
            return X * vec2.X + Y * vec2.Y + Z * vec2.Z + W * vec2.W;
        }
        /// <summary>
        /// Returns copy of this vector normalized to unit vector (lenght = 1)
        /// </summary>
        public Vector4 NormalizedCopy() {
            Vector4 res = new Vector4(this);
            res.Normalize();
            return res;
        }

        /// <summary>
        /// Computes angle (in radians) between this vector and vector parameter
        /// </summary>
        public float Angle(Vector4 v2) {
            Vector4 tmp = this.NormalizedCopy();
            // v2 is a copy, so normalizing it leaves the caller's vector alone. The dot product is
            // clamped to [-1, 1] because rounding can push it slightly past 1, where Math.Acos
            // returns NaN. Example: (1,0,0,0) and (0,2,0,0) give pi/2.
            v2.Normalize();
            return (float)Math.Acos(MathTools.Clamp(tmp.Dot(ref v2), -1, 1));
        }
        /// <summary>
        /// Computes angle (in radians) between this normalized vector and vector parameter (that needs to be normalized)
        /// </summary>
        public float AngleNorm(ref Vector4 v2) {
            // Both vectors must already be unit length, since nothing here normalizes them.
            return (float)Math.Acos(MathTools.Clamp(this.Dot(ref v2), -1, 1));
        }
        #endregion

        # region operators
        public static Vector4 operator +(Vector4 left, Vector4 right) {
            // left is a copy, so the caller's operand is unchanged.
            left.Add(ref right);
            return left;
        }

        public static Vector4 operator -(Vector4 left, Vector4 right) {
            left.Substract(ref right);
            return left;
        }

        public static Vector4 operator -(Vector4 vec) {
            vec.Invert();
            return vec;
        }

        public static Vector4 operator *(Vector4 vec, float scale) {
            vec.Mul(scale);
            return vec;
        }

        public static Vector4 operator *(float scale,Vector4 vec) {
            vec.Mul(scale);
            return vec;
        }

        public static Vector4 operator /(Vector4 vec, float scale) {
            vec.Divide(scale);
            return vec;
        }

        public static bool operator ==(Vector4 left, Vector4 right) {
            return left.Equals(right);
        }

        public static bool operator !=(Vector4 left, Vector4 right) {
            return !left.Equals(right);
        }
        
        /// compares lenghts
        public static bool operator <(Vector4 left, Vector4 right) {
            // Ordering uses squared length only, so two different vectors of equal length satisfy
            // <= and >= both ways while == is false.
            return left.LengthSquared < right.LengthSquared;
        }
        /// compares lenghts
        public static bool operator >(Vector4 left, Vector4 right) {
            return left.LengthSquared > right.LengthSquared;
        }
        /// compares lenghts
        public static bool operator <=(Vector4 left, Vector4 right) {
            return left.LengthSquared <= right.LengthSquared;
        }
        /// compares lenghts
        public static bool operator >=(Vector4 left, Vector4 right) {
            return left.LengthSquared >= right.LengthSquared;
        }

        # endregion

        # region static_equivalent_methods
        public static float Dot(ref Vector4 v1, ref Vector4 v2) {
            return v1.Dot(ref v2);
        }

        public static Vector4 Normalize(ref Vector4 v) {
            return v.NormalizedCopy();
        }

        public static void Add(ref Vector4 v1, ref Vector4 v2, out Vector4 res) {
            // Writing all four fields fully assigns the out vector.
            res.X = v1.X + v2.X;
            res.Y = v1.Y + v2.Y;
            res.Z = v1.Z + v2.Z;
            res.W = v1.W + v2.W;
        }

        public static Vector4 Add(ref Vector4 v1, ref Vector4 v2) {
            return new Vector4(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z, v1.W + v2.W);
        }
        
        public static void Substract(ref Vector4 v1, ref Vector4 v2, out Vector4 res) {
            res.X = v1.X - v2.X;
            res.Y = v1.Y - v2.Y;
            res.Z = v1.Z - v2.Z;
            res.W = v1.W - v2.W;
        }

        public static Vector4 Substract(ref Vector4 v1, ref Vector4 v2) {
            return new Vector4(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z,v1.W - v2.W);
        }

        public static void Mul(ref Vector4 v1, float newscale, out Vector4 res) {
            res.X = v1.X * newscale;
            res.Y = v1.Y * newscale;
            res.Z = v1.Z * newscale;
            res.W = v1.W * newscale;
        }

        public static Vector4 Mul(ref Vector4 v1, float newscale) {
            return new Vector4(v1.X * newscale, v1.Y * newscale, v1.Z * newscale, v1.W * newscale);
        }

        public static Vector4 Divide(ref Vector4 v1, float div) {
            Vector4 res = new Vector4(v1);
            res.Divide(div);
            return res;
        }

        public static void Divide(ref Vector4 v1, float div, out Vector4 res) {
            // Works on a copy of v1, so the same variable may be passed as v1 and res.
            res = new Vector4(v1);
            res.Divide(div);
        }

        public static void Clamp(ref Vector4 v1, ref Vector4 min, ref Vector4 max, out Vector4 res) {
            res = new Vector4(v1);
            res.Clamp(ref min, ref max);
        }

        public static void ClampMin(ref Vector4 v1, ref Vector4 min, out Vector4 res) {
            res = new Vector4(v1);
            res.ClampMin(ref min);
        }

        public static void ClampMax(ref Vector4 v1, ref Vector4 max, out Vector4 res) {
            res = new Vector4(v1);
            res.ClampMax(ref max);
        }

        public static Vector4 Clamp(ref Vector4 v1, ref Vector4 min, ref Vector4 max) {
            Vector4 res = new Vector4(v1);
            res.Clamp(ref min, ref max);
            return res;
        }

        public static Vector4 ClampMin(Vector4 v1, ref Vector4 min) {
            // v1 arrives by value, so the caller's vector is unchanged.
            v1.ClampMin(ref min);
            return v1;
        }

        public static Vector4 ClampMax(Vector4 v1, ref Vector4 max) {
            v1.ClampMax(ref max);
            return v1;
        }

        public static void Interpolate(ref Vector4 source, ref Vector4 target, float inter, out Vector4 result) {
            // The same interpolation as the instance method, written as source + inter*(target -
            // source).
            result.X = inter * (target.X - source.X) + source.X;
            result.Y = inter * (target.Y - source.Y) + source.Y;
            result.Z = inter * (target.Z - source.Z) + source.Z;
            result.W = inter * (target.W - source.W) + source.W;
        }

        public static Vector4 Interpolate(ref Vector4 source, ref Vector4 target, float inter) {
            Vector4 res = new Vector4(source);
            res.Interpolate(ref target, inter);
            return res;
        }

        # endregion
        # region overridden_functions
        public override string ToString() {
            return string.Format("({0}, {1}, {2}, {3})", X, Y, Z, W);
        }

        public override int GetHashCode() {
            // XOR ignores order, so (1, 2, 3, 4) and (4, 3, 2, 1) hash alike.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode();
        }

        public override bool Equals(object obj) {
            if (!(obj is Vector4)) return false;
            return this.Equals((Vector4)obj);
        }
        # endregion




        #region IEquatable<Vector4> Members

        public bool Equals(Vector4 other) {
            // Exact comparison of each component; a NaN component makes the vector unequal to
            // everything, itself included.
            return X == other.X && Y == other.Y && Z == other.Z && W == other.W;
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema() {
            // No schema is provided, as IXmlSerializable permits.
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader) {
            // Reads the X, Y, Z and W attributes from the reader's current element, the same names
            // WriteXml writes.
            XMLHelper.FloatFromString(reader["X"], out X);
            XMLHelper.FloatFromString(reader["Y"], out Y);
            XMLHelper.FloatFromString(reader["Z"], out Z);
            XMLHelper.FloatFromString(reader["W"], out W);
        }

        public void WriteXml(System.Xml.XmlWriter writer) {
            XMLHelper.WriteFloatAttribute(writer, "X", X);
            XMLHelper.WriteFloatAttribute(writer, "Y", Y);
            XMLHelper.WriteFloatAttribute(writer, "Z", Z);
            XMLHelper.WriteFloatAttribute(writer, "W", W);
        }
        
        public void WriteXml(XmlWriter writer,string rootname) {
            // Wraps the attributes in an element named rootname, so the vector can be written
            // where no enclosing element is already open.
            writer.WriteStartElement(rootname);
            WriteXml(writer);
            writer.WriteEndElement();
        }

        #endregion
    }
}
