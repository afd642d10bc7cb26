using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace VisiMath
{
	/// <summary>
	/// Quaternion.
	/// </summary>
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>, IXmlSerializable
	{
		/// <summary>
		/// Stored as X, Y, Z for the vector part and W for the scalar part; the identity quaternion
		/// is (0,0,0,1).
		/// </summary>
		Vector4 vec;
		public float X{
			get{return vec.X;}
			set{vec.X=value;}
		}
		public float Y{
			get{return vec.Y;}
			set{vec.Y=value;}
		}
		public float Z{
			get{return vec.Z;}
			set{vec.Z=value;}
		}
		public float W{
			get{return vec.W;}
			set{vec.W=value;}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisiMath.Quaternion"/> struct.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="z">The z coordinate.</param>
		/// <param name="w">The angle.</param>
		public Quaternion(float x, float y, float z, float w)
		{
			vec=new Vector4(x,y,z,w);
		}

		/// <summary>
		/// Converts three basis vectors into quaternion
		/// </summary>
		/// <param name="xv"></param>
		/// <param name="yv"></param>
		/// <param name="zv"></param>
		public Quaternion(Vector3 xv, Vector3 yv,Vector3 zv)
		{
			// The three vectors are taken as the rows of a rotation matrix: xv is the first row,
			// yv the second, zv the third.
			this=CreateFromMatrix(xv.X,xv.Y,xv.Z,yv.X,yv.Y,yv.Z,zv.X,zv.Y,zv.Z);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisiMath.Quaternion"/> struct from a rotation matrix
		/// </summary>
		/// <param name="mat">The rotation matrix.</param>
		public Quaternion (Matrix3 mat)
		{
			this = CreateFromMatrix (ref mat);
		}

		/// <summary>
		/// This is a static field, not a constant, so assigning to it changes the identity for
		/// every caller, including the fallback in ClosestSingleAxis.
		/// </summary>
		public static Quaternion Identity = new Quaternion (0.0f, 0.0f, 0.0f, 1.0f);

		/// <summary>
		/// Gets the length of the quaternion.
		/// </summary>
		/// <value>The length.</value>
		public float Length {
			get { 
				return vec.Length; 
			}
		}

		/// <summary>
		/// Gets the squared length of the quaternion.
		/// </summary>
		/// <value>The length squared.</value>
		public float LengthSquared {
			get { 
				return vec.LengthSquared;		
			}
		}


		/// <summary>
		/// Gets the axis-angle representation of the Quaternion.
		/// </summary>
		/// <param name="axis">Receives the axis of rotation.</param>
		/// <param name="angle">Receives the angle of rotation.</param>
		public void GetAxisAngle (out Vector3 axis, out float angle)
		{
			// Only W above 1 is normalized, since Acos would return NaN there. Other quaternions
			// that are not unit length are used as they are.
			if (W > 1.0f)
				Normalize ();

			// The angle is in radians, from 0 to 2π. Example: W = cos(45°) gives an angle of π/2.
			angle = 2.0f * (float)Math.Acos (W);

			float den = (float)Math.Sqrt (1.0 - W * W);
			// Near the zero rotation the axis cannot be determined, so the X axis is returned
			// along with an angle close to 0.
			if (den > 0.0001f) {
				float invden = 1.0f / den;
				axis = new Vector3 (X * invden, Y * invden, Z * invden);
			} else {
				axis = new Vector3 (1.0f, 0, 0);
			}

		}

		/// <summary>
		/// Gets a rotation matrix that represents the current Quaternion.
		/// </summary>
		/// <returns>The rotation matrix.</returns>
		public Matrix3 GetRotationMatrix ()
		{
			float x2 = X * X;
			float y2 = Y * Y;
			float z2 = Z * Z;
			float xy = X * Y;
			float xz = X * Z;
			float yz = Y * Z;
			float xw = W * X;
			float yw = W * Y;
			float zw = W * Z;

			// The matrix is filled row by row. Multiply(ref Vector3) uses the same nine terms, so
			// change the two together.
			return new Matrix3 (
				1.0f - 2.0f * (y2 + z2), 2.0f * (xy + zw), 2.0f * (xz - yw),
				2.0f * (xy - zw), 1.0f - 2.0f * (x2 + z2), 2.0f * (yz + xw),
				2.0f * (xz + yw), 2.0f * (yz - xw), 1.0f - 2.0f * (x2 + y2));
		}

		/// <summary>
		/// Gets the 4x4 transform matrix encapsulating the rotation
		/// </summary>
		/// <returns></returns>
		public Matrix4 GetMatrix ()
		{
			Matrix3 rot = GetRotationMatrix ();
			// Places the 3x3 rotation into a 4x4 transform with no translation.
			return new Matrix4 (rot);
		}

		/// <summary>
		/// Converts quaternion to RPY rotation - euler angles around coordinate axis
		/// </summary>

		public Vector3 GetRPY ()
		{
			double ww = W * W;
			double xx = X * X;
			double yy = Y * Y;
			double zz = Z * Z;
			
			// Returns roll about X, pitch about Y and yaw about Z, in radians. Pitch comes from
			// Asin, so it lies between -π/2 and π/2, and an argument that rounds past ±1 gives
			// NaN.
			return new Vector3 ((float)Math.Atan2 (2.0f * (Y * Z + W * X), (ww - xx - yy + zz)),
		                   (float)Math.Asin (-2.0f * (X * Z - (W * Y))),
		                   (float)Math.Atan2 (2.0f * (X * Y + W * Z), (ww + xx - yy - zz)));
		}


		/// <summary>
		/// Normalizes the Quaternion to unit length.
		/// </summary>
		public void Normalize ()
		{
			// Normalizes in place. Because this is a struct, calling it on a copy, such as a value
			// read from a property, has no effect on the original.
			vec.Normalize ();
		}

		/// <summary>
		/// Rotates supplied quaternion
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
		public void Multiply (ref Quaternion right)
		{
			// Stores the product this × right into right and leaves this unchanged; operator *
			// relies on this.
			right.vec.Assign (W * right.X + X * right.W + Y * right.Z - Z * right.Y,
		                   W * right.Y + Y * right.W + Z * right.X - X * right.Z,
		                   W * right.Z + Z * right.W + X * right.Y - Y * right.X,
		                   W * right.W - X * right.X - Y * right.Y - Z * right.Z);
		}

		/// <summary>
		/// Rotates a vector by applying the matrix from GetRotationMatrix directly, without
		/// building a Matrix3. A unit quaternion is assumed.
		/// </summary>
		public Vector3 Multiply(ref Vector3 right)
		{
			float xx = X * X;
			float yy = Y * Y;
			float zz = Z * Z;
			float xy = X * Y;
			float xz = X * Z;
			float yz = Y * Z;
			float xw = W * X;
			float yw = W * Y;
			float zw = W * Z;

			Vector3 ret = new Vector3 ();

			ret.X = (1.0f - 2.0f * (yy + zz))*right.X + 2.0f * (xy + zw)*right.Y + 2.0f * (xz - yw)*right.Z;
			ret.Y = 2.0f  * (xy - zw)*right.X + (1.0f - 2.0f * (xx + zz))*right.Y + 2.0f * (yz + xw)*right.Z;
			ret.Z = 2.0f  * (xz + yw)*right.X + 2.0f * (yz - xw)*right.Y + (1.0f - 2.0f * (xx + yy))*right.Z;

			return ret;
		}

		/// <summary>
		/// Rotates the Quaternion by a Vector3.
		/// </summary>
		/// <param name="vec">The vector to rotate by.</param>
		/// <param name="scale">A scale for the vector.</param>
		public void AddVector (ref Vector3 vec, float scale=1.0f)
		{
			// The vector is treated as a pure quaternion (W = 0). GetRotationMatrix is the transpose of
			// the usual matrix, so adding half of this × (-v) is one integration step for a rotation
			// rate by the right-hand rule; a large scale adds a large error.
			Quaternion v = new Quaternion (-vec.X * scale, -vec.Y * scale, -vec.Z * scale, 0.0f);
			v = this * v;
			X += v.X * 0.5f;
			Y += v.Y * 0.5f;
			Z += v.Z * 0.5f;
			// The result is not normalized, so callers must renormalize after repeated steps.
			W += v.W * 0.5f;
		}
		/// <summary>
		/// Creates the closest single axis rotation quaternion around the X axis.
		/// </summary>
		/// <returns>Resulting quaternion</returns>
		public Quaternion ClosestX ()
		{
			return ClosestSingleAxis (0);
		}

		/// <summary>
		/// Creates the closest single axis rotation quaternion around the Y axis.
		/// </summary>
		/// <returns>Resulting quaternion</returns>
		public Quaternion ClosestY ()
		{
			return ClosestSingleAxis (1);
		}

		/// <summary>
		/// Creates the closest single axis rotation quaternion around the Z axis.
		/// </summary>
		/// <returns>Resulting quaternion</returns>
		public Quaternion ClosestZ ()
		{
			return ClosestSingleAxis (2);
		}

		/// <summary>
		/// axis is 0, 1 or 2 for X, Y or Z and indexes the vector part. Only W and that one
		/// component are kept; the other two stay at zero.
		/// </summary>
		public Quaternion ClosestSingleAxis (int axis)
		{
			float length = (float)Math.Sqrt (W * W + vec [axis] * vec [axis]);
			// When both kept components are zero there is no rotation about this axis, so the
			// identity is returned.
			if (length > 0.0f) {
				float invLength = 1.0f / length;
				Quaternion q = new Quaternion ();
				q.W = W * invLength;
				q.vec [axis] = vec [axis] * invLength;
				return q;
			} else
				return Identity;
	
		}
	
		/// <summary>
		/// Creates the closest quaternion composed of rotation around X and Y axes
		/// </summary>
		/// <returns></returns>
		public Quaternion ClosestXY ()
		{
			return ClosestXY (this);
		}

		/// <summary>
		/// Creates the closest quaternion composed of rotation around Y and X axes
		/// </summary>
		/// <returns></returns>
		public Quaternion ClosestYX ()
		{
			return ClosestYX (this);
		}

		/// <summary>
		/// Creates the closest quaternion composed of X and Z rotations
		/// </summary>
		/// <returns></returns>
		public Quaternion ClosestXZ ()
		{
			return ClosestXZ (this);
		}

		/// <summary>
		/// Creates the closest quaternion composed of Z and X rotations
		/// </summary>
		/// <returns></returns>
		public Quaternion ClosestZX ()
		{
			return ClosestZX (this);
		}

		/// <summary>
		/// Creates the closest quaternion composed of Y and Z rotations
		/// </summary>
		/// <returns></returns>
		public Quaternion ClosestYZ ()
		{
			return ClosestYZ (this);
		}

		/// <summary>
		/// Creates the closest quaternion composed of Z and Y rotations
		/// </summary>
		/// <returns></returns>
		public Quaternion ClosestZY ()
		{
			return ClosestZY (this);
		}

		/// <summary>
		/// Splits the rotation into a rotation about X followed by one about Y and returns the pair
		/// closest to q. The other Closest pairs reuse this by permuting and negating the
		/// components.
		/// </summary>
		public static Quaternion ClosestXY(Quaternion q)
		{
    float fDot=q.W*q.Z-q.X*q.Y;
    float fAngularSpeedSum, fZAngularSpeedSum, fW, fX, fY, fZ;
    // With |fDot| of one half or more, the rotation cannot be expressed with a real Y term, so
    // only the X part is kept.
    if (MathTools.Abs(fDot)<.5f)
    {
        fAngularSpeedSum=MathTools.Sqrt(1.0f-4.0f*fDot*fDot);
        fZAngularSpeedSum=q.W*q.X+q.Y*q.Z;
        // The sign test picks the larger of the two expressions to compute directly, so the later
        // division does not use a value near zero.
        if (q.W*q.W-q.X*q.X+q.Y*q.Y-q.Z*q.Z>=0.0f)
        {
					fW=.5f*(fAngularSpeedSum+q.W*q.W-q.X*q.X+q.Y*q.Y-q.Z*q.Z);
					fX=fZAngularSpeedSum;
        }
        else
        {
					fW=fZAngularSpeedSum;
					fX=.5f*(fAngularSpeedSum-q.W*q.W+q.X*q.X-q.Y*q.Y+q.Z*q.Z);
        }
        // Both lengths here are zero for some input, such as an all-zero quaternion, and the
        // result then holds infinities or NaN.
        float fInvLength=1.0f/MathTools.Sqrt(fW*fW+fX*fX);
        fW*=fInvLength;
        fX*=fInvLength;
        float fYAngularSpeedPlusPitchAngularSpeed=q.W*fW+q.X*fX;
        float fYAngularSpeedMinusPitchAngularSpeed=q.Y*fW+q.Z*fX;
        fInvLength=1.0f/MathTools.Sqrt(fYAngularSpeedPlusPitchAngularSpeed*fYAngularSpeedPlusPitchAngularSpeed+
            fYAngularSpeedMinusPitchAngularSpeed*fYAngularSpeedMinusPitchAngularSpeed);
        fYAngularSpeedPlusPitchAngularSpeed *=fInvLength;
        fYAngularSpeedMinusPitchAngularSpeed*=fInvLength;     
	    
        return new Quaternion(
					fX*fYAngularSpeedPlusPitchAngularSpeed,
					fW*fYAngularSpeedMinusPitchAngularSpeed,
					fX*fYAngularSpeedMinusPitchAngularSpeed,
					fW*fYAngularSpeedPlusPitchAngularSpeed);                 
    }
    else //this rotation has no YX twist
    {
        // With |fDot| equal to zero the scale is infinite; this branch is only entered when |fDot|
        // is at least one half.
        fZ=1.0f/MathTools.Sqrt(MathTools.Abs(fDot));
        return new Quaternion(q.X*fZ,0,0,q.W*fZ);      
    }

   
}

		public static Quaternion ClosestYX (Quaternion q)
		{
			// Negating Z before the XY solve and negating it again afterwards gives the Y-then-X
			// order.
			Quaternion cq = ClosestXY (new Quaternion (q.X, q.Y, -q.Z, q.W));
			cq.Z = -cq.Z;
			return cq;
		}

		public static Quaternion ClosestZX (Quaternion q)
		{
			// Swapping Y and Z turns the Z-X problem into X-Y. The result is swapped back so each
			// component ends up on its own axis.
			Quaternion cq = ClosestXY (new Quaternion (q.X, q.Z, q.Y, q.W));
			float temp = cq.Y;
			cq.Y = cq.Z;
			cq.Z = temp;
			return cq;
		}

		public static Quaternion ClosestXZ (Quaternion q)
		{
			// Negating Z before the swap keeps the handedness correct for the X-Z order; the sign
			// is restored on the way back.
			Quaternion cq = ClosestXY (new Quaternion (q.X, -q.Z, q.Y, q.W));
			float temp = cq.Y;
			cq.Y = cq.Z;
			cq.Z = -temp;
			return cq;
		}

		public static Quaternion ClosestYZ (Quaternion q)
		{
			// The components are rotated cyclically (Y→X, Z→Y, X→Z) for the XY solve and rotated
			// back in the opposite direction afterwards.
			Quaternion cq = ClosestXY (new Quaternion (q.Y, q.Z, q.X, q.W));
			float temp = cq.Z;
			cq.Z = cq.Y;
			cq.Y = cq.X;
			cq.X = temp;
			return cq;
		}

		public static Quaternion ClosestZY (Quaternion q)
		{
			// Uses the same cyclic mapping as ClosestYZ with X negated to reverse the order; the
			// sign is restored on the way back.
			Quaternion cq = ClosestXY (new Quaternion (q.Y, q.Z, -q.X, q.W));
			float temp = cq.Z;
			cq.Z = cq.Y;
			cq.Y = cq.X;
			cq.X = -temp;
			return cq;
		}
		
		/// <summary>
		/// Creates a quaternion rotation from a rotation matrix
		/// </summary>
		/// <param name="m00"></param>
		/// <param name="m01"></param>
		/// <param name="m02"></param>
		/// <param name="m10"></param>
		/// <param name="m11"></param>
		/// <param name="m12"></param>
		/// <param name="m20"></param>
		/// <param name="m21"></param>
		/// <param name="m22"></param>
		/// <returns></returns>
		public static Quaternion CreateFromMatrix (float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
		{
			// The trace picks the branch. A positive trace means W is not small, so dividing by it
			// keeps precision.
			float diag = m00 + m11 + m22;
			
			if (diag > 0d) {
				// Squal is 2W here. For the identity matrix the trace is 3, so Squal = 2, W = 1
				// and the vector part is 0.
				float Squal = (float)Math.Sqrt ((diag + 1.0f));
				float halfSinVal = 0.5f * Squal;
				// Squal is reused as 1/(4W), the factor for the off-diagonal differences.
				Squal = 0.5f / Squal;
				
				float aX = (m21 - m12) * Squal;
				float aY = (m02 - m20) * Squal;
				float aZ = (m10 - m01) * Squal;
				
				return new Quaternion (aX, aY, aZ, halfSinVal);
			} else {
				float squal, invSqual;

				// With trace ≤ 0, the branch is chosen from the diagonal entries so the square
				// root and the division use the largest component.
				if (m00 > m11 && m00 > m22) {
					squal = 2.0f * (float)Math.Sqrt (1.0f + m00 - m11 - m22);
					invSqual = 1.0f / squal;
					
					return new Quaternion (0.25f * squal, 
				                    (m01 + m10) * invSqual,
				                    (m02 + m20) * invSqual,
				                    (m21 - m12) * invSqual);
				} else if (m11 > m22)
				 {
						squal = 2.0f * (float)Math.Sqrt (1.0f + m11 - m00 - m22);
						invSqual = 1.0f / squal;
						
						return new Quaternion ((m01 + m10) * invSqual,
					                    0.25f * squal,
					                    (m12 + m21) * invSqual,
					                    (m02 - m20) * invSqual);
				} else {
						squal = 2.0f * (float)Math.Sqrt (1.0f + m22 - m00 - m11);
						invSqual = 1.0f / squal;
						

						return new Quaternion ((m02 + m20) * invSqual,
					                    (m12 + m21) * invSqual,
					                    0.25f * squal,
					                    (m10 - m01) * invSqual);
				}
			}
		}

		/// <summary>
		/// Creates a quaternion rotation from a rotation matrix
		/// </summary>
		/// <param name="matrix"> rotation matrix</param>
		/// <returns></returns>
		public static Quaternion CreateFromMatrix(ref Matrix3 matrix)
		{
			return CreateFromMatrix(matrix.m00,matrix.m10,matrix.m20,matrix.m01,matrix.m11,matrix.m21,matrix.m02,matrix.m12,matrix.m22);
		}
		
		/// <summary>
		/// Creates a quaternion from rotation part of matrix
		/// </summary>
		/// <param name="matrix"> transform matrix</param>
		/// <returns></returns>
		public static Quaternion CreateFromMatrix(ref Matrix4 matrix)
		{
			return CreateFromMatrix(matrix.m00,matrix.m10,matrix.m20,matrix.m01,matrix.m11,matrix.m21,matrix.m02,matrix.m12,matrix.m22);
		}
		
		
		/// <summary>
		/// Builds a quaternion from the supplied axis and angle.
		/// </summary>
		/// <param name="axis">The axis of rotation to build the Quaternion from.</param>
		/// <param name="angle">The angle of rotation to build the Quaternion from.</param>
		/// <returns>The new Quaternion.</returns>
		public static Quaternion CreateFromAxisAngle(ref Vector3 axis, float angle)
		{
			// The angle is in radians and the axis must be of unit length, otherwise the result is
			// not a unit quaternion. Example: angle π about (0,0,1) gives (0,0,1,0).
			float halfAngle=0.5f * angle;
			float sinVal=(float)Math.Sin(halfAngle);
			float cosVal=(float)Math.Cos(halfAngle);

			return new Quaternion (sinVal * axis.X,  
			                       sinVal * axis.Y, 
			                       sinVal * axis.Z, 
			                       cosVal);
		}

		/// <summary>
		/// Builds a quaternion from the supplied axis and angle.
		/// </summary>
		/// <param name="axis">The axis of rotation to build the Quaternion from.</param>
		/// <param name="angle">The angle of rotation to build the Quaternion from.</param>
		/// <returns>The new Quaternion.</returns>
		public static Quaternion CreateFromAxisAngle (Vector3 axis, float angle)
		{
			return CreateFromAxisAngle (ref axis, angle);
		}

		/// <summary>
		/// Builds the quaternion from RPY angles and rotation order.
		/// </summary>
		/// <param name="rpy">vector containing RPY angles in radians</param>
		/// <returns>quaternion containing rotation around RPY</returns>
		public static Quaternion CreateFromRPY(ref Vector3 rpy)
		{
			return CreateFromRPY(rpy.X,rpy.Y,rpy.Z);
		}

		/// <summary>
		/// Look at specified direction
		/// </summary>
		/// <param name="dir"> Direction</param>
		/// <param name="up"> Vertical direction</param>
		/// <returns></returns>
		public static Quaternion LookAt(Vector3 dir, Vector3 up)
		{
			// The forward direction, made unit length, is passed as the first row of the rotation
			// matrix. Parallel dir and up give a zero cross product, and normalizing it gives NaN.
			Vector3 dz = dir;
			dz.Normalize ();
			Vector3 dx = up.Cross (ref dz);
			dx.Normalize ();
			Vector3 dy = dz.Cross (ref dx);
			dy.Normalize ();
			// Passed in the order forward, side, up as the matrix rows, not in the order X, Y, Z.
			return new Quaternion (dz, dx, dy);
		}

		/// <summary>
		/// Builds the quaternion from RPY angles and rotation order.
		/// </summary>
		/// <param name="roll">roll angle in radians</param>
		/// <param name="pitch">pitch angle in radians</param>
		/// <param name="yaw">yaw angle in radians</param>
		public static Quaternion CreateFromRPY (float roll, float pitch, float yaw)
		{
			float halfRoll = roll / 2.0f;
			float halfPitch = pitch / 2.0f;
			float halfYaw = yaw / 2.0f;

			float sinRoll = MathTools.Sin (halfRoll);
			float sinPitch = MathTools.Sin (halfPitch);
			float sinYaw = MathTools.Sin (halfYaw);
			float cosRoll = MathTools.Cos (halfRoll);
			float cosPitch = MathTools.Cos (halfPitch);
			float cosYaw = MathTools.Cos (halfYaw);
			
			Quaternion q = new Quaternion (sinRoll * cosPitch * cosYaw - cosRoll * sinPitch * sinYaw,//X
			                              cosRoll * sinPitch * cosYaw + sinRoll * cosPitch * sinYaw,//Y
			                              cosRoll * cosPitch * sinYaw - sinRoll * sinPitch * cosYaw,//Z
			                              cosRoll * cosPitch * cosYaw + sinRoll * sinPitch * sinYaw);//W

			return q;
		}

		/// <summary>
		/// Adds two instances.
		/// </summary>
		/// <param name="left">The left instance.</param>
		/// <param name="right">The right instance.</param>
		/// <returns>The result of the addition.</returns>
		public static Quaternion operator + (Quaternion left, Quaternion right)
		{
			// left is a copy passed by value, so changing it in place and returning it leaves the
			// caller's operand unchanged.
			left.vec.Add (ref right.vec);
			return left;
		}

		/// <summary>
		/// Subtracts two instances.
		/// </summary>
		/// <param name="left">The left instance.</param>
		/// <param name="right">The right instance.</param>
		/// <returns>The result of the subtraction.</returns>
		public static Quaternion operator - (Quaternion left, Quaternion right)
		{
			left.vec.Substract (ref right.vec);
			return left;
		}

		/// <summary>
		/// Multiplies two instances.
		/// </summary>
		/// <param name="left">The left instance.</param>
		/// <param name="right">The right instance.</param>
		/// <returns>The result of the multiplication.</returns>
		public static Quaternion operator * (Quaternion left, Quaternion right)
		{
			// Multiply writes left × right into the local copy of right, so returning right
			// returns that product. The order is significant, since quaternion products do not
			// commute.
			left.Multiply (ref right);
			return right;
		}

		/// <summary>
		/// Multiplies an instance by a scalar.
		/// </summary>
		/// <param name="left">The left instance.</param>
		/// <param name="scale">The scalar.</param>
		/// <returns>The result of the multiplication.</returns>
		public static Quaternion operator * (Quaternion left, float scale)
		{
			left.vec.Mul(scale);
			return left;
		}

		/// <summary>
		/// Multiplies an instance by a scalar.
		/// </summary>
		/// <param name="left">The left instance.</param>
		/// <param name="scale">The scalar.</param>
		/// <returns>The result of the multiplication.</returns>
		public static Quaternion operator * (float scale, Quaternion left)
		{
			left.vec.Mul(scale);
			return left;
		}

		/// <summary>
		/// Transforms vector by this quaternion
		/// </summary>
		/// <param name="left">This quaternion.</param>
		/// <param name="right">The right instance.</param>
		/// <returns>The result of the multiplication.</returns>
		public static Vector3 operator * (Quaternion left, Vector3 right)
		{
			return left.Multiply(ref right);
		}
		
		/// <summary>
		/// Compares two instances for equality.
		/// </summary>
		/// <param name="left">The left instance.</param>
		/// <param name="right">The right instance.</param>
		/// <returns>True, if left equals right; false otherwise.</returns>
		public static bool operator == (Quaternion left, Quaternion right)
		{
			return left.Equals (right);
		}
		
		/// <summary>
		/// Compares two instances for inequality.
		/// </summary>
		/// <param name="left">The left instance.</param>
		/// <param name="right">The right instance.</param>
		/// <returns>True, if left does not equal right; false otherwise.</returns>
		public static bool operator != (Quaternion left, Quaternion right)
		{
			return !left.Equals (right);
		}

		public override int GetHashCode ()
		{
			// The hash comes from vec, like Equals, so equal quaternions give equal hashes.
			return vec.GetHashCode();
		}
		public override string ToString ()
		{
			return vec.ToString ();
		}



		/// <summary>
		/// Compares this object instance to another object for equality. 
		/// </summary>
		/// <param name="obj">The other object to be used in the comparison.</param>
		/// <returns>True if both objects are Quaternions of equal value. Otherwise it returns false.</returns>
		public override bool Equals (object obj)
		{
			if (obj is Quaternion)
				return Equals ((Quaternion)obj);
			else
				return false;
		}




		#region IEquatable<Quaternion> Members

		/// <summary>
		/// Compares this Quaternion for equality with another Quaternion.
		/// </summary>
		/// <param name="other">The Quaternion to compare to.</param>
		/// <returns>True if both instances are equal; false otherwise.</returns>
		public bool Equals (Quaternion other)
		{
			// Compares exactly as Vector4 does, with no tolerance, so q and -q, which are the same
			// rotation, are not equal.
			return vec.Equals (other.vec);
		}
		#endregion


#region XML
		public XmlSchema GetSchema ()
		{
			return null;
		}

		public void ReadXml (System.Xml.XmlReader reader)
		{
			// The XML format is the same as Vector4's, with no extra wrapper element.
			vec.ReadXml(reader);
		}

		public void WriteXml (System.Xml.XmlWriter writer)
		{
			vec.WriteXml(writer);
		}

		public void WriteXml (System.Xml.XmlWriter writer,string rootname)
		{
			// Writes a named element around the vector data; ReadXml reads only the inner content.
			writer.WriteStartElement (rootname);
			((IXmlSerializable)this).WriteXml (writer);
			writer.WriteEndElement ();
		}
#endregion

	}
}
