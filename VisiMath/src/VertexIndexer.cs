namespace VisiMath
{
    /// <summary>
    /// Class providing access to Vector3 vertex element accross one VertexArray
    /// </summary>
    public class VertexIndexerVec3
    {
        IVertexArray Parent;
        VertexElementUsage ElementType;

        /// <summary>
        /// The protected parameterless constructor blocks outside creation without a parent array,
        /// but subclasses can still use it.
        /// </summary>
        protected VertexIndexerVec3() { } //dissalow default init
        
        public VertexIndexerVec3(IVertexArray parent, VertexElementUsage elem)
        {
            //the element is not verified here, it requires expensive reflection
            Parent = parent;
            ElementType = elem;
        }

        public Vector3 this[int index]
        {
            get
            {
                switch (ElementType)
                {
                    case VertexElementUsage.Position:
                        // Position and Normal are handled; other Vector3 elements fall
                        // through to Vector3.Zero.
                        return Parent[index].Position;
                    case VertexElementUsage.Normal:
                        return Parent[index].Normal;
                }
                return Vector3.Zero;
            }
            set
            {
                switch (ElementType)
                {
                    case VertexElementUsage.Position:
                        // The vertex may be a struct seen through IVertex, so it is read, changed
                        // and written back; a change made without the write-back could be lost.
                        IVertex v = Parent[index];
                        v.Position = value;
                        Parent[index] = v;
                        break;
                    case VertexElementUsage.Normal:
                        IVertex n = Parent[index];
                        n.Normal = value;
                        Parent[index] = n;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Class providing access to Vector2 vertex element accross one VertexArray
    /// </summary>
    public class VertexIndexerVec2
    {
        IVertexArray Parent;
        VertexElementUsage ElementType;

        protected VertexIndexerVec2() { } //dissalow default init

        public VertexIndexerVec2(IVertexArray parent, VertexElementUsage elem)
        {
            //the element is not verified here, it requires expensive reflection
            Parent = parent;
            ElementType = elem;
        }

        public Vector2 this[int index]
        {
            get
            {
                switch (ElementType)
                {
                    case VertexElementUsage.TexCoord:
                        // Only TexCoord is handled here; any other element reads as Vector2.Zero.
                        return Parent[index].TexCoord2;
                }
                return Vector2.Zero;
            }
            set
            {
                switch (ElementType)
                {
                    case VertexElementUsage.TexCoord:
                        // The same read, change and write-back is needed here so the new UV is
                        // stored in the array.
                        IVertex v = Parent[index];
                        v.TexCoord2 = value;
                        Parent[index] = v;
                        break;
                }
            }
        }
    }
}
