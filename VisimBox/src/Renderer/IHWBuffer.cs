/*
 * Generic contract for a buffer of T elements that is also a reference-counted resource, with
 * indexed access, a cache switch and ranged reads and writes.
 */
using VisimBox.Resources;

namespace VisimBox.Renderer
{
    /// <summary>
    /// A general hardware buffer 
    /// </summary>
    public interface IHWBuffer<T> : IResource
    {
        T this[int index] { get; set; }
        int Count { get; }

        uint InternalID { get; }

        bool Cached { get; set; }

        void ReadCache();
        void ReadCache(int start, int count);
        void WriteCache();
        void WriteCache(int start, int count);

        T ReadElement(int position);
        T[] ReadElements(int position, int count);
        /// <summary>
        /// Fills dest with count elements, writing from dest index start, which defaults to 0.
        /// </summary>
        void ReadElements(int position, int count, ref T[] dest, int start = 0);

        /// <summary>
        /// Because value is passed by ref, a struct element is not copied into the call.
        /// </summary>
        void WriteElement(int position, ref T value);
        void WriteElements(int position, T[] values);
        void WriteElements(int position, T[] values, int start, int count);
    }
}
