/*
 * Lets a property editor show a Vector3 as text of the form "X : Y : Z" and parse such text back
 * into a vector.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace VisiMath
{
    public class VectorConvertor : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Vector3)) return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is Vector3)
                {
                    Vector3 v = (Vector3)value;
                    // For example, (1, 2.5, -3) gives "1.00 : 2.50 : -3.00" under a culture with
                    // two decimal digits.
                    return String.Format("{0} : {1} : {2}", v.X.ToString("F"), v.Y.ToString("F"), v.Z.ToString("F"));
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Splits on ':' from the left and parses up to three fields with the given
                // culture. NumberStyles.Any allows surrounding spaces, so "1 : 2 : 3" gives (1, 2,
                // 3).
                string input = value as string;
                Vector3 vec = new Vector3();
                int pos = 0;
                int items = 0;
                for (int i = 0; i < 3; i++)
                {
                    // Empty input or text that runs out early leaves fewer than three items and
                    // throws below.
                    if (pos >= input.Length)
                        break;
                    int index = input.IndexOf(':', pos);
                    float res;
                    if (index < 0)
                    {
                        // last
                        if (float.TryParse(input.Substring(pos), NumberStyles.Any, culture, out res))
                        {
                            vec[i] = res;
                            items++;
                        }
                        break;
                    }
                    if (float.TryParse(input.Substring(pos, index - pos), NumberStyles.Any, culture, out res))
                    {
                        vec[i] = res;
                        items++;
                    }
                    else
                    {
                        break;
                    }
                    // The loop ends after the third field, so the ":4" in "1:2:3:4" is ignored.
                    pos = index + 1;
                }
                // A field that fails to parse stops the loop, so a bad field throws just like a
                // missing one.
                if (items != 3)
                {
                    throw new ArgumentException("String " + input + " doesn't contain valid vector!");
                }
                return vec;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
