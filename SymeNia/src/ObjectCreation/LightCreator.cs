/*
 * A property panel for creating light scene nodes. The constructor lays out the designer controls,
 * hides the editor's position and direction inputs, and listens for light-type changes to toggle
 * rotation. When a light is created, ObjectCreation reads the chosen type and colours from the
 * embedded light editor and registers a light with the engine's light manager. It then wraps the
 * light in a LightNode that carries the given transformation and attaches it under the owner.
 * CreateLightItem offers this panel as a "Light" entry and builds a new panel on each refresh.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Renderer;
using VisimBox.Scene;
using VisiMath;

namespace SymeNia.ObjectCreation
{
    public class LightCreator : ObjectCreationBase
    {
        private LightEdit lightEdit1;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LightCreator));
            this.lightEdit1 = new SymeNia.LightEdit();
            this.groupBoxTransformations.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // groupBoxTransformations
            this.groupBoxTransformations.Location = new System.Drawing.Point(297, 110);
            // groupBox3
            this.groupBox3.Location = new System.Drawing.Point(297, 4);
            // lightEdit1
            this.lightEdit1.ActiveRadius = 0F;
            this.lightEdit1.AttachedLight = null;
            this.lightEdit1.Attenuation = ((VisiMath.Vector3)(resources.GetObject("lightEdit1.Attenuation")));
            this.lightEdit1.Direction = ((VisiMath.Vector3)(resources.GetObject("lightEdit1.Direction")));
            this.lightEdit1.EnableDirectChange = false;
            this.lightEdit1.EnableLightTypeChange = true;
            this.lightEdit1.EnablePosAndDir = true;
            this.lightEdit1.Location = new System.Drawing.Point(7, 101);
            this.lightEdit1.Name = "lightEdit1";
            this.lightEdit1.Position = ((VisiMath.Vector3)(resources.GetObject("lightEdit1.Position")));
            this.lightEdit1.SelectedLightType = VisimBox.Renderer.LightTypes.Directional;
            this.lightEdit1.Size = new System.Drawing.Size(292, 353);
            this.lightEdit1.SpotAngle = 45F;
            this.lightEdit1.SpotIntensity = 128F;
            this.lightEdit1.TabIndex = 9;
            // LightCreator
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lightEdit1);
            this.Name = "LightCreator";
            this.Size = new System.Drawing.Size(487, 457);
            this.Controls.SetChildIndex(this.lightEdit1, 0);
            this.Controls.SetChildIndex(this.labelObjectName, 0);
            this.Controls.SetChildIndex(this.textBoxName, 0);
            this.Controls.SetChildIndex(this.groupBoxTransformations, 0);
            this.Controls.SetChildIndex(this.buttonCreate, 0);
            this.Controls.SetChildIndex(this.groupBox3, 0);
            this.Controls.SetChildIndex(this.buttonDefault, 0);
            this.groupBoxTransformations.ResumeLayout(false);
            this.groupBoxTransformations.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private System.ComponentModel.IContainer components = null;

        public LightCreator()
            : base()
        {
            InitializeComponent();
            this.labelObjectName.Text = "Light object";
            this.textBoxName.Text = "Light";

            // The editor's position and direction are never read: ObjectCreation passes a zero
            // vector, and placement comes from the transformation it receives.
            lightEdit1.EnablePosAndDir = false;
            lightEdit1.LightChanged += new LightEdit.LightParameterChanged(lightEdit1_LightChanged);


            this.DisableScale = true; 
        }

        void lightEdit1_LightChanged(LightEdit.LightParameter param)
        {
            // Only type changes matter here; colour, angle and other parameter changes leave the
            // rotation setting as it is.
            if (param == LightEdit.LightParameter.Type)
            {
                // Ambient and positional lights disable rotation; directional, spot and any
                // unlisted type enable it.
                switch (lightEdit1.SelectedLightType)
                {
                    case LightTypes.Ambient:
                        this.DisableRotation = true;
                        break;
                    case LightTypes.Directional:
                        this.DisableRotation = false;
                        break;
                    case LightTypes.Position:
                        this.DisableRotation = true;
                        break;
                    case LightTypes.Spot:
                    default:
                        this.DisableRotation = false;
                        break;
                }
            }
        }

        public override void SetDefault()
        {
            base.SetDefault();
            // The name box is reset after the base defaults are applied.
            this.textBoxName.Text = "Light";
        }
      
        public override Node ObjectCreation(string name, ITransformation itrans, Node owner)
        {
            
            LightManager man = Singleton<VisimEngine>.Instance.Renderer.LightMan;

            ILight l = null;
            switch (lightEdit1.SelectedLightType)
            {
                case VisimBox.Renderer.LightTypes.Ambient:
                    // Every light is registered as "lightobject"; the caller's name is used only
                    // when attaching the node to the owner.
                    l = man.AddAmbient("lightobject", lightEdit1.AmbientLight);
                    break;
                case VisimBox.Renderer.LightTypes.Directional:
                    l = man.AddDirectional("lightobject", new Vector3(), lightEdit1.AmbientLight, lightEdit1.DiffuseLight, lightEdit1.SpecularLight);
                    break;
                case VisimBox.Renderer.LightTypes.Position:
                    l = man.AddPositional("lightobject", new Vector3(), lightEdit1.AmbientLight, lightEdit1.DiffuseLight, lightEdit1.SpecularLight);
                    l.Attenuation = lightEdit1.Attenuation;
                    break;
                case VisimBox.Renderer.LightTypes.Spot:
                    l = man.AddSpot("lightobject", new Vector3(), Vector3.UnitX, lightEdit1.SpotAngle, lightEdit1.AmbientLight, lightEdit1.DiffuseLight, lightEdit1.SpecularLight);
                    l.SpotIntensity = lightEdit1.SpotIntensity;
                    l.Attenuation = lightEdit1.Attenuation;
                    break;
                default:
                    // Null is returned before any node exists, so callers must handle a null
                    // result.
                    VisimBox.Console.DebugLine("Unknown type of the light");
                    return null;
            }
            // The radius is applied to every type that reaches this point, ambient included.
            l.Radius = lightEdit1.ActiveRadius;
            LightNode ln = new LightNode(l);
            ln.Trans = itrans;
            owner.AddNode(ln, name);
            // This runs once, with 0 as its argument, after the transformation is set and the node
            // is attached.
            ln.UpdateLight(0);
            return ln;
        }
    }

    public class CreateLightItem : CreateNewItem
    {
        public CreateLightItem(MainBuilderForm boss) :
            base(boss, "Light", "Any of supported light types")
        {
            RefreshBaseCreator();
        }

        protected override void RefreshBaseCreator()
        {
            // Each refresh discards the previous panel and initialises a new one with Boss.
            BaseCreator = new LightCreator();
            BaseCreator.Init(Boss);
        }
    }
}
