/*
 * Builds a flat quad object for the scene editor from a center, width, height and facing code
 * entered in the panel. The text boxes are parsed on Enter or focus loss into Center, QuadWidth
 * and QuadHeight, and bad input reverts the box to the last good value. The radio buttons set
 * Orientation. ObjectCreation turns those fields into quad geometry, a bounding object and a
 * convex hull, then chains a rigid body, a visual mesh and a static collision under the given
 * owner as the base class's checks allow. SetDefault resets the fields and rewrites the boxes to
 * match.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Scene;
using VisimBox.Renderer;
using VisiMath;
using VisiMath.Geometry;
using VisimBox.Physics;

namespace SymeNia.ObjectCreation
{
    /// <summary>
    /// Editor panel that builds a flat quad from a center, width, height and one of six facing
    /// axes, then adds it to the scene as a visual mesh, a rigid body and/or static collision, as
    /// the base class's DoRigid, DoVisual and DoStatic decide.
    /// </summary>
    public class QuadCreation : ObjectCreationBasePhysical
    {
        private System.Windows.Forms.GroupBox QuadGroup;
        private System.Windows.Forms.TextBox textBoxQuadCenter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.TextBox textBoxHeight;
        private System.Windows.Forms.TextBox textBoxWidth;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.RadioButton radioButton6;

        /// <summary>
        /// Public, unlike the other fields; in this class only the constructor, SetDefault and
        /// CheckCenter assign it.
        /// </summary>
        public Vector3 Center;
        /// <summary>
        /// Width and height are passed to the quad builder and, for rigid bodies, as two of the
        /// three extents of the inertia cuboid.
        /// </summary>
        private float QuadWidth;
        private float QuadHeight;
        /// <summary>
        /// Facing code 0..5 maps to +X, +Y, +Z, -X, -Y, -Z.
        /// </summary>
        private int Orientation;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.QuadGroup = new System.Windows.Forms.GroupBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.textBoxHeight = new System.Windows.Forms.TextBox();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxQuadCenter = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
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
            this.QuadGroup.Location = new System.Drawing.Point(7, 193);
            this.QuadGroup.Name = "QuadGroup";
            this.QuadGroup.Size = new System.Drawing.Size(200, 157);
            this.QuadGroup.TabIndex = 9;
            this.QuadGroup.TabStop = false;
            this.QuadGroup.Text = "Quad creation";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.radioButton4);
            this.groupBox6.Controls.Add(this.radioButton5);
            this.groupBox6.Controls.Add(this.radioButton6);
            this.groupBox6.Controls.Add(this.radioButton3);
            this.groupBox6.Controls.Add(this.radioButton2);
            this.groupBox6.Controls.Add(this.radioButton1);
            this.groupBox6.Location = new System.Drawing.Point(10, 62);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(103, 84);
            this.groupBox6.TabIndex = 6;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Orientation";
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
            this.radioButton3.CheckedChanged += new System.EventHandler(this.Radio2Check);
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
            this.radioButton2.CheckedChanged += new System.EventHandler(this.Radio1Check);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(7, 13);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(32, 17);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.Text = "X";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.Radio0Check);
            // 
            // textBoxHeight
            // 
            this.textBoxHeight.Location = new System.Drawing.Point(119, 75);
            this.textBoxHeight.Name = "textBoxHeight";
            this.textBoxHeight.Size = new System.Drawing.Size(78, 20);
            this.textBoxHeight.TabIndex = 5;
            this.textBoxHeight.Text = "1.0";
            this.textBoxHeight.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPressHeight);
            this.textBoxHeight.Leave += new System.EventHandler(this.FocusLeaveHeight);
            // 
            // textBoxWidth
            // 
            this.textBoxWidth.Location = new System.Drawing.Point(119, 35);
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.Size = new System.Drawing.Size(78, 20);
            this.textBoxWidth.TabIndex = 4;
            this.textBoxWidth.Text = "1.0";
            this.textBoxWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyPressWidth);
            this.textBoxWidth.Leave += new System.EventHandler(this.FocusLeaveWidth);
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
            this.textBoxQuadCenter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CenterKeyPress);
            this.textBoxQuadCenter.Leave += new System.EventHandler(this.CenterFocusLeave);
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
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(58, 58);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(38, 17);
            this.radioButton4.TabIndex = 5;
            this.radioButton4.Text = "- Z";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.Radio5Check);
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
            this.radioButton5.CheckedChanged += new System.EventHandler(this.Radio4Check);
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
            this.radioButton6.CheckedChanged += new System.EventHandler(this.Radio3Check);
            // 
            // QuadCreation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.QuadGroup);
            this.Name = "QuadCreation";
            this.Controls.SetChildIndex(this.QuadGroup, 0);
            this.Controls.SetChildIndex(this.labelObjectName, 0);
            this.Controls.SetChildIndex(this.textBoxName, 0);
            this.QuadGroup.ResumeLayout(false);
            this.QuadGroup.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        
        public QuadCreation()
        {
            InitializeComponent();
            labelObjectName.Text = "Quad Mesh";
            textBoxName.Text = "Quad";
            QuadWidth  = 1;
            QuadHeight = 1;
            // Code 0 matches radioButton1, the button the designer checks at start.
            Orientation = 0;
            // These starting values match the designer's default texts ("1.0" and a zero center),
            // so the fields and boxes agree before any edit.
            Center  = new Vector3();
        }

        /// <summary>
        /// The shape comes from the panel's fields, and the parameters decide which nodes are made
        /// and where they hang. Returns null if DoRigid, DoVisual and DoStatic are all false for
        /// physbody.
        /// </summary>
        public override Node ObjectCreation(string name, ITransformation itrans, Type VertexType, PhysBodyType physbody, PhysSettingsEdit physsettings, BoundingObjectType bounding, IRenderMaterial mat, Node owner)
        {
            // Stays null for any bounding type other than BestFit, Sphere and Box, and in that
            // case the body or the visual node gets a null bounding object.
            IGeometry BoundingObject = null;

            Vector3 normal;
            // Codes 0-2 face the positive axes and 3-4 the negative ones. Any other code falls
            // through to -Z, so 5 needs no case of its own.
            switch(Orientation)
            {
                case 0:
                    normal = Vector3.UnitX;
                    break;
                case 1:
                    normal = Vector3.UnitY;
                    break;
                case 2:
                    normal = Vector3.UnitZ;
                    break;
                case 3:
                    normal = -Vector3.UnitX;
                    break;
                case 4:
                    normal = -Vector3.UnitY;
                    break;
                default:
                    normal = -Vector3.UnitZ;
                    break;

            }

            // Example: Orientation 2 with width 2 and height 1 asks for a 2 by 1 quad at Center
            // whose normal is +Z.
            VisiMath.Geometry.QuadList QuadList = GeoFactory.CreateQuad(VertexType, Center, QuadWidth, QuadHeight, normal );

            //Create Bounding object
            if (bounding == BoundingObjectType.BestFit)
                BoundingObject = GeoFactory.CreateBoundingObject(QuadList);
            else if (bounding == BoundingObjectType.Sphere)
                BoundingObject = GeoFactory.CreateBoundingSphere(QuadList);
            else if (bounding == BoundingObjectType.Box)
                BoundingObject = GeoFactory.CreateBoundingBox(QuadList);

            //Create convex hull of quad
            ConvexHull CHull = new ConvexHull(QuadList.ToIndexedMesh(0, 0));

            // Only the rigid branch clears this, so a visual node under a rigid body is not
            // pickable while a visual node made alone is.
            bool pickable = true;

            // Keeps the first node made, which is the top of the chain handed back to the caller.
            Node returnvalue = null;

            #region Create rigid body
            if (DoRigid(physbody))
            {
                // Created with no node and filled from physsettings, with both translational and
                // angular damping set to the linear model.
                RigidBody RigBody = new RigidBody((Node)null);
                RigBody.Mass = physsettings.Mass;
                RigBody.Material = new PhysMaterial(physsettings.DynamicFriction, physsettings.StaticFriction, physsettings.Restitution);
                RigBody.Sleeping = physsettings.Sleeping;
                RigBody.DampingType = DampingType.Linear;
                RigBody.Damping = physsettings.Damping;
                RigBody.AngularDampingType = DampingType.Linear;
                RigBody.AngularDamping = physsettings.AngDamping;
                RigBody.Velocity = physsettings.Velocity;
                RigBody.Acceleration = physsettings.Acceleration;
                RigBody.AngularVelocity = physsettings.AngularVelocity;
                RigBody.AngularAcceleration = physsettings.AngularAcceleration;


                // The quad has zero thickness along its normal, so that extent is passed as 0. A
                // normal and its opposite give the same tensor, which is why 0/3, 1/4 and 2/5
                // share a case.
                switch (Orientation)
                {
                    case 0:
                    case 3:
                        // Example: facing +X or -X with width 2 and height 1 passes extents 0, 2
                        // and 1, so width runs along Y and height along Z.
                        RigBody.InertiaTensor = Matrix3.CreateInertiaCuboid(0, QuadWidth, QuadHeight, physsettings.Mass);
                        break;

                    case 1:
                    case 4:
                        RigBody.InertiaTensor = Matrix3.CreateInertiaCuboid(QuadWidth, 0, QuadHeight, physsettings.Mass);
                        break;

                    case 2:
                    case 5:
                        RigBody.InertiaTensor = Matrix3.CreateInertiaCuboid(QuadWidth, QuadHeight, 0, physsettings.Mass);
                        break;
                }



                RigBody.BoundingObject = BoundingObject;
                RigBody.PhysicalBody = CHull;

                // The caller's transform moves onto the body, and itrans is then cleared, so the
                // children below get a null transform and only the body carries it.
                RigBody.Trans = itrans;
                // The body is added first and then becomes the owner, so the visual and static
                // nodes below are attached under it.
                owner.AddNode(RigBody, name);

                owner = RigBody;
                RigBody.HasStandardGravity = physsettings.GravityEnabled;

                //Dont use this anymore.
                itrans = null;
                // Clearing these leaves the visual child with no bounding object and not pickable,
                // while the body keeps its bounding object.
                BoundingObject = null;
                pickable = false;

                // The prefix gives the visual child a name distinct from the body's.
                name = "renderable" + name;
                returnvalue = RigBody;
            }
            #endregion

            #region create renderable if required

            if (DoVisual(physbody))
            {
                // Uses the bounding object, transform, pickability and owner as the rigid branch
                // above left them, so this block must stay after it.
                GeometryNode VisualNode = new GeometryNode(QuadList, VertexType, mat, 0.5f);
                VisualNode.CreateMesh();

                VisualNode.BoundingObject = BoundingObject;
                VisualNode.Trans = itrans;
                VisualNode.Pickable = pickable;
                owner.AddNode(VisualNode, name);
                // Moving owner down makes a static collision created next a child of the visual
                // node rather than of the body.
                owner = VisualNode;
                if (returnvalue == null)
                    returnvalue = VisualNode;
            }

            #endregion

            #region Static collision creation

            if(DoStatic(physbody))
            {
                // Uses the same convex hull and friction and restitution values as the rigid body
                // when both are made.
                StaticCollision StatCol = new StaticCollision();
                StatCol.Material = new PhysMaterial(physsettings.DynamicFriction, physsettings.StaticFriction, physsettings.Restitution);
                StatCol.StaticGeometry = CHull;
                StatCol.GeoType = StaticCollisionType.ExplicitConvex;
                // The collision node is pickable only when no visual node is there to be picked.
                StatCol.Pickable = !DoVisual(physbody);

                // Owner may be the body or the visual node here, depending on which branches ran.
                owner.AddNode(StatCol, "staticcol_" + name);

                // The result is the rigid body if one was made, else the visual node, else the
                // static collision.
                if (returnvalue == null)
                    returnvalue = StatCol;
            }

            #endregion

            return returnvalue;


        }

        /// <summary>
        /// Calls the base reset first, then puts the fields back to the constructor's values and
        /// rewrites the boxes from them.
        /// </summary>
        public override void SetDefault()
        {
            base.SetDefault();
            
            Center  = new Vector3();
            textBoxName.Text = "Quad";
            QuadWidth = 1.0f;
            QuadHeight = 1.0f;
            // Set directly because checking radioButton1 raises no event when it is already
            // checked.
            Orientation = 0;
            // "F" uses the current culture, and CheckCenter parses this exact "x : y : z" shape
            // back.
            textBoxQuadCenter.Text = string.Format("{0} : {1} : {2}", Center.X.ToString("F"), Center.Y.ToString("F"), Center.Z.ToString("F"));

            textBoxWidth.Text = QuadWidth.ToString("F");
            textBoxHeight.Text = QuadHeight.ToString("F");

            // Checking this raises Radio0Check only when another button was checked, and that
            // handler sets the same code 0.
            radioButton1.Checked = true;
        }

        /// <summary>
        /// Public and free of side effects; CheckCenter relies on the Invalid result rather than on
        /// an exception.
        /// </summary>
        public Vector3 ParseString(string str)
        {
            // Needs exactly three ':'-separated floats; anything else gives Vector3.Invalid.
            VisimBox.StringParser SP = new StringParser(str, ':');

            if (SP.WordCount != 3)
                return Vector3.Invalid;

            if (SP.IsFloat(0) && SP.IsFloat(1) && SP.IsFloat(2))
                return new Vector3(SP.GetFloat(0), SP.GetFloat(1), SP.GetFloat(2));

            else
                return Vector3.Invalid;
        }

        /// <summary>
        /// Runs on Enter and again when focus leaves, so one edit may be parsed twice, and a valid
        /// value just sets the same Center again.
        /// </summary>
        private void CheckCenter()
        {
            Vector3 temp = ParseString(textBoxQuadCenter.Text);

            if (temp.IsValid())
            {
                Center = temp;
            }
            else
            {
                // On bad input the box reverts to the last valid center, so Center is never set
                // from unparsable text.
                System.Windows.Forms.MessageBox.Show("Invalid vector format!");
                textBoxQuadCenter.Text = string.Format("{0} : {1} : {2}", Center.X.ToString("F"), Center.Y.ToString("F"), Center.Z.ToString("F"));
            }
        }

        private void CenterKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) 
        { 
            if(e.KeyChar == System.Convert.ToChar(Keys.Return))
            {
                CheckCenter();
            }
        }

        private void CheckWidth()
        {
            try
            {
                float temp = (float)System.Convert.ToDouble(textBoxWidth.Text);
                QuadWidth = temp;
            }
            catch
            {
                textBoxWidth.Text = QuadWidth.ToString("F");
                System.Windows.Forms.MessageBox.Show("Invalid size format!");
            }
        }
        /// <summary>
        /// Same rules as CheckWidth, applied to QuadHeight.
        /// </summary>
        private void CheckHeight()
        {
            try
            {
                float temp = (float)System.Convert.ToDouble(textBoxHeight.Text);
                QuadHeight = temp;
            }
            catch
            {
                textBoxHeight.Text = QuadHeight.ToString("F");
                System.Windows.Forms.MessageBox.Show("Invalid size format!");
            }
        }

        private void CenterFocusLeave(object sender, System.EventArgs e)
        {
            CheckCenter();
        }

        /// <summary>
        /// Enter commits the width here, and focus leaving the box commits it again through
        /// FocusLeaveWidth.
        /// </summary>
        private void KeyPressWidth(object sender, System.Windows.Forms.KeyPressEventArgs e)
        { 
            if(e.KeyChar == System.Convert.ToChar(Keys.Return))
            {
                CheckWidth();
            }
        }

        private void KeyPressHeight(object sender, System.Windows.Forms.KeyPressEventArgs e) 
        { 
            if(e.KeyChar == System.Convert.ToChar(Keys.Return))
            {
                CheckHeight();
            }
        }
        private void FocusLeaveHeight(object sender, System.EventArgs e)
        {
            CheckHeight();
        }

        private void FocusLeaveWidth(object sender, System.EventArgs e)
        {
            CheckWidth();
        }

        /// <summary>
        /// Button numbers don't follow codes: radioButton1-3 (X, Y, Z) set 0-2, and radioButton6,
        /// 5, 4 (-X, -Y, -Z) set 3, 4, 5.
        /// </summary>
        private void Radio0Check(object sender, System.EventArgs e)
        {
            Orientation = 0;
        }
        private void Radio1Check(object sender, System.EventArgs e)
        {
            Orientation = 1;
        }
        private void Radio2Check(object sender, System.EventArgs e)
        {
            Orientation = 2;
        }
        private void Radio3Check(object sender, System.EventArgs e)
        {
            Orientation = 3;

        }
        private void Radio4Check(object sender, System.EventArgs e)
        {
            Orientation = 4;
        }
        private void Radio5Check(object sender, System.EventArgs e)
        {
            // Code 5 reaches the default -Z case of the normal switch and shares the 2/5 inertia
            // case.
            Orientation = 5;
        }
    }
}
