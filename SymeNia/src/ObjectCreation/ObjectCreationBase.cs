/*
 * Base panel for building a new scene node from a name, an optional transformation and an owner
 * node. Init must run first: it stores the main form in Boss and subscribes to its selection
 * changes, which keep the "add to selected" option and label current. CreateObject reads the check
 * boxes to choose the transformation class and the owner, copies values from trans, hands them to
 * the overridable ObjectCreation, then asks Boss to refresh the scene and select the result. The
 * check-box handlers keep the root and selected choices exclusive and tie rotation and scale to
 * the "Movable" box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Scene;
using VisiMath;

namespace SymeNia.ObjectCreation
{
    public partial class ObjectCreationBase : UserControl
    {
        /// <summary>
        /// Edited through transformationControl1; CreateObject reads its Position, Scale and RPY.
        /// </summary>
        protected Transformation trans;
        public MainBuilderForm Boss;
        /// <summary>
        /// Kept in a field so Dispose removes the same delegate that Init added.
        /// </summary>
        protected MainBuilderForm.NodeChangedCallback NodeCallback;

        public ObjectCreationBase()
        {
            InitializeComponent();
            trans = new Transformation();
            transformationControl1.ChangeTrans(trans);
        }
        
        protected override void Dispose( bool disposing )
        {
            // Boss is null when Init never ran, so there is nothing to unsubscribe.
            if (Boss != null)
                Boss.SelectedNodeChanged -= NodeCallback;
            if( disposing && (components != null) )
                components.Dispose();

            base.Dispose( disposing );
        }
        #region Main stuff

        public virtual void Init(MainBuilderForm boss)
        {
            Boss = boss;
            NodeCallback = Boss_SelectedNodeChanged;
            Boss.SelectedNodeChanged += NodeCallback;
        }

        protected virtual void Boss_SelectedNodeChanged()
        {
            if (Boss.SelectedNode != null)
            {
                labelSelected.Text = Boss.SelectedNode.Name;
                checkBoxToSelected.Enabled = true;
            }
            else
            {
                labelSelected.Text = "";
                checkBoxToSelected.Enabled = false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer Boss is unset, so the selection refresh would fail.
            if (this.DesignMode)
                return;
            Boss_SelectedNodeChanged();
        }

        #endregion

        #region Object manipulations
        /// <summary>
        /// Subclasses override this to build the node; itrans is null when "Movable" is unchecked.
        /// </summary>
        public virtual Node ObjectCreation(string name, ITransformation itrans, Node owner)
        {
            return null;
        }

        public virtual void CreateObject()
        {
            CreateObject(null, new EventArgs());
        }

        public virtual void CreateObject(object sender, EventArgs e)
        {
            ITransformation t = null;
            if (checkBoxDoTrans.Checked)
            {
                // The class follows the richest option ticked: Movable and Rotable with Scalable
                // off gives a QTransformation with Position and RPY copied and no Scale.
                if (checkBoxScale.Checked) t = new Transformation();
                else if (checkBoxRot.Checked) t = new QTransformation();
                else t = new MoveTransformation();
                t.Position = trans.Position;
                if (checkBoxScale.Checked) t.Scale = trans.Scale;
                if (checkBoxRot.Checked) t.RPY = trans.RPY;
            }
            Node n = null;
            // Falls back to the scene root when no node is selected, even if "Add to selected" is
            // ticked.
            if (checkBoxToRoot.Checked || Boss.SelectedNode == null)
            {
                n = Singleton<VisimEngine>.Instance.MainScene;
            }
            else
                n = Boss.SelectedNode;

            Node nnode = ObjectCreation(textBoxName.Text, t, n);
            VisimBox.Console.WriteLine("New object " + nnode.XMLNodeName + " " + textBoxName.Text + " created."); 
            Boss.UpdateSceneChange();
            Boss.SelectNode(nnode, false);
        }

        private void nodeOwnerChoose(object sender, EventArgs e)
        {
            // On OK, ticking "Add to selected" also clears "Add to scene root" through
            // ToSelectedChanged.
            if (Boss.ShowSceneBrowser() == DialogResult.OK)
                checkBoxToSelected.Checked = true;
        }

        #endregion

        #region Helpers

        private void SceneRootChanged(object sender, EventArgs e)
        {
            // Unticking one box does not tick the other, so both can end up clear; CreateObject
            // then uses the selected node if there is one.
            if (checkBoxToRoot.Checked) 
                checkBoxToSelected.Checked = false;
        }

        private void ToSelectedChanged(object sender, EventArgs e)
        {
            if (checkBoxToSelected.Checked) checkBoxToRoot.Checked = false;
        }

        #endregion

        #region Transformation stuff

        private void UpdateTransformationChecks()
        {
            if (!checkBoxDoTrans.Checked)
            {
                transformationControl1.textBoxPos.ReadOnly = true;
                transformationControl1.textBoxRot.ReadOnly = true;
                transformationControl1.textBoxScale.ReadOnly = true; 
            }
            else
            {
                transformationControl1.textBoxPos.ReadOnly = false;
                // Rotation and scale boxes stay writable while Indeterminate, since Checked reads
                // true in that state.
                transformationControl1.textBoxRot.ReadOnly = !checkBoxRot.Checked;
                transformationControl1.textBoxScale.ReadOnly = !checkBoxScale.Checked;
            }
        }
        
        private void TransMoveCheck(object sender, EventArgs e)
        {
            if (!checkBoxDoTrans.Checked)
            {
                // Checked stays true for Indeterminate, so CheckedChanged does not fire here; only
                // the read-only update below applies.
                checkBoxRot.CheckState = CheckState.Indeterminate;
                checkBoxScale.CheckState = CheckState.Indeterminate;
            }    
            UpdateTransformationChecks();
        }

        private void TransRotCheck(object sender, EventArgs e)
        {
            // Only a fully checked state turns "Movable" back on, which in turn runs
            // TransMoveCheck.
            if (checkBoxRot.CheckState == CheckState.Checked)
            {
                if (!checkBoxDoTrans.Checked)
                {
                    checkBoxDoTrans.Checked = true;
                }
                
            }
            UpdateTransformationChecks();
        }

        private void TransScaleCheck(object sender, EventArgs e)
        {
            if (checkBoxScale.CheckState == CheckState.Checked)
            {
                if (!checkBoxDoTrans.Checked)
                {
                    checkBoxDoTrans.Checked = true;
                }
            }            
            UpdateTransformationChecks();
        }
        #endregion

        public virtual void SetDefault()
        {
            textBoxName.Text = "New object";
            checkBoxDoTrans.Checked = true;
            checkBoxRot.Checked = true;
            checkBoxScale.Checked = true;
            // This already clears "Add to selected" through SceneRootChanged; the next line makes
            // it explicit.
            checkBoxToRoot.Checked = true;
            checkBoxToSelected.Checked = false;
        }

        private void buttonDefault_Click(object sender, EventArgs e)
        {
            SetDefault();
        }

        private bool _DisableScale;
        public bool DisableScale
        {
            get { return _DisableScale; }
            set
            {
                _DisableScale = value;
                // Unchecking here fires TransScaleCheck, which refreshes which text boxes are
                // read-only.
                if (_DisableScale)
                {
                    checkBoxScale.Enabled = false;
                    checkBoxScale.Checked = false;
                }
                else checkBoxScale.Enabled = true;
                
            }
        }

        private bool _DisableRotation;
        public bool DisableRotation
        {
            get {return _DisableRotation;}
            set 
            { 
                _DisableRotation = value;
                // Same pattern as DisableScale: unchecking fires TransRotCheck and updates the
                // rotation text box.
                if (_DisableRotation)
                {
                    checkBoxRot.Enabled = false;
                    checkBoxRot.Checked = false;
                }
                else checkBoxRot.Enabled = true;
            }
        }
    }
}
