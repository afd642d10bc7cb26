using System;

namespace VisiMath
{
    /// <summary>
    /// Random vectors, backed by System.Random.
    /// </summary>
    public class RandomGenerator
    {
        private Random random;

        public RandomGenerator()
        {
            random = new Random();
        }

        /// <summary>
        /// Returns a value between -max and max.
        /// </summary>
        private float GetFloat(float max)
        {
            return ((float)random.NextDouble() * 2.0f - 1.0f) * max;
        }

        /// <summary>
        /// Returns a vector with each component between -max and max of the same axis.
        /// </summary>
        /// <param name="max">Largest absolute value per axis</param>
        public Vector3 GetVector3(ref Vector3 max)
        {
            return new Vector3(GetFloat(max.X), GetFloat(max.Y), GetFloat(max.Z));
        }

        /// <summary>
        /// Returns a vector with each component between -size and size. When normalize is true
        /// the vector is scaled to length size instead, giving a random direction.
        /// </summary>
        /// <param name="size">Largest absolute value per axis, or the length when normalized</param>
        /// <param name="normalize">True to return a vector of length size</param>
        public Vector3 GetVector3(float size, bool normalize)
        {
            Vector3 v = new Vector3(GetFloat(size), GetFloat(size), GetFloat(size));
            if (normalize)
            {
                v.Normalize();
                v.Mul(size);
            }
            return v;
        }
    }
}
