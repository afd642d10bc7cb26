using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace VisimBox.Renderer
{
    /// <summary>
    /// This class represents a window in which a
    /// renderer can display its content.
    /// </summary>
    public interface IRenderWindow  
        
    {
        /// <summary>
        /// The handle of this window.
        /// </summary>
        IntPtr Handle { get; }
        /// <summary>
        /// Rhe width of the window.
        /// </summary>
        int Width { get; set; }
        /// <summary>
        /// The height of the window.
        /// </summary>
        int Height { get; set; }
        /// <summary>
        /// The current client rectangle.
        /// </summary>
        Rectangle ClientRectangle { get; }
        /// <summary>
        /// The current client size.
        /// </summary>
        Size ClientSize { get; set; }
        /// <summary>
        /// Is this window disposed.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// The current RenderContext which renders into this window.
        /// </summary>
        IRenderContext RenderContext { get; }

        /// <summary>
        /// Connects a render context to the native control that shows its output; RenderContext
        /// then returns it.
        /// </summary>
        void AttachContext(IRenderContext rc, Control nativewin);
    }
}
