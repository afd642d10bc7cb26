/*
 * Lets a renderer use this user control as its render window while input actually arrives on a
 * separate native child control. AttachContext stores the render context and that control, then
 * subscribes to ten of its mouse and keyboard events. Each handler re-raises the same event on
 * this control, so code listening to the user control sees input aimed at the native window. The
 * explicit IRenderWindow members pass size, client area and disposal state straight to the
 * control's own properties.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using VisimBox.Renderer;

namespace VisimBoxControl {
	public partial class VisimBoxControl : UserControl, System.Windows.Forms.IWin32Window, IRenderWindow {
        /// <summary>
        /// Null until AttachContext runs; RenderContext returns it unchanged.
        /// </summary>
        IRenderContext renderc;
        private Control NativeWin;
        public VisimBoxControl() {
            InitializeComponent();
        }
        public IRenderContext RenderContext { get { return renderc; } }
        /// <summary>
        /// Calling this twice with the same control subscribes every handler twice, so each event
        /// is raised twice. A null nativewin throws after both fields are already assigned.
        /// </summary>
        public void AttachContext(IRenderContext rc, Control nativewin) {
            renderc = rc;
            NativeWin = nativewin;
            NativeWin.MouseDown += NativeWin_MouseDown;
            NativeWin.MouseUp += NativeWin_MouseUp;
            NativeWin.MouseMove += NativeWin_MouseMove;
            NativeWin.KeyDown += NativeWin_KeyDown;
            NativeWin.KeyPress += NativeWin_KeyPress;
            NativeWin.KeyUp += NativeWin_KeyUp;
            NativeWin.MouseWheel += NativeWin_MouseWheel;
            NativeWin.MouseClick += NativeWin_MouseClick;
            NativeWin.MouseDoubleClick += NativeWin_MouseDoubleClick;
            NativeWin.MouseHover += NativeWin_MouseHover;
        }

        /// <summary>
        /// The event args are forwarded as they are, so mouse coordinates stay relative to the
        /// native control, not to this one.
        /// </summary>
        void NativeWin_MouseHover(object sender, EventArgs e) {
            OnMouseHover(e);
        }

        void NativeWin_MouseDoubleClick(object sender, MouseEventArgs e) {
            OnMouseDoubleClick(e);
        }

        void NativeWin_MouseClick(object sender, MouseEventArgs e) {
            OnMouseClick(e);
        }

        void NativeWin_MouseWheel(object sender, MouseEventArgs e) {
            OnMouseWheel(e);
        }

        void NativeWin_KeyUp(object sender, KeyEventArgs e) {
            OnKeyUp(e);
        }

        void NativeWin_KeyPress(object sender, KeyPressEventArgs e) {
            OnKeyPress(e);
        }

        void NativeWin_KeyDown(object sender, KeyEventArgs e) {
            OnKeyDown(e);
        }

        void NativeWin_MouseMove(object sender, MouseEventArgs e) {
            OnMouseMove(e);
        }

        void NativeWin_MouseUp(object sender, MouseEventArgs e) {
            OnMouseUp(e);
        }

        void NativeWin_MouseDown(object sender, MouseEventArgs e) {
            OnMouseDown(e);
        }



        /// <summary>
        /// Setting Width or Height here resizes only this control; nothing in this method resizes
        /// the native control.
        /// </summary>
        int IRenderWindow.Width { get { return Width; } set { Width = value; } }

        int IRenderWindow.Height { get { return Height; } set { Height = value; } }

        Rectangle IRenderWindow.ClientRectangle { get { return ClientRectangle; } }
        Size IRenderWindow.ClientSize { get { return ClientSize; } set { ClientSize = value; } }

        bool IRenderWindow.IsDisposed { get { return IsDisposed; } }
    }
}
