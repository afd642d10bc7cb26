/*
 * Turns each button click and each change of the gravity box into one event, raised only when a
 * handler is attached. State flows the other way through properties: the form sets Running to
 * switch which buttons are enabled, sets SimulationTime to update the label, and reads or sets the
 * step size through StepTimeSize.
 */
using System;
using System.Windows.Forms;

namespace SymeNia
{
    /// <summary>
    /// Simulation panel: start, stop, single step and reset buttons, step size, gravity and the
    /// simulated time. It only raises events; the builder form runs the simulation.
    /// </summary>
    public class PhysControl : UserControl
    {
        public delegate void PhysControlDelegate();
        public delegate void PhysControlDelegateValue(float value);

        public event PhysControlDelegate SimulationStarted;
        public event PhysControlDelegate SimulationStopped;
        public event PhysControlDelegate SimulationReset;
        /// <summary>
        /// Single step; the value is the step size.
        /// </summary>
        public event PhysControlDelegateValue SimulationStep;
        /// <summary>
        /// The value is the size of the gravity, which pulls along -Z.
        /// </summary>
        public event PhysControlDelegateValue GravityChange;

        private Button buttonStart;
        private Button buttonStop;
        private Button buttonStep;
        private Button buttonReset;
        private Label label1;
        private NumericUpDown numericUpDownStep;
        private Label label2;
        private NumericUpDown numericUpDownGravity;
        private Label labelTime;
        private System.ComponentModel.IContainer components = null;

        public PhysControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only switches the buttons; no event is raised, so the form can set it from its own
        /// handlers.
        /// </summary>
        public bool Running
        {
            get { return _Running; }
            // Start and Step are enabled exactly when Stop is not, so a running simulation can
            // only be stopped; the designer starts with Stop disabled to match _Running being
            // false.
            set
            {
                _Running = value;
                buttonStart.Enabled = !value;
                buttonStep.Enabled = !value;
                buttonStop.Enabled = value;
            }
        }
        private bool _Running = false;

        /// <summary>
        /// Simulated time in seconds, shown in the time label.
        /// </summary>
        public float SimulationTime
        {
            get { return _SimulationTime; }
            set
            {
                _SimulationTime = value;
                // Formatted with two decimals in the current culture, so 2.5 shows as "Simulation
                // time: 2.50 s".
                labelTime.Text = "Simulation time: " + value.ToString("F2") + " s";
            }
        }
        private float _SimulationTime = 0;

        /// <summary>
        /// Size of one step of the Step button; the box holds 0.001 to 1.
        /// </summary>
        public float StepTimeSize
        {
            get { return (float)numericUpDownStep.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its Minimum and
            // Maximum, so callers must stay within the box's range.
            set { numericUpDownStep.Value = (decimal)value; }
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Each handler checks for subscribers first, since invoking a null event throws
            // NullReferenceException; with none attached the click does nothing.
            if (SimulationStarted != null)
                SimulationStarted();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            if (SimulationStopped != null)
                SimulationStopped();
        }

        private void buttonStep_Click(object sender, EventArgs e)
        {
            // Sends the step size read at click time, so changing the box between clicks changes
            // the next step.
            if (SimulationStep != null)
                SimulationStep(StepTimeSize);
        }

        private void buttonReset_Click(object sender, EventArgs e)
        {
            if (SimulationReset != null)
                SimulationReset();
        }

        /// <summary>
        /// Raised for every change, including ones made from code; the initial value set in
        /// InitializeComponent raises nothing because this handler is attached after that value is
        /// set.
        /// </summary>
        private void GravityValueChanged(object sender, EventArgs e)
        {
            if (GravityChange != null)
                GravityChange((float)numericUpDownGravity.Value);
        }

        /// <summary>
        /// Releases the components container only on an explicit dispose; base.Dispose then
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Code

        private void InitializeComponent()
        {
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonStep = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDownStep = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownGravity = new System.Windows.Forms.NumericUpDown();
            this.labelTime = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGravity)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(6, 6);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.TabIndex = 0;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(87, 6);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.TabIndex = 1;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonStep
            // 
            this.buttonStep.Location = new System.Drawing.Point(6, 35);
            this.buttonStep.Name = "buttonStep";
            this.buttonStep.Size = new System.Drawing.Size(75, 23);
            this.buttonStep.TabIndex = 2;
            this.buttonStep.Text = "Step";
            this.buttonStep.UseVisualStyleBackColor = true;
            this.buttonStep.Click += new System.EventHandler(this.buttonStep_Click);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(87, 35);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(75, 23);
            this.buttonReset.TabIndex = 3;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Step size";
            // 
            // numericUpDownStep
            // 
            this.numericUpDownStep.DecimalPlaces = 3;
            this.numericUpDownStep.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.numericUpDownStep.Location = new System.Drawing.Point(87, 70);
            this.numericUpDownStep.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownStep.Minimum = new decimal(new int[] { 1, 0, 0, 196608 });
            this.numericUpDownStep.Name = "numericUpDownStep";
            this.numericUpDownStep.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownStep.TabIndex = 5;
            this.numericUpDownStep.Value = new decimal(new int[] { 5, 0, 0, 131072 });
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Gravity";
            // 
            // numericUpDownGravity
            // 
            this.numericUpDownGravity.DecimalPlaces = 2;
            this.numericUpDownGravity.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numericUpDownGravity.Location = new System.Drawing.Point(87, 96);
            this.numericUpDownGravity.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
            this.numericUpDownGravity.Name = "numericUpDownGravity";
            this.numericUpDownGravity.Size = new System.Drawing.Size(75, 20);
            this.numericUpDownGravity.TabIndex = 7;
            this.numericUpDownGravity.Value = new decimal(new int[] { 981, 0, 0, 131072 });
            this.numericUpDownGravity.ValueChanged += new System.EventHandler(this.GravityValueChanged);
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.Location = new System.Drawing.Point(6, 128);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(120, 13);
            this.labelTime.TabIndex = 8;
            this.labelTime.Text = "Simulation time: 0.00 s";
            // 
            // PhysControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonStep);
            this.Controls.Add(this.buttonReset);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDownStep);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericUpDownGravity);
            this.Controls.Add(this.labelTime);
            this.Name = "PhysControl";
            this.Size = new System.Drawing.Size(254, 250);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGravity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
