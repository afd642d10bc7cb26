/*
 * A Windows Forms panel that extends the object-creation base panel with vertex format, bounding
 * object, base material and physics choices, and turns those choices into typed arguments for a
 * virtual overload that subclasses override to build a scene node. Init stores the boss form,
 * subscribes to its material and node change events and fills the material list, and Dispose
 * removes those subscriptions. OnLoad creates the physics settings dialog and refreshes the list
 * again. The bounding-object handlers keep at most one shape checked while generation is on, and
 * none while it is off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisiMath;
using VisimBox;
using VisimBox.Renderer;
using VisimBox.Scene;

namespace SymeNia.ObjectCreation {
    public class ObjectCreationBasePhysical: ObjectCreationBase {
        #region Dispose
        /// <summary>
        /// The null check covers a panel that was never given a boss through Init.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (Boss != null) {
                Boss.SelectedMaterialChanged -= MaterialCallback;
                Boss.SelectedNodeChanged -= NodeCallback;
            }
            if(disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region InitializeComponent
        private void InitializeComponent() {
			this.groupBoxBoundObjects = new System.Windows.Forms.GroupBox();
			this.checkBoxChoose = new System.Windows.Forms.CheckBox();
			this.checkBoxBox = new System.Windows.Forms.CheckBox();
			this.checkBoxSphere = new System.Windows.Forms.CheckBox();
			this.checkBoxGenerateBO = new System.Windows.Forms.CheckBox();
			this.groupBoxVertexType = new System.Windows.Forms.GroupBox();
			this.checkBoxTextured = new System.Windows.Forms.CheckBox();
			this.checkBoxColors = new System.Windows.Forms.CheckBox();
			this.checkBoxNormals = new System.Windows.Forms.CheckBox();
			this.groupBoxRenderMaterial = new System.Windows.Forms.GroupBox();
			this.comboBoxMaterials = new System.Windows.Forms.ComboBox();
			this.buttonChooseMaterial = new System.Windows.Forms.Button();
			this.groupBoxPhysical = new System.Windows.Forms.GroupBox();
			this.buttonPhysSettings = new System.Windows.Forms.Button();
			this.checkBoxDoVisible = new System.Windows.Forms.CheckBox();
			this.radioButtonRigidBody = new System.Windows.Forms.RadioButton();
			this.radioButtonStaticCol = new System.Windows.Forms.RadioButton();
			this.radioButtonVisualOnly = new System.Windows.Forms.RadioButton();
			this.groupBoxBoundObjects.SuspendLayout();
			this.groupBoxVertexType.SuspendLayout();
			this.groupBoxRenderMaterial.SuspendLayout();
			this.groupBoxPhysical.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxBoundObjects
			// 
			this.groupBoxBoundObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxBoundObjects.Controls.Add(this.checkBoxChoose);
			this.groupBoxBoundObjects.Controls.Add(this.checkBoxBox);
			this.groupBoxBoundObjects.Controls.Add(this.checkBoxSphere);
			this.groupBoxBoundObjects.Controls.Add(this.checkBoxGenerateBO);
			this.groupBoxBoundObjects.Location = new System.Drawing.Point(208, 276);
			this.groupBoxBoundObjects.Name = "groupBoxBoundObjects";
			this.groupBoxBoundObjects.Size = new System.Drawing.Size(188, 75);
			this.groupBoxBoundObjects.TabIndex = 3;
			this.groupBoxBoundObjects.TabStop = false;
			this.groupBoxBoundObjects.Text = "Bounding Object";
			// 
			// checkBoxChoose
			// 
			this.checkBoxChoose.AutoSize = true;
			this.checkBoxChoose.Checked = true;
			this.checkBoxChoose.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxChoose.Location = new System.Drawing.Point(116, 43);
			this.checkBoxChoose.Name = "checkBoxChoose";
			this.checkBoxChoose.Size = new System.Drawing.Size(58, 17);
			this.checkBoxChoose.TabIndex = 3;
			this.checkBoxChoose.Text = "Best fit";
			this.checkBoxChoose.UseVisualStyleBackColor = true;
			this.checkBoxChoose.CheckedChanged += new System.EventHandler(this.CheckBoxChooseChange);
			// 
			// checkBoxBox
			// 
			this.checkBoxBox.AutoSize = true;
			this.checkBoxBox.Location = new System.Drawing.Point(66, 43);
			this.checkBoxBox.Name = "checkBoxBox";
			this.checkBoxBox.Size = new System.Drawing.Size(44, 17);
			this.checkBoxBox.TabIndex = 2;
			this.checkBoxBox.Text = "Box";
			this.checkBoxBox.UseVisualStyleBackColor = true;
			this.checkBoxBox.CheckedChanged += new System.EventHandler(this.CheckBoxChanged);
			// 
			// checkBoxSphere
			// 
			this.checkBoxSphere.AutoSize = true;
			this.checkBoxSphere.Location = new System.Drawing.Point(7, 43);
			this.checkBoxSphere.Name = "checkBoxSphere";
			this.checkBoxSphere.Size = new System.Drawing.Size(60, 17);
			this.checkBoxSphere.TabIndex = 1;
			this.checkBoxSphere.Text = "Sphere";
			this.checkBoxSphere.UseVisualStyleBackColor = true;
			this.checkBoxSphere.CheckedChanged += new System.EventHandler(this.SphereCheckBox);
			// 
			// checkBoxGenerateBO
			// 
			this.checkBoxGenerateBO.AutoSize = true;
			this.checkBoxGenerateBO.Checked = true;
			this.checkBoxGenerateBO.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxGenerateBO.Location = new System.Drawing.Point(7, 20);
			this.checkBoxGenerateBO.Name = "checkBoxGenerateBO";
			this.checkBoxGenerateBO.Size = new System.Drawing.Size(149, 17);
			this.checkBoxGenerateBO.TabIndex = 0;
			this.checkBoxGenerateBO.Text = "Generate bounding object";
			this.checkBoxGenerateBO.UseVisualStyleBackColor = true;
			this.checkBoxGenerateBO.CheckedChanged += new System.EventHandler(this.BOChanged);
			// 
			// groupBoxVertexType
			// 
			this.groupBoxVertexType.Controls.Add(this.checkBoxTextured);
			this.groupBoxVertexType.Controls.Add(this.checkBoxColors);
			this.groupBoxVertexType.Controls.Add(this.checkBoxNormals);
			this.groupBoxVertexType.Location = new System.Drawing.Point(7, 48);
			this.groupBoxVertexType.Name = "groupBoxVertexType";
			this.groupBoxVertexType.Size = new System.Drawing.Size(100, 86);
			this.groupBoxVertexType.TabIndex = 6;
			this.groupBoxVertexType.TabStop = false;
			this.groupBoxVertexType.Text = "VertexType";
			// 
			// checkBoxTextured
			// 
			this.checkBoxTextured.AutoSize = true;
			this.checkBoxTextured.Checked = true;
			this.checkBoxTextured.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxTextured.Location = new System.Drawing.Point(7, 66);
			this.checkBoxTextured.Name = "checkBoxTextured";
			this.checkBoxTextured.Size = new System.Drawing.Size(68, 17);
			this.checkBoxTextured.TabIndex = 2;
			this.checkBoxTextured.Text = "Textured";
			this.checkBoxTextured.UseVisualStyleBackColor = true;
			// 
			// checkBoxColors
			// 
			this.checkBoxColors.AutoSize = true;
			this.checkBoxColors.Location = new System.Drawing.Point(7, 43);
			this.checkBoxColors.Name = "checkBoxColors";
			this.checkBoxColors.Size = new System.Drawing.Size(55, 17);
			this.checkBoxColors.TabIndex = 1;
			this.checkBoxColors.Text = "Colors";
			this.checkBoxColors.UseVisualStyleBackColor = true;

			// 
			// checkBoxNormals
			// 
			this.checkBoxNormals.AutoSize = true;
			this.checkBoxNormals.Checked = true;
			this.checkBoxNormals.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxNormals.Location = new System.Drawing.Point(7, 20);
			this.checkBoxNormals.Name = "checkBoxNormals";
			this.checkBoxNormals.Size = new System.Drawing.Size(64, 17);
			this.checkBoxNormals.TabIndex = 0;
			this.checkBoxNormals.Text = "Normals";
			this.checkBoxNormals.UseVisualStyleBackColor = true;
			// 
			// groupBoxRenderMaterial
			// 
			this.groupBoxRenderMaterial.Controls.Add(this.comboBoxMaterials);
			this.groupBoxRenderMaterial.Controls.Add(this.buttonChooseMaterial);
			this.groupBoxRenderMaterial.Location = new System.Drawing.Point(7, 138);
			this.groupBoxRenderMaterial.Name = "groupBoxRenderMaterial";
			this.groupBoxRenderMaterial.Size = new System.Drawing.Size(200, 48);
			this.groupBoxRenderMaterial.TabIndex = 7;
			this.groupBoxRenderMaterial.TabStop = false;
			this.groupBoxRenderMaterial.Text = "Base material";
			// 
			// comboBoxMaterials
			// 
			this.comboBoxMaterials.FormattingEnabled = true;
			this.comboBoxMaterials.Location = new System.Drawing.Point(7, 20);
			this.comboBoxMaterials.Name = "comboBoxMaterials";
			this.comboBoxMaterials.Size = new System.Drawing.Size(121, 21);
			this.comboBoxMaterials.TabIndex = 1;
			// 
			// buttonChooseMaterial
			// 
			this.buttonChooseMaterial.Location = new System.Drawing.Point(134, 18);
			this.buttonChooseMaterial.Name = "buttonChooseMaterial";
			this.buttonChooseMaterial.Size = new System.Drawing.Size(60, 23);
			this.buttonChooseMaterial.TabIndex = 0;
			this.buttonChooseMaterial.Text = "MatEdit";
			this.buttonChooseMaterial.UseVisualStyleBackColor = true;
			this.buttonChooseMaterial.Click += new System.EventHandler(this.ChooseMaterial);
			// 
			// groupBoxPhysical
			// 
			this.groupBoxPhysical.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxPhysical.Controls.Add(this.buttonPhysSettings);
			this.groupBoxPhysical.Controls.Add(this.checkBoxDoVisible);
			this.groupBoxPhysical.Controls.Add(this.radioButtonRigidBody);
			this.groupBoxPhysical.Controls.Add(this.radioButtonStaticCol);
			this.groupBoxPhysical.Controls.Add(this.radioButtonVisualOnly);
			this.groupBoxPhysical.Location = new System.Drawing.Point(209, 357);
			this.groupBoxPhysical.Name = "groupBoxPhysical";
			this.groupBoxPhysical.Size = new System.Drawing.Size(187, 97);
			this.groupBoxPhysical.TabIndex = 9;
			this.groupBoxPhysical.TabStop = false;
			this.groupBoxPhysical.Text = "Physical";
			// 
			// buttonPhysSettings
			// 
			this.buttonPhysSettings.Location = new System.Drawing.Point(9, 65);
			this.buttonPhysSettings.Name = "buttonPhysSettings";
			this.buttonPhysSettings.Size = new System.Drawing.Size(164, 23);
			this.buttonPhysSettings.TabIndex = 4;
			this.buttonPhysSettings.Text = "Physical settings";
			this.buttonPhysSettings.UseVisualStyleBackColor = true;
			this.buttonPhysSettings.Click += new System.EventHandler(this.buttonPhysSettings_Click);
			// 
			// checkBoxDoVisible
			// 
			this.checkBoxDoVisible.AutoSize = true;
			this.checkBoxDoVisible.Checked = true;
			this.checkBoxDoVisible.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxDoVisible.Location = new System.Drawing.Point(90, 43);
			this.checkBoxDoVisible.Name = "checkBoxDoVisible";
			this.checkBoxDoVisible.Size = new System.Drawing.Size(90, 17);
			this.checkBoxDoVisible.TabIndex = 3;
			this.checkBoxDoVisible.Text = "Visible Object";
			this.checkBoxDoVisible.UseVisualStyleBackColor = true;
			this.checkBoxDoVisible.CheckedChanged += new System.EventHandler(this.PhysTypeChanged);
			// 
			// radioButtonRigidBody
			// 
			this.radioButtonRigidBody.AutoSize = true;
			this.radioButtonRigidBody.Checked = true;
			this.radioButtonRigidBody.Location = new System.Drawing.Point(8, 42);
			this.radioButtonRigidBody.Name = "radioButtonRigidBody";
			this.radioButtonRigidBody.Size = new System.Drawing.Size(76, 17);
			this.radioButtonRigidBody.TabIndex = 2;
			this.radioButtonRigidBody.TabStop = true;
			this.radioButtonRigidBody.Text = "Rigid Body";
			this.radioButtonRigidBody.UseVisualStyleBackColor = true;
			// 
			// radioButtonStaticCol
			// 
			this.radioButtonStaticCol.AutoSize = true;
			this.radioButtonStaticCol.Location = new System.Drawing.Point(86, 19);
			this.radioButtonStaticCol.Name = "radioButtonStaticCol";
			this.radioButtonStaticCol.Size = new System.Drawing.Size(93, 17);
			this.radioButtonStaticCol.TabIndex = 1;
			this.radioButtonStaticCol.Text = "Static Collision";
			this.radioButtonStaticCol.UseVisualStyleBackColor = true;
			// 
			// radioButtonVisualOnly
			// 
			this.radioButtonVisualOnly.AutoSize = true;
			this.radioButtonVisualOnly.Location = new System.Drawing.Point(7, 20);
			this.radioButtonVisualOnly.Name = "radioButtonVisualOnly";
			this.radioButtonVisualOnly.Size = new System.Drawing.Size(77, 17);
			this.radioButtonVisualOnly.TabIndex = 0;
			this.radioButtonVisualOnly.Text = "No physics";
			this.radioButtonVisualOnly.UseVisualStyleBackColor = true;
			this.radioButtonVisualOnly.CheckedChanged += new System.EventHandler(this.PhysTypeChanged);
			// 
			// ObjectCreationBasePhysical
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxPhysical);
			this.Controls.Add(this.groupBoxRenderMaterial);
			this.Controls.Add(this.groupBoxVertexType);
			this.Controls.Add(this.groupBoxBoundObjects);
			this.Name = "ObjectCreationBasePhysical";
			this.Size = new System.Drawing.Size(399, 459);
			this.groupBoxBoundObjects.ResumeLayout(false);
			this.groupBoxBoundObjects.PerformLayout();
			this.groupBoxVertexType.ResumeLayout(false);
			this.groupBoxVertexType.PerformLayout();
			this.groupBoxRenderMaterial.ResumeLayout(false);
			this.groupBoxPhysical.ResumeLayout(false);
			this.groupBoxPhysical.PerformLayout();
			this.ResumeLayout(false);

        }
        #endregion

        #region Members
        private IContainer components = null;

        private GroupBox groupBoxBoundObjects;
        private CheckBox checkBoxChoose;
        private CheckBox checkBoxBox;
        private CheckBox checkBoxSphere;
        private CheckBox checkBoxGenerateBO;
        private GroupBox groupBoxVertexType;
        private CheckBox checkBoxTextured;
        private CheckBox checkBoxColors;
        private CheckBox checkBoxNormals;
        private GroupBox groupBoxRenderMaterial;
        private Button buttonChooseMaterial;
        private ComboBox comboBoxMaterials;
        private GroupBox groupBoxPhysical;
        private RadioButton radioButtonRigidBody;
        private RadioButton radioButtonStaticCol;
        private RadioButton radioButtonVisualOnly;
        private CheckBox checkBoxDoVisible;
        private Button buttonPhysSettings;

        /// <summary>
        /// Held in a field so Dispose can remove the same delegate instance that Init added.
        /// </summary>
        private MainBuilderForm.MaterialChangedCallback MaterialCallback;
        /// <summary>
        /// Created in OnLoad outside design mode, and ObjectCreation passes its PhysData on, so
        /// creation expects the panel to have loaded.
        /// </summary>
        private PhysSettingDlg physdlg;

        /// <summary>
        /// Only a real change acts. Disabling moves a checked rigid body choice to static collision
        /// before greying it out, so a disabled option is never left selected. It also clears and
        /// greys out checkBoxScale.
        /// </summary>
        protected bool RigidBodyEnabled {
            get { return _RigidBodyEnabled; }
            set {
                if(_RigidBodyEnabled != value) {
                    _RigidBodyEnabled = value;
                    if(value) {
                        radioButtonRigidBody.Enabled = true;
                        checkBoxScale.Enabled = true;
                    } else {
                        if(radioButtonRigidBody.Checked) {
                            radioButtonStaticCol.Checked = true;
                        }
                        radioButtonRigidBody.Enabled = false;
                        if(checkBoxScale.Checked) checkBoxScale.Checked = false;
                        checkBoxScale.Enabled = false;
                    }
                }
            }
        }
        private bool _RigidBodyEnabled = true;
        #endregion

        #region Constructor
        public ObjectCreationBasePhysical() {
            InitializeComponent();
        }
        #endregion

        #region UpdateMaterials
        /// <summary>
        /// Rebuilds the combo from the material manager's names and restores the earlier selection
        /// by name. When nothing was selected it asks for "default".
        /// </summary>
        public void UpdateMaterials() {
            MaterialManager matman = (MaterialManager)VisimEngine.Instance.Renderer.MaterialMan;
            string selected = (string)comboBoxMaterials.SelectedItem;
            
            comboBoxMaterials.Items.Clear();
            foreach(KeyValuePair<string, IRenderMaterial> pair in matman) {
                comboBoxMaterials.Items.Add(pair.Value.Name);
            }

            if(selected != null) comboBoxMaterials.SelectedItem = selected;
            else comboBoxMaterials.SelectedItem = "default";
        }
        #endregion

        #region Init
        /// <summary>
        /// Subscribes before calling UpdateMaterials, so later material changes in the boss form
        /// also refresh this list.
        /// </summary>
        public override void Init(MainBuilderForm boss) {
            this.Boss = boss;
            if(Boss.SelectedMaterial != null) comboBoxMaterials.SelectedItem = Boss.SelectedMaterial;

            MaterialCallback = new MainBuilderForm.MaterialChangedCallback(Boss_SelectedMaterialChanged);
            NodeCallback = new MainBuilderForm.NodeChangedCallback(Boss_SelectedNodeChanged);
            Boss.SelectedMaterialChanged += MaterialCallback;
            Boss.SelectedNodeChanged += NodeCallback;
            UpdateMaterials();
        }

        /// <summary>
        /// The boss's current material is applied after the refresh, so it replaces the name that
        /// UpdateMaterials restored.
        /// </summary>
        void Boss_SelectedMaterialChanged() {
            UpdateMaterials();
            if(Boss.SelectedMaterial != null) comboBoxMaterials.SelectedItem = Boss.SelectedMaterial;
        }
        #endregion

        #region OnLoad
        /// <summary>
        /// Returns early in the designer so neither Boss nor the engine is touched there. Otherwise
        /// it reads Boss, so Init must run before the panel loads.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if(this.DesignMode) return;
            physdlg = new PhysSettingDlg();
            UpdateMaterials();
            if(Boss.SelectedMaterial != null) comboBoxMaterials.SelectedItem = Boss.SelectedMaterial;
        }
        #endregion

        #region ObjectCreation
        /// <summary>
        /// The base version returns null. Subclasses override it to build the node from the decoded
        /// vertex type, body type, physics data, bounding type and material.
        /// </summary>
        public virtual VisimBox.Scene.Node ObjectCreation(string name, VisiMath.ITransformation itrans, Type VertexType, PhysBodyType physbody, PhysSettingsEdit physsettings, BoundingObjectType bounding, IRenderMaterial mat, Node owner) {
            return null;
        }
        /// <summary>
        /// Decoding follows the nested checks. Textured and Normals without Colors gives
        /// TexturedVertex. Textured without Normals gives SimpleTexturedVertex whatever Colors is.
        /// Neither Textured nor Normals gives PositionVertex, and Colors is ignored.
        /// </summary>
        public override VisimBox.Scene.Node ObjectCreation(string name, VisiMath.ITransformation itrans, VisimBox.Scene.Node owner) {
            // what vertex type
            Type vt;
            if(checkBoxTextured.Checked) {
                if(checkBoxNormals.Checked) {
                    if(checkBoxColors.Checked) {
                        vt = typeof(Vertex);
                    } else vt = typeof(TexturedVertex);
                } else vt = typeof(SimpleTexturedVertex);
            } else {
                if(checkBoxNormals.Checked) {
                    if(checkBoxColors.Checked) {
                        vt = typeof(ColoredNormalVertex);
                    } else vt = typeof(NormalVertex);
                } else {
                    vt = typeof(PositionVertex);
                }
            }
            
            // what bounding object
            BoundingObjectType bt;
            // Sphere takes precedence over Box. If generation is on and no shape is checked, the
            // result falls back to BestFit.
            if(checkBoxGenerateBO.Checked) {
                if(checkBoxSphere.Checked) bt = BoundingObjectType.Sphere;
                else if(checkBoxBox.Checked) bt = BoundingObjectType.Box;
                else bt = BoundingObjectType.BestFit;                
            } else bt = BoundingObjectType.None;

            // what material
            IRenderMaterial mt = null;
            // mt stays null when the selected name is not in the material manager.
            if(VisimEngine.Instance.Renderer.MaterialMan.Contains((string)comboBoxMaterials.SelectedItem))
                mt = VisimEngine.Instance.Renderer.MaterialMan[(string)comboBoxMaterials.SelectedItem];

            // what physics body type
            PhysBodyType bodytype = PhysBodyType.None;
            if(radioButtonRigidBody.Checked) {
                if(checkBoxDoVisible.Checked) bodytype = PhysBodyType.RigidVisual;
                else bodytype = PhysBodyType.Rigid;
            } else if(radioButtonStaticCol.Checked) {
                if(checkBoxDoVisible.Checked) bodytype = PhysBodyType.StaticVisual;
                else bodytype = PhysBodyType.Static;
            }

            return this.ObjectCreation(name, itrans, vt, bodytype, physdlg.PhysData, bt, mt, owner);
        }

        /// <summary>
        /// Returns true for None as well as for both Visual variants.
        /// </summary>
        protected bool DoVisual(PhysBodyType type) {
            if(type == PhysBodyType.Rigid || type == PhysBodyType.Static) return false;            
            else return true;
        }
        protected bool DoRigid(PhysBodyType type) {
            if(type == PhysBodyType.Rigid || type == PhysBodyType.RigidVisual) return true;
            else return false;
        }
        protected bool DoStatic(PhysBodyType type) {
            if(type == PhysBodyType.Static || type == PhysBodyType.StaticVisual) return true;
            else return false;
        }
        #endregion

        #region Events
        /// <summary>
        /// Turning generation on with no shape checked picks best fit. Turning it off clears all
        /// three boxes. Their own handlers then run, but their unchecked branches do nothing while
        /// generation is off.
        /// </summary>
        private void BOChanged(object sender, EventArgs e) {
            if(checkBoxGenerateBO.Checked) {
                if(!checkBoxChoose.Checked && !checkBoxBox.Checked && !checkBoxSphere.Checked) {
                    checkBoxChoose.Checked = true;
                }
            } else {
                checkBoxChoose.Checked = false;
                checkBoxBox.Checked = false;
                checkBoxSphere.Checked = false;
            }
        }

        /// <summary>
        /// Checking Sphere switches generation on and unchecks the other two shapes, so the shapes
        /// act as a single choice. Unchecking Sphere while generation is on falls back to best fit
        /// if no shape is left. The cascaded unchecks re-enter the other handlers, which see Sphere
        /// checked and stop.
        /// </summary>
        private void SphereCheckBox(object sender, EventArgs e) {
            if(checkBoxSphere.Checked) {
                if(!checkBoxGenerateBO.Checked) checkBoxGenerateBO.Checked = true;
                if(checkBoxChoose.Checked) checkBoxChoose.Checked = false;
                if(checkBoxBox.Checked) checkBoxBox.Checked = false;
            } else {
                if(checkBoxGenerateBO.Checked) {
                    if(!checkBoxBox.Checked && !checkBoxChoose.Checked) {
                        checkBoxChoose.Checked = true;
                    }
                }
            }
        }
        /// <summary>
        /// This mirrors SphereCheckBox for Box. Checking it clears Sphere and best fit, and
        /// unchecking it with nothing left falls back to best fit.
        /// </summary>
        private void CheckBoxChanged(object sender, EventArgs e) {
            if(checkBoxBox.Checked) {
                if(!checkBoxGenerateBO.Checked) checkBoxGenerateBO.Checked = true;
                if(checkBoxChoose.Checked) checkBoxChoose.Checked = false;
                if(checkBoxSphere.Checked) checkBoxSphere.Checked = false;
            } else {
                if(checkBoxGenerateBO.Checked) {
                    if(!checkBoxSphere.Checked && !checkBoxChoose.Checked) {
                        checkBoxChoose.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Here the fallback is Box rather than best fit. Example: the user unchecks "Best fit"
        /// with generation on, Box becomes checked, and CheckBoxChanged finds nothing else to
        /// clear.
        /// </summary>
        private void CheckBoxChooseChange(object sender, EventArgs e) {
            if(checkBoxChoose.Checked) {
                if(!checkBoxGenerateBO.Checked) checkBoxGenerateBO.Checked = true;
                if(checkBoxBox.Checked) checkBoxBox.Checked = false;
                if(checkBoxSphere.Checked) checkBoxSphere.Checked = false;
            } else {
                if(checkBoxGenerateBO.Checked) {
                    if(!checkBoxSphere.Checked && !checkBoxBox.Checked) {
                        checkBoxBox.Checked = true;
                    }
                }
            }
        }

        private void ChooseMaterial(object sender, EventArgs e) {
            Boss.ShowMatEditor();
        }

        /// <summary>
        /// Only warns the user and does not change the selection.
        /// </summary>
        private void CheckMaterial() {
            MaterialManager matman = (MaterialManager)VisimEngine.Instance.Renderer.MaterialMan;
            if(!matman.Contains((string)comboBoxMaterials.SelectedItem)) {
                MessageBox.Show("Material not found!");
            }
        }
        /// <summary>
        /// Reacts only to Enter, which arrives as a carriage return.
        /// </summary>
        private void MatNameKeyPress(object sender, KeyPressEventArgs e) {
            if(e.KeyChar == '\r') {
                CheckMaterial();
            }
        }

        private void MatNameFocusLeave(object sender, EventArgs e) {
            CheckMaterial();
        }
        #endregion

        #region Defaults
        /// <summary>
        /// The shape boxes are cleared before best fit is set. That way best fit ends up as the
        /// only checked shape, whatever the handlers did along the way.
        /// </summary>
        public override void SetDefault() {
            textBoxName.Text = "New object";
            checkBoxColors.Checked = false;
            checkBoxNormals.Checked = true;
            checkBoxTextured.Checked = true;
            checkBoxDoTrans.Checked = true;
            checkBoxRot.Checked = true;
            checkBoxScale.Checked = true;
            checkBoxGenerateBO.Checked = true;
            checkBoxSphere.Checked = checkBoxBox.Checked = false;
            checkBoxChoose.Checked = true;
            checkBoxToRoot.Checked = true;
            checkBoxToSelected.Checked = false;
        }
        #endregion

        /// <summary>
        /// Wired to the "No physics" radio and to Visible Object. A radio raises CheckedChanged
        /// when it is cleared as well as when it is checked, so leaving "No physics" re-enables the
        /// controls. With no physics the object must render, so Visible is forced on and locked.
        /// </summary>
        private void PhysTypeChanged(object sender, EventArgs e) {
            if(radioButtonVisualOnly.Checked) {
                buttonPhysSettings.Enabled = false;
                if(checkBoxDoVisible.Enabled) checkBoxDoVisible.Enabled = false;
                if(!checkBoxDoVisible.Checked) checkBoxDoVisible.Checked = true;
            } else {
                if(!checkBoxDoVisible.Enabled) checkBoxDoVisible.Enabled = true;
                buttonPhysSettings.Enabled = true;                
            }
        }

        /// <summary>
        /// Copies the current radio choice into the dialog's StaticCol and StayStatic flags before
        /// showing it modally. The rigid body choice clears both flags.
        /// </summary>
        private void buttonPhysSettings_Click(object sender, EventArgs e) {
            if(radioButtonStaticCol.Checked) {
                physdlg.PhysData.StaticCol = true;
                physdlg.PhysData.StayStatic = true;
            } else {
                physdlg.PhysData.StaticCol = false;
                physdlg.PhysData.StayStatic = false;                
            }
            physdlg.ShowDialog();
        }
    }
}
