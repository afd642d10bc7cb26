using System;

namespace VisimBox
{
    /// <summary>
    /// This exception is thrown for some internal exceptions of the engine.
    /// </summary>
    public class VisimBoxException : SystemException
    {
        /// <summary>
        /// The message is added directly after the prefix with no separator.
        /// </summary>
        public VisimBoxException(string message)
            : base("VisimBox failure" + message)
        {

        }

        public VisimBoxException(string message, Exception innerException)
            : base("VisimBox failure" + message, innerException)
        {
        }
    }
}
