using System;
using VisimBox.Renderer;
using VisimBox.Scene;
using VisiMath;
using VisiMath.Geometry;

namespace SymeNia
{
	public abstract class Gizmo : Node
	{
		protected MainBuilderForm Boss;
		protected IRenderMaterial material;
		protected VisiMath.Geometry.Ray MyPickingRay;
		public int SelectedPart;
		public bool InLocalCoords = false;
		/// <summary>
		/// The transformation of the selected object that we should draw around.
		/// </summary>
		protected VisiMath.Matrix4 targettrans = new Matrix4();
		/// <summary>
		/// The transformation we calculate ourselves (with scaling removed as we don't need that scaling)
		/// where our axes are placed, therefore our local transformation which will be transformed by the
		/// targettrans to get the world transformation.
		/// </summary>
		protected VisiMath.Matrix4 mytrans = VisiMath.Matrix4.Identitity;
		/// <summary>
		/// The inverted transformation of mytrans that we can get from the origo.
		/// </summary>
		protected VisiMath.Matrix4 myinverted = VisiMath.Matrix4.Identitity;
		public bool Dragging = false;
		private float moveSpeed;
		public float MoveSpeed
		{
			get { return moveSpeed; }
			set { moveSpeed = value; }
		}
		public Gizmo(MainBuilderForm boss)
			: base()
		{
			// The handle is an editor aid and must not be written out with the scene.
			DontSave = true;
			Boss = boss;
		}

		public abstract void MyRender(IRenderContext irc);

		/// <summary>
		/// This functions moves the transformation of selected object according to the origo parameter.
		/// Origo is a 3D vector describing the camera's orientation.
		/// </summary>
		/// <param name="dist"></param>
		/// <param name="origo"></param>
		public abstract void MyMove(float dist, Vector3 origo);

		/// <summary>
		/// Applies a step of MyMove to the selected node: step is given the transformation and the
		/// part of the whole step to take.
		/// </summary>
		protected void ApplyStep(Action<ITransformation, float> step)
		{
			VisimBox.Physics.RigidBody rb = Boss.SelectedNode as VisimBox.Physics.RigidBody;
			VisimBox.Physics.StaticCollision sc = Boss.SelectedNode as VisimBox.Physics.StaticCollision;
			float part = 1;
			// Without this check, or for non-rigid nodes, the step is applied directly below.
			if ((Boss.Settings.RigidBodyColCheck) && (rb != null))
			{
				// At most 64 tries. Each blocked try shrinks the step to 80%, and the step is
				// dropped when the tries run out.
				for (int loops = 0; loops < 64; loops++)
				{
					// The state is saved so a colliding step can be undone with PopState.
					// UndoPushState keeps a successful step.
					rb.Trans.PushState();
					step(rb.Trans, part);
					if (!VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.CheckPhysicalCollision(rb))
					{
						rb.Trans.UndoPushState();
						Boss.SceneChanged = true;
						return;
					}
					part *= 0.8f;
					rb.Trans.PopState();
				}
				return;
			}
			Boss.SceneChanged = true;
			step(Boss.SelectedNode.Trans, part);
			// Changed static collision is either rebuilt at once or flagged as invalid for a later
			// rebuild, depending on settings.
			if (sc != null)
			{
				if (Boss.Settings.StaticColUpdate)
				{
					VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.PhysScene.UpdateStaticCol(sc);
				}
				else
					Boss.StaticCollisionInvalid = true;
			}
		}

		// Creates material to be used by the Gizmo rendering
		public virtual void CreateMaterial(IRenderContext irc)
		{
			MaterialManager man;
			// The material is shared by name in the material manager and is created at most once.
			if (material != null)
				return;

			man = irc.Renderer.MaterialMan;
			if (man.Contains("GizmoMaterial"))
			{
				material = man["GizmoMaterial"];
			}
			else
				material = man.Add("GizmoMaterial", ColorByte.White);
		}

		/// <summary>
		/// Rendering function (simplified render process without rendergraph)
		/// </summary>
		/// <param name="irc">An IRenderContext object</param>
		public virtual void Render(IRenderContext irc)
		{
			Node targetNode;

			targetNode = Boss.SelectedNode;
			if (targetNode == null)
				return;

			// Nothing is drawn when the selected node gives no world transformation.
			if (!targetNode.GetWorldTransformation(ref targettrans))
				return;

			if (material == null)
				CreateMaterial(irc);
			RendererEventArgs rargs = new RendererEventArgs(irc.Renderer, irc, null, 0xffffffff);
			material.Activate(rargs);
			bool zb = irc.ZBufferUsing;
			// The depth test is turned off so the handle draws over scene geometry. The previous
			// state is restored afterwards.
			irc.ZBufferUsing = false;

			SetTransform();
			MyRender(irc);
			irc.ZBufferUsing = zb;
		}

		/// <summary>
		/// Constructs transformations from the objects transform.
		/// </summary>
		public virtual void SetTransform()
		{
			if (InLocalCoords)
			{
				// In local mode the handle takes the target's rotation and translation, with its
				// scale removed. In world mode only the translation is kept, so the axes stay
				// world-aligned.
				float uniscale;
				Vector3 scale, pos;
				Quaternion rot;
				targettrans.Deconstruct(out uniscale, out scale, out rot, out pos);
				mytrans = Matrix4.CreateTransformation(ref rot, ref pos);
				myinverted = Matrix4.Invert(ref mytrans);
			}
			else
			{
				Vector3 t = targettrans.Translation;
				mytrans = Matrix4.CreateTranslation(ref t);
				myinverted = Matrix4.CreateTranslation(-t);
			}
		}

		/// <summary>
		/// Handles Mouse Move events.
		/// </summary>
		/// <param name="deltax"></param>
		/// <param name="deltay"></param>
		/// <returns>true if event was handled by the gizmo.</returns>
		public virtual bool MouseMove(float deltax, float deltay, Ray ray)
		{
			Vector3 origodir;
			float speed;


			if (Boss.SelectedNode == null)
				return false;
			if (Dragging)
			{
				// The old direction is taken before UpdateMyRay overwrites it. After the
				// subtraction, origodir holds the ray change between the two events.
				origodir = MyPickingRay.Direction;
				UpdateMyRay(ray);
				origodir.Substract(ref MyPickingRay.Direction);
				// The sign is inverted and the step grows with the mouse travel. For example,
				// deltas of 3 and 4 at speed 1 give -5.
				speed = -MoveSpeed * MathTools.Sqrt(deltax * deltax + deltay * deltay);
				MyMove(speed, origodir);
				// Lights are refreshed after each step so the view follows the dragged light.
				LightNode l;
				l = Boss.SelectedNode as LightNode;
				if (l != null)
					l.UpdateLight(0);
			}
			// Returns true even when not dragging while a node is selected, so the move is treated
			// as handled.
			return true;
		}

		/// <summary>
		/// Handles Mouse Hover events.
		/// </summary>
		/// <param name="ray">The ray coming from the camera.</param>
		/// <returns>true if event was handled by the gizmo.</returns>
		public virtual bool MouseHover(Ray ray)
		{
			if (Dragging)
				return false;

			if (Boss.SelectedNode == null)
				return false;

			UpdateMyRay(ray);
			// The hover state resets to "nothing hit" each time, so a subclass only sets it when
			// an arrow is hit.
			SelectedPart = 0;
			return true;
		}

		/// <summary>
		/// Handles Mouse Up events.
		/// </summary>
		/// <param name="ray">The ray coming from the camera.</param>
		/// <returns>true if event was handled by the gizmo.</returns>
		public virtual bool MouseUp(Ray ray)
		{
			if (Dragging)
			{
				Dragging = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates our local picking ray.
		/// </summary>
		/// <param name="ray">The ray coming from the camera.</param>
		public virtual void UpdateMyRay(Ray ray)
		{
			if (MyPickingRay == null)
				MyPickingRay = new VisiMath.Geometry.Ray();
			MyPickingRay.FromDirection(ray.Origin, ray.Direction);
			// The ray goes into handle space so hit tests run against axis-aligned arrow geometry.
			MyPickingRay.Transform(ref myinverted);
		}

		/// <summary>
		/// Handles Mouse Down events.
		/// </summary>
		/// <param name="ray">The ray coming from the camera.</param>
		/// <returns>true if event was handled by the gizmo.</returns>
		public virtual bool MouseDown(Ray ray)
		{
			// A drag starts only if the last hover hit a part.
			if (SelectedPart != 0)
				Dragging = true;
			else
				Dragging = false;
			return Dragging;
		}
	}
}
