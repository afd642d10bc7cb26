/*
 * Packs the quads of many sprites that share one texture into a single flat vertex array and holds
 * a reference on that texture. Each constructor registers the batch with the texture. The texture
 * later reports disposal or replacement through ResourceDisposing and ResourceReplaced, and
 * Dispose removes the registration once.
 */
using System;
using System.Collections.Generic;

using VisiMath;
using VisimBox.Resources;

namespace VisimBox.Renderer.Render2D
{
    /// <summary>
    /// A class, so the texture's notifications reach the batch that is drawn.
    /// </summary>
    public class SpriteBatch : IDisposable, IResourceConsumer
    {
        public Vertex2D[] Vertices;
        private Texture _Texture;
        public Texture Texture
        {
            get { return _Texture; }
        }

        public SpriteBatch(Texture t, List<SpriteInfo> list) 
        {
            _Texture = t;
            // Each sprite takes four vertices, in sprite order. With three sprites the array has
            // 12 entries, and sprite 2's corner 1 sits at index 2 * 4 + 1 = 9.
            Vertices = new Vertex2D[list.Count * 4];
            for (int c = 0; c < list.Count; c++)
            {
                for (int cc = 0; cc < 4; cc++)
                {
                    Vertices[c * 4 + cc] = list[c].Vertices[cc];
                }
            }
            _Texture.AddReference(this);
        }

        public SpriteBatch(Texture t, SpriteInfo[] sprites)
        {
            _Texture = t;
            Vertices = new Vertex2D[sprites.Length * 4];
            for (int c = 0; c < sprites.Length; c++)
            {
                for (int cc = 0; cc < 4; cc++)
                {
                    Vertices[c * 4 + cc] = sprites[c].Vertices[cc];
                }
            }
            _Texture.AddReference(this);
        }

        public SpriteBatch(Texture t, List<Vertex2D> list)
        {
            _Texture = t;
            // The vertices are copied as given, and nothing checks that their count is a multiple
            // of four.
            Vertices = list.ToArray();
            _Texture.AddReference(this);
        }

        public void Dispose()
        {
            if (_Texture != null)
            {
                _Texture.RemoveReference(this);
                _Texture = null;
            }
        }

        #region IResourceConsumer Members

        public void ResourceDisposing(IResource resource)
        {
            // Only clears the field. A later Dispose then skips RemoveReference on a texture that
            // empties its own list after notifying its consumers.
            if (resource as Texture == _Texture) _Texture = null;
        }

        /// <summary>
        /// Returning true lets Texture.ReplaceReferences move this batch to the new texture's
        /// consumer list. Returning false, when the replacement is not a Texture, keeps the batch
        /// on the old texture.
        /// </summary>
        public bool ResourceReplaced(IResource original, IResource newresource)
        {
            if (original as Texture == _Texture)
            {
                Texture st = newresource as Texture;
                if (st != null)
                {
                    _Texture = st;
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
