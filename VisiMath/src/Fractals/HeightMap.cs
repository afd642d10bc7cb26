/*
 * Base for grids of float heights addressed by float coordinates; a subclass sets _width, _height
 * and rnd and implements the indexer.
 */
using System;

namespace VisiMath.Fractals
{
    public abstract class HeightMap
    {
        protected int _width;
        protected int _height;
        protected Random rnd;

        public abstract float this[float indexX, float indexY]
        {
            get;
            set;
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        protected HeightMap()
        { }
    }
}
