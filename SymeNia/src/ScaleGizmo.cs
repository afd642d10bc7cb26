using VisimBox.Renderer;
using VisiMath;
using VisiMath.Geometry;

namespace SymeNia
{
	/// <summary>
	/// Gizmo for scaling scene objects. The three handles are boxes at the ends of the coordinate
	/// axes; with UniformScale any handle scales all axes alike.
	/// </summary>
	class ScaleGizmo : Gizmo
	{
		protected IGeometry XBox;
		protected IGeometry YBox;
		protected IGeometry ZBox;

		/// <summary>
		/// When true, every handle scales the object by the same factor on all three axes.
		/// </summary>
		public bool UniformScale = true;

		/// <summary>
		/// The edge length of the handle boxes.
		/// </summary>
		private float boxSize;
		public float BoxSize
		{
			get { return boxSize; }
			set { boxSize = value; }
		}
		private float axisLength;
		public float AxisLength
		{
			get { return axisLength; }
			set { axisLength = value; }
		}

		public ScaleGizmo(MainBuilderForm boss)
			: base(boss)
		{
			BoxSize = 0.3f;
			AxisLength = 1.5f;
			MoveSpeed = 1f;
			ConstructBoxes();
			// There is no menu item for this one: scaling acts along the node's own axes, and
			// RescaleLocal leaves the position where it is.
			InLocalCoords = true;
		}

		/// <summary>
		/// Creates the three handle boxes.
		/// </summary>
		public virtual void ConstructBoxes()
		{
			// Each box sits on its axis from AxisLength to AxisLength+BoxSize, which is 1.5 to 1.8
			// by default. The axis itself is drawn as a line from the origin.
			float h = BoxSize * 0.5f;
			float a = AxisLength;
			float b = AxisLength + BoxSize;
			XBox = new AABox(new Vector3(a, -h, -h), new Vector3(b, h, h));
			YBox = new AABox(new Vector3(-h, a, -h), new Vector3(h, b, h));
			ZBox = new AABox(new Vector3(-h, -h, a), new Vector3(h, h, b));
		}

		/// <summary>
		/// Renders the scale gizmo
		/// </summary>
		/// <param name="irc"></param>
		public override void MyRender(IRenderContext irc)
		{
			float len = AxisLength;
			Vector3 x = new Vector3(len, 0, 0);
			Vector3 y = new Vector3(0, len, 0);
			Vector3 z = new Vector3(0, 0, len);
			Vector3 zero = Vector3.Zero;

			// All parts are drawn in handle space, using mytrans from SetTransform.
			irc.SetTransformation(ref mytrans);

			// With uniform scaling a hovered handle lights up all three, since all axes change.
			if (SelectedPart == 1 || (UniformScale && SelectedPart != 0))
				irc.SetColor(ColorByte.Red);
			else
				irc.SetColor(ColorByte.White);
			irc.RenderGeometry(XBox);
			irc.DrawLine3D(ref zero, ref x);

			if (SelectedPart == 2 || (UniformScale && SelectedPart != 0))
				irc.SetColor(ColorByte.Red);
			else
				irc.SetColor(ColorByte.White);
			irc.RenderGeometry(YBox);
			irc.DrawLine3D(ref zero, ref y);

			if (SelectedPart == 3 || (UniformScale && SelectedPart != 0))
				irc.SetColor(ColorByte.Red);
			else
				irc.SetColor(ColorByte.White);
			irc.RenderGeometry(ZBox);
			irc.DrawLine3D(ref zero, ref z);
		}

		/// <summary>
		/// Applies a scale factor to a transformation: on all axes when UniformScale is set, else
		/// only on the selected handle's axis.
		/// </summary>
		protected void ApplyScale(ITransformation trans, float factor)
		{
			Vector3 scale;

			// The vector overloads are used for uniform scaling too: they multiply the current
			// scale, so a non-uniform scale keeps its proportions.
			if (UniformScale)
				scale = new Vector3(factor, factor, factor);
			else
			{
				switch ((MoveGizmoSelected)SelectedPart)
				{
					case MoveGizmoSelected.XArrow:
						scale = new Vector3(factor, 1, 1);
						break;
					case MoveGizmoSelected.YArrow:
						scale = new Vector3(1, factor, 1);
						break;
					default:
						scale = new Vector3(1, 1, factor);
						break;
				}
			}
			if (InLocalCoords)
				trans.RescaleLocal(ref scale);
			else
				trans.Rescale(ref scale);
		}

		/// <summary>
		/// Scales the selected node by 1 + dist times the ray change (origo) along the selected
		/// handle's axis.
		/// </summary>
		/// <param name="dist"></param>
		/// <param name="origo"></param>
		public override void MyMove(float dist, Vector3 origo)
		{
			float amount;

			if (Boss.SelectedNode.Trans == null)
				return;
			// Parts 1 to 3 map to the X, Y and Z handles. Any other value scales nothing.
			switch ((MoveGizmoSelected)SelectedPart)
			{
				case MoveGizmoSelected.XArrow:
					amount = dist * origo.X;
					break;
				case MoveGizmoSelected.YArrow:
					amount = dist * origo.Y;
					break;
				case MoveGizmoSelected.ZArrow:
					amount = dist * origo.Z;
					break;
				default:
					return;
			}
			// A factor of zero or less would collapse or mirror the node.
			if (1 + amount <= 0)
				return;

			ApplyStep((trans, part) => ApplyScale(trans, 1 + amount * part));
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
			// The handles are tested in X, Y, Z order, so where they overlap the first one hit
			// wins.
			if (XBox.Intersects(MyPickingRay))
			{
				SelectedPart = 1;
				return true;
			}
			if (YBox.Intersects(MyPickingRay))
			{
				SelectedPart = 2;
				return true;
			}
			if (ZBox.Intersects(MyPickingRay))
			{
				SelectedPart = 3;
				return true;
			}
			return false;
		}
	}
}
