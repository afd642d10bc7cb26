/*
 * Provides a Windows Forms options panel that collects a sphere's center, radius and mesh quality,
 * then builds scene nodes from those values. The center and radius text boxes are parsed into the
 * public Center and Radius fields when Enter is pressed or focus leaves. If the input cannot be
 * parsed, the box is reverted to the last accepted value. ObjectCreation reads the fields and,
 * depending on the physics body type, adds a rigid body, a renderable mesh and a static collision
 * node, each later node being added under the previously created one.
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
 public class SphereCreation : ObjectCreationBasePhysical
 {
  private System.ComponentModel.IContainer components = null;
  protected System.Windows.Forms.GroupBox groupBox4;
  private System.Windows.Forms.Label label3;
  protected System.Windows.Forms.TrackBar trackBar1;
  protected System.Windows.Forms.TextBox textBoxSphereRadius;
  private System.Windows.Forms.Label label2;
  protected System.Windows.Forms.TextBox textBoxSphereCenter;
  private System.Windows.Forms.Label label1;
  /// <summary>
  /// Radius and Center hold the last accepted input and are what ObjectCreation uses, not the raw
  /// text.
  /// </summary>
  public float Radius;
  public Vector3 Center;

  protected override void Dispose( bool disposing )
  {
   if( disposing && components != null )
   {
    components.Dispose();
   }
   base.Dispose( disposing );
  }

  private void InitializeComponent()
  {
   this.groupBox4 = new System.Windows.Forms.GroupBox();
   this.label3 = new System.Windows.Forms.Label();
   this.trackBar1 = new System.Windows.Forms.TrackBar();
   this.textBoxSphereRadius = new System.Windows.Forms.TextBox();
   this.label2 = new System.Windows.Forms.Label();
   this.textBoxSphereCenter = new System.Windows.Forms.TextBox();
   this.label1 = new System.Windows.Forms.Label();
   this.groupBox4.SuspendLayout();
   ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
   this.SuspendLayout();
   // 
   // groupBox4
   // 
   this.groupBox4.Controls.Add(this.label3);
   this.groupBox4.Controls.Add(this.trackBar1);
   this.groupBox4.Controls.Add(this.textBoxSphereRadius);
   this.groupBox4.Controls.Add(this.label2);
   this.groupBox4.Controls.Add(this.textBoxSphereCenter);
   this.groupBox4.Controls.Add(this.label1);
   this.groupBox4.Location = new System.Drawing.Point(7, 186);
   this.groupBox4.Name = "groupBox4";
   this.groupBox4.Size = new System.Drawing.Size(194, 164);
   this.groupBox4.TabIndex = 6;
   this.groupBox4.TabStop = false;
   this.groupBox4.Text = "Sphere Creation";
   // 
   // label3
   // 
   this.label3.AutoSize = true;
   this.label3.Location = new System.Drawing.Point(7, 102);
   this.label3.Name = "label3";
   this.label3.Size = new System.Drawing.Size(39, 13);
   this.label3.TabIndex = 5;
   this.label3.Text = "Quality";
   // 
   // trackBar1
   // 
   this.trackBar1.Location = new System.Drawing.Point(10, 120);
   this.trackBar1.Maximum = 100;
   this.trackBar1.Name = "trackBar1";
   this.trackBar1.Size = new System.Drawing.Size(178, 42);
   this.trackBar1.TabIndex = 4;
   this.trackBar1.Value = 10;
   // 
   // textBoxSphereRadius
   // 
   this.textBoxSphereRadius.Location = new System.Drawing.Point(10, 79);
   this.textBoxSphereRadius.Name = "textBoxSphereRadius";
   this.textBoxSphereRadius.Size = new System.Drawing.Size(100, 20);
   this.textBoxSphereRadius.TabIndex = 3;
   this.textBoxSphereRadius.Text = "1.00";
   this.textBoxSphereRadius.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.RadiusKeyPress );
   this.textBoxSphereRadius.Leave += new System.EventHandler( this.RadiusFocusLeave );
   // 
   // label2
   // 
   this.label2.AutoSize = true;
   this.label2.Location = new System.Drawing.Point(7, 61);
   this.label2.Name = "label2";
   this.label2.Size = new System.Drawing.Size(40, 13);
   this.label2.TabIndex = 2;
   this.label2.Text = "Radius";
   // 
   // textBoxSphereCenter
   // 
   this.textBoxSphereCenter.Location = new System.Drawing.Point(10, 38);
   this.textBoxSphereCenter.Name = "textBoxSphereCenter";
   this.textBoxSphereCenter.Size = new System.Drawing.Size(100, 20);
   this.textBoxSphereCenter.TabIndex = 1;
   this.textBoxSphereCenter.Text = "0,00 : 0,00 : 0,00";
   this.textBoxSphereCenter.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.CenterKeyPress );
   this.textBoxSphereCenter.Leave += new System.EventHandler( this.CenterFocusLeave );
   // 
   // label1
   // 
   this.label1.AutoSize = true;
   this.label1.Location = new System.Drawing.Point(7, 20);
   this.label1.Name = "label1";
   this.label1.Size = new System.Drawing.Size(38, 13);
   this.label1.TabIndex = 0;
   this.label1.Text = "Center";
   // 
   // SphereCreation
   // 
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.Controls.Add(this.groupBox4);
   this.Name = "SphereCreation";
   this.Controls.SetChildIndex(this.labelObjectName, 0);
   this.Controls.SetChildIndex(this.textBoxName, 0);
   this.Controls.SetChildIndex(this.groupBox4, 0);
   this.groupBox4.ResumeLayout(false);
   this.groupBox4.PerformLayout();
   ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
   this.ResumeLayout(false);
   this.PerformLayout();

  }
  #region Constructor
  public SphereCreation()
  {
   InitializeComponent();
   labelObjectName.Text = "Sphere Mesh";
   textBoxName.Text = "Sphere";
   Radius = 1.0f;
   Center = new Vector3();
  }
  #endregion

  /// <summary>
  /// BestFit or Sphere bounding reuses the sphere itself and Box builds an axis-aligned box around
  /// it. Any other bounding type leaves g null.
  /// </summary>
  public override VisimBox.Scene.Node ObjectCreation(string name,ITransformation itrans,Type VertexType,PhysBodyType physbody,PhysSettingsEdit physsettings,BoundingObjectType bounding,IRenderMaterial mat, Node owner)
  {
   IGeometry g = null;
   // Sphere
   // Create geometry object
   Sphere s = new Sphere(Center,Radius);
   // Create Bounding geometry
   if(bounding == BoundingObjectType.BestFit || bounding == BoundingObjectType.Sphere)
   {
    g = s;
   }
   else if(bounding == BoundingObjectType.Box)
   {
    AABox box = new AABox();
    box.Minimum = Center;
    box.Minimum.Substract(Radius,Radius,Radius);
    box.Maximum = Center;
    box.Maximum.Add(Radius,Radius,Radius);
    g = box;
   }
   bool ispickable = true;
   Node lastcreated = null;
   // Add rigid body
   if(DoRigid(physbody))
   {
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
    // The inertia tensor is derived from the same radius and mass as the physical sphere, so
    // rotation matches the collision shape.
    rb.InertiaTensor = Matrix3.CreateInertiaSphere(Radius,physsettings.Mass);
    // Set geometry objects
    rb.BoundingObject = g;
    rb.PhysicalBody = s;
    // Set transformation
    rb.Trans = itrans;
    // Add to scene
    owner.AddNode(rb,name);
    // Set new owner
    owner = rb;
    rb.HasStandardGravity = physsettings.GravityEnabled;
    // Mark values as used
    itrans = null;
    // Because itrans and g are cleared here, the mesh node added below the rigid body gets a null
    // transform and bounding object, and only the rigid body carries them.
    g = null;
    // Give renderable node new name
    name = "renderable" + name;
    // Don't pick after this because rigid body already is pickable
    ispickable = false;
    lastcreated = rb;
   }
   // Add rendering mesh
   if(DoVisual(physbody))
   {
    // Get quality
    float quality = ((float)trackBar1.Value) * 0.01f;
    // Quality is the track bar value scaled by 0.01. The default value of 10 gives 0.1, and the
    // bar's maximum of 100 gives 1.0.
    GeometryNode gn = new GeometryNode(s,VertexType,mat,quality);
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
    if(lastcreated == null)
     lastcreated = gn;
   }
   // Add static collision
   if(DoStatic(physbody))
   {
    // Create static collision
    StaticCollision colsphere = new StaticCollision();
    // set material
    colsphere.Material = new VisimBox.Physics.PhysMaterial(physsettings.DynamicFriction,physsettings.StaticFriction,physsettings.Restitution);
    // set geometry
    colsphere.StaticGeometry = s;
    // Set type
    colsphere.GeoType = StaticCollisionType.ImplicitConvex;
    // Set pickable if not already
    colsphere.Pickable = !DoVisual(physbody);
    // The name may already carry the rigid body prefix. For example, "Sphere" becomes
    // "renderableSphere" and then "staticcol_renderableSphere".
    owner.AddNode(colsphere,"staticcol_" + name);
    if(lastcreated == null)
     lastcreated = colsphere;
   }

   // Returns the first node created, in the order rigid body, mesh, static collision, or null when
   // none of the three checks passes.
   return lastcreated;
  }

  public override void SetDefault()
  {
   base.SetDefault ();
   // Reset position
   Center = new Vector3();
   // Reset Name
   textBoxName.Text = "Sphere";
   // Reset Radius
   Radius = 1.0f;
   // The text box is rebuilt from the fields so the panel shows the same values that
   // ObjectCreation will use.
   textBoxSphereCenter.Text = String.Format("{0} : {1} : {2}",
   Center.X.ToString("F"),
   Center.Y.ToString("F"),
   Center.Z.ToString("F"));
   // Set text property
   textBoxSphereRadius.Text = Radius.ToString("F");
   trackBar1.Value = 10;
  }

  /// <summary>
  /// The text is split on ':' and must yield exactly three floats, for example "1 : 2 : 3". Any
  /// other count or a non-float part returns Vector3.Invalid.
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
   Vector3 newCenter = ParseString(textBoxSphereCenter.Text);
   if(newCenter.IsValid())
   {
    Center = newCenter;
   }
   else
   {
    // On invalid input, the text is restored from the unchanged Center, so the field and the box
    // agree again.
    MessageBox.Show("Invalid vector format!");
    textBoxSphereCenter.Text = String.Format("{0} : {1} : {2}",
    Center.X.ToString("F"),
    Center.Y.ToString("F"),
    Center.Z.ToString("F"));
   }
  }

  private void CheckRadius()
  {
   try
   {
    float tmp = (float)Convert.ToDouble(textBoxSphereRadius.Text);
    Radius = tmp;
   }
   catch
   {
    textBoxSphereRadius.Text = Radius.ToString();
    MessageBox.Show("Invalid radius format!");
   }
  }

  private void CenterKeyPress(object sender, KeyPressEventArgs e)
  {
   // Character 13 is carriage return, so the value is checked when Enter is pressed as well as on
   // leaving the box.
   if(e.KeyChar == (char)13)
   {
    CheckCenter();
   }
  }

  private void CenterFocusLeave(object sender, EventArgs e)
  {
   CheckCenter();
  }

  private void RadiusFocusLeave(object sender, EventArgs e)
  {
   CheckRadius();
  }

  private void RadiusKeyPress(object sender, KeyPressEventArgs e)
  {
   if(e.KeyChar == (char)13)
   {
    CheckRadius();
   }
  }

 }
}
