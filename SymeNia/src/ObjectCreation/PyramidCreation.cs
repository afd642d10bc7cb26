/*
 * Turns the values entered in a pyramid editor panel into scene nodes. Text boxes and radio
 * buttons write Center, QuadWidth, QuadHeight and Orientation as the user edits. When text does
 * not parse, the old value is restored and a message is shown. ObjectCreation reads those fields
 * and builds one Pyramid and a convex hull from it. It then nests up to three nodes, rigid body,
 * render mesh and static collision, each added under the one made before. SetDefault resets the
 * fields and then the controls, so the two agree again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using VisimBox;

using VisimBox.Scene;

using VisiMath;

using VisiMath.Geometry;

using VisimBox.Physics;

using VisimBox.Renderer;

namespace SymeNia.ObjectCreation
{
 /// <summary>
 /// Editor panel for a pyramid: a square base of side QuadWidth, with its apex QuadHeight away from
 /// Center along one of six axis directions.
 /// </summary>
 public class PyramidCreation : ObjectCreationBasePhysical
 {
  private System.ComponentModel.IContainer components = null;
  public Vector3 Center;
  private float QuadWidth;
  private float QuadHeight;
  /// <summary>
  /// Values 0 to 5 stand for +X, +Y, +Z, -X, -Y, -Z and are set by the radio button handlers.
  /// </summary>
  private int Orientation;
  private System.Windows.Forms.GroupBox QuadGroup;
  private System.Windows.Forms.TextBox textBoxHeight;
  private System.Windows.Forms.TextBox textBoxWidth;
  private System.Windows.Forms.Label label3;
  private System.Windows.Forms.Label label2;
  private System.Windows.Forms.TextBox textBoxQuadCenter;
  private System.Windows.Forms.Label label1;
  private System.Windows.Forms.GroupBox groupBox6;
  private System.Windows.Forms.RadioButton radioButton4;
  private System.Windows.Forms.RadioButton radioButton5;
  private System.Windows.Forms.RadioButton radioButton6;
  private System.Windows.Forms.RadioButton radioButton3;
  private System.Windows.Forms.RadioButton radioButton2;
  private System.Windows.Forms.RadioButton radioButton1;

  #region Constructor
  public PyramidCreation()
  {
   // The defaults set below match the text InitializeComponent puts in the boxes, 1.0 for both
   // sizes and zero for the center. Its checked radioButton1 matches Orientation 0.
   InitializeComponent();
   // Set label object name
   labelObjectName.Text = "Pyramid Mesh";
   // Set object name
   textBoxName.Text = "Pyramid";
   // Set default members
   QuadWidth = 1.0f;
   QuadHeight = 1.0f;
   Orientation = 0;
   Center = new Vector3();
   // Enable
   RigidBodyEnabled = true;
  }
  #endregion

  #region Creation
  /// <summary>
  /// physbody picks which of the three nodes are made. bounding picks the bounding volume, and
  /// BestFit falls back to the same box as Box.
  /// </summary>
  public override VisimBox.Scene.Node ObjectCreation(string name,ITransformation itrans,Type VertexType,PhysBodyType physbody,PhysSettingsEdit physsettings,BoundingObjectType bounding,IRenderMaterial mat, Node owner)
  {
   IGeometry g = null;
   // Compute direction vector
   Vector3 dir;
   // Any value outside 0 to 4 falls through to -Z, so dir is always assigned.
   switch(Orientation)
   {
    case 0:
     dir = Vector3.UnitX;
     break;
    case 1:
     dir = Vector3.UnitY;
     break;
    case 2:
     dir = Vector3.UnitZ;
     break;
    case 3:
     dir = -Vector3.UnitX;
     break;
    case 4:
     dir = -Vector3.UnitY;
     break;
    default:
     dir = -Vector3.UnitZ;
     break;
   }
   // Scaling first gives the apex offset: orientation 4 with height 2 turns -UnitY into 0 : -2 :
   // 0.
   dir.Mul(QuadHeight);
   // dir turns from a direction into a point: with center 1 : 0 : 0, height 2 and orientation 0 it
   // becomes 3 : 0 : 0.
   dir.Add(ref Center);

   // Create geometry object
   Pyramid p = new Pyramid(VertexType,Center,dir,QuadWidth,QuadWidth);
   // Create Bounding geometry
   if(bounding == BoundingObjectType.BestFit || bounding == BoundingObjectType.Box)
   {
    g = GeoFactory.CreateBoundingBox(p);
   }
   else if(bounding == BoundingObjectType.Sphere)
   {
    g = GeoFactory.CreateBoundingSphere(p);
   }
   // Create convex hull physical mesh
   ConvexHull heap = new ConvexHull(p.ToIndexedMesh(0f,0));
   // Only the first node in the stack is meant to take clicks. The rigid body branch clears this,
   // so the mesh under it is not pickable too.
   bool ispickable = true;
   // Holds the outermost node made, which is the return value. It stays null when physbody selects
   // none of the three.
   Node lastcreated = null;
   // Add rigid body
   if(DoRigid(physbody))
   {
    // Made with no node attached. Its bounding object, physical body and transform are set below,
    // before it joins the scene.
    RigidBody rb = new RigidBody((Node)null);
    // Set all rigid body parameters
    rb.Mass = physsettings.Mass;
    rb.Material = new VisimBox.Physics.PhysMaterial(physsettings.DynamicFriction,physsettings.StaticFriction,physsettings.Restitution);
    rb.Sleeping = physsettings.Sleeping;
    rb.DampingType = DampingType.Timed;
    rb.Damping = physsettings.Damping;
    rb.AngularDampingType = DampingType.Timed;
    rb.AngularDamping = physsettings.AngDamping;
    rb.Velocity = physsettings.Velocity;
    rb.Acceleration = physsettings.Acceleration;
    rb.AngularVelocity = physsettings.AngularVelocity;
    rb.AngularAcceleration = physsettings.AngularAcceleration;
    // calculate inertia
    switch(Orientation)
    {
     // Inertia is the cuboid's, with the height as extent on the axis the apex points along. Each direction
     // and its opposite share one tensor, because the axis is the same.
     case 0:
     case 3:
      // Height 2 and width 1 with orientation 0 or 3 pass 2, 1, 1, so the long extent lies on X.
      // An Orientation outside 0 to 5 matches no case and leaves InertiaTensor unassigned here.
      rb.InertiaTensor = Matrix3.CreateInertiaCuboid(QuadHeight,QuadWidth,QuadWidth,physsettings.Mass);
      break;
     case 1:
     case 4:
      rb.InertiaTensor = Matrix3.CreateInertiaCuboid(QuadWidth,QuadHeight,QuadWidth,physsettings.Mass);
      break;
     case 2:
     case 5:
      rb.InertiaTensor = Matrix3.CreateInertiaCuboid(QuadWidth,QuadWidth,QuadHeight,physsettings.Mass);
      break;
    }

    // Set geometry objects
    rb.BoundingObject = g;
    // The hull is used here rather than the pyramid, because the physics side takes the
    // indexed-mesh shape.
    rb.PhysicalBody = heap;
    // Set transformation
    rb.Trans = itrans;
    // Add to scene
    owner.AddNode(rb,name);
    // Set new owner
    owner = rb;
    rb.HasStandardGravity = physsettings.GravityEnabled;
    // Mark values as used
    itrans = null;
    // With both cleared, the mesh node below gets a null transform and bounding object, so only
    // the rigid body carries them.
    g = null;
    // Don't pick after this because rigid body already is pickable
    ispickable = false;
    // Give renderable node new name
    name = "renderable" + name;
    // After the rename, a name of Pyramid yields renderablePyramid for the mesh and
    // staticcol_renderablePyramid for the collision node.
    lastcreated = rb;
   }
   // Quality is fixed at 0.5 because a pyramid has no curved surfaces that need finer
   // tessellation.
   if(DoVisual(physbody))
   {
    GeometryNode gn = new GeometryNode(p,VertexType,mat,0.5f);

    // Create the mesh
    gn.CreateMesh();
    // Set geometry objects
    gn.BoundingObject = g;
    // Set transformation
    gn.Trans = itrans;
    // Set pickable
    gn.Pickable = ispickable;
    // Add to scene
    owner.AddNode(gn,name);
    // Set new owner
    owner = gn;
    // The mesh is the result only when no rigid body was made.
    if(lastcreated == null)
     lastcreated = gn;
   }
   // Add static collision
   if(DoStatic(physbody))
   {
    // Create static collision
    StaticCollision colp = new StaticCollision();
    // set material
    colp.Material = new VisimBox.Physics.PhysMaterial(physsettings.DynamicFriction,physsettings.StaticFriction,physsettings.Restitution);
    // set geometry
    colp.StaticGeometry = heap;
    // Set type
    colp.GeoType = StaticCollisionType.ExplicitConvex;
    // Set pickable if not already
    colp.Pickable = !DoVisual(physbody);
    // owner now points at the mesh if one was made, else the rigid body, else the node passed in.
    // The collision node therefore hangs under the deepest one.
    owner.AddNode(colp,"staticcol_" + name);
    if(lastcreated == null)
     lastcreated = colp;
   }
   return lastcreated;
  }
  #endregion

  #region Implementation
  /// <summary>
  /// Fields are reset before the text boxes are rewritten from them, so the panel shows the values
  /// ObjectCreation will use.
  /// </summary>
  public override void SetDefault()
  {
   base.SetDefault ();
   // Reset position
   Center = new Vector3();
   // Reset Name
   textBoxName.Text = "Pyramid";
   // Reset sizes
   QuadWidth = 1.0f;
   QuadHeight = 1.0f;
   Orientation = 0;
   // Center, width and height text boxes are rewritten from the reset fields. Checking
   // radioButton1 also fires its handler, which sets Orientation to 0 again.
   textBoxQuadCenter.Text = String.Format("{0} : {1} : {2}",
    Center.X.ToString("F"),
    Center.Y.ToString("F"),
    Center.Z.ToString("F"));
   textBoxWidth.Text = QuadWidth.ToString("F");
   textBoxHeight.Text = QuadHeight.ToString("F");
   radioButton1.Checked = true;
  }

  /// <summary>
  /// Text like 1:2 splits into two words and returns Vector3.Invalid. All three words must parse as
  /// floats to get a real vector.
  /// </summary>
  public Vector3 ParseString(string str)
  {
   // Parse text as vector
   StringParser parser = new StringParser(str,':');
   if(parser.WordCount != 3)
    return Vector3.Invalid;
   if(!parser.IsFloat(0)||!parser.IsFloat(1)||!parser.IsFloat(2))
    return Vector3.Invalid;
   return new Vector3(parser.GetFloat(0),parser.GetFloat(1),parser.GetFloat(2));
  }

  private void CheckCenter()
  {
   // An invalid parse keeps the old Center and writes it back into the box, so text and field
   // agree after each check.
   Vector3 newCenter = ParseString(textBoxQuadCenter.Text);
   if(newCenter.IsValid())
   {
    Center = newCenter;
   }
   else
   {
    MessageBox.Show("Invalid vector format!");
    textBoxQuadCenter.Text = String.Format("{0} : {1} : {2}",
    Center.X.ToString("F"),
    Center.Y.ToString("F"),
    Center.Z.ToString("F"));
   }
  }

  private void CenterKeyPress(object sender, KeyPressEventArgs e)
  {
   // Key code 13 is Enter, so the value is applied at once instead of waiting for focus to leave.
   if(e.KeyChar == (char)13)
   {
    CheckCenter();
   }
  }

  private void CheckWidth()
  {
   try
   {
    // On failure the old size is kept and shown again, so QuadWidth always holds the last value
    // that parsed.
    float tmp = (float)Convert.ToDouble(textBoxWidth.Text);
    QuadWidth = tmp;
   }
   catch
   {
    textBoxWidth.Text = QuadWidth.ToString("F");
    MessageBox.Show("Invalid size format!");
   }
  }

  private void CheckHeight()
  {
   try
   {
    float tmp = (float)Convert.ToDouble(textBoxHeight.Text);
    QuadHeight = tmp;
   }
   catch
   {
    textBoxHeight.Text = QuadHeight.ToString("F");
    MessageBox.Show("Invalid size format!");
   }
  }

  /// <summary>
  /// Checking on Leave as well as on Enter means a value is checked again when focus moves after
  /// Enter. A bad entry still shows the message only once, because the first check already rewrote
  /// the text.
  /// </summary>
  private void CenterFocusLeave(object sender, EventArgs e)
  {
   CheckCenter();
  }

  private void KeyPressWidth(object sender, KeyPressEventArgs e)
  {
   if(e.KeyChar == (char)13)
   {
    CheckWidth();
   }
  }

  private void KeyPressHeight(object sender, KeyPressEventArgs e)
  {
   if(e.KeyChar == (char)13)
   {
    CheckHeight();
   }
  }

  private void FocusLeaveHeight(object sender, EventArgs e)
  {
   CheckHeight();
  }

  private void FocusLeaveWidth(object sender, EventArgs e)
  {
   CheckWidth();
  }

  /// <summary>
  /// CheckedChanged fires on both check and uncheck. The button being checked sets the value last,
  /// so the final value is right.
  /// </summary>
  private void Radio0Check(object sender, EventArgs e)
  {
   Orientation = 0;
  }

  private void Radio1Check(object sender, EventArgs e)
  {
   Orientation = 1;
  }

  private void Radio2Check(object sender, EventArgs e)
  {
   Orientation = 2;
  }

  private void Radio3Check(object sender, EventArgs e)
  {
   Orientation = 3;
  }

  private void Radio4Check(object sender, EventArgs e)
  {
   Orientation = 4;
  }

  private void Radio5Check(object sender, EventArgs e)
  {
   Orientation = 5;
  }
  #endregion

  protected override void Dispose( bool disposing )
  {
   if( disposing && components != null )
   {
    components.Dispose();
   }
   base.Dispose( disposing );
  }

  /// <summary>
  /// The radio buttons are not wired in name order. radioButton1, 2 and 3 (X, Y, Z) call
  /// Radio0Check to Radio2Check, while radioButton6, 5 and 4 (- X, - Y, - Z) call Radio3Check to
  /// Radio5Check. The handler, not the button name, sets Orientation.
  /// </summary>
  private void InitializeComponent()
  {
   this.QuadGroup = new System.Windows.Forms.GroupBox();
   this.textBoxHeight = new System.Windows.Forms.TextBox();
   this.textBoxWidth = new System.Windows.Forms.TextBox();
   this.label3 = new System.Windows.Forms.Label();
   this.label2 = new System.Windows.Forms.Label();
   this.textBoxQuadCenter = new System.Windows.Forms.TextBox();
   this.label1 = new System.Windows.Forms.Label();
   this.groupBox6 = new System.Windows.Forms.GroupBox();
   this.radioButton4 = new System.Windows.Forms.RadioButton();
   this.radioButton5 = new System.Windows.Forms.RadioButton();
   this.radioButton6 = new System.Windows.Forms.RadioButton();
   this.radioButton3 = new System.Windows.Forms.RadioButton();
   this.radioButton2 = new System.Windows.Forms.RadioButton();
   this.radioButton1 = new System.Windows.Forms.RadioButton();
   this.groupBoxTransformations.SuspendLayout();
   this.groupBox3.SuspendLayout();
   this.QuadGroup.SuspendLayout();
   this.groupBox6.SuspendLayout();
   this.SuspendLayout();
   // 
   // QuadGroup
   // 
   this.QuadGroup.Controls.Add(this.groupBox6);
   this.QuadGroup.Controls.Add(this.textBoxHeight);
   this.QuadGroup.Controls.Add(this.textBoxWidth);
   this.QuadGroup.Controls.Add(this.label3);
   this.QuadGroup.Controls.Add(this.label2);
   this.QuadGroup.Controls.Add(this.textBoxQuadCenter);
   this.QuadGroup.Controls.Add(this.label1);
   this.QuadGroup.Location = new System.Drawing.Point(7, 188);
   this.QuadGroup.Name = "QuadGroup";
   this.QuadGroup.Size = new System.Drawing.Size(200, 266);
   this.QuadGroup.TabIndex = 10;
   this.QuadGroup.TabStop = false;
   this.QuadGroup.Text = "Pyramid creation";
   // 
   // textBoxHeight
   // 
   this.textBoxHeight.Location = new System.Drawing.Point(119, 75);
   this.textBoxHeight.Name = "textBoxHeight";
   this.textBoxHeight.Size = new System.Drawing.Size(78, 20);
   this.textBoxHeight.TabIndex = 5;
   this.textBoxHeight.Text = "1.0";
   this.textBoxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.KeyPressHeight );
   this.textBoxHeight.Leave += new System.EventHandler( this.FocusLeaveHeight );
   // 
   // textBoxWidth
   // 
   this.textBoxWidth.Location = new System.Drawing.Point(119, 35);
   this.textBoxWidth.Name = "textBoxWidth";
   this.textBoxWidth.Size = new System.Drawing.Size(78, 20);
   this.textBoxWidth.TabIndex = 4;
   this.textBoxWidth.Text = "1.0";
   this.textBoxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.KeyPressWidth );
   this.textBoxWidth.Leave += new System.EventHandler( this.FocusLeaveWidth );
   // 
   // label3
   // 
   this.label3.AutoSize = true;
   this.label3.Location = new System.Drawing.Point(116, 58);
   this.label3.Name = "label3";
   this.label3.Size = new System.Drawing.Size(38, 13);
   this.label3.TabIndex = 3;
   this.label3.Text = "Height";
   // 
   // label2
   // 
   this.label2.AutoSize = true;
   this.label2.Location = new System.Drawing.Point(116, 18);
   this.label2.Name = "label2";
   this.label2.Size = new System.Drawing.Size(35, 13);
   this.label2.TabIndex = 2;
   this.label2.Text = "Width";
   // 
   // textBoxQuadCenter
   // 
   this.textBoxQuadCenter.Location = new System.Drawing.Point(10, 35);
   this.textBoxQuadCenter.Name = "textBoxQuadCenter";
   this.textBoxQuadCenter.Size = new System.Drawing.Size(100, 20);
   this.textBoxQuadCenter.TabIndex = 1;
   this.textBoxQuadCenter.Text = "0,00 : 0,00 : 0,00";
   this.textBoxQuadCenter.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.CenterKeyPress );
   this.textBoxQuadCenter.Leave += new System.EventHandler( this.CenterFocusLeave );
   // 
   // label1
   // 
   this.label1.AutoSize = true;
   this.label1.Location = new System.Drawing.Point(7, 18);
   this.label1.Name = "label1";
   this.label1.Size = new System.Drawing.Size(38, 13);
   this.label1.TabIndex = 0;
   this.label1.Text = "Center";
   // 
   // groupBox6
   // 
   this.groupBox6.Controls.Add(this.radioButton4);
   this.groupBox6.Controls.Add(this.radioButton5);
   this.groupBox6.Controls.Add(this.radioButton6);
   this.groupBox6.Controls.Add(this.radioButton3);
   this.groupBox6.Controls.Add(this.radioButton2);
   this.groupBox6.Controls.Add(this.radioButton1);
   this.groupBox6.Location = new System.Drawing.Point(10, 64);
   this.groupBox6.Name = "groupBox6";
   this.groupBox6.Size = new System.Drawing.Size(103, 84);
   this.groupBox6.TabIndex = 7;
   this.groupBox6.TabStop = false;
   this.groupBox6.Text = "Orientation";
   // 
   // radioButton4
   // 
   this.radioButton4.AutoSize = true;
   this.radioButton4.Location = new System.Drawing.Point(58, 58);
   this.radioButton4.Name = "radioButton4";
   this.radioButton4.Size = new System.Drawing.Size(38, 17);
   this.radioButton4.TabIndex = 5;
   this.radioButton4.Text = "- Z";
   this.radioButton4.UseVisualStyleBackColor = true;
   this.radioButton4.CheckedChanged += new System.EventHandler( this.Radio5Check );
   // 
   // radioButton5
   // 
   this.radioButton5.AutoSize = true;
   this.radioButton5.Location = new System.Drawing.Point(58, 37);
   this.radioButton5.Name = "radioButton5";
   this.radioButton5.Size = new System.Drawing.Size(38, 17);
   this.radioButton5.TabIndex = 4;
   this.radioButton5.Text = "- Y";
   this.radioButton5.UseVisualStyleBackColor = true;
   this.radioButton5.CheckedChanged += new System.EventHandler( this.Radio4Check );
   // 
   // radioButton6
   // 
   this.radioButton6.AutoSize = true;
   this.radioButton6.Location = new System.Drawing.Point(58, 14);
   this.radioButton6.Name = "radioButton6";
   this.radioButton6.Size = new System.Drawing.Size(38, 17);
   this.radioButton6.TabIndex = 3;
   this.radioButton6.Text = "- X";
   this.radioButton6.UseVisualStyleBackColor = true;
   this.radioButton6.CheckedChanged += new System.EventHandler( this.Radio3Check );
   // 
   // radioButton3
   // 
   this.radioButton3.AutoSize = true;
   this.radioButton3.Location = new System.Drawing.Point(7, 57);
   this.radioButton3.Name = "radioButton3";
   this.radioButton3.Size = new System.Drawing.Size(32, 17);
   this.radioButton3.TabIndex = 2;
   this.radioButton3.Text = "Z";
   this.radioButton3.UseVisualStyleBackColor = true;
   this.radioButton3.CheckedChanged += new System.EventHandler( this.Radio2Check );
   // 
   // radioButton2
   // 
   this.radioButton2.AutoSize = true;
   this.radioButton2.Location = new System.Drawing.Point(7, 36);
   this.radioButton2.Name = "radioButton2";
   this.radioButton2.Size = new System.Drawing.Size(32, 17);
   this.radioButton2.TabIndex = 1;
   this.radioButton2.Text = "Y";
   this.radioButton2.UseVisualStyleBackColor = true;
   this.radioButton2.CheckedChanged += new System.EventHandler( this.Radio1Check );
   // 
   // radioButton1
   // 
   this.radioButton1.AutoSize = true;
   this.radioButton1.Checked = true;
   this.radioButton1.Location = new System.Drawing.Point(7, 13);
   this.radioButton1.Name = "radioButton1";
   this.radioButton1.Size = new System.Drawing.Size(32, 17);
   this.radioButton1.TabIndex = 0;
   this.radioButton1.TabStop = true;
   this.radioButton1.Text = "X";
   this.radioButton1.UseVisualStyleBackColor = true;
   this.radioButton1.CheckedChanged += new System.EventHandler( this.Radio0Check );
   // 
   // PyramidCreation
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.Controls.Add(this.QuadGroup);
   this.Name = "PyramidCreation";
   this.Controls.SetChildIndex(this.groupBoxTransformations, 0);
   this.Controls.SetChildIndex(this.buttonCreate, 0);
   this.Controls.SetChildIndex(this.QuadGroup, 0);
   this.Controls.SetChildIndex(this.groupBox3, 0);
   this.Controls.SetChildIndex(this.buttonDefault, 0);
   this.Controls.SetChildIndex(this.labelObjectName, 0);
   this.Controls.SetChildIndex(this.textBoxName, 0);
   this.groupBoxTransformations.ResumeLayout(false);
   this.groupBoxTransformations.PerformLayout();
   this.groupBox3.ResumeLayout(false);
   this.groupBox3.PerformLayout();
   this.QuadGroup.ResumeLayout(false);
   this.QuadGroup.PerformLayout();
   this.groupBox6.ResumeLayout(false);
   this.groupBox6.PerformLayout();
   this.ResumeLayout(false);
   this.PerformLayout();

  }
 }
}
