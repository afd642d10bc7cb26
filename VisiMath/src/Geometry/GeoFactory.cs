using System;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

namespace VisiMath.Geometry
{
    //We will simply use reflection to find types for XML representation
    //THis dictionary serve as prepiheral for this, holding pairing between type descriptors (string) and specific types
    //static class holding the reading XML subsystem
    public static partial class GeoFactory
    {
        /// <summary>
        /// The table maps a short type name, without namespace, to its type. It stays null until
        /// the first registration or lookup, and that first use registers the built-in types.
        /// </summary>
        static Dictionary<string, Type> GeoTypes = null;//type descriptors

        private static void RegisterInternalTypes()
        {
            RegisterGeometryTypes(Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Register single custom geometry type
        /// </summary>
        /// <param name="geotype">geometric type that implements IGeometry and has XmlReader constructor</param>
        /// <exception cref="System.ArgumentException">If geotype doesn't implement IGeometry or have proper XmlReader constructor</exception>
        public static void RegisterGeometryType(Type geotype)
        {
            // On first use the library's own types must be added first; otherwise GeoTypes would
            // still be null when ContainsValue is called below.
            if(GeoTypes==null) //first registration
            {
                RegisterInternalTypes(); //register all internal VisiMath types
            }
            // A type that is already registered is skipped without error, so registering twice is
            // harmless.
            if (GeoTypes.ContainsValue(geotype)) return; //no redundancies
            if (geotype.GetInterface("IGeometry") == null) throw new ArgumentException("RegisterGeometryType - type is not IGeometry!");
            var constructor = geotype.GetConstructor(new Type[] { typeof(XmlReader) });
            if (constructor == null) throw new ArgumentException("RegisterGeometryType - type is IGeometry, but doesn't implement constructor(XmlReader reader)!");
            // Keys are Type.Name without the namespace, so two registered types with the same
            // short name make Add throw ArgumentException.
            GeoTypes.Add(geotype.Name, geotype);
        }

        /// <summary>
        /// Register assembly with classes implementing IGeometry, and having a XmlReader constructor
        /// </summary>
        /// <param name="assembly">assembly to check for types</param>
        /// <exception cref="System.ArgumentException">If a class that implements IGeometry doesn't have proper constructor!</exception>
        public static void RegisterGeometryTypes(Assembly assembly)
        {
            // RegisterGeometryTypes can run before any single-type registration. Calling it first
            // with another assembly registers the built-in types before that assembly's types.
            if (GeoTypes == null)
            {
                GeoTypes = new Dictionary<string,Type>(20);
                RegisterInternalTypes(); //register all internal VisiMath types
            }
            var types = assembly.GetExportedTypes();
            foreach (var type in types) //find geometric objects
            {
                if (type.GetInterface("IGeometry") != null)
                {
                    // Interfaces and abstract classes cannot be built from XML, so they are
                    // skipped. Concrete types that are already registered are also skipped.
                    if (!type.IsInterface && !type.IsAbstract && !GeoTypes.ContainsValue(type))//non-interface geometric types
                    {
                        var read_constructor = type.GetConstructor(new Type[] { typeof(XmlReader) });
                        // A concrete IGeometry type without an XmlReader constructor stops the
                        // scan with an exception. Types earlier in the same assembly stay
                        // registered.
                        if (read_constructor != null) //only if has proper constructor is registered
                            GeoTypes.Add(type.Name,type);
                        else throw new ArgumentException(type.Name+" - IGeometry object without XMLReader constructor!");
                    }
                }
            }
        }
                
        /// <summary>
        /// Get type from string type desriptor
        /// </summary>
        /// <param name="name">string type name</param>
        /// <returns>type, or null if type isn't registered with that name</returns>
        public static Type GetGeoTypeByName(string name)
        {
            // Lookups trigger the built-in registration too, so ReadXml works without any explicit
            // setup.
            if (GeoTypes == null)  
            {
                RegisterInternalTypes(); //register all internal VisiMath types
            }
            // A missing "type" attribute gives a null name, which is treated as "not registered".
            if (name == null) return null;
            Type r;
            if (GeoTypes.TryGetValue(name, out r))
                return r;
            else return null;
        }

        /// <summary>
        /// Reading XML from stream, inspecting metadata for type. The metadata is XML attribute named "type"!
        /// </summary>
        /// <param name="reader">XML reader</param>
        /// <returns>parsed geometric shape</returns>
        public static IGeometry ReadXml(XmlReader reader)
        {
            //get type, explicit meta-data
            var typename = reader["type"];
            //lookup if type exists
            var xmltype = GetGeoTypeByName(typename);
            // An unknown or missing type name gives null without moving the reader.
            if (xmltype == null)
            {
                return null;
            }
            //yeah, we have right type
            var constructor = xmltype.GetConstructor(new Type[] { reader.GetType() });
            //this should really have a constructor!
            if (constructor == null) return null;
            object value;
            //try to create an object and return it!
            try
            {
                // The lookup is for a constructor taking the reader's runtime type, not XmlReader,
                // so a concrete reader subclass may find no match and null is returned.
                value = constructor.Invoke(new object[] { reader }); //the danger of exceptions!
            }
            catch
            {
                // If construction fails, the element is skipped so the caller can carry on with
                // the next sibling. The exception itself is discarded.
                reader.Skip();
                return null;
            }
            return (IGeometry)value;
        }

        /// <summary>
        /// Reads XML as in the specified type. Note, any geometric object is always returned as a IGeometry interface,
        /// but only if the original object is interchangeable with the specified type
        /// </summary>
        /// <typeparam name="T">type to read, must implement IGeometry interface</typeparam>
        /// <param name="reader">XML reader</param>
        /// <returns>new object in specified type</returns>
        /// <exception cref="System.ArgumentException">Stream doesn't contain geometry or it is not compatible with specified type</exception>
        public static T ReadXml<T>(XmlReader reader) where T : IGeometry
        {
            IGeometry orig;
            bool conv;
            T t;
            // The conversion details are thrown away; failure to convert becomes an
            // ArgumentException.
            if (ReadXml<T>(reader, out t, out orig , out conv))
                return t;
            throw new ArgumentException("GeoFactory:ReadXML - reading object in specified type failed!");
        }

        /// <summary>
        /// Reads XML as in the specified type. Note, any geometric object is always returned as a IGeometry interface,
        /// but only if the original object is interchangeable with the specified type
        /// </summary>
        /// <typeparam name="T">type to read, must implement IGeometry interface</typeparam>
        /// <param name="reader">XML reader</param>
        /// <param name="original">reference to original parsed geometric object</param>
        /// <param name="geometry">parsed geometric object of specified type</param>
        /// <param name="converted">if geometric object required conversion</param>
        /// <returns>true if converted to required type, false on conversion failure</returns>
        public static bool ReadXml<T>(XmlReader reader, out T geometry, out IGeometry original, out bool converted) where T : IGeometry
        {
            original = ReadXml(reader);
            // A missing geometry is reported as an exception rather than a false return, so false
            // means only that conversion failed.
            if (original == null) throw new ArgumentException("GeometryFactory:ReadXML - No geometry in the XML stream");
            Type requested = typeof(T);
            converted = false;
            // An exact runtime type match returns the same object with no conversion. A subclass
            // of T does not match here and goes on to the conversion branches.
            if(requested == original.GetType())
            {
                geometry = (T)original; //initialization not needed, og is a reference!
                return true;
            }
            converted = true;
            IGeometry newgeo;
            //now, check on interchangeable objects that can be converted to the desired type
            if(requested == typeof(IndexedMesh))
            {
                // Only IndexedMesh, TriangleList, LineList and Point3DList can be produced by
                // conversion. Any other T that does not match exactly gives false.
                newgeo = original.ToIndexedMesh();
                if(newgeo!=null)
                {
                    geometry = (T)newgeo;
                    return true;
                }
            }

            if(requested == typeof(TriangleList))
            {
                newgeo = original.ToTriangles();
                if (newgeo != null)
                {
                    geometry = (T)newgeo;
                    return true;
                }
            }

            if(requested == typeof(LineList))
            {
                newgeo = original.ToLines();
                if (newgeo != null)
                {
                    geometry = (T)newgeo;
                    return true;
                }
            }

            if (requested == typeof(Point3DList))
            {
                newgeo = original.ToPoints();
                if (newgeo != null)
                {
                    geometry = (T)newgeo;
                    return true;
                }
            }

            // On failure the out parameter is set to default(T), which is null for reference
            // types; converted stays true.
            geometry = default(T);
            return false;
        }

       
        #region Exporting to formats

        /// <summary>
        /// Save mesh as OBJ Wavefront File
        /// </summary>
        /// <param name="filename">filename, .obj extension will be added automatically</param>
        /// <param name="mesh">indexed mesh</param>
        /// <exception cref="System.ArgumentException">File cannot be open for writing</exception>
        public static void SaveOBJ(string filename, IndexedMesh mesh)
        {
            // The ".obj" extension is always appended, so passing "model.obj" writes
            // "model.obj.obj". FileMode.Create overwrites any existing file.
            var writer = new StreamWriter(File.Open(filename+ ".obj", FileMode.Create), Encoding.ASCII);
            if(writer == null)
            {
                throw new ArgumentException("Cannot open file "+filename+".obj for saving!");
            }
            writer.WriteLine("#VISIMATH exported model"); //comment
            writer.WriteLine();
            writer.WriteLine("#Vertices");
            // en-US formatting makes floats use '.' as the decimal separator whatever the current
            // culture, which the OBJ format needs.
            var usa = new CultureInfo("en-US");

            // Positions, normals and texture coordinates are written one per vertex in the same
            // order, so one index can address all three lists.
            int i;

            //vertices
            for (i=0;i<mesh.Vertices.Count;i++)
                writer.WriteLine(String.Format(usa, "v {0} {1} {2}", mesh.Vertices[i].Position.X, mesh.Vertices[i].Position.Y, mesh.Vertices[i].Position.Z));
            
            //normals
            writer.WriteLine();
            writer.WriteLine("#Normal coordinates");
            // Normals are written without being normalised; they go out exactly as stored in the
            // mesh.
            for (i = 0; i < mesh.Vertices.Count; i++)
                writer.WriteLine(String.Format(usa, "vn {0} {1} {2}", mesh.Vertices[i].Normal.X, mesh.Vertices[i].Normal.Y, mesh.Vertices[i].Normal.Z));
            
            //not currently exporting colors
            
            //textures
            writer.WriteLine();
            writer.WriteLine("#Texture coordinates");
            for (i = 0; i < mesh.Vertices.Count; i++)
                writer.WriteLine(String.Format(usa, "vt {0} {1}", mesh.Vertices[i].TexCoord2.X, mesh.Vertices[i].TexCoord2.Y));
            
            
            
            writer.WriteLine("#Poly data");
            writer.WriteLine();
            
            //faces
            for (  i = 0; i < mesh.CurrentIndices.Length/3; i++)
            {
                writer.Write("f ");
                for(int j =0;j<3 ; j++)
                {
                   //using a common index to all three type of structures (vertices,normals,textures)
                    int refer = 1+mesh.CurrentIndices[i*3+j];
                    string refs = refer.ToString();
                    writer.Write(refs +"/"+refs+"/" +refs+" " );
                }
                writer.WriteLine();
            }

            // The stream is closed only on success; an exception part way through leaves the file
            // handle open until it is collected.
            writer.Close();

        }
        #endregion
    }
}
