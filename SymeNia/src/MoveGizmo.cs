using VisimBox.Renderer;
using VisiMath;
using VisiMath.Geometry;

namespace SymeNia
{
	/// <summary>
	/// Gizmo for moving scene objects. The three arrows are aligned with the coordinate axis.
	/// </summary>
	class MoveGizmo : Gizmo
	{
		protected IGeometry XArrow;
		protected IGeometry YArrow;
		protected IGeometry ZArrow;

		/// <summary>
		/// The size of the arrow head.
		/// </summary>
		private float arrowSize;
		public float ArrowSize
		{
			get { return arrowSize; }
			set { arrowSize = value; }
		}
		private float arrowLength;
		public float ArrowLength
		{
			get { return arrowLength; }
			set { arrowLength = value; }
		}

		public MoveGizmo(MainBuilderForm boss)
			: base(boss)
		{
			ArrowSize = 0.3f;
			ArrowLength = 1.5f;
			MoveSpeed = 1f;
			ConstructArrows();
			// Matches the "In Local Coordinates" menu item, which starts unchecked.
			InLocalCoords = false;
		}

		/// <summary>
		/// Creates the three arrow geometries.
		/// </summary>
		public virtual void ConstructArrows()
		{
			// Each arrow head is a pyramid on its axis from ArrowLength to ArrowLength+ArrowSize,
			// which is 1.5 to 1.8 by default. The shaft is drawn as a line from the origin.
			XArrow = new VisiMath.Geometry.Pyramid(
				typeof(VisiMath.NormalVertex),
				new VisiMath.Vector3(ArrowLength, 0, 0),
				new VisiMath.Vector3(ArrowLength + ArrowSize, 0, 0),
				ArrowSize,
				ArrowSize);

			YArrow = new VisiMath.Geometry.Pyramid(
				typeof(VisiMath.NormalVertex),
				new VisiMath.Vector3(0, ArrowLength, 0),
				new VisiMath.Vector3(0, ArrowLength + ArrowSize, 0),
				ArrowSize,
				ArrowSize);

			ZArrow = new VisiMath.Geometry.Pyramid(
				typeof(VisiMath.NormalVertex),
				new VisiMath.Vector3(0, 0, ArrowLength),
				new VisiMath.Vector3(0, 0, ArrowLength + ArrowSize),
				ArrowSize,
				ArrowSize);
		}

		/// <summary>
		/// Renders the move gizmo
		/// </summary>
		/// <param name="irc"></param>
		public override void MyRender(IRenderContext irc)
		{
			float len = ArrowLength;
			Vector3 x = new Vector3(len, 0, 0);
			Vector3 y = new Vector3(0, len, 0);
			Vector3 z = new Vector3(0, 0, len);
			Vector3 zero = Vector3.Zero;

			// All parts are drawn in handle space, using mytrans from SetTransform.
			irc.SetTransformation(ref mytrans);

			if (SelectedPart == 1)
				irc.SetColor(ColorByte.Red);
			else
				irc.SetColor(ColorByte.White);
			irc.RenderGeometry(XArrow);
			irc.DrawLine3D(ref zero, ref x);

			if (SelectedPart == 2)
				irc.SetColor(ColorByte.Red);
			else
				irc.SetColor(ColorByte.White);
			irc.RenderGeometry(YArrow);
			irc.DrawLine3D(ref zero, ref y);

			if (SelectedPart == 3)
				irc.SetColor(ColorByte.Red);
			else
				irc.SetColor(ColorByte.White);
			irc.RenderGeometry(ZArrow);
			irc.DrawLine3D(ref zero, ref z);
		}

		/// <summary>
		/// Moves the selected node in the direction provided by the origo parameter (camera orientation) and dist distance.
		/// </summary>
		/// <param name="dist"></param>
		/// <param name="origo"></param>
		public override void MyMove(float dist, Vector3 origo)
		{
			Vector3 move;
			
			if (Boss.SelectedNode.Trans == null)
				return;
			// Parts 1 to 3 map to the X, Y and Z arrows. Any other value moves nothing.
			switch ((MoveGizmoSelected)SelectedPart)
			{
				case MoveGizmoSelected.XArrow:
					move = new Vector3(dist * origo.X, 0, 0);
					break;
				case MoveGizmoSelected.YArrow:
					move = new Vector3(0, dist * origo.Y, 0);
					break;
				case MoveGizmoSelected.ZArrow:
					move = new Vector3(0, 0, dist * origo.Z);
					break;
				default:
					return;
			}

			ApplyStep((trans, part) =>
			{
				Vector3 step = move * part;
				if (InLocalCoords)
					trans.MoveLocal(ref step);
				else
					trans.Move(ref step);
			});
		}

		/// <summary>
		/// Handles the Mouse Hover
		/// </summary>
		/// <param name="ray">Ray coming from the camera</param>
		/// <returns></returns>
		public override bool MouseHover(Ray ray)
		{
			if (!base.MouseHover(ray))
				return false;
			// The arrows are tested in X, Y, Z order, so where arrows overlap the first one hit
			// wins.
			if (XArrow.Intersects(MyPickingRay))
			{
				SelectedPart = 1;
				return true;
			}
			if (YArrow.Intersects(MyPickingRay))
			{
				SelectedPart = 2;
				return true;
			}
			if (ZArrow.Intersects(MyPickingRay))
			{
				SelectedPart = 3;
				return true;
			}
			// Returns false when no arrow is hit, even though the base handled the hover.
			return false;
		}
	}
}
