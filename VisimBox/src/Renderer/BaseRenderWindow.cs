/*
 * Hosts a render context in a Windows Forms window. The constructor titles and sizes the form and
 * registers it with the settings; AttachContext then stores the context and the native control and
 * relays that control's mouse and key events to this form's own handlers. Closing the form removes
 * the context from its renderer and disposes the native control. The IRenderWindow members map
 * directly onto the form's size and state.
 */
using System;
using System.Windows.Forms;

namespace VisimBox.Renderer
{
    /// <summary>
    /// Base class for all render window (render form with render context 
    /// </summary>
    public class BaseRenderWindow : Form, IRenderWindow
    {
        /// <summary>
        /// A null or empty title and a zero width or height are replaced by defaults, 640 by 480,
        /// before sizing; these values size the client area, not the outer frame.
        /// </summary>
        public BaseRenderWindow(RenderContextSettings settings)
        {
            if (settings.WindowTitle == null || settings.WindowTitle == "")
                settings.WindowTitle = "VISIMBOX OPENGL RENDER WINDOW";
            Text = settings.WindowTitle;
            if (settings.Width == 0) settings.Width = 640;
            if (settings.Height == 0) settings.Height = 480;
            ClientSize = new System.Drawing.Size(settings.Width, settings.Height);
            settings.SetIRW(this);
        }

        /// <summary>
        /// Arrow keys are reported as not being input keys, so WinForms handles them as navigation
        /// keys instead of passing them on as key events; other keys keep the default answer.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return false;
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Runs the base handlers first; each cleanup step is skipped when AttachContext was never
        /// called.
        /// </summary>
        protected override void  OnClosing(System.ComponentModel.CancelEventArgs e)
        {
 	        base.OnClosing(e);
            if (renderc != null)
            {
                renderc.Renderer.RemoveContext(renderc);
            }
            if (NativeWin != null) NativeWin.Dispose();
        }

        private IRenderContext renderc = null;
        private Control NativeWin = null;

        public IRenderContext RenderContext
        {
            get { return renderc; }
        }

        /// <summary>
        /// Each handler re-raises its event through the form's On methods, so code listening on the
        /// form receives input that arrives at the native control.
        /// </summary>
        public void AttachContext(IRenderContext rc, Control nativewin)
        {
            renderc = rc;
            NativeWin = nativewin;
            NativeWin.MouseDown += new MouseEventHandler(NativeWin_MouseDown);
            NativeWin.MouseUp += new MouseEventHandler(NativeWin_MouseUp);
            NativeWin.MouseMove += new MouseEventHandler(NativeWin_MouseMove);
            NativeWin.KeyDown += new KeyEventHandler(NativeWin_KeyDown);
            NativeWin.KeyPress += new KeyPressEventHandler(NativeWin_KeyPress);
            NativeWin.KeyUp += new KeyEventHandler(NativeWin_KeyUp);
            NativeWin.MouseWheel += new MouseEventHandler(NativeWin_MouseWheel);
            NativeWin.MouseClick += new MouseEventHandler(NativeWin_MouseClick);
            NativeWin.MouseDoubleClick += new MouseEventHandler(NativeWin_MouseDoubleClick);
            NativeWin.MouseHover += new EventHandler(NativeWin_MouseHover);            
        }

        void NativeWin_MouseHover(object sender, EventArgs e)
        {
            OnMouseHover((EventArgs)e);
        }

        void NativeWin_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseDoubleClick(e);
        }

        void NativeWin_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(e);
        }

        void NativeWin_MouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        void NativeWin_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        void NativeWin_KeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        void NativeWin_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        void NativeWin_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        void NativeWin_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        void NativeWin_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        #region IRenderWindow Members

        /// <summary>
        /// Width and Height are the outer form size, while ClientSize is the drawable area inside
        /// the frame.
        /// </summary>
        int IRenderWindow.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        int IRenderWindow.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        System.Drawing.Rectangle IRenderWindow.ClientRectangle
        {
            get { return ClientRectangle; }
        }

        System.Drawing.Size IRenderWindow.ClientSize
        {
            get { return ClientSize; }
            set { ClientSize = value; }
        }

        bool IRenderWindow.IsDisposed
        {
            get { return IsDisposed; }
        }

        #endregion
    }
}
