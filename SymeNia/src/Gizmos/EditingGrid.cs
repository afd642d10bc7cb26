using VisimBox.Renderer;
using VisimBox.Scene;
using VisiMath;

namespace SymeNia.Gizmos
{
	/// <summary>
	/// Line grid drawn over the scene as an editing aid. The grid spans GridExtentsMinimum to
	/// GridExtentsMaximum around its position, with one line every GridSize units; it can follow
	/// the camera or the selected node.
	/// </summary>
	public class EditingGrid
	{
		protected MainBuilderForm Boss;
		protected IRenderMaterial material;
		/// <summary>
		/// Where the grid's origin is, in world space. TimeTick moves it when a Move... flag is set.
		/// </summary>
		protected Vector3 GridPosition = Vector3.Zero;

		private Vector3 gridExtentsMinimum = new Vector3(-10, -10, 0);
		/// <summary>
		/// Lower corner of the grid, relative to its position. It is kept at or below the maximum.
		/// </summary>
		public Vector3 GridExtentsMinimum
		{
			get { return gridExtentsMinimum; }
			set
			{
				gridExtentsMinimum = value;
				gridExtentsMinimum.ClampMax(ref gridExtentsMaximum);
			}
		}
		private Vector3 gridExtentsMaximum = new Vector3(10, 10, 0);
		/// <summary>
		/// Upper corner of the grid, relative to its position. It is kept at or above the minimum.
		/// </summary>
		public Vector3 GridExtentsMaximum
		{
			get { return gridExtentsMaximum; }
			set
			{
				gridExtentsMaximum = value;
				gridExtentsMaximum.ClampMin(ref gridExtentsMinimum);
			}
		}
		private ColorByte gridColor = new ColorByte(128, 128, 128);
		public ColorByte GridColor
		{
			get { return gridColor; }
			set { gridColor = value; }
		}
		private float gridSize = 1;
		/// <summary>
		/// The distance between two neighbouring lines.
		/// </summary>
		public float GridSize
		{
			get { return gridSize; }
			set { gridSize = value; }
		}
		private bool hidden = false;
		public bool Hidden
		{
			get { return hidden; }
			set { hidden = value; }
		}
		private bool alwaysOnTop = false;
		/// <summary>
		/// When true, the grid is drawn with the depth test off, so scene objects do not hide it.
		/// </summary>
		public bool AlwaysOnTop
		{
			get { return alwaysOnTop; }
			set { alwaysOnTop = value; }
		}
		private bool moveWithCamera = false;
		/// <summary>
		/// The grid follows the camera across the X-Y plane. Setting it clears MoveWithSelectedObject.
		/// </summary>
		public bool MoveWithCamera
		{
			get { return moveWithCamera; }
			set
			{
				moveWithCamera = value;
				if (value)
					moveWithSelectedObject = false;
			}
		}
		private bool moveWithSelectedObject = false;
		/// <summary>
		/// The grid follows the selected node. Setting it clears MoveWithCamera.
		/// </summary>
		public bool MoveWithSelectedObject
		{
			get { return moveWithSelectedObject; }
			set
			{
				moveWithSelectedObject = value;
				if (value)
					moveWithCamera = false;
			}
		}

		public EditingGrid()
		{
		}

		public void Init(MainBuilderForm boss)
		{
			Boss = boss;
		}

		/// <summary>
		/// Rounds a coordinate to the nearest grid line, so a moving grid keeps its lines in place.
		/// </summary>
		protected float Snap(float value)
		{
			return MathTools.Floor(value / GridSize + 0.5f) * GridSize;
		}

		/// <summary>
		/// Moves the grid after the camera (in X and Y only, so the grid stays at its height) or
		/// after the selected node, as the Move... flags say.
		/// </summary>
		public void TimeTick()
		{
			if (MoveWithCamera)
			{
				ICamera cam = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext.MainCamera;
				if (cam == null)
					return;
				Vector3 pos = cam.Position;
				GridPosition.X = Snap(pos.X);
				GridPosition.Y = Snap(pos.Y);
			}
			else if (MoveWithSelectedObject)
			{
				Node node = Boss.SelectedNode;
				Matrix4 world = Matrix4.Identitity;
				if (node == null || !node.GetWorldTransformation(ref world))
					return;
				Vector3 pos = world.Translation;
				GridPosition = new Vector3(Snap(pos.X), Snap(pos.Y), Snap(pos.Z));
			}
		}

		/// <summary>
		/// Draws the grid: one plane of lines parallel to X and Y at every GridSize step from the
		/// minimum Z to the maximum Z.
		/// </summary>
		public void Render(RendererEventArgs e)
		{
			IRenderContext irc = e.RC;
			Vector3 min = GridExtentsMinimum;
			Vector3 max = GridExtentsMaximum;
			Vector3 a, b;
			int nx, ny, nz;

			if (Hidden)
				return;

			// The material is shared with the gizmos by name and is created at most once.
			if (material == null)
			{
				MaterialManager man = e.Renderer.MaterialMan;
				if (man.Contains("GizmoMaterial"))
					material = man["GizmoMaterial"];
				else
					material = man.Add("GizmoMaterial", ColorByte.White);
			}
			material.Activate(e);
			bool zb = irc.ZBufferUsing;
			if (AlwaysOnTop)
				irc.ZBufferUsing = false;

			Matrix4 trans = Matrix4.CreateTranslation(ref GridPosition);
			irc.SetTransformation(ref trans);
			irc.SetColor(GridColor);

			// Number of steps on each axis; the small addition keeps the last line when the
			// extent is a whole number of steps.
			nx = (int)MathTools.Floor((max.X - min.X) / GridSize + 0.001f);
			ny = (int)MathTools.Floor((max.Y - min.Y) / GridSize + 0.001f);
			nz = (int)MathTools.Floor((max.Z - min.Z) / GridSize + 0.001f);
			for (int k = 0; k <= nz; k++)
			{
				float z = min.Z + k * GridSize;
				for (int j = 0; j <= ny; j++)
				{
					float y = min.Y + j * GridSize;
					a = new Vector3(min.X, y, z);
					b = new Vector3(max.X, y, z);
					irc.DrawLine3D(ref a, ref b);
				}
				for (int i = 0; i <= nx; i++)
				{
					float x = min.X + i * GridSize;
					a = new Vector3(x, min.Y, z);
					b = new Vector3(x, max.Y, z);
					irc.DrawLine3D(ref a, ref b);
				}
			}
			irc.ZBufferUsing = zb;
		}
	}
}
