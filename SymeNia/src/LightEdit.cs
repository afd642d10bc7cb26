using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisiMath;
using VisimBox;
using VisimBox.Renderer;

namespace SymeNia {
    /// <summary>
    /// Class for editing parameters of a light
    /// </summary>
    public partial class LightEdit : UserControl {
        public LightEdit() {
            InitializeComponent();
        }

        /// <summary>
        /// A callback from LightEdit when one parameter of the light changed
        /// </summary>
        /// <param name="param">Parameter that changed</param>
        public delegate void LightParameterChanged(LightParameter param);

        /// <summary>
        /// Light's parameters enumeration
        /// </summary>
        public enum LightParameter {
            /// <summary>
            /// Type of the light
            /// </summary>
            Type,
            /// <summary>
            /// Position of the light
            /// </summary>
            Position,
            /// <summary>
            /// Direction of the light
            /// </summary>
            Direction,
            /// <summary>
            /// Colors of the light (ambient, diffuse, specular)
            /// </summary>
            Color,
            /// <summary>
            /// Conical light's spot parameters
            /// </summary>
            Spot,
            /// <summary>
            /// Attenuation of the light with distance
            /// </summary>
            Attenuation,
            /// <summary>
            /// Other parameters
            /// </summary>
            Other,
        }

#region Variables
        /// <summary>
        /// Event for external source that the light parameter changed
        /// </summary>
        public event LightParameterChanged LightChanged;
        /// <summary>
        /// Whether a light type changing is enabled or not (direct method)
        /// </summary>
        protected bool _EnableLightTypeChange = true;
        /// <summary>
        /// Whether position and direction fields are enabled or not (disable for
        /// directional lights)
        /// </summary>
        protected bool _EnablePosAndDir = true;
        /// <summary>
        /// Current light type (chosen by radio buttons)
        /// </summary>
        protected LightTypes _SelectedLightType = LightTypes.Directional;
        /// <summary>
        /// Light manipulated by this class
        /// </summary>
        protected ILight _AttachedLight = null;
        /// <summary>
        /// Whether the changes are directed to the light, or just used in edit window
        /// </summary>
        protected bool _DirectChange = false;
        /// <summary>
        /// Attached light to this control
        /// </summary>
        public ILight AttachedLight {
            get { return _AttachedLight; }
            // Assigning a light reloads the controls and the backup; assigning null only disables
            // Save and Refresh and leaves the controls as they are.
            set { _AttachedLight = value; UpdateFromLight(); }
        }
        /// <summary>
        /// Whether a light type changing is enabled or not (direct method)
        /// </summary>
        public bool EnableLightTypeChange {
            get { return _EnableLightTypeChange; }
            set { _EnableLightTypeChange = value; EnableType(); }
        }

        /// <summary>
        /// Whether position and direction fields are enabled or not (disable for
        /// directional lights)
        /// </summary>
        public bool EnablePosAndDir {
            get { return _EnablePosAndDir; }
            // Re-evaluates the enabled state with the current type so the new flag takes effect at
            // once.
            set { _EnablePosAndDir = value; EnableFromType(_SelectedLightType); }
        }

        /// <summary>
        /// Selected light type from radiobuttons (same as method don't have to be attached 
        /// to some light, but disabled of EnableLightTypeChange is true)
        /// </summary>
        public LightTypes SelectedLightType {
            get { return _SelectedLightType; }
            // Changes only which controls are enabled; the radio buttons and the attached light
            // are left as they are.
            set { _SelectedLightType = value; EnableFromType(value); }
        }

        /// <summary>
        /// Value of positional vector (have to be enabled)
        /// </summary>
        public Vector3 Position {
            get { return vectorEditingPos.EditedVector; }
            set { vectorEditingPos.EditedVector = value; }
        }

        /// <summary>
        /// Value of direction vector (have to be enabled)
        /// </summary>
        public Vector3 Direction {
            get { return vectorEditingDir.EditedVector; }
            set { vectorEditingDir.EditedVector = value; }
        }

        /// <summary>
        /// Value of attenuation vector
        /// </summary>
        public Vector3 Attenuation {
            get { return vectorEditingAtt.EditedVector; }
            set { vectorEditingAtt.EditedVector = value; }
        }

        /// <summary>
        /// Whether the changes are directed to the light, or just used in edit window
        /// </summary>
        public bool EnableDirectChange {
            get { return _DirectChange; }
            set { _DirectChange = value; }
        }

        /// <summary>
        /// Value of conical light's intensity (radiobeam)
        /// </summary>
        public float SpotIntensity {
            get { return (float)numericUpDownIntensity.Value; }
            // The value must lie within 0..128, or NumericUpDown throws.
            set { numericUpDownIntensity.Value = (decimal)value; }
        }

        /// <summary>
        /// angle of spot (the half-angle of light cone)
        /// </summary>
        public float SpotAngle {
            get { return (float)numericUpDownAngle.Value; }
            // The value must lie within 0..180 degrees, or NumericUpDown throws.
            set { numericUpDownAngle.Value = (decimal)value; }
        }

        /// <summary>
        /// Value of light's effect radius (radius based active area)
        /// </summary>
        public float ActiveRadius {
            get { return (float)numericUpDownRadius.Value; }
            // The value must lie within 0..1000, or NumericUpDown throws. Zero means the light is
            // active everywhere, per the control's tooltip.
            set { numericUpDownRadius.Value = (decimal)value; }
        }

        /// <summary>
        /// Value of ambient light 
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ColorByte AmbientLight {
            get { return colorEditingAmbient.EditedColor; }
            set { colorEditingAmbient.EditedColor = value; }
        }
        /// <summary>
        /// Value of diffuse light 
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ColorByte DiffuseLight {
            get { return colorEditingDiffuse.EditedColor; }
            set { colorEditingDiffuse.EditedColor = value; }
        }
        /// <summary>
        /// Value of specular light 
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ColorByte SpecularLight {
            get { return colorEditingSpecular.EditedColor; }
            set { colorEditingSpecular.EditedColor = value; }
        }
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected ColorByte OrigoAmbient;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected ColorByte OrigoDiffuse;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected ColorByte OrigoSpecular;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected Vector3 OrigoPos;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected Vector3 OrigoDir;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected Vector3 OrigoAtt;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected float OrigoAngle;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected float OrigoIntensity;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected float OrigoRadius;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected LightTypes OrigoType;
        /// <summary>
        /// Backup of original values in attached light
        /// </summary>
        protected string OrigoName;
#endregion
#region Methods
        /// <summary>
        /// Get backup of the values from the light
        /// </summary>
        private void GetOrigoFromLight() {
            // With no light attached, the previous backup is kept unchanged.
            if ( _AttachedLight == null )
                return;

            OrigoAmbient = _AttachedLight.Ambient;
            OrigoDiffuse = _AttachedLight.Diffuse;
            OrigoSpecular = _AttachedLight.Specular;
            OrigoPos = _AttachedLight.Position;
            OrigoDir = _AttachedLight.Direction;
            OrigoAtt = _AttachedLight.Attenuation;
            OrigoType = _AttachedLight.LightType;
            OrigoName = _AttachedLight.Name;
            OrigoRadius = _AttachedLight.Radius;
            OrigoIntensity = _AttachedLight.SpotIntensity;
            OrigoAngle = _AttachedLight.SpotAngle;
        }
        /// <summary>
        /// Save the backuped values in the light
        /// </summary>
        private void SaveLightFromOrigo() {
            // With no light attached there is nothing to write.
            if ( _AttachedLight == null )
                return;

            _AttachedLight.Ambient = OrigoAmbient;
            _AttachedLight.Diffuse = OrigoDiffuse;
            _AttachedLight.Specular = OrigoSpecular;
            // Position and direction are written back only while those fields are editable, so a
            // light whose position and direction are locked keeps its own values.
            if ( _EnablePosAndDir ) {
                _AttachedLight.Position = OrigoPos;
                _AttachedLight.Direction = OrigoDir;
            }
            _AttachedLight.Attenuation = OrigoAtt;
            _AttachedLight.LightType = OrigoType;
            _AttachedLight.Name = OrigoName;
            _AttachedLight.Radius = OrigoRadius;
            _AttachedLight.SpotIntensity = OrigoIntensity;
            _AttachedLight.SpotAngle = OrigoAngle;
        }
        /// <summary>
        /// Update controls from backup
        /// </summary>
        private void UpdateFromOrigo() {
            colorEditingAmbient.EditedColor = OrigoAmbient;
            colorEditingDiffuse.EditedColor = OrigoDiffuse;
            colorEditingSpecular.EditedColor = OrigoSpecular;
            // Mirrors SaveLightFromOrigo: locked position and direction fields are left unchanged.
            if ( _EnablePosAndDir ) {
                vectorEditingPos.EditedVector = OrigoPos;
                vectorEditingDir.EditedVector = OrigoDir;
            }
            vectorEditingAtt.EditedVector = OrigoAtt;
            // Clamped to the control ranges (angle 0..180, intensity 0..128, radius 0..1000), as
            // in UpdateFromLight, since the assignment throws outside them.
            numericUpDownAngle.Value = (decimal)MathTools.Clamp( OrigoAngle, 0, 180 );
            numericUpDownIntensity.Value = (decimal)MathTools.Clamp( OrigoIntensity, 0, 128 );
            numericUpDownRadius.Value = (decimal)MathTools.Clamp( OrigoRadius, 0, 1000 );
            // Goes through the property so the enabled state of the controls follows the restored
            // type.
            SelectedLightType = OrigoType;
            CheckTypeRadio( OrigoType );
        }
        /// <summary>
        /// Save backup from values in controls
        /// </summary>
        private void SaveOrigoFromData() {
            OrigoAmbient = colorEditingAmbient.EditedColor;
            OrigoDiffuse = colorEditingDiffuse.EditedColor;
            OrigoSpecular = colorEditingSpecular.EditedColor;
            OrigoPos = vectorEditingPos.EditedVector;
            OrigoDir = vectorEditingDir.EditedVector;
            OrigoAtt = vectorEditingAtt.EditedVector;
            OrigoAngle = (float)numericUpDownAngle.Value;
            OrigoIntensity = (float)numericUpDownIntensity.Value;
            OrigoRadius = (float)numericUpDownRadius.Value;
            OrigoType = SelectedLightType;
        }
        /// <summary>
        /// Update controls from the light
        /// </summary>
        private void UpdateFromLight() {
            if ( _AttachedLight == null ) {
                buttonRefresh.Enabled = false;
                buttonSave.Enabled = false;
            } else {
                // The backup is taken before any control is touched, so Reset returns to the
                // light's values as they were at attach or Refresh.
                GetOrigoFromLight();

                buttonRefresh.Enabled = true;
                buttonSave.Enabled = true;
                textBoxName.Text = _AttachedLight.Name;
                // The field is set directly; the EnableFromType call below does what the
                // SelectedLightType setter would.
                _SelectedLightType = _AttachedLight.LightType;
                CheckTypeRadio( _SelectedLightType );
                EnableFromType( _SelectedLightType );
                colorEditingAmbient.EditedColor = _AttachedLight.Ambient;
                colorEditingSpecular.EditedColor = _AttachedLight.Specular;
                colorEditingDiffuse.EditedColor = _AttachedLight.Diffuse;
                vectorEditingPos.EditedVector = _AttachedLight.Position;
                vectorEditingDir.EditedVector = _AttachedLight.Direction;
                vectorEditingAtt.EditedVector = _AttachedLight.Attenuation;
                float angle = _AttachedLight.SpotAngle;
                // NumericUpDown throws when Value is set outside Minimum..Maximum, so the light's
                // angle is clamped to the designer range 0..180 first; a stored 200 shows as 180.
                MathTools.Clamp( ref angle, 0, 180 );
                float intensity = _AttachedLight.SpotIntensity;
                // Same rule for intensity, whose control runs 0..128; a stored 300 shows as 128
                // and -5 shows as 0.
                MathTools.Clamp( ref intensity, 0, 128 );
                numericUpDownAngle.Value = (decimal)angle;
                numericUpDownIntensity.Value = (decimal)intensity;
                // The radius control runs 0..1000 and is loaded too, so Save keeps the light's
                // radius.
                float radius = _AttachedLight.Radius;
                MathTools.Clamp( ref radius, 0, 1000 );
                numericUpDownRadius.Value = (decimal)radius;
            }
        }
        /// <summary>
        /// Checks the radio button of the given type, so the buttons show the type of the light
        /// the controls were loaded from.
        /// </summary>
        private void CheckTypeRadio( LightTypes ltype ) {
            switch ( ltype ) {
                case LightTypes.Ambient: radioButtonAmb.Checked = true; break;
                case LightTypes.Directional: radioButtonDir.Checked = true; break;
                case LightTypes.Position: radioButtonPoint.Checked = true; break;
                case LightTypes.Spot: radioButtonCone.Checked = true; break;
            }
        }
        /// <summary>
        /// Enable or disable ambient type changing (when the direct method is disabled
        /// it affects program only - no other object is altered)
        /// </summary>
        private void EnableType() {
            // All four type buttons share one flag, so the type is either fully editable or fully
            // fixed.
            radioButtonAmb.Enabled = radioButtonCone.Enabled = radioButtonDir.Enabled = radioButtonPoint.Enabled = _EnableLightTypeChange;
        }
#endregion
#region Events

        private void LightEdit_Load( object sender, EventArgs e ) {
            // With no light attached, the enabled state follows the designer's default radio
            // button (Directional). Save and Refresh stay off until a light is set.
            EnableFromType( GetTypeFromRadio() );
            buttonRefresh.Enabled = false;
            buttonSave.Enabled = false;

            // The default direction points along -Z. Attenuation 1 0 0 means no attenuation, as
            // the control's tooltip states.
            vectorEditingDir.EditedVector = new Vector3( 0, 0, -1 );
            vectorEditingAtt.EditedVector = new Vector3( 1, 0, 0 );
            // A light attached before the first show (as the light dialog does) is loaded again
            // over these defaults.
            if ( _AttachedLight != null )
                UpdateFromLight();
        }
        private void ColorsChanged( ColorEditing sender, ColorByte newcolor ) {
            // With direct change off, the light keeps its old values until Save and only listeners
            // are told.
            if ( _AttachedLight != null && _DirectChange ) {
                if ( sender == colorEditingAmbient ) {
                    _AttachedLight.Ambient = newcolor;
                }
                else if ( sender == colorEditingDiffuse ) {
                    _AttachedLight.Diffuse = newcolor;
                }
                else if ( sender == colorEditingSpecular ) {
                    _AttachedLight.Specular = newcolor;
                }
            }
            // Listeners are notified whether or not a light is attached.
            if ( LightChanged != null )
                LightChanged( LightParameter.Color );
        }
        /// <summary>
        /// Gets currently selected light type from radio buttons
        /// </summary>
        /// <returns></returns>
        private LightTypes GetTypeFromRadio() {
            // Only one button in the group can be checked. When none is checked, the result falls
            // back to Ambient.
            if ( radioButtonCone.Checked )
                return LightTypes.Spot;
            if ( radioButtonDir.Checked )
                return LightTypes.Directional;
            if ( radioButtonPoint.Checked )
                return LightTypes.Position;
            return LightTypes.Ambient;
        }

        /// <summary>
        /// Enable or disable controls based on the type
        /// </summary>
        /// <param name="ltype">Light type used when evaluating</param>
        private void EnableFromType( LightTypes ltype ) {
            // An unknown type leaves every control's enabled state as it was.
            switch ( ltype ) {
                case LightTypes.Ambient:
                    // An ambient light uses only its ambient color, so every other field is
                    // disabled.
                    colorEditingDiffuse.Enabled = false;
                    colorEditingSpecular.Enabled = false;
                    vectorEditingDir.Enabled = false;
                    vectorEditingPos.Enabled = false;
                    numericUpDownAngle.Enabled = false;
                    numericUpDownIntensity.Enabled = false;
                    vectorEditingAtt.Enabled = false;
                    break;
                case LightTypes.Directional:
                    colorEditingDiffuse.Enabled = true;
                    colorEditingSpecular.Enabled = true;
                    // Direction and position depend on the type and also on EnablePosAndDir; a
                    // false value keeps them disabled even for types that use them.
                    vectorEditingDir.Enabled = _EnablePosAndDir;
                    vectorEditingPos.Enabled = false;
                    numericUpDownAngle.Enabled = false;
                    numericUpDownIntensity.Enabled = false;
                    vectorEditingAtt.Enabled = false;
                    break;
                case LightTypes.Position:
                    colorEditingDiffuse.Enabled = true;
                    colorEditingSpecular.Enabled = true;
                    vectorEditingDir.Enabled = false;
                    vectorEditingPos.Enabled = _EnablePosAndDir;
                    numericUpDownAngle.Enabled = false;
                    numericUpDownIntensity.Enabled = false;
                    vectorEditingAtt.Enabled = true;
                    break;
                case LightTypes.Spot:
                    colorEditingDiffuse.Enabled = true;
                    colorEditingSpecular.Enabled = true;
                    vectorEditingDir.Enabled = _EnablePosAndDir;
                    vectorEditingPos.Enabled = _EnablePosAndDir;
                    numericUpDownAngle.Enabled = true;
                    numericUpDownIntensity.Enabled = true;
                    vectorEditingAtt.Enabled = true;
                    break;
                default:
                    break;
            }
        }

        private void LTypeChanged( object sender, EventArgs e ) {
            // CheckedChanged fires for both the button being checked and the one being cleared.
            // Both calls read the same checked button, so listeners can receive Type twice for one
            // switch.
            SelectedLightType = GetTypeFromRadio();
            if ( _AttachedLight != null && _DirectChange ) {
                _AttachedLight.LightType = _SelectedLightType;
            }

            if ( LightChanged != null )
                LightChanged( LightParameter.Type );
        }

        private void PositionVectorChanged( VectorEditing sender, Vector3 newvalue ) {
            if ( _AttachedLight != null && _DirectChange ) {
                _AttachedLight.Position = newvalue;
            }

            if ( LightChanged != null )
                LightChanged( LightParameter.Position );
        }

        private void RotationVectorChanged( VectorEditing sender, Vector3 newvalue ) {
            if ( _AttachedLight != null && _DirectChange ) {
                _AttachedLight.Direction = newvalue;
            }

            if ( LightChanged != null )
                LightChanged( LightParameter.Direction );
        }

        private void AngleChanged( object sender, EventArgs e ) {
            if ( _AttachedLight != null && _DirectChange ) {
                _AttachedLight.SpotAngle = (float)numericUpDownAngle.Value;
            }

            if ( LightChanged != null )
                LightChanged( LightParameter.Spot );
        }

        private void IntensityChanged( object sender, EventArgs e ) {
            if ( _AttachedLight != null && _DirectChange ) {
                _AttachedLight.SpotIntensity = (float)numericUpDownIntensity.Value;
            }

            if ( LightChanged != null )
                LightChanged( LightParameter.Spot );
        }

        private void AttenuationChanged( VectorEditing sender, Vector3 newvalue ) {
            if ( _AttachedLight != null && _DirectChange ) {
                _AttachedLight.Attenuation = newvalue;
            }

            // Attenuation is reported as Other, not as a separate parameter.
            if ( LightChanged != null )
                LightChanged( LightParameter.Other );
        }

        private void buttonSave_Click( object sender, EventArgs e ) {
            // The backup becomes the new baseline for Reset. With direct change on, the light
            // already holds every edit, so only the backup is updated.
            SaveOrigoFromData();
            if ( !_DirectChange )
                SaveLightFromOrigo();
        }

        private void buttonRefresh_Click( object sender, EventArgs e ) {
            // Reloads controls and backup from the light, discarding edits not yet sent to it.
            if ( _AttachedLight != null )
                UpdateFromLight();
        }

        private void buttonReset_Click( object sender, EventArgs e ) {
            // Controls are restored first. With direct change on, SaveLightFromOrigo then writes
            // every backed-up field, including type and name, back to the light.
            UpdateFromOrigo();
            if ( _DirectChange )
                SaveLightFromOrigo();
        }
        /// <summary>
        /// Instead of radius (single valued) entire area can be used to represent the active area
        /// of the light.
        /// </summary>
        private void buttonActiveArea_Click( object sender, EventArgs e ) {
            // Only shows a message. The light's active area is not changed here.
            MessageBox.Show( "Changing active area directly in light is disabled, used Active area setting in LightNode Editor" );
        }

        private void ActiveAreaTypeChanged( object sender, EventArgs e ) {
        }

        private void RadiusValueChanged( object sender, EventArgs e ) {
            // The radius goes to the light only in direct mode. Listeners always get Other.
            if ( _DirectChange && _AttachedLight != null )
                _AttachedLight.Radius = ActiveRadius;

            if ( LightChanged != null )
                LightChanged( LightParameter.Other );
        }
#endregion
    }
}
