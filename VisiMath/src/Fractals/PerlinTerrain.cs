using System;

namespace VisiMath.Fractals
{
		/// <summary>
		/// Heights come from noise and are computed on request, not stored.
		/// </summary>
		public class PerlinTerrain : HeightMap
		{
				protected PerlinNoise Noise;
				protected int Octaves;
				protected float Persistence;

				public override float this [float indexX, float indexY] {
						get { 
								// Three noise layers at very different frequencies: weight 64 at
								// 0.0001 times the normalized coordinate for broad shape, 16 at
								// 0.01 for middle detail, 2 at full frequency for fine detail.
								return 64.0f * Noise.GetNoise (0.0001f * indexX / _width, 0.0001f * indexY / _height, Persistence, Octaves) +
										16.0f * Noise.GetNoise (0.01f * indexX / _width, 0.01f * indexY / _height, Persistence, Octaves) +
								         2.0f * Noise.GetNoise (indexX / _width, indexY / _height, Persistence, Octaves);
						}
						set {
								// cant write into the perlin map
						}

				}
				/// <summary>
				/// Initializes a new instance of the <see cref="VisiMath.Fractals.PerlinTerrain"/> class.
				/// </summary>
				/// <param name='rgn'>
				/// random generator
				/// </param>
				/// <param name='xsize'>
				/// Array width
				/// </param>
				/// <param name='ysize'>
				/// Array height
				/// </param>
				public PerlinTerrain (Random rgn, int xsize,int ysize) : this (rgn, 6, 1.0f)
				{
						_width = xsize;
						_height = ysize;
				}

				/// <summary>
				/// Initializes a new instance of the <see cref="VisiMath.Fractals.PerlinTerrain"/> class.
				/// </summary>
				/// <param name='xsize'>
				/// Array width
				/// </param>
				/// <param name='ysize'>
				/// Array height
				/// </param>
				public PerlinTerrain (int xsize,int ysize) : this (null, xsize, ysize)
				{
				}
				
				
				/// <summary>
				/// Initializes a new instance of the <see cref="VisiMath.Fractals.PerlinTerrain"/> class.
				/// </summary>
				/// <param name='rgn'>
				/// random number generator
				/// </param>
				/// <param name='octaves'>
				/// Octaves.
				/// </param>
				/// <param name='persistence'>
				/// Persistence.
				/// </param>
				public PerlinTerrain (Random rgn = null,int octaves = 6, float persistence = 1.0f)
				{
						// A width or height of zero would divide the coordinates by zero in the
						// indexer.
						if (_width == 0)
								_width = 100;
						if (_height == 0)
								_height = 100;
						if (rgn == null) {
								rgn = new Random ();
						}
						Octaves = octaves;
						Persistence = persistence;
						// The noise table is drawn from rgn here, so equal seeds give equal
						// terrain.
						Noise = new PerlinNoise (rgn, 256, 2);
				}
		}
}
