using System;
using System.Xml.Serialization;

namespace VisimBox.Resources
{
    /// <summary>
    /// The explicit numbers from 10 keep the values of the render resources fixed even if the
    /// values below them change.
    /// </summary>
    public enum ResourceType
    {
        Generic,
        Strings,
        Bitmap,
        SystemFont,

        Texture = 10,
        VertexBuffer = 11,
        IndexBuffer = 12,
        Mesh = 13,
        Font = 14,
        Material = 15,
        Shader = 16,
        Light = 17
    }

    public enum ResourceUsage
    {
        /// <summary>
        /// How a resource's data is used, as the notes on each value say.
        /// </summary>
        Static, //Exists once in its construction - Height Maps, a static specular mask, etc
        Dynamic, // Evolves over time, procedural generated terrrain
        Streamed, //uses different parts over time
        ReadOnly, //Can only read, cannot render to it
        WriteOnly, // Can only write, cannot read it
        StreamedRead,
        StreamedWrite,
        WritedOnce_ReadRepeatedly, //filled once, read back often
        WritedOnce_ReadNever, //filled once, only drawn
        WritedRepeatedly_ReadRepeatedly, //filled and read back often
        WritedStreamed_ReadNever //streamed in, only drawn
    }

    public interface IResource : IDisposable
    {
        ResourceType ResourceType { get; }
        ResourceUsage Usage { get; }
        string FileName { get; set; }

        //number of valid references
        int References { get; }
        //number of references which are invalid
        int NullReferences { get; }

        void AddReference(IResourceConsumer consumer);
        void RemoveReference(IResourceConsumer consumer);
        /// <summary>
        /// Moves consumers that accept the swap to the new resource; returns false if any refuse.
        /// </summary>
        bool ReplaceReferences(IResource newresource);

        /// <summary>
        /// Flag to indicate wether object should the garbage collection process
        /// or not. This flag is to be seen as read only.
        /// </summary>
        bool AlwaysStay { get; set; }
    }

    /// <summary>
    /// Something that holds resources and is told when they are disposed or replaced.
    /// </summary>
    public interface IResourceConsumer
    {
        void ResourceDisposing(IResource resource);
        /// <summary>
        /// Returns true only if the consumer accepted the new resource.
        /// </summary>
        bool ResourceReplaced(IResource original, IResource newresource);
    }
}
