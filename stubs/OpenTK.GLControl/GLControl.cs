// Stands in for OpenTK's GLControl (the WinForms control that hosts an OpenGL context), which
// OpenTK 2.0.0 does not ship and which no available package serves. This is a small replacement
// with only the members the renderer plug-in uses: Context, MakeCurrent(), SwapBuffers() and
// IsIdle, plus what UserControl gives. Under Mono's WinForms on X11 it makes the control's window
// with a GL visual and creates an OpenTK GraphicsContext on it; on Windows it uses the window
// handle directly.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    /// <summary>
    /// A WinForms control that owns an OpenGL context drawing into its own window.
    /// </summary>
    public class GLControl : UserControl
    {
        private static readonly bool onX11 = Environment.OSVersion.Platform == PlatformID.Unix;

        private GraphicsMode mode;
        private IntPtr visualInfo;
        private IWindowInfo windowInfo;
        private GraphicsContext context;

        // Mono's X11 back end (System.Windows.Forms.XplatUIX11), reached by reflection.
        private static Type xplat;
        private static IntPtr display;

        public GLControl()
        {
            Toolkit.Init(new ToolkitOptions { Backend = PlatformBackend.PreferNative });
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

            mode = new GraphicsMode(new ColorFormat(8, 8, 8, 8), 24, 8, 0, ColorFormat.Empty, 2, false);
            if (onX11)
                ChooseX11Visual();
        }

        /// <summary>
        /// Picks an RGBA8, double buffered, depth 24, stencil 8 visual and makes Mono create the
        /// control's X window with it (this setting stays in force for windows made later).
        /// </summary>
        private void ChooseX11Visual()
        {
            xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            display = (IntPtr)StaticField("DisplayHandle");
            int screen = (int)StaticField("ScreenNo");
            IntPtr root = (IntPtr)StaticField("RootWindow");

            int[] attribs = { GLX_RGBA, GLX_DOUBLEBUFFER, GLX_RED_SIZE, 8, GLX_GREEN_SIZE, 8, GLX_BLUE_SIZE, 8,
                              GLX_ALPHA_SIZE, 8, GLX_DEPTH_SIZE, 24, GLX_STENCIL_SIZE, 8, 0 };
            visualInfo = glXChooseVisual(display, screen, attribs);
            if (visualInfo == IntPtr.Zero)
                throw new GraphicsModeException("No GLX visual with RGBA8, depth 24, stencil 8 and double buffering.");

            // XVisualInfo starts with Visual* visual, then VisualID visualid.
            IntPtr visual = Marshal.ReadIntPtr(visualInfo, 0);
            IntPtr visualID = Marshal.ReadIntPtr(visualInfo, IntPtr.Size);
            mode.Index = visualID;

            xplat.GetField("CustomVisual", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, visual);
            xplat.GetField("CustomColormap", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, XCreateColormap(display, root, visual, 0));
        }

        private static object StaticField(string name)
        {
            return xplat.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        /// <summary>
        /// The control's GL context. Reading it creates the window handle, and so the context, if
        /// they do not exist yet.
        /// </summary>
        public IGraphicsContext Context
        {
            get
            {
                if (!IsHandleCreated)
                    CreateHandle();
                return context;
            }
        }

        public void MakeCurrent()
        {
            Context.MakeCurrent(windowInfo);
        }

        public void SwapBuffers()
        {
            Context.SwapBuffers();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (onX11)
            {
                windowInfo = Utilities.CreateX11WindowInfo(display, (int)StaticField("ScreenNo"), Handle,
                    (IntPtr)StaticField("RootWindow"), visualInfo);
                // Without this OpenTK picks its own visual for the context, not the window's.
                windowInfo.GetType().GetProperty("GraphicsMode").SetValue(windowInfo, mode, null);
            }
            else
                windowInfo = Utilities.CreateWindowsWindowInfo(Handle);

            context = new GraphicsContext(mode, windowInfo);
            context.MakeCurrent(windowInfo);
            context.LoadAll();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (context != null)
            {
                context.Dispose();
                context = null;
            }
            if (windowInfo != null)
            {
                windowInfo.Dispose();
                windowInfo = null;
            }
            base.OnHandleDestroyed(e);
        }

        protected override void OnResize(EventArgs e)
        {
            if (context != null)
            {
                context.Update(windowInfo);
                // Mesa's software GLX path reads the window size again only at a buffer swap;
                // without this the frame after a resize is drawn into buffers of the old size.
                if (onX11)
                    context.SwapBuffers();
            }
            base.OnResize(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// True when the calling thread's message loop has nothing to do: no pending X events,
        /// nothing in Mono's own message and paint queues, and no WinForms timer due.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                if (!onX11)
                {
                    MSG msg;
                    return !PeekMessage(out msg, IntPtr.Zero, 0, 0, 0);
                }

                lock (StaticField("XlibLock"))
                {
                    if (XPending(display) != 0)
                        return false;
                }

                object instance = StaticField("Instance");
                object queue = xplat.GetMethod("ThreadQueue", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(instance, new object[] { Thread.CurrentThread });
                Type qt = queue.GetType();
                if ((int)qt.GetProperty("Count", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(queue, null) != 0)
                    return false;
                object paint = qt.GetProperty("Paint", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(queue, null);
                if ((int)paint.GetType().GetProperty("Count", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(paint, null) != 0)
                    return false;

                // Timer.Expires is in UTC.
                ArrayList timers = (ArrayList)qt.GetField("timer_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(queue);
                PropertyInfo expires = typeof(System.Windows.Forms.Timer).GetProperty("Expires", BindingFlags.NonPublic | BindingFlags.Instance);
                DateTime now = DateTime.UtcNow;
                lock (timers)
                {
                    foreach (object t in timers)
                        if ((DateTime)expires.GetValue(t, null) <= now)
                            return false;
                }
                return true;
            }
        }

        private const int GLX_RGBA = 4, GLX_DOUBLEBUFFER = 5, GLX_RED_SIZE = 8, GLX_GREEN_SIZE = 9,
            GLX_BLUE_SIZE = 10, GLX_ALPHA_SIZE = 11, GLX_DEPTH_SIZE = 12, GLX_STENCIL_SIZE = 13;

        [DllImport("libGL.so.1")]
        private static extern IntPtr glXChooseVisual(IntPtr dpy, int screen, int[] attribList);

        [DllImport("libX11")]
        private static extern IntPtr XCreateColormap(IntPtr display, IntPtr window, IntPtr visual, int alloc);

        [DllImport("libX11")]
        private static extern int XPending(IntPtr display);

        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam, lParam;
            public int time, x, y;
        }

        [DllImport("user32.dll")]
        private static extern bool PeekMessage(out MSG msg, IntPtr hwnd, int filterMin, int filterMax, int remove);
    }
}
