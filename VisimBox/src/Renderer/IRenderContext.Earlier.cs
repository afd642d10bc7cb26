using VisiMath.Geometry;

namespace VisimBox.Renderer
{
    /// <summary>
    /// This delegate can be used to launch events, when the rendering within a context is performed.
    /// Most common practice is to render all nodes in the hierarchy, since the context does not know
    /// how the clips and the visibility pipeline is to be set up.
    /// </summary>
    /// <param name="args"></param>
    public delegate void RenderEventHandler(RendererEventArgs args);

    /// <summary>
    /// The render context stores all relevant information about the context,
    /// into which is rendered. The lowest context is the visible perspective on
    /// the scene using the global camera, an object of class <see cref="StandardCamera"/>.
    /// Other contexts in the context stack are the result of render nodes like
    /// e.g. <see cref="MirrorNode"/> or the projector. through them, local cameras are registered
    /// either around a local position and rotation in space
    /// (<see cref="BaseTransformation.Position"/>, <see cref="BaseTransformation.Rotation"/>, this gives
    /// best use for reflections, since the projection matrix can be shared), or as
    /// a full rendering context with all 6 dofs.
    /// </summary>
    public interface IRenderContext
    {
        /// <summary>
        /// This delegate is invoked, whenever a surface rendering is to be accomplished.
        /// Here is the place to add a standard render handler. 
        /// </summary>
        event RenderEventHandler RenderSurfaces;
        /// <summary>
        /// This delegate is invoked, whenever bounding boxes are to be rendered.
        /// </summary>
        event RenderEventHandler RenderBoundingBoxes;
        /// <summary>
        /// Renders all nodes in the whole hiearchy, taking the global hierarchy 
        /// </summary>
        void RenderNodes(INode node);

        #region Getting rendering stacks

        /// <summary>
        /// Returns a reference to the render queue.
        /// </summary>
        IRenderQueue Queue { get; }
        #endregion

        #region Getting Information

        /// <summary>
        /// Returns the settings of this render context.
        /// </summary>
        RenderContextSettings Settings { get; }

        /// <summary>
        /// Returns the lay of this context depending on the currently rendered
        /// node.
        /// </summary>
        ContextLayer Layer { get; }

        
        #endregion

        /// <summary>
        /// Sets the main camera. This has an influence on looking and mouseevents coordinate calculation.
        /// </summary>
        void SetMainCamera(ICamera cam);

        #region ISystemCoupling Members

        /// <summary>
        /// Initializes after window is started.
        /// </summary>
        void Initialize();
        /// <summary>
        /// Copies the view from the specified context into this one.
        /// </summary>
        /// <param name="ctx"></param>
        void CopyView(IRenderContext ctx);

        /// <summary>
        /// Copies the view from the specified context into this one.
        /// </summary>
        /// <param name="ctx">Context to copy</param>
        void CopyView(IRenderContext ctx, bool defaultClipping);
        #endregion

        #region Wrapper Methods
        /// <summary>
        /// Starts the rendering cycle. Must be finished with endframe.
        /// Under Windows you need to call dowait() in the main loop.
        /// </summary>
        void StartFrame();
        /// <summary>
        /// Clears the back and depth buffer for the current viewport
        /// </summary>
        void ClearBuffers();
        /// <summary>
        /// Ends the rendering cycle.
        /// </summary>
        void EndFrame();
        #endregion

        /// <summary>
        /// Pushes the states at once for the stack. The context pushes the following datasets:
        /// - Clip Setting
        /// - Cameras
        /// and changes to the previous are tracked, when popped. POppping do return the context to
        /// the original state, with one exception. The clipping state is overwritten in the current state,
        /// so that nodes may provide boolean operations of clips. 
        /// </summary>
        void Push();
        /// <summary>
        /// Pops all states at once.
        /// </summary>
        void Pop();

        /// <summary>
        /// Converts a window-space point into a local-space ray, using
        /// the camera on the provided face. Default is local space, but may
        /// be changed by assigning a transformation.
        /// </summary>
        /// <param name="mousex">x-coordinate of the window space point</param>
        /// <param name="mousey">y-coordinate of the window space point</param>
        /// <param name="ray">temporary ray</param>
        /// <param name="local">Reference to the transformation frame for the ray. Default is local space, but may
        /// be changed by assigning a transformation. </param>
        bool GetPickingRay(int mousex, int mousey, VisiMath.Geometry.Ray ray, ref VisiMath.ITransformation local);

        /// <summary>
        /// Creates a new <see cref="VisimBox.Renderer.RenderMaterial"/> of the specified type.
        /// </summary>
        /// <param name="materialType">The type of material to create.</param>
        /// <param name="name">The name to use for the new material. The final object must have a unique name within the resource manager.</param>
        RenderMaterial CreateMaterial(RenderMaterialType materialType, string name);
        /// <summary>
        /// Creates a <see cref="VisimBox.Renderer.RenderMaterial"/> out of the specified properties.
        /// </summary>
        RenderMaterial CreateMaterial(ColorByte Ambient, ColorByte Diffuse, ColorByte Emissive, ColorByte Specular,
            float Exponent);
        /// <summary>
        /// Material offered by the context as an identity or default material.
        /// </summary>
        IRenderMaterial IdentityMaterial { get; }
    }
}
