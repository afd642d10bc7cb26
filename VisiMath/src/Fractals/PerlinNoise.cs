namespace VisiMath.Fractals
{
    using System;
    using System.Linq;
    
    /// <summary>
    /// Perlin procedural noise
    /// </summary>    
    public class PerlinNoise
    {
        protected int[] _permutations;        
        protected float[] g1;
        protected Vector2[] g2;
        protected Vector3[] g3;
        protected Random rnd;
        protected int _dimensions=2;
        public int Dimensions => _dimensions;

        protected int _tabSize = 256;
        /// <summary>
        /// Generate random table and dimensions = 2
        /// </summary>
        public PerlinNoise() : this(null) { }
        /// <summary>
        /// Generate table by RandomSeed
        /// </summary>
        public PerlinNoise(int RandSeed)
        {
            var rn = new Random(RandSeed);
            Constructor(rn, _tabSize, 2);
        }
        /// <summary>
        /// Generate table by random generator and dimensions = 2
        /// </summary>
        public PerlinNoise(Random rgen) : this(rgen, 256, 2) { }
        /// <summary>
        /// Generate table by random generator and set dimensions
        /// </summary>
        public PerlinNoise(Random rgen, int tabsize, int dimensions = 2)
        {
            Constructor(rgen, tabsize, dimensions);
        }
        protected void Constructor(Random rgen, int tabsize, int dimensions)
        {
            // The table size is rounded to a power of two, so a tabsize of 200 may become 256.
            var size = MathTools.NearestPower2(tabsize);
            _tabSize = size;
            if (rgen == null)
                rnd = new Random();
            else
                rnd = rgen;
            // Dimensions outside 1..3 are clamped, so 0 becomes 1 and 5 becomes 3.
            _dimensions = MathTools.Clamp(dimensions,1,3);
            PrepareTable();
        }

        /// <summary>
        /// Get accumulated smooth noise by PerlinNoise parameters
        /// </summary>
        /// <param name="arg">x components</param>
        /// <param name="persistence">Roughness</param>
        /// <param name="octaves">Number of iterations of noise</param>
        public float GetNoise(float arg, float persistence, int octaves)
        {
            var result = 0f;
            for (int i = 0; i < octaves; i++)
            {
                // Each octave doubles the frequency and multiplies the amplitude by persistence.
                // With persistence 0.5, the octaves weigh 1, 0.5, 0.25 and so on.
                var frequency = MathTools.Pow(2, i);
                var amplitude = MathTools.Pow(persistence, i);
                result += amplitude * GetNoise(arg * frequency);
            }
            return result;
        }
        /// <summary>
        /// Get accumulated smooth noise by PerlinNoise parameters
        /// </summary>
        /// <param name="arg">x,y components of Vector2</param>
        /// <param name="persistence">Roughness</param>
        /// <param name="octaves">Number of iterations of noise</param>
        public float GetNoise(Vector2 arg, float persistence, int octaves)
        {
            // NaN is returned for a lower-dimension instance, since g2 and g3 are only built when
            // the dimension needs them.
            if (_dimensions < 2)
                return (float.NaN);
            return GetNoise(arg.X, arg.Y, persistence, octaves);
        }
        /// <summary>
        /// Get accumulated smooth noise by PerlinNoise parameters
        /// </summary>
        /// <param name="x">The first coordinate</param>
        /// <param name="y">The second coordinate</param>
        /// <param name="persistence">Roughness</param>
        /// <param name="octaves">Number of iterations of noise</param>
        public float GetNoise(float x, float y, float persistence, int octaves)
        {
            if (_dimensions < 2)
                return (float.NaN);
            var result = 0f;
            for (int i = 0; i < octaves; i++)
            {
                var frequency = MathTools.Pow(2, i);
                var amplitude = MathTools.Pow(persistence, i);
                result += amplitude * GetNoise2D(x*frequency, y*frequency);
            }
            return result;
        }
        /// <summary>
        /// Get accumulated smooth noise by PerlinNoise parameters
        /// </summary>
        /// <param name="arg">x,y,z components of Vector3</param>
        /// <param name="persistence">Roughness</param>
        /// <param name="octaves">Number of iterations of noise</param>
        public float GetNoise(Vector3 arg, float persistence, int octaves)
        {
            if (_dimensions < 3)
                return (float.NaN);
            return GetNoise(arg.X, arg.Y, arg.Z, persistence, octaves);
        }
        /// <summary>
        /// Get accumulated smooth noise by PerlinNoise parameters
        /// </summary>
        /// <param name="x">The first coordinate</param>
        /// <param name="y">The second coordinate</param>
        /// <param name="z">The third coordinate</param>
        /// <param name="persistence">Roughness</param>
        /// <param name="octaves">Number of iterations of noise</param>
        public float GetNoise(float x, float y, float z, float persistence, int octaves)
        {
            if (_dimensions < 3)
                return (float.NaN);
            var result = 0f;
            for (int i = 0; i < octaves; i++)
            {
                var frequency = MathTools.Pow(2, i);
                var amplitude = MathTools.Pow(persistence, i);
                result += amplitude * GetNoise3D(x*frequency, y*frequency, z*frequency);
            }
            return result;
        }
        /// <summary>
        /// Gets the value of smooth noise
        /// </summary>
        public float GetNoise(float arg)
        {
            // The value is the gradient at each lattice end times the offset to that end, then
            // blended by the fraction.
            int xi0 = (int)MathTools.Floor(arg);
            int xi1 = xi0 + 1;
            int i0 = GetPermutation(xi0);
            int i1 = GetPermutation(xi1);

            // The fraction lies in [0,1). dx1 is the signed offset from the right lattice point,
            // so for an arg of 2.25, dx0 = 0.25 and dx1 = -0.75.
            float dx0 = MathTools.FractionalPart(arg);
            float dx1 = dx0 - 1;

            float g1x = g1[i0] * dx0;
            float g2x = g1[i1] * dx1;

            return MathTools.Interp(dx0, g1x, g2x);
        }
        /// <summary>
        /// Get 2d PerlinNoise value from 2d Vector. 
        /// Dimensions of PerlinNoise has be greaterr 1
        /// </summary>
        public float GetNoise2D(Vector2 arg)
        {
            return GetNoise2D(arg.X, arg.Y);
        }
        /// <summary>
        /// Get 2d PerlinNoise from two args. 
        /// Dimensions of PerlinNoise has be greaterr 1
        /// </summary>
        /// <param name="argX">First arg</param>
        /// <param name="argY">Second arg</param>
        public float GetNoise2D(float argX, float argY)
        {
            if (_dimensions < 2)
            {
                return (float.NaN);
            }

            //Integer grid coordinates
            int xi0 = (int)MathTools.Floor(argX);
            int xi1 = xi0 + 1;
            int yi0 = (int)MathTools.Floor(argY);
            int yi1 = yi0 + 1;
            
            //Integer permutation indexes
            int i00 = GetPermutation(xi0, yi0);
            int i10 = GetPermutation(xi1, yi0);
            int i01 = GetPermutation(xi0, yi1);
            int i11 = GetPermutation(xi1, yi1);

            //Interpolation factors
            float dx0 = MathTools.FractionalPart(argX);
            float dx1 = dx0 - 1;
            float dy0 = MathTools.FractionalPart(argY);
            float dy1 = dy0 - 1;
            
            // Each corner adds its gradient dotted with the offset from that corner, so the noise
            // is zero at lattice points.
            float g00 = g2[i00].X * dx0 + g2[i00].Y * dy0;
            float g10 = g2[i10].X * dx1 + g2[i10].Y * dy0;
            float g01 = g2[i01].X * dx0 + g2[i01].Y * dy1;
            float g11 = g2[i11].X * dx1 + g2[i11].Y * dy1;

            //Interpolate
            var res = MathTools.BicubInterp(dx0, dy0, g00, g10, g01, g11);
            return res;
        }
        /// <summary>
        /// Get 3d PerlinNoise value from 3d Vector. 
        /// Dimensions of PerlinNoise has be greaterr 2
        /// </summary>
        public float GetNoise3D(Vector3 arg)
        {
            return GetNoise3D(arg.X, arg.Y, arg.Z);
        }
        /// <summary>
        /// Get 3d PerlinNoise from three args. 
        /// Dimensions of PerlinNoise has be greaterr 2
        /// </summary>
        /// <param name="argX">First arg</param>
        /// <param name="argY">Second arg</param>
        /// <param name="argZ">Third arg</param>
        public float GetNoise3D(float argX, float argY, float argZ)
        {
            if (_dimensions < 3)
            {
                return (float.NaN);
            }

            //Integer grid coordinates
            int xi0 = (int)MathTools.Floor(argX);
            int xi1 = xi0+1;
            int yi0 = (int)MathTools.Floor(argY);
            int yi1 = yi0 + 1;
            int zi0 = (int)MathTools.Floor(argZ);
            int zi1 = zi0 + 1;

            //Integer permutation indexes
            int i000 = GetPermutation(xi0, yi0, zi0);
            int i100 = GetPermutation(xi1, yi0, zi0);
            int i010 = GetPermutation(xi0, yi1, zi0);
            int i110 = GetPermutation(xi1, yi1, zi0);
            int i001 = GetPermutation(xi0, yi0, zi1);
            int i101 = GetPermutation(xi1, yi0, zi1);
            int i011 = GetPermutation(xi0, yi1, zi1);
            int i111 = GetPermutation(xi1, yi1, zi1);

            //Interpolation factors
            float dx0 = MathTools.FractionalPart(argX);
            float dx1 = dx0 - 1;
            float dy0 = MathTools.FractionalPart(argY);
            float dy1 = dy0 - 1;
            float dz0 = MathTools.FractionalPart(argZ);
            float dz1 = dz0 - 1;

            // These are the eight corner dot products in the same pattern as in 2D. A bit order of
            // xyz in the names gives the corner.
            float g000 = g3[i000].X * dx0 + g3[i000].Y * dy0 + g3[i000].Z * dz0;
            float g100 = g3[i100].X * dx1 + g3[i100].Y * dy0 + g3[i100].Z * dz0;
            float g010 = g3[i010].X * dx0 + g3[i010].Y * dy1 + g3[i010].Z * dz0;
            float g110 = g3[i110].X * dx1+g3[i110].Y * dy1 + g3[i110].Z * dz0;
            float g001 = g3[i001].X * dx0 + g3[i001].Y * dy0 + g3[i001].Z * dz1;
            float g101 = g3[i101].X * dx1 + g3[i101].Y * dy0 + g3[i101].Z * dz1;
            float g011 = g3[i011].X * dx0 + g3[i011].Y * dy1 + g3[i011].Z * dz1;
            float g111 = g3[i111].X * dx1 + g3[i111].Y * dy1 + g3[i111].Z * dz1;

            var res = MathTools.TricubInterp(dx0, dy0, dz0, g000, g100, g010, g110, g001, g101, g011, g111);
            return res;
        }


        protected int GetPermutation(int x)
        {
            // Taking the absolute value maps negative cells onto positive ones, so the noise is
            // mirrored about zero instead of repeating.
            x = Math.Abs(x);
            x %= _tabSize;
            return (_permutations[x]);
        }

        protected int GetPermutation(int x, int y)
        {
            x = Math.Abs(x);
            y = Math.Abs(y);
            x %= _tabSize;

            // Each axis index is chained through the table, so the combined index is spread over
            // the whole table while staying within 0.._tabSize-1.
            return (_permutations[(y + _permutations[x]) % _tabSize]);
        }

        protected int GetPermutation(int x, int y, int z)
        {
            x = Math.Abs(x);
            y = Math.Abs(y);
            z = Math.Abs(z);
            return (_permutations[(z + _permutations[(y + _permutations[x % _tabSize]) % _tabSize]) % _tabSize]);
        }

        protected float GetRnd()
        {
            // This gives a uniform value in [-1, 1).
            return (float)(2 * rnd.NextDouble() - 1);
        }

        protected void PrepareTable()
        {

            _permutations = new int[_tabSize];
            for (int i = 0; i < _tabSize; i++)
            {
                _permutations[i] = i;
            }

            for (int i = 0; i < _tabSize; i++)
            {
                // Swapping with any index rather than only later ones gives a permutation with
                // some bias, but every entry still occurs exactly once.
                MathTools.Swap(ref _permutations[i], ref _permutations[rnd.Next(_tabSize)]);
            }
            g1 = new float[_tabSize];
            if (_dimensions > 1) g2 = new Vector2[_tabSize]; else g2 = null;
            if (_dimensions > 2) g3 = new Vector3[_tabSize]; else g3 = null;
            
            for (int i = 0; i < _tabSize; i++)
            {
                g1[i]=(GetRnd());
                if (_dimensions > 1) 
                {
                    g2[i] = new Vector2(GetRnd(), GetRnd());
                    // The gradients are made unit length so that all directions weigh the same.
                    g2[i].Normalize();
                }
                if (_dimensions > 2)
                {
                    g3[i] = new Vector3(GetRnd(),GetRnd(),GetRnd());
                    g3[i].Normalize();
                }
            }
        }

        



    }
}
