/*
 * Wraps a height field, starting as a PerlinTerrain, with a world offset, a per-axis scale and a
 * texture repeat, and turns it into renderable geometry. GenerateTriMesh builds one shared vertex
 * per grid sample plus an index list of two triangles per cell. GenerateQuads emits four unshared
 * vertices per cell, each set with one face normal. Both read heights through the HeightMap
 * indexer and place each sample at Position plus its column and row times Scale.X and Scale.Y,
 * with Z offset by Scale.Z times the height.
 */
using System;
using VisiMath.Geometry;
namespace VisiMath.Geometry
{
	/// <summary>
	/// a 2 dimensional height map, with scale and texture coordinates
	/// </summary>
	public class GeoHeightMap
	{

		public VisiMath.Fractals.HeightMap Height;
		public Vector3 Scale;
		public Vector2 TextureScale;
		public Vector3 Position;


		public GeoHeightMap (int xsize, int ysize) : this(null,xsize,ysize) {

		}
		public GeoHeightMap (System.Random rgn,int xsize, int ysize) 
		{
			// A null generator takes the two-size PerlinTerrain constructor, which creates its own
			// Random.
			if (rgn == null)
				Height = new VisiMath.Fractals.PerlinTerrain (xsize, ysize);
			else
				Height = new VisiMath.Fractals.PerlinTerrain (rgn,xsize, ysize);

				Scale = new Vector3(1.0f,1.0f,1.0f);
				Position = new Vector3(0.0f);
				TextureScale = new Vector2 (1.0f, 1.0f);
		}

		public IndexedMesh GenerateTriMesh() {
			// numTriangles actually counts indices, six per cell; for example, a 3 by 3 map has 4
			// cells and 24 indices.
			int numVertices = Height.Height * Height.Width;
			int numTriangles = (Height.Height - 1) * (Height.Width - 1) * 6;

			VertexArray<TexturedVertex> vertices = new VertexArray<TexturedVertex>(numVertices);
			int[] indices = new int [numTriangles];
			
			int index = 0;
			// create vertex list
			float tx=0;
			float ty=0;
			Vector3 normal = new Vector3(0,0,1);
			// Vertices are stored row by row, so the sample at column j and row i lands at i *
			// Width + j; the index loop below relies on this layout.
			for (int i = 0; i < Height.Height; i++) {
                tx = 0;
				for (int j = 0; j < Height.Width; j++) {
					Vector3 pos = new Vector3(Position.X + j * Scale.X, Position.Y + i * Scale.Y, Position.Z + Scale.Z * (float)Height[j, i]);

					Vector2 uv = new Vector2(tx,ty);
					vertices[index] = new TexturedVertex(ref pos,ref normal,ref uv);
					index++;
                    // u grows by TextureScale.X per column and v by TextureScale.Y per row, so
                    // with a scale of 1 the texture repeats once per cell.
                    tx += TextureScale.X;
				}
                ty += TextureScale.Y;
			}
			
			index = 0;
			int width = Height.Width;
			for (int w = 0; w < Height.Height - 1; w++) {
				for (int h = 0; h < Height.Width - 1; h++) {
			        // Despite their names, w walks rows and h walks columns. Cell (h, w) gives the
			        // triangles (h,w)-(h+1,w)-(h+1,w+1) and (h+1,w+1)-(h,w+1)-(h,w); with a width
			        // of 3 the first cell yields 0,1,4 and 4,3,0.
			        indices[index] = h + (w) * width;
			        indices[index + 1] = h + 1 + (w) * width;
			        indices[index + 2] = h + 1 + (w + 1) * width;
			        indices[index + 3] = h + 1 + (w + 1) * width;
			        indices[index + 4] = h + (w + 1) * width;
			        indices[index + 5] = h + (w) * width;

			        index += 6;
			    }
			}

			IndexedMesh mesh = new IndexedMesh(vertices,indices);
			return mesh;
		}

		public VertexArray<TexturedVertex> GenerateQuads() {
			VertexArray<TexturedVertex> vertices = new VertexArray<TexturedVertex>(4 * Height.Width * Height.Height);
			int index = 0;
			float tx = 0;
			float ty = 0;
			for (int w = 0; w < Height.Height-1; w++) {
				tx = 0;
				for (int h = 0; h < Height.Width - 1; h++) {
					float zmalus, zplus1, zplus2, zplus3;
					
					float scaleZ = Scale.Z;
					float posZ = Position.Z;
					zmalus = posZ + scaleZ * Height[h, w];
					zplus1 = posZ + scaleZ * Height[h + 1, w];
					zplus2 = posZ + scaleZ * Height[h + 1, w + 1];
					zplus3 = posZ + scaleZ * Height[h, w + 1];
					
					// These are edges from the cell's first corner to its +X neighbour and to its
					// diagonal corner, with X and Y in unscaled grid units; their cross product is
					// used as one flat normal for all four vertices.
					Vector3 vec1 = new Vector3(1, 0, zplus1 - zmalus);
					Vector3 vec2 = new Vector3(1, 1, zplus2 - zmalus);
					
					Vector3 normal = vec1.Cross(ref vec2);
					normal.Normalize();
					TexturedVertex[] vert = new TexturedVertex[4];
					float mu = tx;
					float mv;
					float pu = tx + TextureScale.X;
					float pv;
					mv = ty;
                    pv = ty + TextureScale.Y;
					vert[0].texCoord = new Vector2(mu, mv);
					vert[0].position = new Vector3(h * 1.0f, w * 1.0f, zmalus);
					
					vert[1].texCoord = new Vector2(pu, mv);
					vert[1].position = new Vector3(h * 1.0f + 1, w * 1.0f, zplus1);
					
					vert[2].texCoord = new Vector2(pu, pv);
					vert[2].position = new Vector3(h * 1.0f + 1, w * 1.0f + 1, zplus2);
					
					vert[3].texCoord = new Vector2(mu, pv);
					vert[3].position = new Vector3(h * 1.0f, w * 1.0f + 1, zplus3);
					
					// handle Scale
					
					for (int i = 0; i < 4; i++) {
						vert[i].normal = normal;
						// Z already includes Scale.Z and Position.Z, so only X and Y are scaled
						// here; Position.X and Position.Y are then added.
						vert[i].position.X = vert[i].position.X * Scale.X;
						vert[i].position.Y = vert[i].position.Y * Scale.Y;
						vert[i].position.X += Position.X;
						vert[i].position.Y += Position.Y;
						 vertices[index+i]=(IVertex)vert[i];
						
					}
					index += 4;
					tx += TextureScale.X;
				}
				ty+=TextureScale.Y;
			}
		return vertices;
		}



	}
}
