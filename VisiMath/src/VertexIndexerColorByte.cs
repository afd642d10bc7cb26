/*
 * Exposes the Color of each vertex in a parent IVertexArray through an indexer. When it was
 * created for any usage other than Color, reads return white and writes are ignored.
 */
namespace VisiMath
{
	public class VertexIndexerColorByte
	{
		IVertexArray Parent;
		VertexElementUsage ElementType;

		protected VertexIndexerColorByte (){}

		public VertexIndexerColorByte(IVertexArray parent, VertexElementUsage elem)

		{
			Parent = parent;
			ElementType=elem;
		}

		public ColorByte this[int index]
		{
			get{
				if(this.ElementType==VertexElementUsage.Color)
					return this.Parent[index].Color;
				return ColorByte.White;
			}
			set
			{
				if(this.ElementType==VertexElementUsage.Color)
				{
					// The vertex is read, changed and stored back because struct vertices come out
					// as copies.
					IVertex vert=this.Parent[index];
					vert.Color=value;
					this.Parent[index]=vert;
				}
			}
		}
	}
}
