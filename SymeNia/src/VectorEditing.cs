/*
 * A user control that shows a three-component vector as "X : Y : Z" text and lets the user edit
 * it. Setting EditedVector rewrites the text. Pressing Enter or leaving the box parses the text
 * back. Only a valid parse replaces the stored vector and raises VectorChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VisiMath;
using VisimBox;

namespace SymeNia
{
    public partial class VectorEditing : UserControl
    {
        private Vector3 Vector;

        public VectorEditing()
        {
            InitializeComponent();
            // Replaces the designer's initial text with the stored vector's formatted value.
            UpdateFromVector();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Vector3 EditedVector
        {
            get { return Vector; }
            set 
            {
                Vector = value;
                UpdateFromVector();
            }
        }

        void UpdateFromVector()
        {
            // The "F" format uses the culture's default decimal count, so with two decimals 1.5
            // shows as "1.50".
            textBoxVector.Text = String.Format("{0} : {1} : {2}", new object[] {Vector.X.ToString("F"), Vector.Y.ToString("F"), Vector.Z.ToString("F")});
        }

        void UpdateFromEditor()
        {
            Vector3 v = ParseString(textBoxVector.Text);
            // Invalid text leaves the stored vector as it was, stays in the box and raises no
            // event.
            if (v.IsValid())
            {
                Vector = v;
                if (VectorChanged != null)
                    VectorChanged(this, v);
            }
        }

        public Vector3 ParseString(string str)
        {
            StringParser parser = new StringParser(str, ':');
            if (parser.WordCount!=3)
                return Vector3.Invalid;
            if (!parser.IsFloat(0) ||
               !parser.IsFloat(1) ||
                !parser.IsFloat(2))
                return Vector3.Invalid;
            return new Vector3(parser.GetFloat(0), parser.GetFloat(1), parser.GetFloat(2));
        }

        public delegate void VectorChangedCallback(VectorEditing sender, Vector3 newvalue);
        public event VectorChangedCallback VectorChanged;


        void TextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                UpdateFromEditor();
                // Marking Enter as handled stops the text box's default processing of that key.
                e.Handled = true;
            }
        }

        void FocusLeave(object sender, EventArgs e)
        {
            UpdateFromEditor();
        }
    }
}
