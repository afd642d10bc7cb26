/*
 * Maps node type names to types found by reflection, and builds nodes from XML or from imported
 * files. Registration scans assemblies for subclasses of Node and keys each under its short class
 * name. The table is created on first use and always begins with this assembly's types. ReadXml
 * takes the element name as the type name and tries, in order: the XmlReader constructor, a
 * parameterless constructor followed by ReadXml, and finally an UnknownNode placeholder. Import
 * picks an importer by file extension from a lazily built table and hands it the shared import
 * settings.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;

namespace VisimBox.Scene
{
    public static class NodeFactory
    {
        #region Registration
        private static void RegisterInternal()
        {
            RegisterNodes(Assembly.GetExecutingAssembly());
        }

        public static void RegisterNodes(Assembly assembly)
        {
            // First use creates the table. A foreign assembly triggers a scan of this assembly
            // first; that scan re-enters this method with the table already present, so the
            // recursion stops after one level.
            if (_RegisteredNodes == null)
            {
                _RegisteredNodes = new Dictionary<string, Type>(50);
                if (assembly != Assembly.GetExecutingAssembly())
                    RegisterInternal();
            }

            Type[] types = assembly.GetTypes();

            foreach (Type type in types)
            {
                // Node itself and every class derived from it qualify; abstract classes are not
                // filtered out here.
                if (IsNodeType(type))
                {
                    if (type.IsGenericType)
                    {
                        Console.WriteLine("Warning: Node type " + type.Name + " is generic, generic nodes are not supported!");
                    }
                    else if (!_RegisteredNodes.ContainsValue(type))
                    {
                        bool hasConstructor = false;
                        // Check if there is the correct instantiation constructor
                        ConstructorInfo cinfo = type.GetConstructor(new Type[] { });
                        if (cinfo != null) hasConstructor = true;

                        cinfo = type.GetConstructor(new Type[] { typeof(XmlReader) });
                        if (cinfo == null)
                        {
                            Console.WriteLine("Warning: Node type " + type.Name + " doesn't contain constructor for XML reading!");
                        }
                        else hasConstructor = true;

                        // Types already present are skipped above, but a different type with the
                        // same short name makes Dictionary.Add throw.
                        if (hasConstructor)
                            _RegisteredNodes.Add(type.Name, type);
                        else
                            Console.WriteLine("Node type " + type.Name + " doesn't contain parameterless or XML reading constructor - cannot be registered!");
                    }
                }
            }


        }

        private static bool IsNodeType(Type type)
        {
            Type baseType = typeof(Node);
            // Walks the base-class chain upward until it meets Node or runs out. Interfaces have
            // no base type and return false.
            if (type == baseType) return true;
            else if (type == typeof(object)) return false;
            else if (type.BaseType == null) return false;
            else return IsNodeType(type.BaseType);

        }

        public static void RegisterNodeType(Type t)
        {
            if (_RegisteredNodes == null)
                RegisterInternal();

            // Registering the same type again does nothing, so this can be called repeatedly.
            if (_RegisteredNodes.ContainsValue(t)) return;

            if (!IsNodeType(t))
                throw new ArgumentException("NodeFactory.RegisterNode - type is not NODE type!");

            bool hasConstructor = false;
            // Unlike the assembly scan, this path also warns about a missing parameterless
            // constructor.
            ConstructorInfo cinfo = t.GetConstructor(Type.EmptyTypes);
            if (cinfo == null)
                Console.WriteLine("Warning: Node type " + t.Name + " doesn't contain parameterless constructor!");
            else hasConstructor = true;
            cinfo = t.GetConstructor(new Type[] { typeof(XmlReader) });
            if (cinfo == null)
            {
                Console.WriteLine("Warning: Node type " + t.Name + " doesn't contain constructor for XML reading!");
            }
            else hasConstructor = true;

            if (hasConstructor)
                _RegisteredNodes.Add(t.Name, t);
            else
                Console.WriteLine("Node type " + t.Name + " doesn't contain parameterless or XML reading constructor - cannot be registered!");

        }

        #endregion

        #region Creation

        public static Type GetNodeTypeByName(string name)
        {
            // Null or empty names return null without touching the table.
            if (name == null || name == "") return null;
            if (_RegisteredNodes == null)
                RegisterInternal();

            if (_RegisteredNodes.ContainsKey(name))
            {
                return _RegisteredNodes[name];
            }
            else return null;
        }

        public static Node NewNodeFromTypeName(string name)
        {
            Type t = GetNodeTypeByName(name);
            if (t == null) return null;
            object n;

            try
            {
                // Needs a public parameterless constructor. A type registered only for its
                // XmlReader constructor fails here and yields null.
                n = Activator.CreateInstance(t);
            }
            catch (Exception e)
            {
                Console.DebugLine(name + " node instantiation failed - probably has no default constructor?");
                Console.DebugLine(e.Message);
                return null;
            }
            if (n == null)
            {
                Console.DebugLine(name + " node instantiation failed - probably has no default constructor?");
                return null;
            }
            return (Node)n;
        }

        public static Node DirectReading(string nodetypename, XmlReader reader)
        {
            Type t = GetNodeTypeByName(nodetypename);
            if (t != null)
            {
                // Conctructor with XmlReader should exist (checked at registration)
                object n;
                try
                {
                    // Passes the reader as the single constructor argument. A type that lacks that
                    // constructor throws here and yields null, which sends ReadXml to its
                    // fallback.
                    n = Activator.CreateInstance(t, reader);
                }
                catch (Exception e)
                {
                    Console.DebugLine(nodetypename + " node instantiation failed - has no XML reader constructor, attempting fallback");
                    Console.DebugLine(e.Message);
                    return null;
                }
                return (Node)n;

            }
            else return null;
        }

        
        public static Node ReadXml(XmlReader reader)
        {
            // The element name is used as the node type name, so it must match the registered
            // short class name.
            string nodetype = reader.Name;
            Node n = DirectReading(nodetype, reader); // try direct reading constructor (faster), but available only for registered node types
            if (n != null) return n;

            // try common reading
            n = NewNodeFromTypeName(nodetype);
            if (n == null) 
            {
                Console.WriteLine("Unknown node type " + nodetype);
                // Unknown element names still produce a node: an UnknownNode carrying the name,
                // which then reads the element through ReadXml like any other node.
                n = new UnknownNode(nodetype); }

            n.ReadXml(reader);
            return n;
        }
        #endregion

        #region Import

        private static NodeImportSettings _Settings;
        public static NodeImportSettings Settings
        {
            get
            {
                // Created on first access, and the one instance is shared by every import.
                if (_Settings == null)
                    _Settings = new NodeImportSettings();
                return _Settings;
            }
            set { _Settings = value; }
        }


        public static Node ImportNodes(string filename, string format = null)
        {
            ImportedNode res = new ImportedNode();
            res.FileName = filename;
            res.FileFormat = format;

            if (ImportToNode(res, filename, format))
                return res;
            else
            {
                // A failed import disposes the wrapper node and returns null.
                res.Dispose();
                return null;
            }
        }

        public static bool ImportToNode(Node node, string filename, string format)
        {
            if (format == null)
            {
                // The format comes from the text after the last dot. For example, "model.OBJ"
                // gives "OBJ", which is lowercased to match the "obj" key. A name without a dot,
                // or ending in one, is rejected.
                int ldot = filename.LastIndexOf('.');
                if (ldot < 0 || ldot == filename.Length - 1)
                {
                    Console.DebugLine("File " + filename + " has no extension, can't guess it's type!");
                    return false;
                }
                format = filename.Substring(ldot + 1);
            }

            if (NodeImporters == null) InitDefaultImporters();

            if (NodeImporters.ContainsKey(format.ToLower()))
            {
                // The shared settings are assigned to the importer just before each import, so
                // changes to Settings apply from the next call.
                NodeImporters[format.ToLower()].Settings = Settings;
                return NodeImporters[format.ToLower()].Import(node, filename);
            }
            else
            {
                Console.DebugLine("Unsupported geometry format " + format);
                return false;
            }


        }

        private static Dictionary<string, Type> _RegisteredNodes = null;

        private static Dictionary<string, NodeImporter> NodeImporters;


        /// <summary>
        /// Only the "obj" importer is registered. Keys are lowercase because lookups lowercase the
        /// format.
        /// </summary>
        private static void InitDefaultImporters()
        {
            NodeImporters = new Dictionary<string, NodeImporter>();
            NodeImporters.Add("obj", new LightWaveObjImporter());
            
        }

        #endregion
    }
}
