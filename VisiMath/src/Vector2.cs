using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using VisiMath;
namespace VisiMath
{
	/// <summary>
	/// 2D vector that implements methods for basic linear algebra.
	/// </summary>
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>, IXmlSerializable
	{
		public static readonly Vector2 UnitX = new Vector2(1f, 0f);
		public static readonly Vector2 UnitY = new Vector2(0f, 1f);
		public static readonly Vector2 Zero = new Vector2(0f, 0f);
		public static readonly Vector2 One = new Vector2(1f, 1f);
		/// <summary>
		/// Invalid marks a vector by a NaN in X. IsValid checks only X, so MakeInvalid sets just
		/// that component.
		/// </summary>
		public static readonly Vector2 Invalid = new Vector2(float.NaN);
		/// <summary>
		/// Used for Marshalling.
		/// </summary>
		public static readonly int SizeInBytes = Marshal.SizeOf(default(Vector2));

		#region Variables
		public float X;
		public float Y;
		#endregion Variables
		#region Constructors
		/// <summary>
		/// Initialize vector with all variables set to particular value
		/// </summary>
		public Vector2(float val) { X = val; Y = val; }
		/// <summary>
		/// Initialize vector with specified values
		/// </summary>
		public Vector2(float x, float y) { X = x; Y = y; }
		/// <summary>
		/// Copy constructor.
		/// </summary>
		public Vector2(Vector2 vec) { X = vec.X; Y = vec.Y; }
		/// <summary>
		/// Copy by-ref constructor.
		/// </summary>
		public Vector2(ref Vector2 vec) { X = vec.X; Y = vec.Y; }
		/// <summary>
		/// Constructor from array of floats.
		/// At least two elements must be in the array.
		/// </summary>
		public Vector2(float[] field)
		{
			// Shorter arrays throw. Elements past index 1 are ignored, so a Vector3 array can be
			// passed and only its first two values are used.
			if (field.Length < 2)
				throw new ArgumentException("Attempt to initialize Vector2 with float field with less then 2 elements");
			X = field[0];
			Y = field[1];
		}
		/// <summary>
		/// XML Constructor.
		/// </summary>
		public Vector2(XmlReader reader)
		{
			// Both fields must be assigned before calling an instance method on a struct in its
			// constructor. The reader then supplies the real values.
			X = Y = 0;
			ReadXml(reader);
		}
		#endregion Constructors
		#region Methods
		#region Basic methods
		/// <summary>
		/// Assigns values into all variables.
		/// </summary>
		public void Assing(float val)
		{ X = val; Y = val; }
		/// <summary>
		/// Assigns particular values into the vector.
		/// </summary>
		public void Assign(float x, float y)
		{ X = x; Y = y; }
		/// <summary>
		/// Assigns this vector with values in given vector.
		/// </summary>
		public void Assign(ref Vector2 vec)
		{ X = vec.X; Y = vec.Y; }
		/// <summary>
		/// Assign values from array of floats.
		/// At least two elements must be in the array
		/// </summary>
		public void Assign(float[] field)
		{
			if (field.Length < 2)
				throw new ArgumentException("Attempt to initialize Vector2 with float field with less then 2 elements");
			X = field[0];
			Y = field[1];
		}

		/// <summary>
		/// Makes vector invalid by setting nan floats.
		/// </summary>
		public void MakeInvalid()
		{ X = float.NaN; }
		/// <summary>
		/// Returns the negation to this vector.
		/// </summary>
		public void Invert()
		{ X = -X; Y = -Y; }
		/// <summary>
		/// Adds contents of vector given in parameter to this vector.
		/// </summary>
		public void Add(ref Vector2 vec)
		{ X += vec.X; Y += vec.Y;}
		/// <summary>
		/// Adds contents of vector given in parameter to this vector.
		/// </summary>
		public void Add(Vector2 vec)
		{ X += vec.X; Y += vec.Y; }
		/// <summary>
		/// Adds to coordinates of this vector specified values.
		/// </summary>
		public void Add(float x, float y)
		{ X += x; Y += y; }
		/// <summary>
		/// Substracts from coordinates of this vector specified values.
		/// </summary>
		public void Substract(float x, float y)
		{ X -= x; Y -= y; }
		/// <summary>
		/// Substracts contents of vector given in parameter from this vector.
		/// </summary>
		public void Substract(ref Vector2 vec)
		{ X -= vec.X; Y -= vec.Y; }
		/// <summary>
		/// Substracts contents of vector given in parameter from this vector.
		/// </summary>
		public void Substract(Vector2 vec)
		{ X -= vec.X; Y -= vec.Y; }
		/// <summary>
		/// Makes normal size multiplied by newscale.
		/// </summary>
		public void Mul(float newscale)
		{ X *= newscale; Y *= newscale; }
		/// <summary>
		/// Divides all elements of this vector with the value.
		/// </summary>
		public void Divide(float div)
		{ X /= div; Y /= div; }
		/// <summary>
		/// Normalizes this Vector2.
		/// </summary>
		public void Normalize()
		{
			// A zero vector stays zero rather than becoming NaN from a division by zero. Length is
			// read a second time for the scale, which gives the same value.
			float lenght = Length;
			if (lenght != 0)
			{
				Mul(1 / Length);
			}
		}
		/// <summary>
		/// Normalizes this Vector2 using a fast approximate method.
		/// </summary>
		public void NormalizeFast()
		{
			// No zero check here, unlike Normalize. A zero vector feeds 0 into InverseSqrFast, and
			// the result depends on that helper.
			float Size = MathTools.InverseSqrFast((X * X + Y * Y));
			Mul(Size);
		}
		/// <summary>
		/// Transforms this vector by provided orientation matrix.
		/// This matrix can be only orientation and scale matrix - not translation.
		/// </summary>
		public void Transform(ref Matrix2 mat)
		{ mat.Transform(ref this); }
		/// <summary>
		/// Transforms this vector by provided orientation matrix.
		/// This matrix can be only its orientation and scale matrix.
		/// </summary>
		public void Transform(ref Matrix3 mat)
		{ mat.Transform(ref this); }

		/// <summary>
		/// Clamps this value between bounds set by minimum and maximum
		/// </summary>
		public void Clamp(ref Vector2 min, ref Vector2 max)
		{
			// Clamps each axis independently, and min wins if min > max. For example, X = 5 with
			// min.X = 0 and max.X = 3 gives 3.
			X = X < min.X ? min.X : X > max.X ? max.X : X;
			Y = Y < min.Y ? min.Y : Y > max.Y ? max.Y : Y;
		}

		public void ClampMin(ref Vector2 min)
		{
			if (X < min.X) X = min.X;
			if (Y < min.Y) Y = min.Y;
		}
		public void ClampMax(ref Vector2 max)
		{
			if (X > max.X) X = max.X;
			if (Y > max.Y) Y = max.Y;
		}
		/// <summary>
		/// Interpolate bewetween this point and target.
		/// </summary>
		public void Interpolate(ref Vector2 target, float inter)
		{
			// With inter = 0 this point is kept and with 1 it becomes target. Values outside [0,1]
			// extrapolate; for example, from 0 toward 10 with inter 1.5 gives 15.
			X = X + inter * (target.X - X);
			Y = Y + inter * (target.Y - Y);
		}

		#endregion Basic methods
		#region Accessors
		/// <summary>
		/// The accessor returns a new array each call, so writing into it does not change the
		/// vector. Use the setter to assign.
		/// </summary>
		[XmlIgnore]
		/// <summary>
		/// Returns an array containing this vectors X and Y
		/// </summary>
		public float[] Array
		{
			get
			{
				return new float[2] {X,Y};
			}
			set
			{
				if (value.Length >= 2)
				{
					Assign(value);
				}
				else
				{
					throw new ArgumentException("Vector2: Float array must contain at least 2 elements");
				}
			}
		}

		/// <summary>
		/// Returns required indexing field.
		/// </summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return X;
					case 1: return Y;
					// ArgumentException is thrown here, not IndexOutOfRangeException, so callers
					// catching the latter will not see it.
					default: throw new ArgumentException("Indexing out of the vector", "index");
				}
			}
			set
			{
				switch (index)
				{
					case 0: X = value; break;
					case 1: Y = value; break;
					default: throw new ArgumentException("Indexing out of the vector", "index");
				}
			}
		}
		/// <summary>
		/// Returns true if the vector is valid.
		/// </summary>
		public bool IsValid()
		{
			// Only X is tested, matching MakeInvalid. A NaN in Y alone still counts as valid.
			if (float.IsNaN(X)) return false;
			return true;
		}
		/// <summary>
		/// Checks whether vector is normalized.
		/// </summary>
		public bool IsNormalized()
		{
			// This is an exact float comparison. A vector produced by Normalize may differ from 1
			// by rounding and report false.
			if (LengthSquared == 1) return true;
			else return false;
		}

		/// <summary>
		/// Returns the length of this Vector2.
		/// </summary>
		[XmlIgnore]
		public float Length
		{
			get
			{
				return (float)Math.Sqrt(LengthSquared);
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, "Cannot set negative lenght to Vector2");
				// Exact equality with Zero only. A tiny non-zero vector passes and may lose
				// precision when scaled.
				if (Equals(Vector2.Zero))
					throw new ArgumentException("Cannot set length to zero vector");
				// This scales the current direction. For example, (3,4) has length 5; setting
				// Length = 10 multiplies by 2 to give (6,8).
				Mul(value / Length);
			}
		}

		/// <summary>
		/// Returns the length of this Vector2 using a fast approximate method.
		/// </summary>
		[XmlIgnore]
		public float LengthFast
		{
			get
			{
				// This is the reciprocal of the approximate inverse square root, so it carries the
				// same approximation error. A zero vector depends on how InverseSqrFast handles 0.
				return 1.0f / MathTools.InverseSqrFast((X * X + Y * Y));
			}
		}

		/// <summary>
		/// Returns the squared length of this Vector2.
		/// </summary>
		[XmlIgnore]
		public float LengthSquared
		{
			get
			{
                return (X * X + Y * Y);
			}
		}

		/// <summary>
		/// Calculates distance between two points.
		/// </summary>
		public float Distance(ref Vector2 vec2)
		{
			float res = ((X - vec2.X) * (X - vec2.X)) + ((Y - vec2.Y) * (Y - vec2.Y));
			return (float)Math.Sqrt(res);
		}
		/// <summary>
		/// Using fast approximation calculates distance between two points.
		/// </summary>
		public float DistanceFast(ref Vector2 vec2)
		{
			float res = ((X - vec2.X) * (X - vec2.X)) + ((Y - vec2.Y) * (Y - vec2.Y));
			return 1.0f / MathTools.InverseSqrFast(res);
		}

		/// <summary>
		/// Calculates squared distance between two points.
		/// </summary>
		public float DistanceSquared(ref Vector2 vec2)
		{
            return ((X - vec2.X) * (X - vec2.X)) + ((Y - vec2.Y) * (Y - vec2.Y));
		}

		/// <summary>
		/// Computes the dot product of two vectors
		/// </summary>
		public float Dot(ref Vector2 vec2)
		{
			return (X * vec2.X) + (Y * vec2.Y);
		}

		/// <summary>
		/// Builds normalized copy of this vector.
		/// </summary>
		public Vector2 NormalizedCopy()
		{
			Vector2 temp = new Vector2(this);
			temp.Normalize();
			return temp;
		}


		/// <summary>
		/// Returns angle between this vector and the other.
		/// Both vectors are normalized before the computation.
		/// </summary>
		public float Angle(Vector2 v2)
		{
			Vector2 v1 = NormalizedCopy();
			// v2 is passed by value, so normalizing it here does not alter the caller's vector.
			v2.Normalize();
			// The dot product of unit vectors may exceed 1 by rounding, so it is clamped to [-1, 1]
			// before Math.Acos. The result is in radians in [0, π].
			return (float)Math.Acos(MathTools.Clamp(v1.Dot(ref v2), -1, 1));
		}
		/// <summary>
		/// Returns angle between this vector and the other.
		/// Both vectors must be normalized!
		/// </summary>
		public float AngleNorm(ref Vector2 v2)
		{
			// Vectors that are not unit length give a wrong angle, or NaN if |dot| > 1.
			return (float)Math.Acos(MathTools.Clamp(this.Dot(ref v2), -1, 1));
		}
		#endregion Accessors
		#region Operators
		/// <summary>
		/// Adds two vectors
		/// </summary>
		public static Vector2 operator +(Vector2 left, Vector2 right)
		{
			// left is a by-value copy, so mutating it in place leaves the caller's operand
			// untouched.
			left.Add(ref right);
			return left;
		}
		/// <summary>
		/// Substracts two vectors
		/// </summary>
		public static Vector2 operator -(Vector2 left, Vector2 right)
		{
			left.Substract(ref right);
			return left;
		}
		/// <summary>
		/// Negates vector
		/// </summary>
		public static Vector2 operator -(Vector2 vec)
		{
			vec.Invert();
			return vec;
		}
		/// <summary>
		/// Multiplies vector by constant
		/// </summary>
		public static Vector2 operator *(Vector2 vec, float scale)
		{
			vec.Mul(scale);
			return vec;
		}
		/// <summary>
		/// Multiplies vector by constant
		/// </summary>
		public static Vector2 operator *(float scale, Vector2 vec)
		{
			vec.Mul(scale);
			return vec;
		}
		/// <summary>
		/// Divides vector by constant
		/// </summary>
		public static Vector2 operator /(Vector2 vec, float scale)
		{
			vec.Divide(scale);
			return vec;
		}
		/// <summary>
		/// Vectors are equal.
		/// </summary>
		public static bool operator ==(Vector2 left, Vector2 right)
		{ return left.Equals(right); }
		/// <summary>
		/// Vectors are not equal
		/// </summary>
		public static bool operator !=(Vector2 left, Vector2 right)
		{ return !left.Equals(right); }
		/// <summary>
		/// Returns true is left vector &lt; right vector.
		/// </summary>
		public static bool operator <(Vector2 left, Vector2 right)
		{ return (left.LengthSquared < right.LengthSquared); }
		/// <summary>
		/// Returns true is left vector &gt; right vector.
		/// </summary>
		public static bool operator >(Vector2 left, Vector2 right)
		{ return (left.LengthSquared > right.LengthSquared); }
		/// <summary>
		/// Returns true is left vector &lt;= right vector.
		/// </summary>
		public static bool operator <=(Vector2 left, Vector2 right)
		{ return (left.LengthSquared <= right.LengthSquared); }
		/// <summary>
		/// Returns true is left vector &gt;= right vector.
		/// </summary>
		public static bool operator >=(Vector2 left, Vector2 right)
		{ return (left.LengthSquared >= right.LengthSquared); }
		#endregion Operators
		#region Static methods
		/// <summary>
		/// Calculates the dot product of two vectors.
		/// </summary>
		public static float Dot(ref Vector2 v1, ref Vector2 v2)
		{
			return v1.Dot(ref v2);
		}

		/// <summary>
		/// Normalizes specified vector.
		/// </summary>
		public static Vector2 Normalize(ref Vector2 v)
		{
			return v.NormalizedCopy();
		}

		/// <summary>
		/// Calculate sum of two vectors.
		/// </summary>
		public static void Add(ref Vector2 v1, ref Vector2 v2, out Vector2 res)
		{
			res.X = v1.X + v2.X;
			res.Y = v1.Y + v2.Y;
		}
		/// <summary>
		/// Calculate sum of two vectors.
		/// </summary>
		public static Vector2 Add(ref Vector2 v1, ref Vector2 v2)
		{ return new Vector2(v1.X + v2.X, v1.Y + v2.Y); }

		/// <summary>
		/// Calculate substraction of two vectors.
		/// </summary>
		public static void Substract(ref Vector2 v1, ref Vector2 v2, out Vector2 res)
		{
			res.X = v1.X - v2.X;
			res.Y = v1.Y - v2.Y;
		}
		/// <summary>
		/// Calculate substraction of two vectors.
		/// </summary>
		public static Vector2 Substract(ref Vector2 v1, ref Vector2 v2)
		{ return new Vector2(v1.X - v2.X, v1.Y - v2.Y); }


		/// <summary>
		/// Calculates multiplication of vector and scale.
		/// </summary>
		public static void Mul(ref Vector2 v1, float newscale, out Vector2 res)
		{
			res.X = v1.X * newscale;
			res.Y = v1.Y * newscale;
		}
		/// <summary>
		/// Calculates multiplication of vector and scale.
		/// </summary>
		public static Vector2 Mul(ref Vector2 v1, float newscale)
		{ return new Vector2(v1.X * newscale, v1.Y * newscale); }

		/// <summary>
		/// Calculates division of vector and value.
		/// </summary>
		public static Vector2 Divide(ref Vector2 v1, float div)
		{
			Vector2 res = new Vector2(v1);
			res.Divide(div);
			return res;
		}
		/// <summary>
		/// Calculates division of vector and value.
		/// </summary>
		public static void Divide(ref Vector2 v1, float div, out Vector2 res)
		{
			res = new Vector2(v1);
			res.Divide(div);
		}

		/// <summary>
		/// Clamps this value between given minimum and maximum.
		/// </summary>
		public static void Clamp(ref Vector2 v1, ref Vector2 min, ref Vector2 max, out Vector2 res)
		{
			res = new Vector2(v1);
			res.Clamp(ref min, ref max);
		}
		/// <summary>
		/// Clamps this value to given minimum.
		/// </summary>
		public static void ClampMin(ref Vector2 v1, ref Vector2 min, out Vector2 res)
		{
			res = new Vector2(v1);
			res.ClampMin(ref min);
		}
		/// <summary>
		/// Clamps this value to given maximum.
		/// </summary>
		public static void ClampMax(ref Vector2 v1, ref Vector2 max, out Vector2 res)
		{
			res = new Vector2(v1);
			res.ClampMax(ref max);
		}
		/// <summary>
		/// Clamps this value between given minimum and maximum.
		/// </summary>
		public static Vector2 Clamp(ref Vector2 v1, ref Vector2 min, ref Vector2 max)
		{
			Vector2 res = new Vector2(v1);
			res.Clamp(ref min, ref max);
			return res;
		}
		/// <summary>
		/// Clamps this value to given minimum.
		/// </summary>
		public static Vector2 ClampMin(Vector2 v1, ref Vector2 min)
		{
			v1.ClampMin(ref min);
			return v1;
		}
		/// <summary>
		/// Clamps this value to given maximum.
		/// </summary>
		public static Vector2 ClampMax(Vector2 v1, ref Vector2 max)
		{
			v1.ClampMax(ref max);
			return v1;
		}
		/// <summary>
		/// Interpolates bewetween source and target.
		/// </summary>
		public static void Interpolate(ref Vector2 source, ref Vector2 target, float inter, out Vector2 result)
		{
			result.X = inter * (target.X - source.X) + source.X;
			result.Y = inter * (target.Y - source.Y) + source.Y;
		}
		/// <summary>
		/// Interpolates bewetween source and target.
		/// </summary>
		public static Vector2 Interpolate(ref Vector2 source, ref Vector2 target, float inter)
		{
			Vector2 res = new Vector2(source);
			res.Interpolate(ref target, inter);
			return res;
		}
		#endregion Static methods
		#region Overrides
		/// <summary>
		/// Returns a string in a form (X,Y).
		/// </summary>
		public override string ToString()
		{
			return string.Format("({0}, {1})", X, Y);
		}

		/// <summary>
		/// Returns the hashcode for this Vector2.
		/// </summary>
		public override int GetHashCode()
		{
			// XOR of the component hashes makes (a,b) and (b,a) hash the same, and so does any
			// vector with X == Y. This stays consistent with Equals.
			return X.GetHashCode() ^ Y.GetHashCode();
		}

		/// <summary>
		/// Compares whether this Vector2 contains the same coordinates as the specified Object.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is Vector2))
				return false;

			return this.Equals((Vector2)obj);
		}
		#endregion
		#region IEquatable<Vector2> Members
		/// <summary>
		/// Compares whether this Vector2 contains the same coordinates as the specified Vector2.
		/// </summary>
		public bool Equals(Vector2 other)
		{
			// Exact float comparison: a NaN component never equals anything, including itself, so
			// Invalid != Invalid.
			return (X == other.X) && (Y == other.Y);
		}
		#endregion
		#region IXmlSerializable
		/// <summary>
		/// Stub.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}
		/// <summary>
		/// Read xml to set this vector's variables.
		/// Expects reader set at its beginning.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			// Reads the attributes of the current element only and does not advance the reader. A
			// missing attribute passes null into FloatFromString.
			X = XMLHelper.FloatFromString(reader["X"]);
			Y = XMLHelper.FloatFromString(reader["Y"]);
		}
		/// <summary>
		/// Writes xml of this vector.
		/// Leaves writer inside the element.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			// Attributes must be written before any child content, so the caller must have just
			// opened an element.
			XMLHelper.WriteFloatAttribute(writer, "X", X);
			XMLHelper.WriteFloatAttribute(writer, "Y", Y);
		}
		/// <summary>
		/// Releases writer from its element.
		/// </summary>
		public void WriteXml(XmlWriter writer, string rootname)
		{
			// This overload opens and closes its own element, unlike WriteXml(writer), which
			// writes into the caller's open element.
			writer.WriteStartElement(rootname);
			WriteXml(writer);
			writer.WriteEndElement();
		}
		#endregion
		#endregion Methods
	}
}
