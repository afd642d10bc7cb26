using VisimBox.Renderer;
using VisiMath;
using VisiMath.Geometry;

namespace SymeNia
{
	/// <summary>
	/// Gizmo for rotating scene objects. The three rings lie around the coordinate axes; dragging a
	/// ring rotates the object about that ring's axis.
	/// </summary>
	class RotateGizmo : Gizmo
	{
		/// <summary>
		/// The radius of the rings.
		/// </summary>
		private float ringRadius;
		public float RingRadius
		{
			get { return ringRadius; }
			set { ringRadius = value; }
		}
		/// <summary>
		/// How far from the ring a ray may pass and still pick it.
		/// </summary>
		private float ringWidth;
		public float RingWidth
		{
			get { return ringWidth; }
			set { ringWidth = value; }
		}
		/// <summary>
		/// The number of line segments each ring is drawn with.
		/// </summary>
		private int ringSegments;
		public int RingSegments
		{
			get { return ringSegments; }
			set { ringSegments = value; }
		}

		/// <summary>
		/// Where the picking ray meets the plane of the selected ring, in handle space.
		/// </summary>
		protected Vector3 PickedPoint;

		public RotateGizmo(MainBuilderForm boss)
			: base(boss)
		{
			RingRadius = 1.5f;
			RingWidth = 0.3f;
			RingSegments = 32;
			MoveSpeed = 1f;
			// Matches the "In Local Coords" menu item, which starts checked.
			InLocalCoords = true;
		}

		/// <summary>
		/// Returns the unit axis of a ring: parts 1 to 3 are the rings around X, Y and Z.
		/// </summary>
		protected Vector3 GetAxis(int part)
		{
			switch ((MoveGizmoSelected)part)
			{
				case MoveGizmoSelected.XArrow:
					return new Vector3(1, 0, 0);
				case MoveGizmoSelected.YArrow:
					return new Vector3(0, 1, 0);
				default:
					return new Vector3(0, 0, 1);
			}
		}

		/// <summary>
		/// Intersects the picking ray with the plane of a ring (through the origin, normal to its
		/// axis).
		/// </summary>
		/// <param name="part">The ring, 1 to 3.</param>
		/// <param name="hit">The intersection point in handle space.</param>
		/// <param name="distance">The distance along the ray.</param>
		/// <returns>false when the ray is parallel to the plane or points away from it.</returns>
		protected bool RingPlaneHit(int part, out Vector3 hit, out float distance)
		{
			Vector3 axis = GetAxis(part);
			float d = MyPickingRay.Direction.Dot(ref axis);

			hit = Vector3.Zero;
			distance = 0;
			if (MathTools.Abs(d) < MathTools.Epsilon)
				return false;
			distance = -MyPickingRay.Origin.Dot(ref axis) / d;
			if (distance < 0)
				return false;
			MyPickingRay.TravelTo(distance, out hit);
			return true;
		}

		/// <summary>
		/// Renders the rotate gizmo
		/// </summary>
		/// <param name="irc"></param>
		public override void MyRender(IRenderContext irc)
		{
			// All parts are drawn in handle space, using mytrans from SetTransform.
			irc.SetTransformation(ref mytrans);

			for (int part = 1; part <= 3; part++)
			{
				if (SelectedPart == part)
					irc.SetColor(ColorByte.Red);
				else
					irc.SetColor(ColorByte.White);

				Vector3 axis = GetAxis(part);
				// Two unit vectors spanning the ring plane: the next axis and the one after it.
				Vector3 u = GetAxis(part % 3 + 1);
				Vector3 v = axis.Cross(ref u);
				Vector3 last = u * RingRadius;
				for (int i = 1; i <= RingSegments; i++)
				{
					float a = i * MathTools.DoublePi / RingSegments;
					Vector3 p = u * (RingRadius * MathTools.Cos(a)) + v * (RingRadius * MathTools.Sin(a));
					irc.DrawLine3D(ref last, ref p);
					last = p;
				}
			}
		}

		/// <summary>
		/// Rotates the selected node about the axis of the selected ring. The size of the angle is the
		/// part of the ray change (origo) along the ring's tangent at the picked point, times dist.
		/// </summary>
		/// <param name="dist"></param>
		/// <param name="origo"></param>
		public override void MyMove(float dist, Vector3 origo)
		{
			Vector3 axis;
			Vector3 tangent;
			Vector3 hit;
			float distance;
			float angle;

			if (Boss.SelectedNode.Trans == null)
				return;
			if (SelectedPart < 1 || SelectedPart > 3)
				return;
			axis = GetAxis(SelectedPart);
			// The picked point follows the ray while it still meets the ring plane.
			if (RingPlaneHit(SelectedPart, out hit, out distance))
				PickedPoint = hit;
			tangent = axis.Cross(ref PickedPoint);
			if (tangent.Length < MathTools.Epsilon)
				return;
			tangent.Normalize();
			// The angle is negated because a positive angle turns clockwise about the axis here
			// (RotateLocal about Z by +90 degrees takes local X to world -Y), and the ring must
			// turn the way the mouse drags it.
			angle = -dist * origo.Dot(ref tangent);

			ApplyStep((trans, part) =>
			{
				if (InLocalCoords)
					trans.RotateLocal(ref axis, angle * part);
				else
					trans.Rotate(ref axis, angle * part);
			});
		}

		/// <summary>
		/// Handles the Mouse Hover
		/// </summary>
		/// <param name="ray">Ray coming from the camera</param>
		/// <returns></returns>
		public override bool MouseHover(Ray ray)
		{
			Vector3 hit;
			float distance;
			float nearest = float.MaxValue;

			if (!base.MouseHover(ray))
				return false;
			// A ring is hit where the ray meets its plane within RingWidth of the circle. Where
			// rings overlap, the one nearest to the camera wins.
			for (int part = 1; part <= 3; part++)
			{
				if (!RingPlaneHit(part, out hit, out distance))
					continue;
				if (MathTools.Abs(hit.Length - RingRadius) > RingWidth)
					continue;
				if (distance < nearest)
				{
					nearest = distance;
					SelectedPart = part;
					PickedPoint = hit;
				}
			}
			return SelectedPart != 0;
		}
	}
}
