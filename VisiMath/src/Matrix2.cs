/*
 * Stores a 2x2 float matrix in column-major order (m00, m10, m01, m11) and provides arithmetic,
 * inversion, scale and rotation builders, and vector transforms. Mutating instance methods change
 * the struct in place. The operators take their operands by value and so work on copies, leaving
 * the callers' matrices untouched. Products go through the private static Multiply, and vectors
 * are treated as columns multiplied on the right.
 */
using System;
using System.Linq;

using System.Runtime.InteropServices;

using System.Xml.Serialization;
using System.Xml.Schema;

namespace VisiMath {
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix2 : IEquatable<Matrix2> {

        /// <summary>
        /// Built with the row-major argument order of the four-value constructor: 1 on the
        /// diagonal, 0 elsewhere.
        /// </summary>
        public static Matrix2 Identitity = new Matrix2(1, 0, 0, 1);
        #region variables
        /// <summary>
        /// Field order fixes the sequential memory layout: column 0 (m00, m10), then column 1 (m01,
        /// m11). The first digit is the row and the second the column.
        /// </summary>
        public float m00;
        public float m10;
        public float m01;
        public float m11;
        #endregion
        #region constructors
        
        /// <summary>
        /// ctor, sets all values to val
        /// </summary>
        public Matrix2(float val) {
            m00 = m10 = m01 = m11 = val;
        }
        /// <summary>
        /// ctor
        /// </summary>
        public Matrix2(float n00, float n01, float n10,float n11) {
            // Arguments are given row by row while storage is column by column: new Matrix2(1, 2,
            // 3, 4) gives m01 = 2 and m10 = 3, so this[1] returns 3.
            m00 = n00;
            m01 = n01;
            m10 = n10;
            m11 = n11;
        }
        #endregion
        #region properties

        /// <summary>
        /// The index follows memory order: 0 is m00, 1 is m10, 2 is m01, 3 is m11, and any other
        /// value throws.
        /// </summary>
        public float this[int index] {
            get {
                switch (index) {
                    case 0: return m00;
                    case 1: return m10;
                    case 2: return m01;
                    case 3: return m11;
                    default:
                        throw new ArgumentOutOfRangeException("Indexing out of the matrix");
                }
            }
            set {
                switch (index) {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m01 = value; break;
                    case 3: m11 = value; break;
                    default:
                        throw new ArgumentOutOfRangeException("Indexing out of the matrix");
                }
            }
        }
        [XmlIgnore]
        private float Determinant { get { return m00 * m11 - m01 * m10; } }
        #endregion
        #region methods

        public void Assign(float n00, float n01, float n10, float n11) {
            m00 = n00;
            m01 = n01;
            m10 = n10;
            m11 = n11;
        }

        public void SetToIdentity() {
            Assign(1, 0, 0, 1);
        }

        /// <summary>
        /// Transposes the matrix
        /// </summary>
        public void Transpose() {
            // For a 2x2 matrix, swapping the off-diagonal pair is the whole transpose.
            MathTools.Swap<float>(ref m01, ref m10);
        }
        
        /// <summary>
        /// Inverts the matrix
        /// </summary>
        public void Invert() {
            // Assigning to this replaces all four fields. On a matrix read from a property or a
            // readonly field, this acts on a copy.
            this = Matrix2.Invert(ref this);
        }
        
        /// <summary>
        /// Adds other matrix to this matrix
        /// </summary>
        public void Add(ref Matrix2 other) {
            m00 += other.m00;
            m01 += other.m01;
            m10 += other.m10;
            m11 += other.m11;
        }
        /// <summary>
        /// Substracts other matrix from this matrix
        /// </summary>    
        public void Substract(ref Matrix2 other) {
            m00 -= other.m00;
            m01 -= other.m01;
            m10 -= other.m10;
            m11 -= other.m11;
        }

        /// <summary>
        /// Multiplies matrix by a scalar
        /// </summary>
        public void Multiply(float scale) {
            m00 *= scale;
            m01 *= scale;
            m10 *= scale;
            m11 *= scale;
        }

        /// <summary>
        /// Faster version of *
        /// </summary>
        public void MultiplyBy(ref Matrix2 other) {
            // The product is built from this and other before it is written back, so passing this
            // same matrix as other still yields its square.
            this = Multiply(ref this, ref other);
        }
        /// <summary>
        /// Faster version of *
        /// </summary>
        public Matrix2 Multiply(ref Matrix2 other) {
            return Multiply(ref this, ref other);
        }
        /// <summary>
        /// Transforms a vector by this matrix (to the GL standard, matrices are column major)
        /// </summary>
        public Vector2 Multiply(ref Vector2 vec) {
            // Treats vec as a column: the new x is m00*x + m01*y and the new y is m10*x + m11*y.
            return new Vector2(m00 * vec.X + m01 * vec.Y, m10 * vec.X + m11 * vec.Y);
        }

        /// <summary>
        /// Transforms a vector by this matrix (to the GL standard, matrices are column major)
        /// </summary>
        public void Transform(ref Vector2 vec) {
            // Both new components come from the old X and Y, because arguments are evaluated
            // before Assign runs.
            vec.Assign(m00 * vec.X + m01 * vec.Y, m10 * vec.X + m11 * vec.Y);
        }        

        #endregion
        #region other methods

        /// <summary>
        /// Returns inverted matrix from given parameter
        /// </summary>
        public static Matrix2 Invert(ref Matrix2 mat) {
            // The determinant is tested for zero before its reciprocal is taken, as in Matrix3.
            float det = mat.m00 * mat.m11 - mat.m01 * mat.m10;
            // Only an exactly zero determinant throws; a nearly singular matrix passes and yields
            // very large entries.
            if (det == 0) {
                throw new ArgumentException("Cannot invert singular matrix");
            }
            float invDet = 1 / det;
            // This is the adjugate: swap the diagonal, negate the off-diagonal, then scale by
            // 1/det. Example: diag(2, 4) has det 8 and inverts to diag(0.5, 0.25).
            Matrix2 res = new Matrix2(mat.m11,-mat.m01,-mat.m10,mat.m00);
            res.Multiply(invDet);
            return res;
        }

        /// <summary>
        /// Multiplies two matricies
        /// </summary>
        /// <returns>The multiple of parameters</returns>
        private static Matrix2 Multiply(ref Matrix2 left,ref Matrix2 right) {
            // Each entry is a row of left times a column of right. The arguments follow the
            // row-major constructor order, so the second argument is row 0, column 1.
            return new Matrix2(
                left.m00 * right.m00 + left.m01 * right.m10,
                left.m00 * right.m01 + left.m01 * right.m11,
                left.m10 * right.m00 + left.m11 * right.m10,
                left.m10 * right.m01 + left.m11 * right.m11);
        }

        #region create scale stuff

        public static Matrix2 CreateScale(float scale) {
            return CreateScale(scale, scale);
        }

        public static Matrix2 CreateScale(ref Vector2 scale) {
            return CreateScale(scale.X, scale.Y);
        }

        /// <summary>
        /// A diagonal matrix: multiplying a vector scales x by scalex and y by scaley.
        /// </summary>
        public static Matrix2 CreateScale(float scalex, float scaley) {
            return new Matrix2(scalex, 0, 
                               0, scaley);
        }
        #endregion creating stuff
        #region create rotation stuff

        /// <summary>
        /// Creates rotation matrix from angle (y,x)
        /// </summary>
        public static Matrix2 CreateRotation(float angle) {
            // Counterclockwise rotation for column vectors: with angle pi/2, cos is about 0 and
            // sin is 1, so (1, 0) maps to about (0, 1).
            float cosa = (float)Math.Cos(angle);
            float sina = (float)Math.Sin(angle);

            return new Matrix2(cosa,-sina,
                               sina, cosa);

        }
        #endregion
        #endregion

        #region operators

        public static Matrix2 operator *(Matrix2 left, Matrix2 right) {
            return Multiply(ref left, ref right);
        }
        /// <summary>
        /// left is a copy, so scaling it leaves the caller's matrix as it was.
        /// </summary>
        public static Matrix2 operator *(Matrix2 left, float right) {
            left.Multiply(right);
            return left;
        }
        public static Matrix2 operator *(float left, Matrix2 right) {
            right.Multiply(left);
            return right;
        }

        public static Matrix2 operator -(Matrix2 left, Matrix2 right) {
            left.Substract(ref right);
            return left;
        }

        public static Matrix2 operator +(Matrix2 left, Matrix2 right) {
            left.Add(ref right);
            return left;
        }

        public static Vector2 operator *(Matrix2 left, Vector2 right) {
            return left.Multiply(ref right);
        }

        public static bool operator ==(Matrix2 left, Matrix2 right) {
            return left.Equals(right);
        }

        public static bool operator !=(Matrix2 left, Matrix2 right) {
            return !left.Equals(right);
        }
        #endregion
        #region overridden_functions
        public override int GetHashCode() {
            // XOR ignores order, so a matrix and its transpose share a hash.
            return m00.GetHashCode() ^ m01.GetHashCode() ^ m10.GetHashCode() ^ m11.GetHashCode();
        }

        public override string ToString() {
            // Prints by rows, so the top line is m00, m01.
            return string.Format("({0},{1})\n({2},{3})", m00, m01, m10, m11);
        }

        public override bool Equals(object obj) {
            if (obj is Matrix2) {
                return Equals((Matrix2)obj);
            }
            return false;
        }
        #endregion

        #region IEquatable<Matrix2> Members

        /// <summary>
        /// Exact float comparison through the indexer; a NaN entry makes a matrix unequal even to
        /// itself.
        /// </summary>
        public bool Equals(Matrix2 other) {
            for (int i = 0; i < 4; ++i) {
                if (this[i] != other[i])
                    return false;
            }
            return true;
        }

        #endregion

        
    }


}
