using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using VisimBoxControl;

namespace SymeNia
{
    public class MainBuilderForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing )
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainBuilderForm));
            this.MainSplitWin = new System.Windows.Forms.SplitContainer();
            this.RenderWindow = new VisimBoxControl.VisimBoxControl();
            this.ToolSplitCont = new System.Windows.Forms.SplitContainer();
            this.tabTools = new System.Windows.Forms.TabControl();
            this.CamPage1 = new System.Windows.Forms.TabPage();
            this.buttonCameraRefresh = new System.Windows.Forms.Button();
            this.textBoxSpeed = new System.Windows.Forms.TextBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.textBoxCameraRot = new System.Windows.Forms.TextBox();
            this.textBoxCameraPos = new System.Windows.Forms.TextBox();
            this.buttonCamMoveDown = new System.Windows.Forms.Button();
            this.buttonCamMoveUp = new System.Windows.Forms.Button();
            this.buttonCamMoveLeft = new System.Windows.Forms.Button();
            this.buttonCamMoveRight = new System.Windows.Forms.Button();
            this.buttonCamLookDown = new System.Windows.Forms.Button();
            this.buttonCamLookUp = new System.Windows.Forms.Button();
            this.buttonCameraRollRight = new System.Windows.Forms.Button();
            this.buttonCameraRollLeft = new System.Windows.Forms.Button();
            this.buttonCamLookLeft = new System.Windows.Forms.Button();
            this.buttonCamLookRight = new System.Windows.Forms.Button();
            this.buttonCameraBackWard = new System.Windows.Forms.Button();
            this.buttonCamForward = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxCameras = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabPagePhysical = new System.Windows.Forms.TabPage();
            this.physControl1 = new PhysControl();
            this.tabPageGrid = new System.Windows.Forms.TabPage();
            this.SceneBrowsetabPage = new System.Windows.Forms.TabPage();
            this.sceneBrowser = new SymeNia.SceneBrowser();
            this.ObjectPropsPage = new System.Windows.Forms.TabPage();
            this.objectProperties = new SymeNia.ObjectProperties();
            this.NewObjecttabPage = new System.Windows.Forms.TabPage();
            this.createObjectBrowser1 = new SymeNia.CreateObjectBrowser();
            this.ViewSettabPage1 = new System.Windows.Forms.TabPage();
            this.visibilitySettings1 = new SymeNia.VisibilitySettings();
            this.tabPageMaterials = new System.Windows.Forms.TabPage();
            this.buttonRefreshMaterials = new System.Windows.Forms.Button();
            this.propertyGridMaterial = new System.Windows.Forms.PropertyGrid();
            this.comboBoxMaterials = new System.Windows.Forms.ComboBox();
            this.buttonStartManEditor = new System.Windows.Forms.Button();
            this.tabPageLights = new System.Windows.Forms.TabPage();
            this.ConsolePanel = new System.Windows.Forms.Panel();
            this.ConsoleLine = new System.Windows.Forms.RichTextBox();
            this.ConsoleWindow = new System.Windows.Forms.RichTextBox();
            this.MyMainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newSceneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSceneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadSceneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.importSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveScreenshotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveScreenshotAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startSavingVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopSavingVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.setVideoGrabbingDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.lookAtSelectedObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.teleportToSelectedObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createCopyOfSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectToolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveToolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateToolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scaleToolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteObjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.objectPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.collisionCheckForBodiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateStaticCollisionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sceneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sceneBrowserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sceneSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sceneInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recalculateStaticCollisionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pluginsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.materialEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.physicalSceneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripSelectButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSplitButtonMove = new System.Windows.Forms.ToolStripSplitButton();
            this.MoveGizmoInLocal = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSplitButtonRotate = new System.Windows.Forms.ToolStripSplitButton();
            this.rotateInLocalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSplitButtonScale = new System.Windows.Forms.ToolStripSplitButton();
            this.uniformScaleToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButtonLink = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripDropDownButtonCopy = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripDropDownButtonDelete = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.topToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLoadScene = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonStartScene = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSimStep = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStopScene = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonSaveScreenshot = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStartRecord = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStopRecord = new System.Windows.Forms.ToolStripButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.button17 = new System.Windows.Forms.Button();
            this.textBox14 = new System.Windows.Forms.TextBox();
            this.button13 = new System.Windows.Forms.Button();
            this.button12 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button19 = new System.Windows.Forms.Button();
            this.textBox15 = new System.Windows.Forms.TextBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.radioButton18 = new System.Windows.Forms.RadioButton();
            this.radioButton17 = new System.Windows.Forms.RadioButton();
            this.radioButton16 = new System.Windows.Forms.RadioButton();
            this.openFileDialogScene = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogScene = new System.Windows.Forms.SaveFileDialog();
            this.saveFileDialogScreenShot = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialogVideoGrabb = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialogImport = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.MainSplitWin)).BeginInit();
            this.MainSplitWin.Panel1.SuspendLayout();
            this.MainSplitWin.Panel2.SuspendLayout();
            this.MainSplitWin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolSplitCont)).BeginInit();
            this.ToolSplitCont.Panel1.SuspendLayout();
            this.ToolSplitCont.Panel2.SuspendLayout();
            this.ToolSplitCont.SuspendLayout();
            this.tabTools.SuspendLayout();
            this.CamPage1.SuspendLayout();
            this.tabPagePhysical.SuspendLayout();
            this.SceneBrowsetabPage.SuspendLayout();
            this.ObjectPropsPage.SuspendLayout();
            this.NewObjecttabPage.SuspendLayout();
            this.ViewSettabPage1.SuspendLayout();
            this.tabPageMaterials.SuspendLayout();
            this.ConsolePanel.SuspendLayout();
            this.MyMainMenuStrip.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.topToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainSplitWin
            // 
            this.MainSplitWin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainSplitWin.Location = new System.Drawing.Point(0, 49);
            this.MainSplitWin.Name = "MainSplitWin";
            // 
            // MainSplitWin.Panel1
            // 
            this.MainSplitWin.Panel1.Controls.Add(this.RenderWindow);
            // 
            // MainSplitWin.Panel2
            // 
            this.MainSplitWin.Panel2.Controls.Add(this.ToolSplitCont);
            this.MainSplitWin.Size = new System.Drawing.Size(1284, 673);
            this.MainSplitWin.SplitterDistance = 859;
            this.MainSplitWin.TabIndex = 17;
            // 
            // RenderWindow
            // 
            this.RenderWindow.BackColor = System.Drawing.Color.Black;
            this.RenderWindow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RenderWindow.Location = new System.Drawing.Point(0, 0);
            this.RenderWindow.Name = "RenderWindow";
            this.RenderWindow.Size = new System.Drawing.Size(859, 673);
            this.RenderWindow.TabIndex = 0;
            this.RenderWindow.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintWindow);
            this.RenderWindow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainKeyDown);
            this.RenderWindow.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MainKeyPress);
            this.RenderWindow.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainKeyUp);
            this.RenderWindow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseIsDown);
            this.RenderWindow.MouseHover += new System.EventHandler(this.MouseHovering);
            this.RenderWindow.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MouseMoving);
            this.RenderWindow.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MouseIsUp);
            this.RenderWindow.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.MouseWheeling);
            // 
            // ToolSplitCont
            // 
            this.ToolSplitCont.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ToolSplitCont.Location = new System.Drawing.Point(0, 0);
            this.ToolSplitCont.Name = "ToolSplitCont";
            this.ToolSplitCont.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // ToolSplitCont.Panel1
            // 
            this.ToolSplitCont.Panel1.Controls.Add(this.tabTools);
            // 
            // ToolSplitCont.Panel2
            // 
            this.ToolSplitCont.Panel2.Controls.Add(this.ConsolePanel);
            this.ToolSplitCont.Size = new System.Drawing.Size(421, 673);
            this.ToolSplitCont.SplitterDistance = 492;
            this.ToolSplitCont.TabIndex = 0;
            // 
            // tabTools
            // 
            this.tabTools.Controls.Add(this.CamPage1);
            this.tabTools.Controls.Add(this.tabPagePhysical);
            this.tabTools.Controls.Add(this.tabPageGrid);
            this.tabTools.Controls.Add(this.SceneBrowsetabPage);
            this.tabTools.Controls.Add(this.ObjectPropsPage);
            this.tabTools.Controls.Add(this.NewObjecttabPage);
            this.tabTools.Controls.Add(this.ViewSettabPage1);
            this.tabTools.Controls.Add(this.tabPageMaterials);
            this.tabTools.Controls.Add(this.tabPageLights);
            this.tabTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabTools.Location = new System.Drawing.Point(0, 0);
            this.tabTools.Name = "tabTools";
            this.tabTools.SelectedIndex = 0;
            this.tabTools.Size = new System.Drawing.Size(421, 492);
            this.tabTools.TabIndex = 0;
            // 
            // CamPage1
            // 
            this.CamPage1.AutoScroll = true;
            this.CamPage1.Controls.Add(this.buttonCameraRefresh);
            this.CamPage1.Controls.Add(this.textBoxSpeed);
            this.CamPage1.Controls.Add(this.textBox5);
            this.CamPage1.Controls.Add(this.textBoxCameraRot);
            this.CamPage1.Controls.Add(this.textBoxCameraPos);
            this.CamPage1.Controls.Add(this.buttonCamMoveDown);
            this.CamPage1.Controls.Add(this.buttonCamMoveUp);
            this.CamPage1.Controls.Add(this.buttonCamMoveLeft);
            this.CamPage1.Controls.Add(this.buttonCamMoveRight);
            this.CamPage1.Controls.Add(this.buttonCamLookDown);
            this.CamPage1.Controls.Add(this.buttonCamLookUp);
            this.CamPage1.Controls.Add(this.buttonCameraRollRight);
            this.CamPage1.Controls.Add(this.buttonCameraRollLeft);
            this.CamPage1.Controls.Add(this.buttonCamLookLeft);
            this.CamPage1.Controls.Add(this.buttonCamLookRight);
            this.CamPage1.Controls.Add(this.buttonCameraBackWard);
            this.CamPage1.Controls.Add(this.buttonCamForward);
            this.CamPage1.Controls.Add(this.label7);
            this.CamPage1.Controls.Add(this.label6);
            this.CamPage1.Controls.Add(this.label5);
            this.CamPage1.Controls.Add(this.comboBoxCameras);
            this.CamPage1.Controls.Add(this.label1);
            this.CamPage1.Location = new System.Drawing.Point(4, 22);
            this.CamPage1.Name = "CamPage1";
            this.CamPage1.Padding = new System.Windows.Forms.Padding(3);
            this.CamPage1.Size = new System.Drawing.Size(413, 466);
            this.CamPage1.TabIndex = 0;
            this.CamPage1.Text = "Camera Control";
            this.CamPage1.UseVisualStyleBackColor = true;
            // 
            // buttonCameraRefresh
            // 
            this.buttonCameraRefresh.Location = new System.Drawing.Point(191, 12);
            this.buttonCameraRefresh.Name = "buttonCameraRefresh";
            this.buttonCameraRefresh.Size = new System.Drawing.Size(75, 23);
            this.buttonCameraRefresh.TabIndex = 68;
            this.buttonCameraRefresh.Text = "Refresh List";
            this.buttonCameraRefresh.UseVisualStyleBackColor = true;
            this.buttonCameraRefresh.Click += new System.EventHandler(this.buttonCameraRefresh_Click);
            // 
            // textBoxSpeed
            // 
            this.textBoxSpeed.Location = new System.Drawing.Point(279, 15);
            this.textBoxSpeed.Name = "textBoxSpeed";
            this.textBoxSpeed.Size = new System.Drawing.Size(46, 20);
            this.textBoxSpeed.TabIndex = 67;
            this.textBoxSpeed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.KeyMoveSpeed);
            this.textBoxSpeed.Leave += new System.EventHandler(this.MoveSpeedFocusLeave);
            // 
            // textBox5
            // 
            this.textBox5.Location = new System.Drawing.Point(87, 96);
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(138, 20);
            this.textBox5.TabIndex = 54;
            this.textBox5.Text = "100%";
            // 
            // textBoxCameraRot
            // 
            this.textBoxCameraRot.Location = new System.Drawing.Point(87, 70);
            this.textBoxCameraRot.Name = "textBoxCameraRot";
            this.textBoxCameraRot.Size = new System.Drawing.Size(138, 20);
            this.textBoxCameraRot.TabIndex = 53;
            this.textBoxCameraRot.Text = "0:0:0";
            // 
            // textBoxCameraPos
            // 
            this.textBoxCameraPos.Location = new System.Drawing.Point(87, 45);
            this.textBoxCameraPos.Name = "textBoxCameraPos";
            this.textBoxCameraPos.Size = new System.Drawing.Size(138, 20);
            this.textBoxCameraPos.TabIndex = 52;
            this.textBoxCameraPos.Text = "0:0:0";
            // 
            // buttonCamMoveDown
            // 
            this.buttonCamMoveDown.Location = new System.Drawing.Point(83, 266);
            this.buttonCamMoveDown.Name = "buttonCamMoveDown";
            this.buttonCamMoveDown.Size = new System.Drawing.Size(65, 23);
            this.buttonCamMoveDown.TabIndex = 66;
            this.buttonCamMoveDown.Text = "Down";
            this.buttonCamMoveDown.UseVisualStyleBackColor = true;
            this.buttonCamMoveDown.Click += new System.EventHandler(this.buttonCamMoveDown_Click);
            // 
            // buttonCamMoveUp
            // 
            this.buttonCamMoveUp.Location = new System.Drawing.Point(83, 180);
            this.buttonCamMoveUp.Name = "buttonCamMoveUp";
            this.buttonCamMoveUp.Size = new System.Drawing.Size(65, 23);
            this.buttonCamMoveUp.TabIndex = 65;
            this.buttonCamMoveUp.Text = "Up";
            this.buttonCamMoveUp.UseVisualStyleBackColor = true;
            this.buttonCamMoveUp.Click += new System.EventHandler(this.buttonCamMoveUp_Click);
            // 
            // buttonCamMoveLeft
            // 
            this.buttonCamMoveLeft.Location = new System.Drawing.Point(12, 209);
            this.buttonCamMoveLeft.Name = "buttonCamMoveLeft";
            this.buttonCamMoveLeft.Size = new System.Drawing.Size(65, 23);
            this.buttonCamMoveLeft.TabIndex = 64;
            this.buttonCamMoveLeft.Text = "Left";
            this.buttonCamMoveLeft.UseVisualStyleBackColor = true;
            this.buttonCamMoveLeft.Click += new System.EventHandler(this.buttonCamMoveLeft_Click);
            // 
            // buttonCamMoveRight
            // 
            this.buttonCamMoveRight.Location = new System.Drawing.Point(154, 209);
            this.buttonCamMoveRight.Name = "buttonCamMoveRight";
            this.buttonCamMoveRight.Size = new System.Drawing.Size(65, 23);
            this.buttonCamMoveRight.TabIndex = 63;
            this.buttonCamMoveRight.Text = "Right";
            this.buttonCamMoveRight.UseVisualStyleBackColor = true;
            this.buttonCamMoveRight.Click += new System.EventHandler(this.buttonCamMoveRight_Click);
            // 
            // buttonCamLookDown
            // 
            this.buttonCamLookDown.Location = new System.Drawing.Point(83, 151);
            this.buttonCamLookDown.Name = "buttonCamLookDown";
            this.buttonCamLookDown.Size = new System.Drawing.Size(71, 23);
            this.buttonCamLookDown.TabIndex = 62;
            this.buttonCamLookDown.Text = "Look down";
            this.buttonCamLookDown.UseVisualStyleBackColor = true;
            this.buttonCamLookDown.Click += new System.EventHandler(this.buttonCamLookDown_Click);
            // 
            // buttonCamLookUp
            // 
            this.buttonCamLookUp.Location = new System.Drawing.Point(83, 122);
            this.buttonCamLookUp.Name = "buttonCamLookUp";
            this.buttonCamLookUp.Size = new System.Drawing.Size(71, 23);
            this.buttonCamLookUp.TabIndex = 61;
            this.buttonCamLookUp.Text = "Look up";
            this.buttonCamLookUp.UseVisualStyleBackColor = true;
            this.buttonCamLookUp.Click += new System.EventHandler(this.buttonCamLookUp_Click);
            // 
            // buttonCameraRollRight
            // 
            this.buttonCameraRollRight.Location = new System.Drawing.Point(160, 122);
            this.buttonCameraRollRight.Name = "buttonCameraRollRight";
            this.buttonCameraRollRight.Size = new System.Drawing.Size(65, 23);
            this.buttonCameraRollRight.TabIndex = 60;
            this.buttonCameraRollRight.Text = "Roll right";
            this.buttonCameraRollRight.UseVisualStyleBackColor = true;
            this.buttonCameraRollRight.Click += new System.EventHandler(this.buttonCameraRollRight_Click);
            // 
            // buttonCameraRollLeft
            // 
            this.buttonCameraRollLeft.Location = new System.Drawing.Point(12, 122);
            this.buttonCameraRollLeft.Name = "buttonCameraRollLeft";
            this.buttonCameraRollLeft.Size = new System.Drawing.Size(65, 23);
            this.buttonCameraRollLeft.TabIndex = 59;
            this.buttonCameraRollLeft.Text = "Roll left";
            this.buttonCameraRollLeft.UseVisualStyleBackColor = true;
            this.buttonCameraRollLeft.Click += new System.EventHandler(this.buttonCameraRollLeft_Click);
            // 
            // buttonCamLookLeft
            // 
            this.buttonCamLookLeft.Location = new System.Drawing.Point(12, 151);
            this.buttonCamLookLeft.Name = "buttonCamLookLeft";
            this.buttonCamLookLeft.Size = new System.Drawing.Size(65, 23);
            this.buttonCamLookLeft.TabIndex = 58;
            this.buttonCamLookLeft.Text = "Look left";
            this.buttonCamLookLeft.UseVisualStyleBackColor = true;
            this.buttonCamLookLeft.Click += new System.EventHandler(this.buttonCamLookLeft_Click);
            // 
            // buttonCamLookRight
            // 
            this.buttonCamLookRight.Location = new System.Drawing.Point(160, 151);
            this.buttonCamLookRight.Name = "buttonCamLookRight";
            this.buttonCamLookRight.Size = new System.Drawing.Size(65, 23);
            this.buttonCamLookRight.TabIndex = 57;
            this.buttonCamLookRight.Text = "Look right";
            this.buttonCamLookRight.UseVisualStyleBackColor = true;
            this.buttonCamLookRight.Click += new System.EventHandler(this.buttonCamLookRight_Click);
            // 
            // buttonCameraBackWard
            // 
            this.buttonCameraBackWard.Location = new System.Drawing.Point(83, 238);
            this.buttonCameraBackWard.Name = "buttonCameraBackWard";
            this.buttonCameraBackWard.Size = new System.Drawing.Size(65, 23);
            this.buttonCameraBackWard.TabIndex = 56;
            this.buttonCameraBackWard.Text = "Backward";
            this.buttonCameraBackWard.UseVisualStyleBackColor = true;
            this.buttonCameraBackWard.Click += new System.EventHandler(this.buttonCameraBackWard_Click);
            // 
            // buttonCamForward
            // 
            this.buttonCamForward.Location = new System.Drawing.Point(83, 209);
            this.buttonCamForward.Name = "buttonCamForward";
            this.buttonCamForward.Size = new System.Drawing.Size(65, 23);
            this.buttonCamForward.TabIndex = 55;
            this.buttonCamForward.Text = "Forward";
            this.buttonCamForward.UseVisualStyleBackColor = true;
            this.buttonCamForward.Click += new System.EventHandler(this.buttonCamForward_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 99);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(34, 13);
            this.label7.TabIndex = 51;
            this.label7.Text = "Zoom";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 73);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 50;
            this.label6.Text = "Rotation";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 48);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 13);
            this.label5.TabIndex = 49;
            this.label5.Text = "Position";
            // 
            // comboBoxCameras
            // 
            this.comboBoxCameras.FormattingEnabled = true;
            this.comboBoxCameras.Items.AddRange(new object[] {
            "Default"});
            this.comboBoxCameras.Location = new System.Drawing.Point(87, 12);
            this.comboBoxCameras.Name = "comboBoxCameras";
            this.comboBoxCameras.Size = new System.Drawing.Size(97, 21);
            this.comboBoxCameras.TabIndex = 48;
            this.comboBoxCameras.SelectedIndexChanged += new System.EventHandler(this.CameraChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 47;
            this.label1.Text = "Active camera";
            // 
            // tabPagePhysical
            // 
            this.tabPagePhysical.Controls.Add(this.physControl1);
            this.tabPagePhysical.Location = new System.Drawing.Point(4, 22);
            this.tabPagePhysical.Name = "tabPagePhysical";
            this.tabPagePhysical.Padding = new System.Windows.Forms.Padding(3);
            this.tabPagePhysical.Size = new System.Drawing.Size(413, 466);
            this.tabPagePhysical.TabIndex = 8;
            this.tabPagePhysical.Text = "Physical";
            this.tabPagePhysical.UseVisualStyleBackColor = true;
            // 
            // physControl1
            // 
            this.physControl1.Location = new System.Drawing.Point(6, 6);
            this.physControl1.Name = "physControl1";
            this.physControl1.Running = false;
            this.physControl1.SimulationTime = 0F;
            this.physControl1.Size = new System.Drawing.Size(254, 250);
            this.physControl1.StepTimeSize = 0.05F;
            this.physControl1.TabIndex = 0;
            this.physControl1.SimulationStarted += new PhysControl.PhysControlDelegate(this.SimStart);
            this.physControl1.SimulationStopped += new PhysControl.PhysControlDelegate(this.SimStop);
            this.physControl1.SimulationStep += new PhysControl.PhysControlDelegateValue(this.SimStep);
            this.physControl1.SimulationReset += new PhysControl.PhysControlDelegate(this.SimReset);
            this.physControl1.GravityChange += new PhysControl.PhysControlDelegateValue(this.GravityChanged);
            // 
            // tabPageGrid
            // 
            this.tabPageGrid.Location = new System.Drawing.Point(4, 22);
            this.tabPageGrid.Name = "tabPageGrid";
            this.tabPageGrid.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGrid.Size = new System.Drawing.Size(413, 466);
            this.tabPageGrid.TabIndex = 10;
            this.tabPageGrid.Text = "Grid Control";
            this.tabPageGrid.UseVisualStyleBackColor = true;
            // 
            // SceneBrowsetabPage
            // 
            this.SceneBrowsetabPage.AutoScroll = true;
            this.SceneBrowsetabPage.Controls.Add(this.sceneBrowser);
            this.SceneBrowsetabPage.Location = new System.Drawing.Point(4, 22);
            this.SceneBrowsetabPage.Name = "SceneBrowsetabPage";
            this.SceneBrowsetabPage.Padding = new System.Windows.Forms.Padding(3);
            this.SceneBrowsetabPage.Size = new System.Drawing.Size(413, 466);
            this.SceneBrowsetabPage.TabIndex = 1;
            this.SceneBrowsetabPage.Text = "Scene Browser";
            this.SceneBrowsetabPage.UseVisualStyleBackColor = true;
            // 
            // sceneBrowser
            // 
            this.sceneBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sceneBrowser.Location = new System.Drawing.Point(3, 3);
            this.sceneBrowser.Name = "sceneBrowser";
            this.sceneBrowser.Size = new System.Drawing.Size(407, 460);
            this.sceneBrowser.TabIndex = 0;
            // 
            // ObjectPropsPage
            // 
            this.ObjectPropsPage.AutoScroll = true;
            this.ObjectPropsPage.Controls.Add(this.objectProperties);
            this.ObjectPropsPage.Location = new System.Drawing.Point(4, 22);
            this.ObjectPropsPage.Name = "ObjectPropsPage";
            this.ObjectPropsPage.Size = new System.Drawing.Size(413, 466);
            this.ObjectPropsPage.TabIndex = 6;
            this.ObjectPropsPage.Text = "Object properties";
            this.ObjectPropsPage.UseVisualStyleBackColor = true;
            // 
            // objectProperties
            // 
            this.objectProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.objectProperties.Location = new System.Drawing.Point(3, 3);
            this.objectProperties.MinimumSize = new System.Drawing.Size(0, 500);
            this.objectProperties.Name = "objectProperties";
            this.objectProperties.Size = new System.Drawing.Size(327, 500);
            this.objectProperties.TabIndex = 0;
            // 
            // NewObjecttabPage
            // 
            this.NewObjecttabPage.Controls.Add(this.createObjectBrowser1);
            this.NewObjecttabPage.Location = new System.Drawing.Point(4, 22);
            this.NewObjecttabPage.Name = "NewObjecttabPage";
            this.NewObjecttabPage.Size = new System.Drawing.Size(413, 466);
            this.NewObjecttabPage.TabIndex = 4;
            this.NewObjecttabPage.Text = "New";
            this.NewObjecttabPage.UseVisualStyleBackColor = true;
            // 
            // createObjectBrowser1
            // 
            this.createObjectBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.createObjectBrowser1.Location = new System.Drawing.Point(0, 0);
            this.createObjectBrowser1.Name = "createObjectBrowser1";
            this.createObjectBrowser1.Size = new System.Drawing.Size(413, 466);
            this.createObjectBrowser1.TabIndex = 0;
            // 
            // ViewSettabPage1
            // 
            this.ViewSettabPage1.Controls.Add(this.visibilitySettings1);
            this.ViewSettabPage1.Location = new System.Drawing.Point(4, 22);
            this.ViewSettabPage1.Name = "ViewSettabPage1";
            this.ViewSettabPage1.Size = new System.Drawing.Size(413, 466);
            this.ViewSettabPage1.TabIndex = 2;
            this.ViewSettabPage1.Text = "View Settings";
            this.ViewSettabPage1.UseVisualStyleBackColor = true;
            // 
            // visibilitySettings1
            // 
            this.visibilitySettings1.Location = new System.Drawing.Point(3, 3);
            this.visibilitySettings1.Name = "visibilitySettings1";
            this.visibilitySettings1.Size = new System.Drawing.Size(226, 266);
            this.visibilitySettings1.TabIndex = 0;
            // 
            // tabPageMaterials
            // 
            this.tabPageMaterials.Controls.Add(this.buttonRefreshMaterials);
            this.tabPageMaterials.Controls.Add(this.propertyGridMaterial);
            this.tabPageMaterials.Controls.Add(this.comboBoxMaterials);
            this.tabPageMaterials.Controls.Add(this.buttonStartManEditor);
            this.tabPageMaterials.Location = new System.Drawing.Point(4, 22);
            this.tabPageMaterials.Name = "tabPageMaterials";
            this.tabPageMaterials.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMaterials.Size = new System.Drawing.Size(413, 466);
            this.tabPageMaterials.TabIndex = 7;
            this.tabPageMaterials.Text = "Materials";
            this.tabPageMaterials.UseVisualStyleBackColor = true;
            // 
            // buttonRefreshMaterials
            // 
            this.buttonRefreshMaterials.Location = new System.Drawing.Point(7, 63);
            this.buttonRefreshMaterials.Name = "buttonRefreshMaterials";
            this.buttonRefreshMaterials.Size = new System.Drawing.Size(75, 23);
            this.buttonRefreshMaterials.TabIndex = 3;
            this.buttonRefreshMaterials.Text = "Refresh list";
            this.buttonRefreshMaterials.UseVisualStyleBackColor = true;
            this.buttonRefreshMaterials.Click += new System.EventHandler(this.buttonRefreshMaterials_Click);
            // 
            // propertyGridMaterial
            // 
            this.propertyGridMaterial.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGridMaterial.Location = new System.Drawing.Point(133, 6);
            this.propertyGridMaterial.Name = "propertyGridMaterial";
            this.propertyGridMaterial.Size = new System.Drawing.Size(274, 400);
            this.propertyGridMaterial.TabIndex = 2;
            // 
            // comboBoxMaterials
            // 
            this.comboBoxMaterials.FormattingEnabled = true;
            this.comboBoxMaterials.Location = new System.Drawing.Point(6, 35);
            this.comboBoxMaterials.Name = "comboBoxMaterials";
            this.comboBoxMaterials.Size = new System.Drawing.Size(121, 21);
            this.comboBoxMaterials.TabIndex = 1;
            this.comboBoxMaterials.SelectedIndexChanged += new System.EventHandler(this.MaterialComboChanged);
            // 
            // buttonStartManEditor
            // 
            this.buttonStartManEditor.Location = new System.Drawing.Point(6, 6);
            this.buttonStartManEditor.Name = "buttonStartManEditor";
            this.buttonStartManEditor.Size = new System.Drawing.Size(121, 23);
            this.buttonStartManEditor.TabIndex = 0;
            this.buttonStartManEditor.Text = "MaterialEditor";
            this.buttonStartManEditor.UseVisualStyleBackColor = true;
            this.buttonStartManEditor.Click += new System.EventHandler(this.buttonStartManEditor_Click);
            // 
            // tabPageLights
            // 
            this.tabPageLights.Location = new System.Drawing.Point(4, 22);
            this.tabPageLights.Name = "tabPageLights";
            this.tabPageLights.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageLights.Size = new System.Drawing.Size(413, 466);
            this.tabPageLights.TabIndex = 9;
            this.tabPageLights.Text = "Lights";
            this.tabPageLights.UseVisualStyleBackColor = true;
            // 
            // ConsolePanel
            // 
            this.ConsolePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ConsolePanel.Controls.Add(this.ConsoleLine);
            this.ConsolePanel.Controls.Add(this.ConsoleWindow);
            this.ConsolePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConsolePanel.Location = new System.Drawing.Point(0, 0);
            this.ConsolePanel.Name = "ConsolePanel";
            this.ConsolePanel.Size = new System.Drawing.Size(421, 177);
            this.ConsolePanel.TabIndex = 0;
            // 
            // ConsoleLine
            // 
            this.ConsoleLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConsoleLine.Location = new System.Drawing.Point(3, 131);
            this.ConsoleLine.Name = "ConsoleLine";
            this.ConsoleLine.Size = new System.Drawing.Size(412, 32);
            this.ConsoleLine.TabIndex = 10;
            this.ConsoleLine.Text = "";
            // 
            // ConsoleWindow
            // 
            this.ConsoleWindow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConsoleWindow.Location = new System.Drawing.Point(2, 3);
            this.ConsoleWindow.Name = "ConsoleWindow";
            this.ConsoleWindow.ReadOnly = true;
            this.ConsoleWindow.Size = new System.Drawing.Size(414, 122);
            this.ConsoleWindow.TabIndex = 9;
            this.ConsoleWindow.Text = "3D simulation toolbox starting up...";
            // 
            // MyMainMenuStrip
            // 
            this.MyMainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.newObjectToolStripMenuItem,
            this.editToolStripMenuItem,
            this.sceneToolStripMenuItem,
            this.pluginsToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.MyMainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.MyMainMenuStrip.Name = "MyMainMenuStrip";
            this.MyMainMenuStrip.Size = new System.Drawing.Size(1284, 24);
            this.MyMainMenuStrip.TabIndex = 14;
            this.MyMainMenuStrip.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newSceneToolStripMenuItem,
            this.saveSceneToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.loadSceneToolStripMenuItem,
            this.reloadToolStripMenuItem,
            this.toolStripSeparator3,
            this.importSettingsToolStripMenuItem,
            this.importToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.toolStripSeparator4,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // newSceneToolStripMenuItem
            // 
            this.newSceneToolStripMenuItem.Name = "newSceneToolStripMenuItem";
            this.newSceneToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.newSceneToolStripMenuItem.Text = "New Scene";
            this.newSceneToolStripMenuItem.Click += new System.EventHandler(this.newSceneToolStripMenuItem_Click);
            // 
            // saveSceneToolStripMenuItem
            // 
            this.saveSceneToolStripMenuItem.Name = "saveSceneToolStripMenuItem";
            this.saveSceneToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.saveSceneToolStripMenuItem.Text = "Save scene";
            this.saveSceneToolStripMenuItem.Click += new System.EventHandler(this.saveSceneToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.saveAsToolStripMenuItem.Text = "Save as";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // loadSceneToolStripMenuItem
            // 
            this.loadSceneToolStripMenuItem.Name = "loadSceneToolStripMenuItem";
            this.loadSceneToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.loadSceneToolStripMenuItem.Text = "Load scene";
            this.loadSceneToolStripMenuItem.Click += new System.EventHandler(this.loadSceneToolStripMenuItem_Click);
            // 
            // reloadToolStripMenuItem
            // 
            this.reloadToolStripMenuItem.Name = "reloadToolStripMenuItem";
            this.reloadToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.reloadToolStripMenuItem.Text = "Reload";
            this.reloadToolStripMenuItem.Click += new System.EventHandler(this.reloadToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(155, 6);
            // 
            // importSettingsToolStripMenuItem
            // 
            this.importSettingsToolStripMenuItem.Name = "importSettingsToolStripMenuItem";
            this.importSettingsToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.importSettingsToolStripMenuItem.Text = "Import settings";
            this.importSettingsToolStripMenuItem.Click += new System.EventHandler(this.importSettingsToolStripMenuItem_Click);
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.importToolStripMenuItem.Text = "Import";
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(155, 6);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveScreenshotToolStripMenuItem,
            this.saveScreenshotAsToolStripMenuItem,
            this.startSavingVideoToolStripMenuItem,
            this.stopSavingVideoToolStripMenuItem,
            this.toolStripSeparator5,
            this.setVideoGrabbingDirectoryToolStripMenuItem,
            this.toolStripSeparator7,
            this.lookAtSelectedObjectToolStripMenuItem,
            this.teleportToSelectedObjectToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // saveScreenshotToolStripMenuItem
            // 
            this.saveScreenshotToolStripMenuItem.Name = "saveScreenshotToolStripMenuItem";
            this.saveScreenshotToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.saveScreenshotToolStripMenuItem.Text = "Save Screenshot";
            this.saveScreenshotToolStripMenuItem.Click += new System.EventHandler(this.SaveScreenshot);
            // 
            // saveScreenshotAsToolStripMenuItem
            // 
            this.saveScreenshotAsToolStripMenuItem.Name = "saveScreenshotAsToolStripMenuItem";
            this.saveScreenshotAsToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.saveScreenshotAsToolStripMenuItem.Text = "Save Screenshot as...";
            this.saveScreenshotAsToolStripMenuItem.Click += new System.EventHandler(this.saveScreenshotAsToolStripMenuItem_Click);
            // 
            // startSavingVideoToolStripMenuItem
            // 
            this.startSavingVideoToolStripMenuItem.Name = "startSavingVideoToolStripMenuItem";
            this.startSavingVideoToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.startSavingVideoToolStripMenuItem.Text = "Start saving video";
            this.startSavingVideoToolStripMenuItem.Click += new System.EventHandler(this.startSavingVideoToolStripMenuItem_Click);
            // 
            // stopSavingVideoToolStripMenuItem
            // 
            this.stopSavingVideoToolStripMenuItem.Enabled = false;
            this.stopSavingVideoToolStripMenuItem.Name = "stopSavingVideoToolStripMenuItem";
            this.stopSavingVideoToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.stopSavingVideoToolStripMenuItem.Text = "Stop saving video";
            this.stopSavingVideoToolStripMenuItem.Click += new System.EventHandler(this.stopSavingVideoToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(218, 6);
            // 
            // setVideoGrabbingDirectoryToolStripMenuItem
            // 
            this.setVideoGrabbingDirectoryToolStripMenuItem.Name = "setVideoGrabbingDirectoryToolStripMenuItem";
            this.setVideoGrabbingDirectoryToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.setVideoGrabbingDirectoryToolStripMenuItem.Text = "Set video grabbing directory";
            this.setVideoGrabbingDirectoryToolStripMenuItem.Click += new System.EventHandler(this.setVideoGrabbingDirectoryToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(218, 6);
            // 
            // lookAtSelectedObjectToolStripMenuItem
            // 
            this.lookAtSelectedObjectToolStripMenuItem.Name = "lookAtSelectedObjectToolStripMenuItem";
            this.lookAtSelectedObjectToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.lookAtSelectedObjectToolStripMenuItem.Text = "Look at selected object";
            this.lookAtSelectedObjectToolStripMenuItem.Click += new System.EventHandler(this.lookAtSelectedObjectToolStripMenuItem_Click);
            // 
            // teleportToSelectedObjectToolStripMenuItem
            // 
            this.teleportToSelectedObjectToolStripMenuItem.Name = "teleportToSelectedObjectToolStripMenuItem";
            this.teleportToSelectedObjectToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.teleportToSelectedObjectToolStripMenuItem.Text = "Teleport to selected object";
            this.teleportToSelectedObjectToolStripMenuItem.Click += new System.EventHandler(this.teleportToSelectedObjectToolStripMenuItem_Click);
            // 
            // newObjectToolStripMenuItem
            // 
            this.newObjectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createCopyOfSelectedToolStripMenuItem,
            this.toolStripSeparator8});
            this.newObjectToolStripMenuItem.Name = "newObjectToolStripMenuItem";
            this.newObjectToolStripMenuItem.Size = new System.Drawing.Size(73, 20);
            this.newObjectToolStripMenuItem.Text = "New object";
            // 
            // createCopyOfSelectedToolStripMenuItem
            // 
            this.createCopyOfSelectedToolStripMenuItem.Name = "createCopyOfSelectedToolStripMenuItem";
            this.createCopyOfSelectedToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
            this.createCopyOfSelectedToolStripMenuItem.Text = "Create copy of selected";
            this.createCopyOfSelectedToolStripMenuItem.Click += new System.EventHandler(this.createCopyOfSelectedToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(197, 6);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectToolToolStripMenuItem,
            this.moveToolToolStripMenuItem,
            this.rotateToolToolStripMenuItem,
            this.scaleToolToolStripMenuItem,
            this.deleteObjectToolStripMenuItem,
            this.toolStripSeparator6,
            this.objectPropertiesToolStripMenuItem,
            this.collisionCheckForBodiesToolStripMenuItem,
            this.updateStaticCollisionToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.editToolStripMenuItem.Text = "Edit";
            // 
            // selectToolToolStripMenuItem
            // 
            this.selectToolToolStripMenuItem.Name = "selectToolToolStripMenuItem";
            this.selectToolToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.selectToolToolStripMenuItem.Text = "Select tool";
            this.selectToolToolStripMenuItem.Click += new System.EventHandler(this.SelectClicked);
            // 
            // moveToolToolStripMenuItem
            // 
            this.moveToolToolStripMenuItem.Name = "moveToolToolStripMenuItem";
            this.moveToolToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.moveToolToolStripMenuItem.Text = "Move tool";
            this.moveToolToolStripMenuItem.Click += new System.EventHandler(this.MoveClicked);
            // 
            // rotateToolToolStripMenuItem
            // 
            this.rotateToolToolStripMenuItem.Name = "rotateToolToolStripMenuItem";
            this.rotateToolToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.rotateToolToolStripMenuItem.Text = "Rotate tool";
            this.rotateToolToolStripMenuItem.Click += new System.EventHandler(this.RotateClicked);
            // 
            // scaleToolToolStripMenuItem
            // 
            this.scaleToolToolStripMenuItem.Name = "scaleToolToolStripMenuItem";
            this.scaleToolToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.scaleToolToolStripMenuItem.Text = "Scale tool";
            this.scaleToolToolStripMenuItem.Click += new System.EventHandler(this.ScaleClicked);
            // 
            // deleteObjectToolStripMenuItem
            // 
            this.deleteObjectToolStripMenuItem.Name = "deleteObjectToolStripMenuItem";
            this.deleteObjectToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.deleteObjectToolStripMenuItem.Text = "Delete object";
            this.deleteObjectToolStripMenuItem.Click += new System.EventHandler(this.toolStripDropDownButtonDelete_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(210, 6);
            // 
            // objectPropertiesToolStripMenuItem
            // 
            this.objectPropertiesToolStripMenuItem.Name = "objectPropertiesToolStripMenuItem";
            this.objectPropertiesToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.objectPropertiesToolStripMenuItem.Text = "Object properties";
            this.objectPropertiesToolStripMenuItem.Click += new System.EventHandler(this.objectPropertiesToolStripMenuItem_Click);
            // 
            // collisionCheckForBodiesToolStripMenuItem
            // 
            this.collisionCheckForBodiesToolStripMenuItem.Checked = true;
            this.collisionCheckForBodiesToolStripMenuItem.CheckOnClick = true;
            this.collisionCheckForBodiesToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.collisionCheckForBodiesToolStripMenuItem.Name = "collisionCheckForBodiesToolStripMenuItem";
            this.collisionCheckForBodiesToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.collisionCheckForBodiesToolStripMenuItem.Text = "Collision check for bodies";
            this.collisionCheckForBodiesToolStripMenuItem.ToolTipText = "If enabled, collision checks will be used when moving / rotating physical body";
            this.collisionCheckForBodiesToolStripMenuItem.CheckedChanged += new System.EventHandler(this.CollisionCheckChange);
            // 
            // updateStaticCollisionToolStripMenuItem
            // 
            this.updateStaticCollisionToolStripMenuItem.Checked = true;
            this.updateStaticCollisionToolStripMenuItem.CheckOnClick = true;
            this.updateStaticCollisionToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.updateStaticCollisionToolStripMenuItem.Name = "updateStaticCollisionToolStripMenuItem";
            this.updateStaticCollisionToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.updateStaticCollisionToolStripMenuItem.Text = "Auto update static collision";
            this.updateStaticCollisionToolStripMenuItem.ToolTipText = "If enabled, static collisions will be updated with each movement / rotation of st" +
                "atic collision objects. If false, static collisions will be invalid and must be " +
                "recalculated.";
            this.updateStaticCollisionToolStripMenuItem.CheckedChanged += new System.EventHandler(this.StaticUpdateChanged);
            // 
            // sceneToolStripMenuItem
            // 
            this.sceneToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sceneBrowserToolStripMenuItem,
            this.sceneSettingsToolStripMenuItem,
            this.sceneInfoToolStripMenuItem,
            this.recalculateStaticCollisionsToolStripMenuItem});
            this.sceneToolStripMenuItem.Name = "sceneToolStripMenuItem";
            this.sceneToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.sceneToolStripMenuItem.Text = "Scene";
            // 
            // sceneBrowserToolStripMenuItem
            // 
            this.sceneBrowserToolStripMenuItem.Name = "sceneBrowserToolStripMenuItem";
            this.sceneBrowserToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.sceneBrowserToolStripMenuItem.Text = "Scene browser";
            this.sceneBrowserToolStripMenuItem.Click += new System.EventHandler(this.sceneBrowserToolStripMenuItem_Click);
            // 
            // sceneSettingsToolStripMenuItem
            // 
            this.sceneSettingsToolStripMenuItem.Name = "sceneSettingsToolStripMenuItem";
            this.sceneSettingsToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.sceneSettingsToolStripMenuItem.Text = "Scene settings";
            this.sceneSettingsToolStripMenuItem.Click += new System.EventHandler(this.sceneSettingsToolStripMenuItem_Click);
            // 
            // sceneInfoToolStripMenuItem
            // 
            this.sceneInfoToolStripMenuItem.Name = "sceneInfoToolStripMenuItem";
            this.sceneInfoToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.sceneInfoToolStripMenuItem.Text = "Scene info";
            this.sceneInfoToolStripMenuItem.Click += new System.EventHandler(this.sceneInfoToolStripMenuItem_Click);
            // 
            // recalculateStaticCollisionsToolStripMenuItem
            // 
            this.recalculateStaticCollisionsToolStripMenuItem.Enabled = false;
            this.recalculateStaticCollisionsToolStripMenuItem.Name = "recalculateStaticCollisionsToolStripMenuItem";
            this.recalculateStaticCollisionsToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.recalculateStaticCollisionsToolStripMenuItem.Text = "Recalculate static collisions";
            this.recalculateStaticCollisionsToolStripMenuItem.Click += new System.EventHandler(this.recalculateStaticCollisionsToolStripMenuItem_Click);
            // 
            // pluginsToolStripMenuItem
            // 
            this.pluginsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.materialEditorToolStripMenuItem,
            this.physicalSceneToolStripMenuItem,
            this.gridControlToolStripMenuItem});
            this.pluginsToolStripMenuItem.Name = "pluginsToolStripMenuItem";
            this.pluginsToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.pluginsToolStripMenuItem.Text = "Tools";
            // 
            // materialEditorToolStripMenuItem
            // 
            this.materialEditorToolStripMenuItem.Name = "materialEditorToolStripMenuItem";
            this.materialEditorToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.materialEditorToolStripMenuItem.Text = "Material Editor";
            this.materialEditorToolStripMenuItem.Click += new System.EventHandler(this.materialEditorToolStripMenuItem_Click);
            // 
            // physicalSceneToolStripMenuItem
            // 
            this.physicalSceneToolStripMenuItem.Name = "physicalSceneToolStripMenuItem";
            this.physicalSceneToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.physicalSceneToolStripMenuItem.Text = "Physical Scene";
            this.physicalSceneToolStripMenuItem.Click += new System.EventHandler(this.physicalSceneToolStripMenuItem_Click);
            // 
            // gridControlToolStripMenuItem
            // 
            this.gridControlToolStripMenuItem.Name = "gridControlToolStripMenuItem";
            this.gridControlToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.gridControlToolStripMenuItem.Text = "Grid control";
            this.gridControlToolStripMenuItem.Click += new System.EventHandler(this.gridControlToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewSettingsToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // viewSettingsToolStripMenuItem
            // 
            this.viewSettingsToolStripMenuItem.Name = "viewSettingsToolStripMenuItem";
            this.viewSettingsToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.viewSettingsToolStripMenuItem.Text = "ViewSettings";
            this.viewSettingsToolStripMenuItem.Click += new System.EventHandler(this.viewSettingsToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSelectButton,
            this.toolStripSplitButtonMove,
            this.toolStripSplitButtonRotate,
            this.toolStripSplitButtonScale,
            this.toolStripDropDownButtonLink,
            this.toolStripDropDownButtonCopy,
            this.toolStripDropDownButtonDelete,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 722);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1284, 22);
            this.statusStrip1.TabIndex = 15;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripSelectButton
            // 
            this.toolStripSelectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSelectButton.Image = global::SymeNia.Properties.Resources.SelectIcon1;
            this.toolStripSelectButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSelectButton.Name = "toolStripSelectButton";
            this.toolStripSelectButton.ShowDropDownArrow = false;
            this.toolStripSelectButton.Size = new System.Drawing.Size(20, 20);
            this.toolStripSelectButton.Text = "Select item";
            this.toolStripSelectButton.Click += new System.EventHandler(this.SelectClicked);
            // 
            // toolStripSplitButtonMove
            // 
            this.toolStripSplitButtonMove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonMove.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MoveGizmoInLocal});
            this.toolStripSplitButtonMove.Image = global::SymeNia.Properties.Resources.MoveIcon1;
            this.toolStripSplitButtonMove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonMove.Name = "toolStripSplitButtonMove";
            this.toolStripSplitButtonMove.Size = new System.Drawing.Size(32, 20);
            this.toolStripSplitButtonMove.Text = "toolStripSplitButton2";
            this.toolStripSplitButtonMove.ButtonClick += new System.EventHandler(this.MoveClicked);
            // 
            // MoveGizmoInLocal
            // 
            this.MoveGizmoInLocal.CheckOnClick = true;
            this.MoveGizmoInLocal.Name = "MoveGizmoInLocal";
            this.MoveGizmoInLocal.Size = new System.Drawing.Size(183, 22);
            this.MoveGizmoInLocal.Text = "In Local Coordinates";
            this.MoveGizmoInLocal.CheckedChanged += new System.EventHandler(this.MoviGizmoLocalCheckChange);
            // 
            // toolStripSplitButtonRotate
            // 
            this.toolStripSplitButtonRotate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonRotate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rotateInLocalMenuItem});
            this.toolStripSplitButtonRotate.Image = global::SymeNia.Properties.Resources.RotateIcon1;
            this.toolStripSplitButtonRotate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonRotate.Name = "toolStripSplitButtonRotate";
            this.toolStripSplitButtonRotate.Size = new System.Drawing.Size(32, 20);
            this.toolStripSplitButtonRotate.Text = "toolStripSplitButton3";
            this.toolStripSplitButtonRotate.ButtonClick += new System.EventHandler(this.RotateClicked);
            // 
            // rotateInLocalMenuItem
            // 
            this.rotateInLocalMenuItem.Checked = true;
            this.rotateInLocalMenuItem.CheckOnClick = true;
            this.rotateInLocalMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.rotateInLocalMenuItem.Name = "rotateInLocalMenuItem";
            this.rotateInLocalMenuItem.Size = new System.Drawing.Size(159, 22);
            this.rotateInLocalMenuItem.Text = "In Local Coords";
            this.rotateInLocalMenuItem.CheckedChanged += new System.EventHandler(this.RotateLocalCoordsChecked);
            // 
            // toolStripSplitButtonScale
            // 
            this.toolStripSplitButtonScale.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButtonScale.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uniformScaleToolStripMenuItem1});
            this.toolStripSplitButtonScale.Image = global::SymeNia.Properties.Resources.ScaleIcon1;
            this.toolStripSplitButtonScale.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButtonScale.Name = "toolStripSplitButtonScale";
            this.toolStripSplitButtonScale.Size = new System.Drawing.Size(32, 20);
            this.toolStripSplitButtonScale.Text = "Scaletools";
            this.toolStripSplitButtonScale.Click += new System.EventHandler(this.ScaleClicked);
            // 
            // uniformScaleToolStripMenuItem1
            // 
            this.uniformScaleToolStripMenuItem1.Checked = true;
            this.uniformScaleToolStripMenuItem1.CheckOnClick = true;
            this.uniformScaleToolStripMenuItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uniformScaleToolStripMenuItem1.Name = "uniformScaleToolStripMenuItem1";
            this.uniformScaleToolStripMenuItem1.Size = new System.Drawing.Size(147, 22);
            this.uniformScaleToolStripMenuItem1.Text = "UniformScale";
            this.uniformScaleToolStripMenuItem1.CheckedChanged += new System.EventHandler(this.UniformScaleChecked);
            // 
            // toolStripDropDownButtonLink
            // 
            this.toolStripDropDownButtonLink.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonLink.Enabled = false;
            this.toolStripDropDownButtonLink.Image = global::SymeNia.Properties.Resources.LinkIco;
            this.toolStripDropDownButtonLink.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonLink.Name = "toolStripDropDownButtonLink";
            this.toolStripDropDownButtonLink.ShowDropDownArrow = false;
            this.toolStripDropDownButtonLink.Size = new System.Drawing.Size(20, 20);
            this.toolStripDropDownButtonLink.Text = "toolStripDropDownButton2";
            this.toolStripDropDownButtonLink.Click += new System.EventHandler(this.toolStripDropDownButtonLink_Click);
            // 
            // toolStripDropDownButtonCopy
            // 
            this.toolStripDropDownButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonCopy.Enabled = false;
            this.toolStripDropDownButtonCopy.Image = global::SymeNia.Properties.Resources.CopyIco;
            this.toolStripDropDownButtonCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonCopy.Name = "toolStripDropDownButtonCopy";
            this.toolStripDropDownButtonCopy.ShowDropDownArrow = false;
            this.toolStripDropDownButtonCopy.Size = new System.Drawing.Size(20, 20);
            this.toolStripDropDownButtonCopy.Text = "toolStripDropDownButton2";
            this.toolStripDropDownButtonCopy.Click += new System.EventHandler(this.toolStripDropDownButtonCopy_Click);
            // 
            // toolStripDropDownButtonDelete
            // 
            this.toolStripDropDownButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButtonDelete.Enabled = false;
            this.toolStripDropDownButtonDelete.Image = global::SymeNia.Properties.Resources.DeleteIco;
            this.toolStripDropDownButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonDelete.Name = "toolStripDropDownButtonDelete";
            this.toolStripDropDownButtonDelete.ShowDropDownArrow = false;
            this.toolStripDropDownButtonDelete.Size = new System.Drawing.Size(20, 20);
            this.toolStripDropDownButtonDelete.Text = "toolStripDropDownButton2";
            this.toolStripDropDownButtonDelete.Click += new System.EventHandler(this.toolStripDropDownButtonDelete_Click);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(50, 17);
            this.toolStripStatusLabel1.Text = "Ready...";
            // 
            // topToolStrip1
            // 
            this.topToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonSave,
            this.toolStripButtonLoadScene,
            this.toolStripSeparator1,
            this.toolStripButtonStartScene,
            this.toolStripButtonSimStep,
            this.toolStripButtonStopScene,
            this.toolStripSeparator2,
            this.toolStripButtonSaveScreenshot,
            this.toolStripButtonStartRecord,
            this.toolStripButtonStopRecord});
            this.topToolStrip1.Location = new System.Drawing.Point(0, 24);
            this.topToolStrip1.Name = "topToolStrip1";
            this.topToolStrip1.Size = new System.Drawing.Size(1284, 25);
            this.topToolStrip1.TabIndex = 16;
            this.topToolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonNew
            // 
            this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNew.Image = global::SymeNia.Properties.Resources.NewFileIcon1;
            this.toolStripButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonNew.Text = "Newscene";
            this.toolStripButtonNew.Click += new System.EventHandler(this.newSceneToolStripMenuItem_Click);
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSave.Image = global::SymeNia.Properties.Resources.SaveFileIcon1;
            this.toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSave.Text = "Save scene";
            this.toolStripButtonSave.Click += new System.EventHandler(this.saveSceneToolStripMenuItem_Click);
            // 
            // toolStripButtonLoadScene
            // 
            this.toolStripButtonLoadScene.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLoadScene.Image = global::SymeNia.Properties.Resources.LoadFileIcon1;
            this.toolStripButtonLoadScene.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonLoadScene.Name = "toolStripButtonLoadScene";
            this.toolStripButtonLoadScene.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonLoadScene.Text = "Load scene";
            this.toolStripButtonLoadScene.Click += new System.EventHandler(this.loadSceneToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonStartScene
            // 
            this.toolStripButtonStartScene.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStartScene.Image = global::SymeNia.Properties.Resources.StartSimIco1;
            this.toolStripButtonStartScene.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonStartScene.Name = "toolStripButtonStartScene";
            this.toolStripButtonStartScene.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonStartScene.Text = "Start Scene";
            this.toolStripButtonStartScene.Click += new System.EventHandler(this.toolStripButtonStartScene_Click);
            // 
            // toolStripButtonSimStep
            // 
            this.toolStripButtonSimStep.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSimStep.Image = global::SymeNia.Properties.Resources.StepSimIco;
            this.toolStripButtonSimStep.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSimStep.Name = "toolStripButtonSimStep";
            this.toolStripButtonSimStep.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSimStep.Text = "toolStripButton1";
            this.toolStripButtonSimStep.Click += new System.EventHandler(this.toolStripButtonSimStep_Click);
            // 
            // toolStripButtonStopScene
            // 
            this.toolStripButtonStopScene.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStopScene.Image = global::SymeNia.Properties.Resources.PauseIcon1;
            this.toolStripButtonStopScene.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonStopScene.Name = "toolStripButtonStopScene";
            this.toolStripButtonStopScene.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonStopScene.Text = "toolStripButton1";
            this.toolStripButtonStopScene.Click += new System.EventHandler(this.toolStripButtonStopScene_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonSaveScreenshot
            // 
            this.toolStripButtonSaveScreenshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveScreenshot.Image = global::SymeNia.Properties.Resources.ScreenshotIco1;
            this.toolStripButtonSaveScreenshot.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSaveScreenshot.Name = "toolStripButtonSaveScreenshot";
            this.toolStripButtonSaveScreenshot.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonSaveScreenshot.Text = "Save screenshot";
            this.toolStripButtonSaveScreenshot.Click += new System.EventHandler(this.SaveScreenshot);
            // 
            // toolStripButtonStartRecord
            // 
            this.toolStripButtonStartRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStartRecord.Image = global::SymeNia.Properties.Resources.RecordIco;
            this.toolStripButtonStartRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonStartRecord.Name = "toolStripButtonStartRecord";
            this.toolStripButtonStartRecord.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonStartRecord.Text = "toolStripButton1";
            this.toolStripButtonStartRecord.Click += new System.EventHandler(this.toolStripButtonStartRecord_Click);
            // 
            // toolStripButtonStopRecord
            // 
            this.toolStripButtonStopRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStopRecord.Enabled = false;
            this.toolStripButtonStopRecord.Image = global::SymeNia.Properties.Resources.RecordStopIco;
            this.toolStripButtonStopRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonStopRecord.Name = "toolStripButtonStopRecord";
            this.toolStripButtonStopRecord.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonStopRecord.Text = "toolStripButton1";
            this.toolStripButtonStopRecord.Click += new System.EventHandler(this.toolStripButtonStopRecord_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 17;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(40, 13);
            this.label3.TabIndex = 18;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(49, 13);
            this.label4.TabIndex = 19;
            // 
            // button17
            // 
            this.button17.Location = new System.Drawing.Point(13, 113);
            this.button17.Name = "button17";
            this.button17.Size = new System.Drawing.Size(75, 23);
            this.button17.TabIndex = 20;
            this.button17.Text = "Advanced";
            this.button17.UseVisualStyleBackColor = true;
            // 
            // textBox14
            // 
            this.textBox14.Location = new System.Drawing.Point(13, 12);
            this.textBox14.Name = "textBox14";
            this.textBox14.Size = new System.Drawing.Size(97, 20);
            this.textBox14.TabIndex = 21;
            // 
            // button13
            // 
            this.button13.BackColor = System.Drawing.SystemColors.MenuHighlight;
            this.button13.Location = new System.Drawing.Point(83, 63);
            this.button13.Name = "button13";
            this.button13.Size = new System.Drawing.Size(27, 17);
            this.button13.TabIndex = 25;
            this.button13.UseVisualStyleBackColor = false;
            // 
            // button12
            // 
            this.button12.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.button12.Location = new System.Drawing.Point(83, 40);
            this.button12.Name = "button12";
            this.button12.Size = new System.Drawing.Size(27, 17);
            this.button12.TabIndex = 26;
            this.button12.UseVisualStyleBackColor = false;
            // 
            // button9
            // 
            this.button9.BackColor = System.Drawing.SystemColors.Info;
            this.button9.Location = new System.Drawing.Point(83, 88);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(27, 17);
            this.button9.TabIndex = 27;
            this.button9.UseVisualStyleBackColor = false;
            // 
            // button19
            // 
            this.button19.Location = new System.Drawing.Point(13, 71);
            this.button19.Name = "button19";
            this.button19.Size = new System.Drawing.Size(75, 23);
            this.button19.TabIndex = 20;
            this.button19.Text = "Advanced";
            this.button19.UseVisualStyleBackColor = true;
            // 
            // textBox15
            // 
            this.textBox15.Location = new System.Drawing.Point(13, 12);
            this.textBox15.Name = "textBox15";
            this.textBox15.Size = new System.Drawing.Size(97, 20);
            this.textBox15.TabIndex = 21;
            // 
            // groupBox8
            // 
            this.groupBox8.Location = new System.Drawing.Point(121, 10);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(105, 84);
            this.groupBox8.TabIndex = 22;
            this.groupBox8.TabStop = false;
            // 
            // radioButton18
            // 
            this.radioButton18.AutoSize = true;
            this.radioButton18.Location = new System.Drawing.Point(10, 25);
            this.radioButton18.Name = "radioButton18";
            this.radioButton18.Size = new System.Drawing.Size(83, 17);
            this.radioButton18.TabIndex = 2;
            this.radioButton18.TabStop = true;
            this.radioButton18.Text = "Monoscopic";
            this.radioButton18.UseVisualStyleBackColor = true;
            // 
            // radioButton17
            // 
            this.radioButton17.AutoSize = true;
            this.radioButton17.Location = new System.Drawing.Point(10, 44);
            this.radioButton17.Name = "radioButton17";
            this.radioButton17.Size = new System.Drawing.Size(87, 17);
            this.radioButton17.TabIndex = 3;
            this.radioButton17.TabStop = true;
            this.radioButton17.Text = "Stereoscopic";
            this.radioButton17.UseVisualStyleBackColor = true;
            // 
            // radioButton16
            // 
            this.radioButton16.AutoSize = true;
            this.radioButton16.Location = new System.Drawing.Point(10, 61);
            this.radioButton16.Name = "radioButton16";
            this.radioButton16.Size = new System.Drawing.Size(92, 17);
            this.radioButton16.TabIndex = 4;
            this.radioButton16.TabStop = true;
            this.radioButton16.Text = "Laser scanner";
            this.radioButton16.UseVisualStyleBackColor = true;
            // 
            // openFileDialogScene
            // 
            this.openFileDialogScene.Filter = "VSB files|*.vsb";
            this.openFileDialogScene.RestoreDirectory = true;
            this.openFileDialogScene.Title = "Open Scene File";
            // 
            // saveFileDialogScene
            // 
            this.saveFileDialogScene.DefaultExt = "vsb";
            this.saveFileDialogScene.Filter = "VSB files|*.vsb";
            this.saveFileDialogScene.RestoreDirectory = true;
            this.saveFileDialogScene.Title = "Save scene file";
            // 
            // saveFileDialogScreenShot
            // 
            this.saveFileDialogScreenShot.DefaultExt = "vsb";
            this.saveFileDialogScreenShot.Filter = "All Image files|*.jpg;*.bmp;*.png|Jpeg file|*.jpg|PNG file|*.png|BMP file|*.bmp";
            this.saveFileDialogScreenShot.RestoreDirectory = true;
            this.saveFileDialogScreenShot.Title = "Save screenshot";
            // 
            // folderBrowserDialogVideoGrabb
            // 
            this.folderBrowserDialogVideoGrabb.Description = resources.GetString("folderBrowserDialogVideoGrabb.Description");
            this.folderBrowserDialogVideoGrabb.RootFolder = System.Environment.SpecialFolder.Desktop;
            // 
            // openFileDialogImport
            // 
            this.openFileDialogImport.Filter = "Lightware OBJ|*.obj";
            this.openFileDialogImport.RestoreDirectory = true;
            this.openFileDialogImport.Title = "Choose model for importing";
            // 
            // MainBuilderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1284, 744);
            this.Controls.Add(this.MainSplitWin);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.topToolStrip1);
            this.Controls.Add(this.MyMainMenuStrip);
            this.Name = "MainBuilderForm";
            this.Text = "VisimBox Builder";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ShutDown);
            this.Load += new System.EventHandler(this.Startup);
            this.MainSplitWin.Panel1.ResumeLayout(false);
            this.MainSplitWin.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MainSplitWin)).EndInit();
            this.MainSplitWin.ResumeLayout(false);
            this.ToolSplitCont.Panel1.ResumeLayout(false);
            this.ToolSplitCont.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ToolSplitCont)).EndInit();
            this.ToolSplitCont.ResumeLayout(false);
            this.tabTools.ResumeLayout(false);
            this.CamPage1.ResumeLayout(false);
            this.CamPage1.PerformLayout();
            this.tabPagePhysical.ResumeLayout(false);
            this.SceneBrowsetabPage.ResumeLayout(false);
            this.ObjectPropsPage.ResumeLayout(false);
            this.NewObjecttabPage.ResumeLayout(false);
            this.ViewSettabPage1.ResumeLayout(false);
            this.tabPageMaterials.ResumeLayout(false);
            this.ConsolePanel.ResumeLayout(false);
            this.MyMainMenuStrip.ResumeLayout(false);
            this.MyMainMenuStrip.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.topToolStrip1.ResumeLayout(false);
            this.topToolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.SplitContainer MainSplitWin;
        private VisimBoxControl.VisimBoxControl RenderWindow;
        private System.Windows.Forms.SplitContainer ToolSplitCont;
        private System.Windows.Forms.TabControl tabTools;
        private System.Windows.Forms.TabPage CamPage1;
        private System.Windows.Forms.Button buttonCameraRefresh;
        private System.Windows.Forms.TextBox textBoxSpeed;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.TextBox textBoxCameraRot;
        private System.Windows.Forms.TextBox textBoxCameraPos;
        private System.Windows.Forms.Button buttonCamMoveDown;
        private System.Windows.Forms.Button buttonCamMoveUp;
        private System.Windows.Forms.Button buttonCamMoveLeft;
        private System.Windows.Forms.Button buttonCamMoveRight;
        private System.Windows.Forms.Button buttonCamLookDown;
        private System.Windows.Forms.Button buttonCamLookUp;
        private System.Windows.Forms.Button buttonCameraRollRight;
        private System.Windows.Forms.Button buttonCameraRollLeft;
        private System.Windows.Forms.Button buttonCamLookLeft;
        private System.Windows.Forms.Button buttonCamLookRight;
        private System.Windows.Forms.Button buttonCameraBackWard;
        private System.Windows.Forms.Button buttonCamForward;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxCameras;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tabPagePhysical;
        private PhysControl physControl1;
        private System.Windows.Forms.TabPage tabPageGrid;
        private System.Windows.Forms.TabPage SceneBrowsetabPage;
        private SceneBrowser sceneBrowser;
        private System.Windows.Forms.TabPage ObjectPropsPage;
        private ObjectProperties objectProperties;
        private System.Windows.Forms.TabPage NewObjecttabPage;
        private CreateObjectBrowser createObjectBrowser1;
        private System.Windows.Forms.TabPage ViewSettabPage1;
        private VisibilitySettings visibilitySettings1;
        private System.Windows.Forms.TabPage tabPageMaterials;
        private System.Windows.Forms.Button buttonRefreshMaterials;
        private System.Windows.Forms.PropertyGrid propertyGridMaterial;
        private System.Windows.Forms.ComboBox comboBoxMaterials;
        private System.Windows.Forms.Button buttonStartManEditor;
        private System.Windows.Forms.TabPage tabPageLights;
        private System.Windows.Forms.Panel ConsolePanel;
        private System.Windows.Forms.RichTextBox ConsoleLine;
        private System.Windows.Forms.RichTextBox ConsoleWindow;
        private System.Windows.Forms.MenuStrip MyMainMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newSceneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSceneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadSceneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reloadToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem importSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveScreenshotToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveScreenshotAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startSavingVideoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopSavingVideoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem setVideoGrabbingDirectoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem lookAtSelectedObjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem teleportToSelectedObjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newObjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createCopyOfSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectToolToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveToolToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rotateToolToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scaleToolToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteObjectToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem objectPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem collisionCheckForBodiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateStaticCollisionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sceneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sceneBrowserToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sceneSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sceneInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recalculateStaticCollisionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pluginsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem materialEditorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem physicalSceneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gridControlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripSelectButton;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonMove;
        private System.Windows.Forms.ToolStripMenuItem MoveGizmoInLocal;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonRotate;
        private System.Windows.Forms.ToolStripMenuItem rotateInLocalMenuItem;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonScale;
        private System.Windows.Forms.ToolStripMenuItem uniformScaleToolStripMenuItem1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonLink;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonCopy;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonDelete;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStrip topToolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonNew;
        private System.Windows.Forms.ToolStripButton toolStripButtonSave;
        private System.Windows.Forms.ToolStripButton toolStripButtonLoadScene;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonStartScene;
        private System.Windows.Forms.ToolStripButton toolStripButtonSimStep;
        private System.Windows.Forms.ToolStripButton toolStripButtonStopScene;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveScreenshot;
        private System.Windows.Forms.ToolStripButton toolStripButtonStartRecord;
        private System.Windows.Forms.ToolStripButton toolStripButtonStopRecord;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button button17;
        private System.Windows.Forms.TextBox textBox14;
        private System.Windows.Forms.Button button13;
        private System.Windows.Forms.Button button12;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button19;
        private System.Windows.Forms.TextBox textBox15;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.RadioButton radioButton18;
        private System.Windows.Forms.RadioButton radioButton17;
        private System.Windows.Forms.RadioButton radioButton16;
        private System.Windows.Forms.OpenFileDialog openFileDialogScene;
        private System.Windows.Forms.SaveFileDialog saveFileDialogScene;
        private System.Windows.Forms.SaveFileDialog saveFileDialogScreenShot;

        // we need one instance in gizmo construction
        VisimBox.Renderer.IRenderWindow RenWin;

        Gizmo CurrentGizmo;
        MoveGizmo MoveG;
        RotateGizmo RotateG;
        ScaleGizmo ScaleG;
        Gizmos.EditingGrid EditGrid;
        
        int mousex;
        int mousey;

        SymeNia.ObjectCreation.GridControl gridControl1;
        LightsBrowser lightsBrowser1;
        public MainSettings Settings
        {
            get { return _settings; }
        }
        protected MainSettings _settings = new MainSettings();

        private MaterialEditor matedit = null;

        private SceneBrowserDialog SceneBrowserDLG = null;

        public VisimBox.Scene.SceneRoot Scene
        {
            get { return VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene; }
        }

        public void SelectNode(VisimBox.Scene.Node newnode, bool switchtoproperties)
        {
            SelectedNode = newnode;
            if (switchtoproperties) tabTools.SelectedTab = ObjectPropsPage;
        }

        public void UpdateSceneChange()
        {
            sceneBrowser.UpdateScene();
            RefreshCameraList();
        }

        public VisimBox.Scene.Node SelectedNode
        {
            get { return _selectedNode; }
            set { 
                //Control changed
                if (_selectedNode != value)
                {
                    if (value != null)
                    {
                        VisimBox.Console.WriteLine("Selecting node " + value.Name);
                        //Enable tools
                        toolStripDropDownButtonDelete.Enabled = true;
                        toolStripDropDownButtonLink.Enabled = true;
                        toolStripDropDownButtonCopy.Enabled = true;
                    }
                    else
                    {
                        VisimBox.Console.WriteLine("Deselecting node.");
                        //Disable tools
                        toolStripDropDownButtonDelete.Enabled = false;
                        toolStripDropDownButtonLink.Enabled = false;
                        toolStripDropDownButtonCopy.Enabled = false;
                    }

                    //turn off bounding box rendering on previous node
                    VisimBox.Scene.RenderableNode rendernode = _selectedNode as VisimBox.Scene.RenderableNode;
                    if (rendernode != null)
                    {
                        rendernode.RenderBoundObject = false;
                    }

                    //update object properties panels
                    objectProperties.ChangeNode(value);

                    _selectedNode = value;

                    //turn on rendering on new node
                    rendernode = _selectedNode as VisimBox.Scene.RenderableNode;
                    if (rendernode != null)
                    {
                        rendernode.RenderBoundObject = true;
                    }

                    if(value == null)
                    {
                        //deselect gizmo if no node is selected
                        CurrentGizmo = null;
                    }

                    //look for callbacks
                    if (SelectedNodeChanged != null)
                    {
                        SelectedNodeChanged();
                    }
                }
            }
        }
        protected VisimBox.Scene.Node _selectedNode = null;

        public string SelectedMaterial
        {
            get { return _SelectedMaterial; }
            set { 
                //control changed
                if (_SelectedMaterial == value)
                    return;

                VisimBox.Console.WriteLine("Selecting material " + value);

                _SelectedMaterial = value;

                //look for callbacks
                if (SelectedMaterialChanged != null)
                {
                    SelectedMaterialChanged();
                }

                if (_SelectedMaterial != null)
                {
                    propertyGridMaterial.SelectedObject = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MaterialMan[_SelectedMaterial];
                }
                else
                {
                    propertyGridMaterial.SelectedObject = null;
                }
            }
        }
        protected string _SelectedMaterial = null;

        public bool SceneChanged
        {
            get { return _SceneChanged; }
            set { _SceneChanged = value; }
        }
        bool _SceneChanged = false;

        public bool StaticCollisionInvalid
        {
            get { return _StaticCollisionInvalid; }
            set { _StaticCollisionInvalid = value;
                  recalculateStaticCollisionsToolStripMenuItem.Enabled = value;
            }
        }
        protected bool _StaticCollisionInvalid = false;

        private float movementspeed = 0.5f;
        private VisiMath.Geometry.Ray PickingRay = new VisiMath.Geometry.Ray();

        protected VisimBox.Renderer.RendererEventArgs renargs = new VisimBox.Renderer.RendererEventArgs(null, null, null, ulong.MaxValue);

        //Keyboard zaznamy
        private bool keyW = false;
        private bool keyA = false;
        private bool keyS = false;
        private bool keyD = false;
        private bool keyR = false;
        private bool keyF = false;
        private bool keyQ = false;
        private bool keyE = false;

        int ConsoleCharLimit = 4096;

        int GrabbedFrames = 0;

        bool videograbbing = false;
        public MainBuilderForm()
        {
            InitializeComponent();
        }
        
        public void WriteConsoleLine(string line)
        {
            string CompleteLine = String.Format("{0}{1}\n", ConsoleWindow.Text, line);

            if (CompleteLine.Length > ConsoleCharLimit)
            {
                CompleteLine = CompleteLine.Substring(500);
            }
            ConsoleWindow.Text = CompleteLine;
            ConsoleWindow.SelectionStart = ConsoleWindow.Text.Length;
            ConsoleWindow.ScrollToCaret();

            ConsoleWindow.Refresh();
        }

        private void Instance_OnWriteDebugLine(string line)
        {
            WriteConsoleLine(line);
        }

        private void Instance_OnWriteLine(string line)
        {
            WriteConsoleLine(line);
        }

        private void StealObjects(System.Windows.Forms.TreeNode treenode, ToolStripMenuItem menuitem)
        {
            CreateNewItem ni = treenode as CreateNewItem;
            if (ni != null)
            {
                CreateNewItemToolStrip crt = new CreateNewItemToolStrip(ni.Name, ni);

                menuitem.DropDownItems.Add(crt);
                menuitem = crt;
            }

            if (treenode == null || treenode.Nodes == null) return;

            foreach (System.Windows.Forms.TreeNode n in treenode.Nodes)
            {
                StealObjects(n, menuitem);
            }
        }
        private void Startup(object sender, EventArgs e)
        {
            //design check
            if (this.DesignMode)
                return;

            //Gizmos creation
            MoveG = new MoveGizmo(this);
            RotateG = new RotateGizmo(this);
            ScaleG = new ScaleGizmo(this);

            //Select selector gizmo
            CurrentGizmo = null;

            RenWin = RenderWindow;
            //start logging
            VisimBox.Singleton<VisimBox.Console>.Instance.OnWriteLine +=new VisimBox.Console.ConsoleCallback(Instance_OnWriteLine);
            VisimBox.Singleton<VisimBox.Console>.Instance.OnWriteDebugLine +=new VisimBox.Console.ConsoleCallback(Instance_OnWriteDebugLine);

            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Initialize(new VisimBox.Renderer.RenderContextSettings(RenderWindow));

            //make sure we have new scene
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.NewScene();

            //init simulation
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Running = true;

            //enable fps render
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext.ShowFPS = true;

            createObjectBrowser1.Init(this);
            foreach (System.Windows.Forms.TreeNode nd in createObjectBrowser1.ObjectTree.Nodes)
            {
                StealObjects(nd, newObjectToolStripMenuItem);
            }

            //scene browser initialization
            sceneBrowser.Init(this);
            objectProperties.Init(this);

            if (RenWin.RenderContext.MainCamera == null)
                RenWin.RenderContext.MainCamera = RenWin.RenderContext.CreateDefaultCamera();

            UpdateSceneChange();

            Application.Idle += new EventHandler(Application_Idle);

            textBoxSpeed.Text = movementspeed.ToString();

            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Running = true;

            BackgGroundTimer = new Timer();
            BackgGroundTimer.Interval = 1000;
            BackgGroundTimer.Tick += new EventHandler(BackgGroundTimer_Tick);
            BackgGroundTimer.Start();

            EditGrid = new Gizmos.EditingGrid();
            EditGrid.Init(this);

            gridControl1 = new SymeNia.ObjectCreation.GridControl();
            gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            gridControl1.Location = new System.Drawing.Point(3, 3);
            gridControl1.Name = "gridControl1";
            gridControl1.Size = new System.Drawing.Size(407, 380);
            gridControl1.TabIndex = 0;

            gridControl1.Init(this,EditGrid);
            tabPageGrid.Controls.Add(gridControl1);

            lightsBrowser1 = new LightsBrowser();
            lightsBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            lightsBrowser1.Location = new System.Drawing.Point(3, 3);
            lightsBrowser1.Name = "lightsBrowser1";
            lightsBrowser1.Size = new System.Drawing.Size(407, 380);
            lightsBrowser1.TabIndex = 0;

            tabPageLights.Controls.Add(lightsBrowser1);

            lightsBrowser1.Init(this);
            RefreshMaterialList();

            VisimBox.Console.WriteLine("Simulation builder initialized.");
        }
        
        Timer BackgGroundTimer;

        void BackgGroundTimer_Tick(object sender, EventArgs e)
        {
            //we are busy with other things ...
            if (this.Focused) return;
            //update display, if change request happen
            RenderMainWindow();
        }

        void GizmoTimeTick()
        {
            //tick gizmos
            EditGrid.TimeTick();

            VisimBox.Renderer.ICamera cam = RenWin.RenderContext.MainCamera;

            //no picking for us
            if (cam == null) return;

            //creates clicking ray
            //cam should create picking ray for us based on screen pos
            if (!cam.GetPickingRay(mousex, mousey, PickingRay)) return;
            
            //no gizmo selected
            if (CurrentGizmo == null) return;

            //we can't do anything with gizmos, no node was selected.
            if (SelectedNode == null) return;

            //send picking ray to gizmo for calculations so it can react on it ...
            CurrentGizmo.MouseHover(PickingRay);
        }

        //check system if simulator should process messages or simulate world
        bool IddleCheck()
        {
            //if there is no focus, somebody could run into trouble if we change values on background ...
            if (!this.ContainsFocus) return false;
            return VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.IsIdle();
        }

        //main simulation timer loop
        private void Application_Idle(object sender, EventArgs e)
        {
            VisimBox.Renderer.IRenderContext RenCont = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext;
            GizmoTimeTick();
            while (IddleCheck())
            {
                if (SimState != SimulationStateEnum.Stopped)
                {
                    float timestep = 0.05f;
                    switch (SimState)
                    {
                        case SimulationStateEnum.Running:
                            timestep = 0.05f;
                            break;
                        case SimulationStateEnum.SingleStep:
                            timestep = StepSize;
                            SimState = SimulationStateEnum.Stopped;
                            break;
                    }
                    VisimBox.Singleton<VisimBox.VisimEngine>.Instance.TimeTick(timestep);
                    physControl1.SimulationTime += timestep;
                }
                RenderMainWindow();

                //local variables for faster access
                VisiMath.Vector3 campos = new VisiMath.Vector3();
                float speed = movementspeed;
                bool WASD = false;

                //movement keyboard processing
                if (keyW == true) { campos.Add(speed, 0, 0); WASD = true; }
                if (keyS == true) { campos.Add(-speed, 0, 0); WASD = true; }

                if (keyA == true) { campos.Add(0, -speed, 0); WASD = true; }
                if (keyD == true) { campos.Add(0, speed, 0); WASD = true; }

                if (keyR == true) { campos.Add(0, 0, speed); WASD = true; }
                if (keyF == true) { campos.Add(0, 0, -speed); WASD = true; }

                if (keyQ == true) { RenWin.RenderContext.MainCamera.Roll(-0.1f * speed);UpdateCameraGui(); }
                if (keyE == true) { RenWin.RenderContext.MainCamera.Roll(0.1f * speed); UpdateCameraGui(); }
                
                if (WASD==true)
                {
                    MoveMainCamera(campos);
                }
            }
        }

        //shuts down program
        private void ShutDown(object sender, FormClosedEventArgs e)
        {
            if (!(matedit == null || matedit.IsDisposed))
            {
                matedit.Close();
                matedit.Dispose();
            }
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Close();
        }
        
        private void RenderMainWindow()
        {
            VisimBox.Renderer.IRenderContext RenCont = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext;

            RenCont.StartFrame();
            RenCont.RenderNodes(Scene);

            if (_selectedNode != null)
            {
                if (CurrentGizmo != null)
                    CurrentGizmo.Render(RenCont);
            }

            renargs.RC = RenCont;
            renargs.Renderer = RenCont.Renderer;

            EditGrid.Render(renargs);

            RenCont.EndFrame();

            if (videograbbing)
            {
                RenCont.SaveScreenShot(System.IO.Path.Combine(GrabbingPath, "video"+GrabbedFrames.ToString()+".png"),null);
                GrabbedFrames++;
            }
        }

        private void PaintWindow(object sender, PaintEventArgs e)
        {
            RenderMainWindow();
        }

        private void UpdateCameraGui()
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                VisiMath.Vector3 pos = RenWin.RenderContext.MainCamera.Position;
                VisiMath.Vector3 rot = RenWin.RenderContext.MainCamera.RPY;
                textBoxCameraPos.Text = String.Format("{0} : {1} : {2}", pos.X.ToString("F"), pos.Y.ToString("F"), pos.Z.ToString("F"));
                rot.X = VisiMath.MathTools.RadToDeg(rot.X);
                rot.Y = VisiMath.MathTools.RadToDeg(rot.Y);
                rot.Z = VisiMath.MathTools.RadToDeg(rot.Z);
                textBoxCameraRot.Text = String.Format("{0} : {1} : {2}", rot.X.ToString("F"), rot.Y.ToString("F"), rot.Z.ToString("F"));
            }
        }

        private void MoveMainCamera(VisiMath.Vector3 vec)
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                RenWin.RenderContext.MainCamera.MoveLocal(ref vec);
                UpdateCameraGui();
            }
        }

        private void buttonCameraRollLeft_Click(object sender, EventArgs e)
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                RenWin.RenderContext.MainCamera.Roll(VisiMath.MathTools.DegToRad(-1.0f));
            }
            UpdateCameraGui();
        }

        private void buttonCameraRollRight_Click(object sender, EventArgs e)
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                RenWin.RenderContext.MainCamera.Roll(VisiMath.MathTools.DegToRad(1.0f));
            }
            UpdateCameraGui();
        }

        private void buttonCamLookLeft_Click(object sender, EventArgs e)
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                RenWin.RenderContext.MainCamera.Pitch(VisiMath.MathTools.DegToRad(-1.0f));
            }
            UpdateCameraGui();
        }

        private void buttonCamLookRight_Click(object sender, EventArgs e)
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                RenWin.RenderContext.MainCamera.Pitch(VisiMath.MathTools.DegToRad(1.0f));
            }
            UpdateCameraGui();
        }

        private void buttonCamLookUp_Click(object sender, EventArgs e)
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                RenWin.RenderContext.MainCamera.Yaw(VisiMath.MathTools.DegToRad(1.0f));
            }
            UpdateCameraGui();
        }

        private void buttonCamLookDown_Click(object sender, EventArgs e)
        {
            if (RenWin.RenderContext.MainCamera != null)
            {
                RenWin.RenderContext.MainCamera.Yaw(VisiMath.MathTools.DegToRad(-1.0f));
            }
            UpdateCameraGui();
        }

        private void buttonCamForward_Click(object sender, EventArgs e)
        {
            MoveMainCamera (new VisiMath.Vector3(1,0,0));
        }

        private void buttonCameraBackWard_Click(object sender, EventArgs e)
        {
            MoveMainCamera(new VisiMath.Vector3(-1, 0, 0));
        }

        private void buttonCamMoveRight_Click(object sender, EventArgs e)
        {
            MoveMainCamera(new VisiMath.Vector3(0, 1, 0));
        }

        private void buttonCamMoveLeft_Click(object sender, EventArgs e)
        {
            MoveMainCamera(new VisiMath.Vector3(0, -1, 0));
        }

        private void buttonCamMoveUp_Click(object sender, EventArgs e)
        {
            MoveMainCamera(new VisiMath.Vector3(0, 0, 1));
        }

        private void buttonCamMoveDown_Click(object sender, EventArgs e)
        {
            MoveMainCamera(new VisiMath.Vector3(0, 0, -1));
        }
        
        private bool UpdatePickingRay()
        {
            VisimBox.Renderer.ICamera cam = RenWin.RenderContext.MainCamera;

            //no picking for us
            if (cam == null) return false;
            if (!cam.GetPickingRay(mousex, mousey, PickingRay)) return false;
            return true;
        }

        private void MouseMoving(object sender, MouseEventArgs e)
        {
            int dx = mousex - e.X;
            int dy = mousey - e.Y;

            mousex = e.X;
            mousey = e.Y;

            //right button is for rotation
            if (e.Button == MouseButtons.Right)
            {
                //is there any camera that we can rotate?
                if (RenWin.RenderContext.MainCamera != null)
                {
                    RenWin.RenderContext.MainCamera.Yaw(VisiMath.MathTools.DegToRad((float)(dy)));
                    RenWin.RenderContext.MainCamera.Pitch(VisiMath.MathTools.DegToRad((float)(-dx)));
                    UpdateCameraGui();
                }
            }

            //left button is for controls
            if (e.Button == MouseButtons.Left)
            {
                //no control in route
                if (SelectedNode == null) return;
                if (CurrentGizmo == null) return;

                if (!UpdatePickingRay()) return;

                CurrentGizmo.MouseMove(dx, dy,PickingRay);
            }
        }
        
        private void MouseIsDown(object sender, MouseEventArgs e)
        {
            //Save last position
            mousex = e.X;
            mousey = e.Y;

            //left button is for controls
            if (e.Button == MouseButtons.Left)
            {
                if (!UpdatePickingRay()) return;

                //no control in route
                if (SelectedNode == null) return;
                if (CurrentGizmo == null) return;

                CurrentGizmo.MouseDown(PickingRay);
            }
        }

        private void MouseIsUp(object sender, MouseEventArgs e)
        {
            //left button is for controls
            if (e.Button == MouseButtons.Left)
            {
                if (!UpdatePickingRay()) return;

                //no control in route
                if (CurrentGizmo != null) if(CurrentGizmo.MouseUp(PickingRay)) return;

                //click with no gizmo does node "picking"
                VisimBox.Scene.Node node = Scene.PickNode(PickingRay);

                SelectNode(node, false);
            }
        }
        
        private void MouseWheeling(object sender, MouseEventArgs e)
        {
            MoveMainCamera(new VisiMath.Vector3(e.Delta/240.0f,0,0));
        }

        private void UpdateKeyboard(KeyEventArgs e, bool down)
        {
            switch (e.KeyCode)
            {
                case Keys.A: keyA = down; break;
                case Keys.W: keyW = down; break;
                case Keys.S: keyS = down; break;
                case Keys.D: keyD = down; break;
                case Keys.F: keyF = down; break;
                case Keys.R: keyR = down; break;
                case Keys.Q: keyQ = down; break;
                case Keys.E: keyE = down; break;
                case Keys.B: break;
                case Keys.C: break;
                case Keys.T: break;
                case Keys.U: break;
                case Keys.V: break;
            }

        }
        private void MainKeyDown(object sender, KeyEventArgs e)
        {
            UpdateKeyboard(e, true);
        }
        private void MainKeyUp(object sender, KeyEventArgs e)
        {
            UpdateKeyboard(e, false);
            if (e.KeyCode == Keys.Delete)
            {
                DeleteNode();
            }
        }
        private void updatespeed()
        {
            try
            {
                float x = (float)Convert.ToDouble(textBoxSpeed.Text);
                movementspeed = x;
            }
            catch
            {
                VisimBox.Console.WriteLine("Movement speed changed to " + movementspeed.ToString());
                textBoxSpeed.Text = movementspeed.ToString();
            }
        }

        private void KeyMoveSpeed(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                updatespeed();
            }
        }

        private void MoveSpeedFocusLeave(object sender, EventArgs e)
        {
            updatespeed();
        }
        
        private void MouseHovering(object sender, EventArgs e)
        {
        }

        //switch to selecting objects mode
        private void SwitchGizmoSelect()
        {
            CurrentGizmo = null;
            toolStripStatusLabel1.Text = "Selecting...";

            VisimBox.Console.WriteLine("Switching to select tool.");
        }
        //switch to moving mode
        private void SwitchGizmoMove()
        {
            CurrentGizmo = MoveG;
            toolStripStatusLabel1.Text = "Moving...";

            VisimBox.Console.WriteLine("Switching to move tool.");
        }
        //switch to rotating mode
        private void SwitchGizmoRotate()
        {
            CurrentGizmo = RotateG;
            toolStripStatusLabel1.Text = "Rotating...";

            VisimBox.Console.WriteLine("Switching to rotate tool.");
        }
        //switch to scaling mode
        private void SwitchGizmoScale()
        {
            CurrentGizmo = ScaleG;
            toolStripStatusLabel1.Text = "Scaling...";

            VisimBox.Console.WriteLine("Switching to scale tool.");
        }

        private void SelectClicked(object sender, EventArgs e)
        {
            SwitchGizmoSelect();
        }

        private void MoveClicked(object sender, EventArgs e)
        {
            SwitchGizmoMove();
        }

        private void RotateClicked(object sender, EventArgs e)
        {
            SwitchGizmoRotate();
        }

        private void ScaleClicked(object sender, EventArgs e)
        {
            SwitchGizmoScale();
        }
               
        //send output to file
        private void SaveScreenshot(object sender, EventArgs e)
        {
            RenWin.RenderContext.SaveScreenShot(null,null);
        }

        //creates and opens dialog for material editor
        private void buttonStartManEditor_Click(object sender, EventArgs e)
        {
            ShowMatEditor();
        }

        public void ShowMatEditor()
        {
            //create and init material editor dlg
            if (matedit == null || matedit.IsDisposed)
            {
                matedit = new MaterialEditor(this);
            }
            else matedit.UpdateMaterials();

            matedit.Show();
            matedit.Focus();
        }

        public System.Windows.Forms.DialogResult ShowSceneBrowser()
        {
            //create and init scene browser dlg
            if (SceneBrowserDLG == null || SceneBrowserDLG.IsDisposed)
            {
                SceneBrowserDLG = new SceneBrowserDialog();
                SceneBrowserDLG.Init(this);
            }
            SceneBrowserDLG.UpdateScene();
            return SceneBrowserDLG.ShowDialog();
        }

        private void GravityChanged(float stepsize)
        {
            if (VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.PhysScene!=null)
            {
                VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.PhysScene.Gravity = new VisiMath.Vector3 (0,0,-stepsize);
                VisimBox.Console.WriteLine("Gravity changed to 0, 0, -" + stepsize.ToString() + ".");
            }
            else
            {
                VisimBox.Console.DebugLine("Can't change gravity, Scene has no physics");
            }
        }

        enum SimulationStateEnum { Stopped, Running, SingleStep };
        SimulationStateEnum _SimState = SimulationStateEnum.Stopped;
        private SimulationStateEnum SimState
        {
            get { return _SimState; }
            set {
                if (_SimState == value) return;
                _SimState = value;
                switch (_SimState)
                {
                    case SimulationStateEnum.Stopped:
                        physControl1.Running = false;
                        toolStripButtonSimStep.Enabled = true;
                        toolStripButtonStartScene.Enabled = true;
                        toolStripButtonStopScene.Enabled = false;
                        break;
                    case SimulationStateEnum.SingleStep:
                        physControl1.Running = false;
                        toolStripButtonSimStep.Enabled = true;
                        toolStripButtonStartScene.Enabled = true;
                        toolStripButtonStopScene.Enabled = false;
                        break;
                    case SimulationStateEnum.Running:
                        physControl1.Running = true;
                        toolStripButtonSimStep.Enabled = false;
                        toolStripButtonStartScene.Enabled = false;
                        toolStripButtonStopScene.Enabled = true;
                        break;

                }
            }
        }
        private void SimReset()
        {
            VisimBox.Console.WriteLine("Simulation reset.");
            FunctionNotDone();
        }
        private void SimStart()
        {
            VisimBox.Console.WriteLine("Simulation starting.");
            SimState = SimulationStateEnum.Running;
        }

        float StepSize = 0.05f;
        private void SimStep(float stepsize)
        {
            StepSize = stepsize;
            SimState = SimulationStateEnum.SingleStep;
        }
        private void SimStop()
        {
            SimState = SimulationStateEnum.Stopped;
            VisimBox.Console.WriteLine("Simulation stopped.");
        }

        private void MainKeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case '1':
                    SwitchGizmoSelect();
                    break;
                case '2':
                    SwitchGizmoMove();
                    break;
                case '3':
                    SwitchGizmoRotate();
                    break;
                case '4':
                    SwitchGizmoScale();
                    break;
                case ' ':
                    if (SimState == SimulationStateEnum.Running)
                    {
                        //stop
                        physControl1.Running = false;
                        SimStop();
                    }
                    else if (SimState == SimulationStateEnum.Stopped)
                    {
                        //start
                        SimStart();
                        physControl1.Running = true;
                    }
                    break;

            }
        }

        private void viewSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabTools.SelectedTab = ViewSettabPage1;
        }

        private void materialEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowMatEditor();
        }

        private void physicalSceneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabTools.SelectedTab=tabPagePhysical ;
        }

        private void saveSceneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName == null || VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName =="" )
                saveAsToolStripMenuItem_Click(sender, e);
            else VisimBox.Singleton<VisimBox.VisimEngine>.Instance.SaveScene();
        }

        private void reloadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName != null && VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName != "")
            {
 
                if (System.Windows.Forms.MessageBox.Show("Forget changes and reload scene?",
                    "Reload scene",
                    MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No) return;
                VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.ReloadScene();
                SelectedNode = null;
                UpdateSceneChange();
            }
            else System.Windows.Forms.MessageBox.Show("Scene wasn't saved, so it cannot be reloaded!");

        }

        private void newSceneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Forget any changes and create new empty scene?",
                "New scene",
                MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No) return;
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.NewScene();
            SelectedNode = null;
            UpdateSceneChange();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (saveFileDialogScene.FileName == "")
            {
                if (VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName != null && VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName != "")
                {
                    saveFileDialogScene.FileName = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName;
                }
                else saveFileDialogScene.FileName = "VisimBoxScene.vsb";
            }

            if (saveFileDialogScene.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                
                VisimBox.Singleton<VisimBox.VisimEngine>.Instance.SaveScene(saveFileDialogScene.FileName);
            }
        }

        private void loadSceneToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (System.Windows.Forms.MessageBox.Show("Forget any changes and load new scene?",
                "Load new scene",
                MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No) return;

            if (VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName != null && VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName != "")
            {
                if (openFileDialogScene.FileName == "") openFileDialogScene.FileName = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.FileName;
            }

            if (openFileDialogScene.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

                VisimBox.Singleton<VisimBox.VisimEngine>.Instance.LoadScene(openFileDialogScene.FileName);
                SelectedNode = null;
                UpdateSceneChange();
            }
        }

        private void FunctionNotDone()
        {
            MessageBox.Show("This function is either not implemented, or is disabled");
        }

        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialogImport.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                VisimBox.Scene.Node n = VisimBox.Scene.NodeFactory.ImportNodes(openFileDialogImport.FileName, null);
                if (n == null)
                {
                    MessageBox.Show("File import failed!");
                }
                else
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(openFileDialogImport.FileName);
                    Scene.AddNode(n, name);
                    UpdateSceneChange();
                }
            }
        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FunctionNotDone();
        }

        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Quit Symenia without saving?",
                "Quit?",
                MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) Close();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("SymeNia 0.9a, editor for VisimBox 0.9a\n(c)2009-2011 Alex Sample", "SYMENIA");
        }

        private void sceneSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectNode(Scene, true);
        }

        private void sceneInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FunctionNotDone();
        }

        private void recalculateStaticCollisionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Scene.PhysScene.RecalcStaticCollisions();
        }

        private void gridControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabTools.SelectedTab = tabPageGrid;
        }

        private void sceneBrowserToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabTools.SelectedTab=SceneBrowsetabPage ;
        }

        private void saveScreenshotAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Drawing.Bitmap shot = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext.GetScreenShot();

            if (saveFileDialogScreenShot.ShowDialog() != DialogResult.OK) { shot.Dispose(); return; }

            //unable to save screenshot
            string sfname = saveFileDialogScreenShot.FileName;
            if ((sfname==null) || (sfname== "")) 
            { 
                MessageBox.Show("Can't save screenshot, invalid filename!");
                shot.Dispose();
                return;
            }

            //try to determine file format
            string extension = "jpg";
            int dotpos = sfname.LastIndexOf('.');
            if ((dotpos >= 0) && (dotpos < sfname.Length - 1))
            {
                extension = sfname.Substring(dotpos + 1);
            }

            System.Drawing.Imaging.ImageFormat format= System.Drawing.Imaging.ImageFormat.Jpeg ;
            if (extension == "jpg") { }
            else if (extension == "png") { format = System.Drawing.Imaging.ImageFormat.Png; }
            else if (extension == "bmp") { format = System.Drawing.Imaging.ImageFormat.Bmp; }
            else 
            {
                sfname = sfname + ".jpg";
            }

            shot.Save(sfname,format);
            shot.Dispose();
        }

        public void LookAtSelectedObject()
        {
            if (SelectedNode == null) return;
            LookAtObject(SelectedNode);
        }

        public void LookAtObject(VisimBox.Scene.Node node)
        {
            if (node == null) return;
            VisiMath.Matrix4 mx = VisiMath.Matrix4.Identitity;
            VisiMath.Vector3 pos;
            if (!node.GetWorldTransformation(ref mx))
            {
                pos = new VisiMath.Vector3(0);
            }
            else
            {
                pos = mx.Translation;
            }           
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext.MainCamera.LookAt(pos);
        }
        public void TeleportToSelected()
        {
            if (SelectedNode==null) return;
            TeleportToObject(SelectedNode);
        }
        public void TeleportToObject(VisimBox.Scene.Node node)
        {
            if (node == null) return;
            VisiMath.Matrix4 mx = VisiMath.Matrix4.Identitity;
            VisiMath.Vector3 pos;
            if (!node.GetWorldTransformation(ref mx))
            {
                pos = new VisiMath.Vector3(0);
            }
            else
            {
                pos = mx.Translation;
            }           
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext.MainCamera.LookAt(pos);
            VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MainContext.MainCamera.Position = pos;
        }


        private void lookAtSelectedObjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LookAtSelectedObject();
        }

        private void toolStripButtonStartScene_Click(object sender, EventArgs e)
        {
            if (SimState != SimulationStateEnum.Running )
            {
                SimState = SimulationStateEnum.Running;
                physControl1.Running = true;
                VisimBox.Console.WriteLine("Simulation starting.");
            }
        }

        private void toolStripButtonStopScene_Click(object sender, EventArgs e)
        {
            if (SimState != SimulationStateEnum.Stopped)
            {
                SimState = SimulationStateEnum.Stopped;
                physControl1.Running = false;
                VisimBox.Console.WriteLine("Simulation stopped.");
            }
        }

        private void objectPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            tabTools.SelectedTab = ObjectPropsPage;
        }

        FolderBrowserDialog folderBrowserDialogVideoGrabb;

        string GrabbingPath = null;
        private void setVideoGrabbingDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialogVideoGrabb.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            GrabbingPath = folderBrowserDialogVideoGrabb.SelectedPath;
        }

        private void startSavingVideoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (GrabbingPath == null)
            {
                MessageBox.Show("Path for grabbed files not set! Set it now and then start grabbing again!");
                setVideoGrabbingDirectoryToolStripMenuItem_Click(sender, e);
            }
            else
            {
                stopSavingVideoToolStripMenuItem.Enabled = true;
                startSavingVideoToolStripMenuItem.Enabled = false;
                toolStripButtonStartRecord.Enabled = false;
                toolStripButtonStopRecord.Enabled = true;
                videograbbing = true;
                GrabbedFrames = 0;
            }

        }

        private void stopSavingVideoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!videograbbing) return;
            videograbbing = false;
            MessageBox.Show((GrabbedFrames).ToString()+" frames grabbed and saved to folder "+GrabbingPath, "Video grabbing");
            stopSavingVideoToolStripMenuItem.Enabled = false;
            startSavingVideoToolStripMenuItem.Enabled = true;

            toolStripButtonStartRecord.Enabled = true;
            toolStripButtonStopRecord.Enabled = false;
        }

        private void CollisionCheckChange(object sender, EventArgs e)
        {
            Settings.RigidBodyColCheck = collisionCheckForBodiesToolStripMenuItem.Checked;
        }

        private void StaticUpdateChanged(object sender, EventArgs e)
        {
            Settings.StaticColUpdate = updateStaticCollisionToolStripMenuItem.Checked;
        }

        #region MaterialManipulator

        public delegate void MaterialChangedCallback();
        public event MaterialChangedCallback SelectedMaterialChanged;

        public delegate void NodeChangedCallback();
        public event NodeChangedCallback SelectedNodeChanged;

        private void buttonRefreshMaterials_Click(object sender, EventArgs e)
        {
            RefreshMaterialList();
        }

        private void MaterialComboChanged(object sender, EventArgs e)
        {
            SelectedMaterial = (string)comboBoxMaterials.SelectedItem;
        }

        public void RefreshMaterialList()
        {
            VisimBox.Renderer.MaterialManager matman = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.MaterialMan;
            //the list is now empty
            comboBoxMaterials.Items.Clear();
            //iterate with material manager for materials ...
            foreach (KeyValuePair<string, VisimBox.Renderer.IRenderMaterial> kvp in matman)
            {
                comboBoxMaterials.Items.Add(kvp.Key);
            }
            comboBoxMaterials.SelectedItem = SelectedMaterial;
        }
        #endregion
        
        #region CameraTab

        private void buttonCameraRefresh_Click(object sender, EventArgs e)
        {
            RefreshCameraList();
        }

        public void RefreshCameraList()
        {
            comboBoxCameras.Items.Clear();
            AddCameraToList(VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene);
        }

        protected void AddCameraToList(VisimBox.Scene.Node node)
        {
            VisimBox.Scene.CameraNode cn = node as VisimBox.Scene.CameraNode;
            if (cn != null)
            {
                comboBoxCameras.Items.Add(node.FullName);
            }
            foreach (VisimBox.Scene.Node n in node)
            {
                AddCameraToList(n);
            }
        }

        private void CameraChanged(object sender, EventArgs e)
        {
            string camname = (string)comboBoxCameras.SelectedItem;
            VisimBox.Scene.Node n = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.MainScene.GetChildByFullName(camname);
            VisimBox.Scene.CameraNode camn = n as VisimBox.Scene.CameraNode;
            // A refresh that clears the list, or a name that is no longer a camera's, selects none.
            if (camn == null) return;
            VisimBox.Renderer.ICamera cam = camn.Camera;
            if (cam != null) RenWin.RenderContext.MainCamera = cam;
        }
        #endregion

        #region Tool buttons
        private void toolStripButtonSimStep_Click(object sender, EventArgs e)
        {
            SimState = SimulationStateEnum.SingleStep;
        }

        private void toolStripButtonStartRecord_Click(object sender, EventArgs e)
        {
            startSavingVideoToolStripMenuItem_Click(sender, e);

        }

        private void toolStripButtonStopRecord_Click(object sender, EventArgs e)
        {
            stopSavingVideoToolStripMenuItem_Click(sender, e);
        }
        #endregion

        bool CheckParent(VisimBox.Scene.Node node, VisimBox.Scene.Node parent)
        {
            //root has no parent
            if (node.Parent == null)  return false;
            
            //selected node has as parent node (its node) - true, recursion stops
            if (node.Parent == parent) return true;

            //look for deeper in parent tree
            return CheckParent(node.Parent, parent);
        }

        public void LinkNode(VisimBox.Scene.Node source)
        {
            VisimBox.Scene.Node savedselected = SelectedNode;
            if (source == null) return;

            if (System.Windows.Forms.DialogResult.OK!= ShowSceneBrowser()) return;

            if (SelectedNode == null) return ;

            if (SelectedNode == source || CheckParent(SelectedNode, source))
            {
                System.Windows.Forms.MessageBox.Show("Selected parent for node would result in cyclical graph, which is NOT allowed");
            }
            else
            {
                source.ChangeParent(SelectedNode,true,true);
            }

            SelectedNode = savedselected;
            UpdateSceneChange();
        }
        private void toolStripDropDownButtonLink_Click(object sender, EventArgs e)
        {
            LinkNode (SelectedNode);
        }

        private void DeleteNode()
        {
            if (SelectedNode == null) return;
            if (SelectedNode == Scene)
            {
                System.Windows.Forms.MessageBox.Show("Can't delete whole scene, use new scene function!");
            }
            else
            {
                if (System.Windows.Forms.MessageBox.Show("Delete node " + SelectedNode.FullName + "and all it's children?",
                    "Node deleting",
                    System.Windows.Forms.MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes) return;

                VisimBox.Scene.Node todelete = SelectedNode;
                SelectedNode = null;
                if (todelete.Parent!=null) todelete.Parent.RemoveNode(todelete);
                todelete.Dispose();
                UpdateSceneChange();

            }
        }
        private void toolStripDropDownButtonDelete_Click(object sender, EventArgs e)
        {
            DeleteNode();
        }

        public VisimBox.Scene.Node CreateNodeCopy(VisimBox.Scene.Node source)
        {
            if (source == null) return null;
            VisimBox.Scene.Node ncopy = source.CreateCopy();
            if (ncopy == null)
            {
                System.Windows.Forms.MessageBox.Show("Node copying failed!");
                return null;
            }
            VisimBox.Scene.Node parent = source.Parent;
            if (parent == null) parent = Scene;
            parent.AddNode(ncopy, ncopy.Name);
            UpdateSceneChange();
            return ncopy;
        }
        private void toolStripDropDownButtonCopy_Click(object sender, EventArgs e)
        {
            SelectedNode = CreateNodeCopy(SelectedNode);
        }

        OpenFileDialog openFileDialogImport;
        private ImportModelSettings importsettings = new ImportModelSettings();
        private void importSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            importsettings.Settings = new VisimBox.Scene.NodeImportSettings(VisimBox.Scene.NodeFactory.Settings);

            if (importsettings.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                VisimBox.Scene.NodeFactory.Settings = importsettings.Settings;
            }
        }

        private void UniformScaleChecked(object sender, EventArgs e)
        {
            ScaleG.UniformScale = uniformScaleToolStripMenuItem1.Checked;
        }

        private void MoviGizmoLocalCheckChange(object sender, EventArgs e)
        {
            MoveG.InLocalCoords = MoveGizmoInLocal.Checked;
        }

        private void RotateLocalCoordsChecked(object sender, EventArgs e)
        {
            RotateG.InLocalCoords = rotateInLocalMenuItem.Checked;
        }

        private void teleportToSelectedObjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TeleportToSelected();
        }

        private void createCopyOfSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectedNode = CreateNodeCopy(SelectedNode);
        }

        public class MainSettings
        {
            public bool RigidBodyColCheck { get; set; }
            public bool StaticColUpdate { get; set; }

            public MainSettings()
            {
                RigidBodyColCheck = true;
                StaticColUpdate = true;
            }
        }
    }
}
