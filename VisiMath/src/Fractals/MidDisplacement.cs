/*
 * Fills a grid of heights by midpoint displacement. RecalcPlasma seeds four random corner heights,
 * and CalcPlasma halves the area recursively, giving each centre the mean of its corners plus a
 * random offset clamped to [0, 200]. Every constructor ends in BaseConstruct, which sizes Data,
 * picks the Random and runs RecalcPlasma, so a new instance is already filled. The indexer
 * truncates float coordinates to cells; out-of-range reads return 0 and out-of-range writes are
 * ignored.
 */
using System;
using System.Linq;


namespace VisiMath.Fractals
{
    public class MidDisplacement:HeightMap
    {
        public float[,] Data;
        public float MeanHeight;
        public float BasicDisplace;

        public override float this[float indexX, float indexY]
        {
            get
            {
                if (indexX < 0 || indexX >= this._width || indexY < 0 || indexY >= this._height)
                    return 0;
                return Data[(int)indexX, (int)indexY];
            }
            set
            {
                if (indexX < 0 || indexX >= this._width || indexY < 0 || indexY >= this._height)
                    return;
                Data[(int)indexX, (int)indexY] = value;
            }
        }

        public MidDisplacement():this(128,128)
        {
        }
        /// <summary>
        /// Passing null selects the Random overload, so BaseConstruct creates an unseeded Random.
        /// </summary>
        public MidDisplacement(int w, int h):this(null, w, h)
        {  
        }
        public MidDisplacement(int RandSeed, int w, int h)
        {
            BaseConstruct(new Random(RandSeed), w, h);
        }
        public MidDisplacement(Random rndm, int w, int h)
        {
            BaseConstruct(rndm, w, h);
        }

        public MidDisplacement(Random rndm, int w, int h, float meanheight, float basedisp)
        {
            BaseConstruct(rndm, w, h, meanheight, basedisp);

        }
        /// <summary>
        /// Not the constructor
        /// </summary>
        /// <param name="rndm"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="meanh"></param>
        /// <param name="baseDisp"></param>
        protected void BaseConstruct(Random rndm, int w, int h, float meanh = 0, float baseDisp = 50.0f) 
        {
            Data = new float[w, h];
            _width = w;
            _height = h;
            if (rndm != null)
                rnd = rndm;
            else
                rnd = new Random();
            MeanHeight = meanh;
            BasicDisplace = baseDisp;
            RecalcPlasma();
        }

        public void RecalcPlasma()
        {
            //corners
            this.CalcPlasma(0, 0, this._width, this._height, GetBaseCorner(), GetBaseCorner(),
                GetBaseCorner(), GetBaseCorner());
        }

        /// <summary>
        /// Returns from -2*max to 0 random value
        /// </summary>
        /// <param name="max"></param>
        /// <returns></returns>
        protected float GetRandom(float max)
        {
            // NextDouble lies in [0, 1), so for max 25 the result falls in [-50, 0); it is never
            // positive for a positive max.
            return (float)(rnd.NextDouble() - 1) * 2 * max;
        }

        /// <summary>
        /// Base height of corners
        /// </summary>
        /// <returns></returns>
        protected float GetBaseCorner()
        {
            // With the defaults (mean 0, displace 50), corner heights fall in [-50, 50), centred
            // on MeanHeight.
            return MeanHeight + BasicDisplace + GetRandom(BasicDisplace);
        }

        protected float Displace(float val)
        {
            // The offset shrinks with the quad: at the top level of a 128×128 map, val is 64 + 64,
            // so max is 50·128/256 = 25.
            float max = BasicDisplace * val / (_width + _height);
            return GetRandom(max);
        }

        protected void CalcPlasma(float x1, float y1, float width, float height, float val1, float val2, float val3, float val4)
        {
            float new_width = 0.5f * width;
            float new_height = 0.5f * height;
            // Subdivision continues while either side exceeds 1. Corners come in the order (x1,
            // y1), (x1+w, y1), (x1+w, y1+h), (x1, y1+h), and each child receives edge midpoints
            // plus the displaced centre.
            if (width > 1 || height > 1)
            {
                float new_val = Displace(new_width + new_height) + (val1 + val2 + val3 + val4) / 4;
                
                // Only centres are clamped; edge midpoints are plain averages and can stay
                // negative.
                new_val = MathTools.Clamp(new_val, 0, 200);
                float val12 = (val1 + val2) / 2;
                float val23 = (val2 + val3) / 2;
                float val34 = (val3 + val4) / 2;
                float val14 = (val1 + val4) / 2;

                this.CalcPlasma(x1, y1, new_width, new_height, val1, val12, new_val, val14);
                this.CalcPlasma(x1 + new_width,y1, new_width, new_height, val12, val2, val23, new_val);
                this.CalcPlasma(x1 + new_width, y1 + new_height, new_width, new_height, new_val, val23, val3, val34);
                this.CalcPlasma(x1, y1 + new_height, new_width, new_height, val14, new_val, val34, val4);

            }

            else
            { 
                float val = (val1 + val2 + val3 +val4) / 4;
                // A leaf writes its corner mean into the cell at its truncated origin. For sizes
                // that are not powers of two, leaves are narrower than a cell, so several land in
                // one cell and the later write stays.
                Data[(int)x1, (int)y1] = val;
            }

        }
    }
}
