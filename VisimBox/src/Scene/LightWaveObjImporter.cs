/*
 * Reads a Wavefront OBJ model as text into the given node. Position, normal and texture coordinate
 * lines fill three lists, face lines become triangle corners gathered into blocks, and each usemtl
 * line starts a new block under that material name when materials are imported. An mtllib line
 * loads a material library through LoadMaterialLibrary, which fills the shared MatLibrary
 * dictionary by way of StoreMaterial. After reading, blocks sharing a material are merged, missing
 * materials are created in the engine's material manager, and the optional default scale and
 * transform are applied. Each block then becomes an unindexed vertex array wrapped in a child
 * node, and the holder node may get a bounding box and the settings used.
 */
using System;
using System.Collections.Generic;
using VisiMath;
using System.IO;

namespace VisimBox.Scene
{
    public class LightWaveObjImporter : NodeImporter
    {
        /// <summary>
        /// One triangle corner as read from a face word: 1-based indices into the position, normal
        /// and texture lists, with -1 where the word gives no normal or texture index.
        /// </summary>
        protected struct OBJIndice
        {
            public int Pos;
            public int Norm;
            public int Tex;

            public OBJIndice(int p, int n, int t)
            {
                Pos = p;
                Norm = n;
                Tex = t;
            }
        }

        /// <summary>
        /// Values collected from one newmtl section of a library; fields the section never sets
        /// keep their defaults, so alpha is 0 when there is no d or Tr line.
        /// </summary>
        protected class OBJMat
        {
            public string name = null;
            public Renderer.StandardColorValues colorvals;
            public int ilummodel;
            public float SpecCoeff;
            public float alpha;
            public string AmbientTexture = null;
            public string DiffuseTexture = null;
            public string SpecularTexture = null;
            public string BumpTexture = null;
        }

        /// <summary>
        /// Materials by name from every library loaded during the current Import; Import replaces
        /// it at the start, LoadMaterialLibrary and StoreMaterial fill it, and the block pass reads
        /// it.
        /// </summary>
        protected Dictionary<string, OBJMat> MatLibrary = null;

        public LightWaveObjImporter()
            : base()
        {

        }

        /// <summary>
        /// The extension handled; Import also writes it to ImportedNode.FileFormat at the end.
        /// </summary>
        public override string FileFormat
        {
            get { return "obj"; }
        }

        /// <summary>
        /// Returns false only when the file can't be opened; other problems found in lines are
        /// logged, and the line is skipped or replaced by a zero value.
        /// </summary>
        public override bool Import(Node node, string filename)
        {
            // A missing Settings object is replaced by a default one, which the later steps and
            // the ImportedNode copy read.
            if (Settings == null)
                Settings = new NodeImportSettings();
            TextReader reader = null;

            try
            {
                reader = new StreamReader(filename);
            }
            catch
            {
                Console.DebugLine("OBJ import failure: Can't open file " + filename);
                return false;
            }
            // Reset on each call so materials from an earlier import don't take part in this one's
            // lookups.
            MatLibrary = new Dictionary<string, OBJMat>();
            List<Vector3> verts = new List<Vector3>(100);
            List<Vector3> normals = new List<Vector3>(100);
            List<Vector2> uvs = new List<Vector2>(100);
            // BlockList and MaterialNames are kept parallel: entry b of MaterialNames names the
            // material of block b, with null for faces that came before any usemtl.
            List<List<OBJIndice>> BlockList = new List<List<OBJIndice>>(1);
            List<string> MaterialNames = new List<string>(1);
            List<OBJIndice> block = null;
            // Set on the first three-component texture coordinate, so the warning about it is
            // logged once per import.
            bool dimension3 = false;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line == "" || line[0] == '#')
                    continue;
                if (line.StartsWith("mtllib"))
                {
                    if (Settings.ImportMaterials)
                    {
                        string matlibname;
                        // Text after the keyword, with leading spaces, dots and slashes removed,
                        // so "mtllib ./a.mtl" becomes "a.mtl" before it is joined to the model's
                        // directory.
                        matlibname = line.Substring(6);
                        matlibname = matlibname.TrimStart(' ', '.', '/', '\\');
                        string filesubn = Path.GetDirectoryName(filename);
                        if (filesubn != null)
                        {
                            matlibname = filesubn + "/" + matlibname;
                        }
                        // A failed library only logs; blocks naming its materials later fall back
                        // to the "default" material.
                        if (!LoadMaterialLibrary(matlibname))
                        {
                            Console.DebugLine("Material library " + matlibname + "failed. Using default materials");
                        }
                    }
                    continue;
                }
                // Any line starting with g is skipped, so groups don't split blocks.
                if (line[0] == 'g')//ignore this for now...
                    continue;
                // Each v, vt and vn line appends exactly one entry, even when invalid, so the
                // 1-based indices in face lines keep pointing at the right element.
                if (line.StartsWith("v "))//vertex data
                {
                    Vector3 value;
                    value = ReadVector(line.Substring(2));
                    if (value.IsValid())
                    {
                        verts.Add(value);
                    }
                    else
                    {
                        verts.Add(new Vector3());
                        Console.DebugLine("OBJ Import line " + line + " doesn't contain valid vertex!");
                    }
                    continue;
                }
                if (line.StartsWith("vt "))//vertex uv data
                {
                    Vector3 value;
                    value = ReadVector(line.Substring(3));
                    // Fewer than two numbers leave X or Y NaN; a zero coordinate is stored in its
                    // place to keep the indices aligned.
                    if (float.IsNaN(value.X) || float.IsNaN(value.Y))
                    {
                        Console.DebugLine("OBJ Import line " + line + " doesn't contain valid vertex!");
                        uvs.Add(new Vector2());
                        continue;
                    }
                    else if (!float.IsNaN(value.Z))
                    {
                        // Reached when a third value is present, even 0; such coordinates are all
                        // stored as (0,0).
                        if (!dimension3)
                        {
                            dimension3 = true;
                            Console.DebugLine("OBJ Import - 3d texturing is not supported, ignoring!");
                        }
                        //no support for 3d texturing yet
                        uvs.Add(new Vector2());
                        continue;
                    }
                    else
                    {
                        Vector2 newvalue = new Vector2(value.X, value.Y);
                        uvs.Add(newvalue);
                    }
                    continue;
                }
                if (line.StartsWith("vn "))//vertex normal data
                {
                    Vector3 value;
                    value = ReadVector(line.Substring(3));
                    if (value.IsValid())
                    {
                        normals.Add(value);
                    }
                    else
                    {
                        normals.Add(new Vector3());
                        Console.DebugLine("OBJ Import line " + line + " doesn't contain valid vertex!");
                    }
                    continue;
                }
                if (line.StartsWith("usemtl "))//use selected  material
                {
                    // With materials off, usemtl lines are ignored, so all faces fall into one
                    // block.
                    if (Settings.ImportMaterials)
                    {
                        // Closes the current block under the name read before it; if faces came
                        // before any usemtl, null is inserted first so that block keeps index 0 in
                        // both lists. Example: f, usemtl A, f gives blocks [b0, b1] and names
                        // [null, A].
                        if (block != null)
                        {
                            BlockList.Add(block);
                            if (MaterialNames.Count == 0)
                                MaterialNames.Add(null);
                        }
                        string mat = line.Substring(7);
                        MaterialNames.Add(mat);
                        // Two usemtl lines with no face between them leave an empty block, which
                        // the later passes skip.
                        block = new List<OBJIndice>(500);
                    }
                    continue;
                }
                if (line.StartsWith("f "))//triangle pointing
                {
                    // ReadFace yields 3 corners for a triangle, or 6 for a quad split in two, so a
                    // block's length is always a multiple of 3.
                    List<OBJIndice> newIndices = ReadFace(line.Substring(2));

                    if (newIndices == null)
                    {
                        Console.DebugLine("OBJ Import line " + line + " doesn't contain valid face data!");
                        continue;
                    }

                    // Faces before any usemtl, or with materials off, start a block here.
                    if (block == null)
                        block = new List<OBJIndice>(500);
                    block.AddRange(newIndices);
                    continue;
                }
                // Smoothing groups are skipped; normals come only from vn lines or are computed
                // per triangle.
                if (line.StartsWith("s "))//smooth shading ID
                {
                    continue;
                }
            }
            // The last block is never closed by a material line, so it is added here; without
            // any material line it gets a null name, as in the material branch.
            if (block != null)
            {
                BlockList.Add(block);
                // Adds a name only when the blocks have moved past the names, so a block opened by
                // usemtl keeps its name.
                if (MaterialNames.Count < BlockList.Count)
                    MaterialNames.Add(null);
            }
            reader.Close();
            List<List<OBJIndice>> NewBlockList = new List<List<OBJIndice>>(MatLibrary.Count);
            List<string> NewMatNameList = new List<string>(MatLibrary.Count);
            // Drops empty blocks, resolves each block's name to a material and merges blocks
            // sharing one, so NewBlockList and NewMatNameList end up parallel with one entry per
            // material.
            if (Settings.ImportMaterials)
            {
                for (int b = 0; b < BlockList.Count; b++)
                {
                    block = BlockList[b];
                    if (block.Count == 0)
                    {
                        Console.DebugLine("OBJ import block " + b + " is empty, ignoring");
                        continue;
                    }
                    string matname = MaterialNames[b];
                    // Null names and names missing from the loaded library both map to "default",
                    // so all such blocks are merged into one.
                    if (matname == null || !MatLibrary.ContainsKey(matname))
                    {
                        Console.DebugLine("OBJ import block " + b + " has no loaded material, using default");
                        matname = "default";
                    }
                    // Example: blocks named A, B, A become two blocks, the third appended to the
                    // first.
                    int previdx = NewMatNameList.IndexOf(matname);
                    if (previdx >= 0)
                    {
                        NewBlockList[previdx].AddRange(block);
                        continue;
                    }
                    Renderer.IRenderMaterial mat;
                    // A material already in the engine's manager under this name is reused;
                    // otherwise CreateOBJMat registers one built from the library entry, so the
                    // lookup by name when building nodes finds it.
                    if (Singleton<VisimEngine>.Instance.Renderer.MaterialMan.Contains(matname))
                        mat =
                            Singleton<VisimEngine>.Instance.Renderer.MaterialMan[matname];
                    else mat = CreateOBJMat(MatLibrary[matname]);

                    NewMatNameList.Add(matname);
                    NewBlockList.Add(block);
                }
                BlockList = NewBlockList;
            }
            else
            {
                // With materials off there is at most one block, and it is drawn with the
                // "default" material.
                NewMatNameList.Add("default");
            }

            // Scale is applied to each position before the transform; normals get only the
            // transform, never the scale.
            if (Settings.DefaultTrans != null || Settings.DefaultScale != 1.0f)
            {
                float scale = Settings.DefaultScale;
                Matrix4 mat;
                if (Settings.DefaultTrans != null)
                {
                    mat = Settings.DefaultTrans.TransMatrix;
                }
                else mat = Matrix4.Identitity;
                for (int i = 0; i < verts.Count; i++)
                {
                    Vector3 vert = verts[i];
                    if (scale != 1.0f)
                        vert.Mul(scale);
                    if (Settings.DefaultTrans != null)
                        mat.Transform(ref vert);
                    verts[i] = vert;
                }
                if (Settings.DefaultTrans != null)
                    for (int i = 0; i < normals.Count; i++)
                    {
                        Vector3 norm = normals[i];
                        mat.TransformNormal(ref norm);
                        normals[i] = norm;
                    }
            }
            // When materials are on, index b here matches NewMatNameList, since empty blocks were
            // already dropped there.
            for (int b = 0; b < BlockList.Count; b++)
            {
                block = BlockList[b];
                if (block.Count == 0)
                {
                    Console.DebugLine("OBJ import block " + b + " is empty, ignoring");
                    continue;
                }
                VertexArray<TexturedVertex> geometry =
                    new VertexArray<TexturedVertex>(block.Count);
                // Each face corner becomes its own vertex (no index sharing); file indices are
                // 1-based, hence the -1. A corner without a normal takes its triangle's normal,
                // and one without texture coordinates takes (0,0).
                for (int i = 0; i < geometry.Count; i++)
                {
                    Vector3 pos = new Vector3(verts[block[i].Pos - 1]);
                    // f is the first corner of the current triangle: for i = 7, f = 6, covering
                    // corners 6, 7 and 8.
                    int f = i - i % 3;
                    Vector3 norm = block[i].Norm > 0 ? normals[block[i].Norm - 1] : MathTools.CalcTriNormal(
                        verts[block[f].Pos - 1], verts[block[f + 1].Pos - 1], verts[block[f + 2].Pos - 1], true);
                    Vector2 tex = block[i].Tex > 0 ? uvs[block[i].Tex - 1] : new Vector2();
                    geometry[i] = new TexturedVertex(pos, norm, tex);
                }

                VisiMath.Geometry.TriangleList triag = new VisiMath.Geometry.TriangleList(geometry);
                Renderer.IRenderMaterial mat = Singleton<VisimEngine>.Instance.Renderer.MaterialMan[NewMatNameList[b]];
                VisiMath.Geometry.AABox BBox = null;
                // Per-block bounding box, made only when asked for; otherwise the child node's
                // BoundingObject stays null.
                if (Settings.BoundingBoxesForSubnodes)
                {
                    BBox = VisiMath.Geometry.GeoFactory.CreateBoundingBox(triag);
                }
                if (Settings.AsGeometryNodes)
                {
                    GeometryNode gn = new GeometryNode(triag, triag.PreferredVertexType, mat, 0.5f);
                    gn.BoundingObject = BBox;
                    // An ImportedNode rebuilds its blocks by reimporting when it is read, so they
                    // are not saved with it.
                    gn.DontSave = node is ImportedNode;
                    // Child names use the block index, so they are unique within one import of
                    // this file.
                    node.AddNode(gn, filename + "_block#" + b);
                }
                else
                {
                    
                    // The triangles go to the engine's mesh manager, and the node keeps only the
                    // returned mesh and the material.
                    Renderer.RenderObjects.Mesh mesh = Singleton<VisimEngine>.Instance.Renderer.MeshMan.Add(triag, 
                        "OBJ " + b, 1.0f);
                    NodeMesh nm = new NodeMesh(mesh, mat);
                    nm.BoundingObject = BBox;
                    nm.DontSave = node is ImportedNode;
                    node.AddNode(nm, filename + "_block#" + b);
                }
            }
            RenderableNode renderBase = node as RenderableNode;
            if (Settings.BoundingBoxForHolder && renderBase != null)
            {
                // Built from every position read, after the default scale and transform, including
                // positions no face uses.
                VisiMath.Geometry.AABox bbox = VisiMath.Geometry.AABox.ConstructFromPositions(verts);
                renderBase.BoundingObject = bbox;
            }
            ImportedNode impNode = node as ImportedNode;
            if (impNode != null)
            {
                // Records a settings object built from the ones used, and the format, so the
                // ImportedNode can reimport the same way.
                impNode.ImportedSettings = new NodeImportSettings(Settings);
                impNode.FileFormat = this.FileFormat;
            }
            Console.WriteLine(filename + " imported");
            return true;
        }

        /// <summary>
        /// Builds and registers a render material from a library entry; only the diffuse texture
        /// and the colour values are used, and other texture maps are logged and dropped.
        /// </summary>
        protected Renderer.IRenderMaterial CreateOBJMat(OBJMat mat)
        {
            if (mat.AmbientTexture != null)
                Console.DebugLine("OBJ MAT import - material " + mat.name + " has ambient texture - ignoring");
            if (mat.SpecularTexture != null)
                Console.DebugLine("OBJ MAT import - material " + mat.name + " has specular texture - ignoring");
            if (mat.BumpTexture != null)
                Console.DebugLine("OBJ MAT import - material " + mat.name + " has bump texture - ignoring");
            // Shininess comes from "Ns", which the library reader keeps in SpecCoeff.
            mat.colorvals.Shininess = mat.SpecCoeff;
            // Alpha 0, which is also the value when the section had no d or Tr line, leaves the
            // material opaque like 1. Other values turn on alpha with A = 255 * alpha, so 0.5
            // gives 127 after truncation.
            if (mat.alpha != 1.0f && mat.alpha != 0.0f)
            {
                mat.colorvals.Alpha = true;
                mat.colorvals.Diffuse.A = (byte)(255 * mat.alpha);
            }
            // A textured material is tried first; if the manager returns null for it, a
            // colour-only material is made instead.
            if (mat.DiffuseTexture != null)
            {
                Renderer.IRenderMaterial textured = Singleton<VisimEngine>.Instance.Renderer.MaterialMan.Add(
                    mat.name, mat.DiffuseTexture, ref mat.colorvals);
                if (textured != null)
                    return textured;
                Console.WriteLine("OBJ MAT import - texture " + mat.DiffuseTexture + " of material " + mat.name + " can't be loaded, using its colours");
            }
            return Singleton<VisimEngine>.Instance.Renderer.MaterialMan.Add(mat.name, ref mat.colorvals);
        }
        /// <summary>
        /// Parses three colour components; if any is missing, the failure is logged and a zero
        /// colour is returned.
        /// </summary>
        private ColorByte GetColor(string line)
        {
            Vector3 v = ReadVector(line);
            if (float.IsNaN(v.X) || float.IsNaN(v.Y) || float.IsNaN(v.Z))
            {
                Console.DebugLine("OBJMAT importer: color reading failed");
                return new ColorByte(0);
            }
            return new ColorByte(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Returns false only when the file can't be opened. Value lines before the first newmtl
        /// are logged and skipped, unknown keywords are logged, and each section is stored when the
        /// next newmtl or the end of file is reached.
        /// </summary>
        private bool LoadMaterialLibrary(string filename)
        {
            TextReader reader = null;

            try
            {
                reader = new StreamReader(filename);
            }
            catch
            {
                Console.DebugLine("OBJ MATLIB import failure: Can't open file " + filename);
                return false;
            }
            // Import creates the dictionary before reading, so this matters only if MatLibrary is
            // still null.
            if (MatLibrary == null)
                MatLibrary = new Dictionary<string, OBJMat>();
            OBJMat curmat = null, newmat;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line == "" || line[0] == '#')
                    continue;
                if (line.StartsWith("newmtl"))
                {//adding new material
                    // A material is stored when the next "newmtl" starts; the last one after the loop.
                    StoreMaterial(curmat);
                    newmat = new OBJMat();
                    // A bare "newmtl" with nothing after it makes Substring throw; the name stays
                    // null, and StoreMaterial later names it defaultimported.
                    try
                    {
                        newmat.name = line.Substring(7);
                    }
                    catch
                    {
                        Console.DebugLine("OBJ importing - Wrong name for material?");
                    }
                    curmat = newmat;
                    continue;
                }
                if (line.StartsWith("Ka "))//ambient color
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    curmat.colorvals.Ambient = GetColor(line.Substring(3));
                    continue;
                }
                if (line.StartsWith("Kd "))//diffuse color
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    curmat.colorvals.Diffuse = GetColor(line.Substring(3));
                    continue;
                }
                if (line.StartsWith("Ks "))//specular color
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    curmat.colorvals.Specular = GetColor(line.Substring(3));
                    continue;
                }
                if (line.StartsWith("Ns "))//specular highlighting / shininess
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    curmat.SpecCoeff = XMLHelper.FloatFromString(line.Substring(3));
                    continue;
                }
                if (line.StartsWith("d ") || line.StartsWith("Tr "))//alpha value
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    string number;
                    if (line.StartsWith("d "))
                    {
                        number = line.Substring(2);
                    }
                    else
                    {
                        number = line.Substring(3);
                    }
                    curmat.alpha = XMLHelper.FloatFromString(number);
                    continue;
                }
                if (line.StartsWith("illum"))//illumination model
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    // A value that doesn't parse leaves ilummodel at 0, as TryParse sets its
                    // output on failure.
                    int.TryParse(line.Substring(5), out curmat.ilummodel);
                    continue;
                }
                if (line.StartsWith("map_Ka"))//ambient texture
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    // Ambient, specular and bump paths are kept as written, unlike the diffuse
                    // one; CreateOBJMat only logs them.
                    curmat.AmbientTexture = line.Substring(6).Trim();
                    continue;
                }
                if (line.StartsWith("map_Kd"))//diffuse texture
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    // Resolved against the library's directory, as the library is against the model's.
                    curmat.DiffuseTexture = Path.Combine(Path.GetDirectoryName(filename), line.Substring(6).Trim());
                    continue;
                }
                if (line.StartsWith("map_Ks"))//specular texture
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    curmat.SpecularTexture = line.Substring(6).Trim();
                    continue;
                }
                if (line.StartsWith("map_bump"))//bumpt texture
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    curmat.BumpTexture = line.Substring(8);
                    continue;
                }
                if (line.StartsWith("bump"))//bumpt texture
                {
                    if (curmat == null)
                    {
                        Console.DebugLine("OBJ mat import - value without specified name! " + line);
                        continue;
                    }
                    curmat.BumpTexture = line.Substring(4);
                    continue;
                }
                Console.WriteLine("OBJ material importer: " + line + " wasn't identified, ignoring");
            }
            StoreMaterial(curmat);
            reader.Close();
            return true;
        }

        /// <summary>
        /// Adds a finished material to MatLibrary, and ignores null when nothing has been read yet.
        /// A taken name gets the lowest free number appended, so a second "Metal" becomes "Metal0"
        /// and a third "Metal1".
        /// </summary>
        private void StoreMaterial(OBJMat curmat)
        {
            if (curmat != null)
            {//lets finish this one
                if (curmat.name == null)
                {
                    Console.DebugLine("Unknamed material! Using name defaultimported");
                    curmat.name = "defaultimported";
                }
                if (!MatLibrary.ContainsKey(curmat.name))
                {
                    MatLibrary.Add(curmat.name, curmat);
                }
                else
                {
                    Console.DebugLine("Material with the same name already in the library!");
                    int numbr = 0;
                    string newname = curmat.name + numbr;
                    while (MatLibrary.ContainsKey(newname))
                    {
                        numbr++;
                        newname = curmat.name + numbr;
                    }
                    Console.DebugLine("Renamed to " + newname);
                    curmat.name = newname;
                    MatLibrary.Add(newname, curmat);

                }
            }
        }

        /// <summary>
        /// Reads up to three values; a missing one stays NaN, which callers check for, and a bad
        /// one reads as 0.
        /// </summary>
        private Vector3 ReadVector(string line)
        {
            // Each of up to three words sets one component; a fourth and any later words are
            // ignored.
            Vector3 result = Vector3.Invalid;
            line = line.TrimStart(' ');
            StringParser parser = new StringParser(line);
            for (int i = 0; i < 3 && i < parser.WordCount; i++)
            {
                result[i] = XMLHelper.FloatFromString(parser.GetWord(i));
            }
            return result;
        }

        /// <summary>
        /// Splits the line into corner words and each word on '/'. Returns the three corners of a
        /// triangle, six corners for a quad, or null for any other count.
        /// </summary>
        private List<OBJIndice> ReadFace(string line)
        {
            line = line.TrimStart(' ');
            List<OBJIndice> indices = new List<OBJIndice>();
            StringParser parser = new StringParser(line);
            for (int i = 0; i < parser.WordCount; i++)
            {
                StringParser parser2 = new StringParser(parser.GetWord(i), '/');
                switch (parser2.WordCount)
                {
                    case 1:
                        indices.Add(new OBJIndice(parser2.GetInteger(0), -1, -1));
                        break;
                    // pos//norm or pos/tex: the delimiter run hides which, the word shows it.
                    case 2:
                        if (parser.GetWord(i).Contains("//"))
                            indices.Add(new OBJIndice(parser2.GetInteger(0), parser2.GetInteger(1), -1));
                        else
                            indices.Add(new OBJIndice(parser2.GetInteger(0), -1, parser2.GetInteger(1)));
                        break;
                    case 3:
                        // Three parts come as pos/tex/norm, so part 2 is the normal and part 1 the
                        // texture: "5/2/7" gives Pos 5, Tex 2, Norm 7.
                        indices.Add(new OBJIndice(parser2.GetInteger(0), parser2.GetInteger(2), 
                            parser2.GetInteger(1)));
                        break;
                    // A word with no parts or more than three adds no corner, which changes the
                    // count checked below.
                    default:
                        Console.DebugLine("OBJ Import line " + line + " doesn't contain valid face data!");
                        break;
                }
            }

            if (indices.Count == 3)
                return indices;
            if (indices.Count == 4)
            {
                // Quad 0,1,2,3 is split into triangles 0,1,2 and 2,3,0, keeping the corner order.
                List<OBJIndice> newIndices = new List<OBJIndice>(6);
                newIndices.Add(indices[0]);
                newIndices.Add(indices[1]);
                newIndices.Add(indices[2]);
                newIndices.Add(indices[2]);
                newIndices.Add(indices[3]);
                newIndices.Add(indices[0]);
                return newIndices;
            }

            return null;
        }
    }
}
