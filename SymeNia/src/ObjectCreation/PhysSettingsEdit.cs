/*
 * A WinForms user control for viewing and editing a body's physics settings: mass, the sleeping,
 * static and gravity flags, friction and restitution coefficients, linear and angular damping, and
 * four vectors. Most public properties read from or write straight to a child control, so the
 * controls hold the state; the one exception is _staystatic. StaticCol's setter switches the
 * dynamic-only controls on or off, and StayStatic locks the static checkbox. Set StayStatic before
 * StaticCol, because StaticCol = false is ignored while StayStatic is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VisiMath;
using VisimBox;

namespace SymeNia.ObjectCreation
{
    public class PhysSettingsEdit : UserControl
    {
        /// <summary>
        /// Backing field for StayStatic. When true, the static checkbox is disabled and StaticCol
        /// cannot be cleared.
        /// </summary>
        protected bool _staystatic;
        private CheckBox checkBoxSleeping;
        private NumericUpDown numericUpDownMass;
        private Label MassLabel;
        private CheckBox checkBoxStatic;
        private NumericUpDown numericUpDownStatic;
        private NumericUpDown numericUpDownDynamic;
        private NumericUpDown numericUpDownRestitution;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private NumericUpDown numericUpDownDamping;
        private NumericUpDown numericUpDownAngDamping;
        private CheckBox checkBoxGravity;
        private VectorEditing vectorEditingVelocity;
        private VectorEditing vectorEditingAcc;
        private VectorEditing vectorEditingAngular;
        private VectorEditing vectorEditingAngularAcc;
        private System.ComponentModel.IContainer components = null;

        public PhysSettingsEdit()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// There is no clamp here, unlike the coefficient setters. A value outside the control's 0
        /// to 10000 range makes NumericUpDown throw ArgumentOutOfRangeException.
        /// </summary>
        public float Mass
        {
            get
            {
                return (float) this.numericUpDownMass.Value;
            }
            set
            {
                this.numericUpDownMass.Value = (Decimal) value;
            }
        }

        public bool Sleeping
        {
            get
            {
                return this.checkBoxSleeping.Checked;
            }
            set
            {
                this.checkBoxSleeping.Checked = value;
            }
        }

        public bool StayStatic
        {
            get
            {
                return this._staystatic;
            }
            set
            {
                this._staystatic = value;
                // This only locks the checkbox. It neither checks it nor touches the other
                // controls, so also set StaticCol = true to mark the body static.
                if (value)
                    this.checkBoxStatic.Enabled = false;
                else
                    this.checkBoxStatic.Enabled = true;
            }
        }

        public bool StaticCol
        {
            get
            {
                return this.checkBoxStatic.Checked;
            }
            set
            {
                // Clearing while StayStatic is true returns before anything changes. Setting true
                // still runs normally.
                if (!value && this.StayStatic)
                    return;
                this.checkBoxStatic.Checked = value;
                // Only enabled state changes, and stored values are kept. StaticCol = true
                // disables sleeping, gravity, mass, both dampings and all four vector editors,
                // while friction and restitution stay editable. This toggling happens only through
                // this setter.
                this.checkBoxSleeping.Enabled = !value;
                this.checkBoxGravity.Enabled = !value;
                this.numericUpDownMass.Enabled = !value;
                this.numericUpDownDamping.Enabled = !value;
                this.numericUpDownAngDamping.Enabled = !value;
                this.vectorEditingAcc.Enabled = !value;
                this.vectorEditingAngular.Enabled = !value;
                this.vectorEditingAngularAcc.Enabled = !value;
                this.vectorEditingVelocity.Enabled = !value;
            }
        }

        public bool GravityEnabled
        {
            get
            {
                return this.checkBoxGravity.Checked;
            }
            set
            {
                this.checkBoxGravity.Checked = value;
            }
        }

        public float StaticFriction
        {
            get
            {
                return (float) this.numericUpDownStatic.Value;
            }
            set
            {
                // Clamp receives value by reference with the bounds 0 and 1, which match the
                // control's Maximum of 1 and default Minimum of 0. NumericUpDown throws for
                // anything left outside that range.
                MathTools.Clamp(ref value, 0.0f, 1f);
                this.numericUpDownStatic.Value = (Decimal) value;
            }
        }

        public float DynamicFriction
        {
            get
            {
                return (float) this.numericUpDownDynamic.Value;
            }
            set
            {
                MathTools.Clamp(ref value, 0.0f, 1f);
                this.numericUpDownDynamic.Value = (Decimal) value;
            }
        }

        public float Restitution
        {
            get
            {
                return (float) this.numericUpDownRestitution.Value;
            }
            set
            {
                MathTools.Clamp(ref value, 0.0f, 1f);
                this.numericUpDownRestitution.Value = (Decimal) value;
            }
        }

        public float Damping
        {
            get
            {
                return (float) this.numericUpDownDamping.Value;
            }
            set
            {
                // Default is 1, set in InitializeComponent, which is also the top of the allowed
                // range.
                MathTools.Clamp(ref value, 0.0f, 1f);
                this.numericUpDownDamping.Value = (Decimal) value;
            }
        }

        public float AngDamping
        {
            get
            {
                return (float) this.numericUpDownAngDamping.Value;
            }
            set
            {
                MathTools.Clamp(ref value, 0.0f, 1f);
                this.numericUpDownAngDamping.Value = (Decimal) value;
            }
        }

        /// <summary>
        /// The four vector properties pass through to EditedVector unchecked. A disabled editor can
        /// still be read and written from code.
        /// </summary>
        public Vector3 Velocity
        {
            get
            {
                return this.vectorEditingVelocity.EditedVector;
            }
            set
            {
                this.vectorEditingVelocity.EditedVector = value;
            }
        }

        public Vector3 Acceleration
        {
            get
            {
                return this.vectorEditingAcc.EditedVector;
            }
            set
            {
                this.vectorEditingAcc.EditedVector = value;
            }
        }

        public Vector3 AngularVelocity
        {
            get
            {
                return this.vectorEditingAngular.EditedVector;
            }
            set
            {
                this.vectorEditingAngular.EditedVector = value;
            }
        }

        public Vector3 AngularAcceleration
        {
            get
            {
                return this.vectorEditingAngularAcc.EditedVector;
            }
            set
            {
                this.vectorEditingAngularAcc.EditedVector = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null in this class, so only base.Dispose does work here, and it
            // disposes the child controls in Controls.
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs once from the constructor to build the layout and defaults. The Decimal(int[])
        /// arrays give mass 1 with range 0 to 10000, and frictions and restitution 0.5 with step
        /// 0.1, since scale 1 sits in bits 16 to 23 of the last element. The dampings start at 1.
        /// Vector defaults are loaded from the resource file. BeginInit/EndInit defer
        /// NumericUpDown's range checks until all properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PhysSettingsEdit));
            this.checkBoxSleeping = new CheckBox();
            this.numericUpDownMass = new NumericUpDown();
            this.MassLabel = new Label();
            this.checkBoxStatic = new CheckBox();
            this.numericUpDownStatic = new NumericUpDown();
            this.numericUpDownDynamic = new NumericUpDown();
            this.numericUpDownRestitution = new NumericUpDown();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.label9 = new Label();
            this.numericUpDownDamping = new NumericUpDown();
            this.numericUpDownAngDamping = new NumericUpDown();
            this.checkBoxGravity = new CheckBox();
            this.vectorEditingVelocity = new VectorEditing();
            this.vectorEditingAcc = new VectorEditing();
            this.vectorEditingAngular = new VectorEditing();
            this.vectorEditingAngularAcc = new VectorEditing();
            this.numericUpDownMass.BeginInit();
            this.numericUpDownStatic.BeginInit();
            this.numericUpDownDynamic.BeginInit();
            this.numericUpDownRestitution.BeginInit();
            this.numericUpDownDamping.BeginInit();
            this.numericUpDownAngDamping.BeginInit();
            this.SuspendLayout();
            this.checkBoxSleeping.AutoSize = true;
            this.checkBoxSleeping.Location = new Point(65, 29);
            this.checkBoxSleeping.Name = "checkBoxSleeping";
            this.checkBoxSleeping.Size = new Size(67, 17);
            this.checkBoxSleeping.TabIndex = 9;
            this.checkBoxSleeping.Text = "Sleeping";
            this.checkBoxSleeping.UseVisualStyleBackColor = true;
            this.numericUpDownMass.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numericUpDownMass.DecimalPlaces = 2;
            this.numericUpDownMass.Location = new Point(48, 3);
            this.numericUpDownMass.Maximum = new Decimal(new int[4] { 10000, 0, 0, 0 });
            this.numericUpDownMass.Name = "numericUpDownMass";
            this.numericUpDownMass.Size = new Size(149, 20);
            this.numericUpDownMass.TabIndex = 8;
            this.numericUpDownMass.Value = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.MassLabel.AutoSize = true;
            this.MassLabel.Location = new Point(3, 5);
            this.MassLabel.Name = "MassLabel";
            this.MassLabel.Size = new Size(32, 13);
            this.MassLabel.TabIndex = 7;
            this.MassLabel.Text = "Mass";
            this.checkBoxStatic.AutoSize = true;
            this.checkBoxStatic.Location = new Point(6, 29);
            this.checkBoxStatic.Name = "checkBoxStatic";
            this.checkBoxStatic.Size = new Size(53, 17);
            this.checkBoxStatic.TabIndex = 10;
            this.checkBoxStatic.Text = "Static";
            this.checkBoxStatic.UseVisualStyleBackColor = true;
            this.numericUpDownStatic.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numericUpDownStatic.DecimalPlaces = 2;
            this.numericUpDownStatic.Increment = new Decimal(new int[4] { 1, 0, 0, 65536 });
            this.numericUpDownStatic.Location = new Point(97, 52);
            this.numericUpDownStatic.Maximum = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.numericUpDownStatic.Name = "numericUpDownStatic";
            this.numericUpDownStatic.Size = new Size(100, 20);
            this.numericUpDownStatic.TabIndex = 11;
            this.numericUpDownStatic.Value = new Decimal(new int[4] { 5, 0, 0, 65536 });
            this.numericUpDownDynamic.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numericUpDownDynamic.DecimalPlaces = 2;
            this.numericUpDownDynamic.Increment = new Decimal(new int[4] { 1, 0, 0, 65536 });
            this.numericUpDownDynamic.Location = new Point(97, 78);
            this.numericUpDownDynamic.Maximum = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.numericUpDownDynamic.Name = "numericUpDownDynamic";
            this.numericUpDownDynamic.Size = new Size(100, 20);
            this.numericUpDownDynamic.TabIndex = 12;
            this.numericUpDownDynamic.Value = new Decimal(new int[4] { 5, 0, 0, 65536 });
            this.numericUpDownRestitution.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numericUpDownRestitution.DecimalPlaces = 2;
            this.numericUpDownRestitution.Increment = new Decimal(new int[4] { 1, 0, 0, 65536 });
            this.numericUpDownRestitution.Location = new Point(97, 104);
            this.numericUpDownRestitution.Maximum = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.numericUpDownRestitution.Name = "numericUpDownRestitution";
            this.numericUpDownRestitution.Size = new Size(100, 20);
            this.numericUpDownRestitution.TabIndex = 13;
            this.numericUpDownRestitution.Value = new Decimal(new int[4] { 5, 0, 0, 65536 });
            this.label1.AutoSize = true;
            this.label1.Location = new Point(3, 59);
            this.label1.Name = "label1";
            this.label1.Size = new Size(68, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Static friction";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 85);
            this.label2.Name = "label2";
            this.label2.Size = new Size(82, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Dynamic friction";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(3, 111);
            this.label3.Name = "label3";
            this.label3.Size = new Size(57, 13);
            this.label3.TabIndex = 16;
            this.label3.Text = "Restitution";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(3, 141);
            this.label4.Name = "label4";
            this.label4.Size = new Size(44, 13);
            this.label4.TabIndex = 21;
            this.label4.Text = "Velocity";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(5, 168);
            this.label5.Name = "label5";
            this.label5.Size = new Size(66, 13);
            this.label5.TabIndex = 22;
            this.label5.Text = "Acceleration";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(5, 195);
            this.label6.Name = "label6";
            this.label6.Size = new Size(43, 13);
            this.label6.TabIndex = 23;
            this.label6.Text = "Angular";
            this.label7.AutoSize = true;
            this.label7.Location = new Point(5, 222);
            this.label7.Name = "label7";
            this.label7.Size = new Size(64, 13);
            this.label7.TabIndex = 24;
            this.label7.Text = "Angular acc";
            this.label8.AutoSize = true;
            this.label8.Location = new Point(7, 252);
            this.label8.Name = "label8";
            this.label8.Size = new Size(49, 13);
            this.label8.TabIndex = 25;
            this.label8.Text = "Damping";
            this.label9.AutoSize = true;
            this.label9.Location = new Point(7, 274);
            this.label9.Name = "label9";
            this.label9.Size = new Size(72, 13);
            this.label9.TabIndex = 26;
            this.label9.Text = "Ang. damping";
            this.numericUpDownDamping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numericUpDownDamping.DecimalPlaces = 2;
            this.numericUpDownDamping.Increment = new Decimal(new int[4] { 1, 0, 0, 65536 });
            this.numericUpDownDamping.Location = new Point(97, 249);
            this.numericUpDownDamping.Maximum = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.numericUpDownDamping.Name = "numericUpDownDamping";
            this.numericUpDownDamping.Size = new Size(100, 20);
            this.numericUpDownDamping.TabIndex = 27;
            this.numericUpDownDamping.Value = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.numericUpDownAngDamping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numericUpDownAngDamping.DecimalPlaces = 2;
            this.numericUpDownAngDamping.Increment = new Decimal(new int[4] { 1, 0, 0, 65536 });
            this.numericUpDownAngDamping.Location = new Point(97, 275);
            this.numericUpDownAngDamping.Maximum = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.numericUpDownAngDamping.Name = "numericUpDownAngDamping";
            this.numericUpDownAngDamping.Size = new Size(100, 20);
            this.numericUpDownAngDamping.TabIndex = 28;
            this.numericUpDownAngDamping.Value = new Decimal(new int[4] { 1, 0, 0, 0 });
            this.checkBoxGravity.AutoSize = true;
            this.checkBoxGravity.Location = new Point(138, 29);
            this.checkBoxGravity.Name = "checkBoxGravity";
            this.checkBoxGravity.Size = new Size(59, 17);
            this.checkBoxGravity.TabIndex = 29;
            this.checkBoxGravity.Text = "Gravity";
            this.checkBoxGravity.UseVisualStyleBackColor = true;
            this.vectorEditingVelocity.EditedVector = (Vector3) resources.GetObject("vectorEditingVelocity.EditedVector");
            this.vectorEditingVelocity.Location = new Point(84, 141);
            this.vectorEditingVelocity.Name = "vectorEditingVelocity";
            this.vectorEditingVelocity.Size = new Size(113, 21);
            this.vectorEditingVelocity.TabIndex = 30;
            this.vectorEditingAcc.EditedVector = (Vector3) resources.GetObject("vectorEditingAcc.EditedVector");
            this.vectorEditingAcc.Location = new Point(84, 168);
            this.vectorEditingAcc.Name = "vectorEditingAcc";
            this.vectorEditingAcc.Size = new Size(113, 21);
            this.vectorEditingAcc.TabIndex = 31;
            this.vectorEditingAngular.EditedVector = (Vector3) resources.GetObject("vectorEditingAngular.EditedVector");
            this.vectorEditingAngular.Location = new Point(84, 195);
            this.vectorEditingAngular.Name = "vectorEditingAngular";
            this.vectorEditingAngular.Size = new Size(113, 21);
            this.vectorEditingAngular.TabIndex = 32;
            this.vectorEditingAngularAcc.EditedVector = (Vector3) resources.GetObject("vectorEditingAngularAcc.EditedVector");
            this.vectorEditingAngularAcc.Location = new Point(84, 222);
            this.vectorEditingAngularAcc.Name = "vectorEditingAngularAcc";
            this.vectorEditingAngularAcc.Size = new Size(113, 21);
            this.vectorEditingAngularAcc.TabIndex = 33;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add((Control) this.vectorEditingAngularAcc);
            this.Controls.Add((Control) this.vectorEditingAngular);
            this.Controls.Add((Control) this.vectorEditingAcc);
            this.Controls.Add((Control) this.vectorEditingVelocity);
            this.Controls.Add((Control) this.checkBoxGravity);
            this.Controls.Add((Control) this.numericUpDownAngDamping);
            this.Controls.Add((Control) this.numericUpDownDamping);
            this.Controls.Add((Control) this.label9);
            this.Controls.Add((Control) this.label8);
            this.Controls.Add((Control) this.label7);
            this.Controls.Add((Control) this.label6);
            this.Controls.Add((Control) this.label5);
            this.Controls.Add((Control) this.label4);
            this.Controls.Add((Control) this.label3);
            this.Controls.Add((Control) this.label2);
            this.Controls.Add((Control) this.label1);
            this.Controls.Add((Control) this.numericUpDownRestitution);
            this.Controls.Add((Control) this.numericUpDownDynamic);
            this.Controls.Add((Control) this.numericUpDownStatic);
            this.Controls.Add((Control) this.checkBoxStatic);
            this.Controls.Add((Control) this.checkBoxSleeping);
            this.Controls.Add((Control) this.numericUpDownMass);
            this.Controls.Add((Control) this.MassLabel);
            this.Name = "PhysSettingsEdit";
            this.Size = new Size(206, 304);
            this.numericUpDownMass.EndInit();
            this.numericUpDownStatic.EndInit();
            this.numericUpDownDynamic.EndInit();
            this.numericUpDownRestitution.EndInit();
            this.numericUpDownDamping.EndInit();
            this.numericUpDownAngDamping.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
