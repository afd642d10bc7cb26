/*
 * Keeps a tree of named scene nodes: each node holds a parent reference and a name-keyed child
 * dictionary, and rendering, ticking, picking, copying and XML reading and writing all walk that
 * dictionary recursively. Add and remove notifications climb from the changed node to the root
 * before each level raises its own event. World matrices are cached per node behind two dirty
 * flags that a transform change pushes down the whole subtree, so GetWorldTransformation
 * recomputes only after something at or above the node has moved. XML output nests children under
 * a Nodes element named by their type, and reading sends known elements to ReadInternalData and
 * child elements to NodeFactory.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using VisiMath;
using VisiMath.Geometry;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;

namespace VisimBox.Scene
{
    public class Node : IDisposable, IEnumerable<Node>, IXmlSerializable
    {
        protected Node _parent = null; 
        protected NodeDictionary _children;




        [System.ComponentModel.Category("Generic data")]
        [System.ComponentModel.Description("Parent of the node")]
        public Node Parent { get { return _parent; } }
        private NodeDictionary Children { get { return _children; } }

        #region relations (parent - children)

        /// <summary>
        /// Moves this node under newparent. With remove false the old parent's dictionary keeps its
        /// entry, and with add false the new parent's dictionary is not touched, so callers passing
        /// those flags must update the dictionaries themselves. A newparent equal to the current
        /// parent returns at once, before either flag is looked at.
        /// </summary>
        public void ChangeParent(Node newparent, bool remove = true, bool add = false)
        {
            if (_parent == newparent) return;

            if (_parent != null && remove)
            {
                _parent.RemoveNode(this);
            }
            _parent = newparent;
            // The cached world matrix was built under the old parent.
            ParentTransChanged();

            if (add)
            {
                // The node is added under its current Name, and AddNode then raises the added
                // notification from the new parent upward.
                _parent.AddNode(this, this.Name);
            }
        }

        /// <summary>
        /// The child dictionary holds the name keys, so renaming a child has to go through it.
        /// </summary>
        protected void RenameChild(Node child, string newname)
        {
            _children.RenameChild(child, newname);
        }

        #endregion

        #region nodes access

        /// <summary>
        /// Returns child node by index (name)
        /// </summary>
        public Node this[string index]
        {
            // A missing name yields null rather than an exception.
            get
            {
                Node node;
                if (_children.TryGetValue(index, out node))
                    return node;
                return null;
            }
        }


        #endregion


        #region callbacks

        public event NodeCallBack NodeMoved;
        public event NodeCallBack NodeAdded;
        public event NodeCallBack NodeRemoved;

        #endregion

        #region hierarchy actions

        /// <summary>
        /// Adds node to the children of this node
        /// </summary>
        public virtual void AddNode(Node node, string name = "subnode")
        {
            // A null name falls back to "unnamed". The child is stored under the given name, which
            // need not match node.Name, because this method never changes the node's own name.
            if (name == null) name = "unnamed";
            Children.Add(name, node);
            // The notification starts at this node as the receiving parent and climbs to the root.
            OnNodeAdded(this, node);
        }

        /// <summary>
        /// Passes the event to the parent first, so the root's NodeAdded handlers run before this
        /// node's. Every level raises NodeAdded with itself as sender and the new child as
        /// argument.
        /// </summary>
        public virtual void OnNodeAdded(Node tonode, Node newchild)
        {
            if (_parent != null)
            {
                Parent.OnNodeAdded(tonode, newchild);
            }
            if (NodeAdded != null) NodeAdded(this, newchild);
        }

        /// <summary>
        /// Same upward order as OnNodeAdded: ancestors raise NodeRemoved before this node does.
        /// </summary>
        public virtual void OnNodeRemoved(Node fromnode, Node removed)
        {
            if (_parent != null)
            {
                _parent.OnNodeRemoved(fromnode, removed);
            }
            if (NodeRemoved != null) NodeRemoved(this, removed);
        }

        /// <summary>
        /// Removes child node by its name
        /// </summary>
        public virtual void RemoveNode(string name)
        {
            // An unknown name is ignored without logging.
            if (!_children.ContainsKey(name)) return;

            // The child is fetched before the entry is removed so it can still be reported
            // afterwards.
            Node child = this[name];
            if (!_children.Remove(name))
            {
                VisimBox.Console.DebugLine(String.Format("Node {0} asked to remove node {1} - node removal failed!",FullName, name));
                
            }
            else
            {
                // Reported from this node up to the root, so a root takes the child out of its
                // physics too.
                OnNodeRemoved(this, child);
            }
        }

        /// <summary>
        /// Removes child node
        /// </summary>
        public virtual void RemoveNode(Node node)
        {
            // Looks up by the node's own Name, so a node stored under a different key is reported
            // as not found.
            if (!_children.ContainsKey(node.Name))
            {
                VisimBox.Console.DebugLine(String.Format("Node {0} asked to remove node {1} - can't find by name!", FullName, node.FullName));
                return;
            }
            Node findednode = this[node.Name];
            // Reference check: a different node that shares the name is left in place.
            if (findednode != node)
            {
                VisimBox.Console.DebugLine(String.Format("Node {0} asked to remove node {1} - name found, but nodes are different!", FullName, node.FullName));
                return;
            }

            RemoveNode(node.Name);
        }

        /// <summary>
        /// Searches through all the children and returns the node with this full name or null
        /// </summary>
        public virtual Node GetChildByFullName(string fullname)
        {
            return _children.GetChildByFullName(fullname);
        }

        /// <summary>
        /// Searches through all the children and returns the node with this name or null
        /// </summary>
        public virtual Node SearchChild(string name)
        {
            return _children.SearchChild(name);
        }


        public virtual void RenderHierarchy(RendererEventArgs args)
        {
            // A hidden hierarchy prunes this node and every descendant.
            if (!VisibleHierarchy) return;
            // Drawing the node itself needs Visible, an IRenderable implementation and at least
            // one bit shared between the frame's flags and the node's. For example, frame flags
            // 0110 and node flags 0010 share 0010 and pass, while node flags 1000 would not.
            // Children are visited either way.
            if ((args.RenderFlags & (ulong)RenderFlags) != 0 && Visible)
            {
                IRenderable r = this as IRenderable;
                if (r != null)
                    r.OnRender(args);
            }
            foreach (KeyValuePair<string,Node> child in this._children)
            {
                child.Value.RenderHierarchy(args);
            }
        }


        #endregion

        #region name & tree actions

        protected RenderFlags _RenderFlags;


        /// <summary>
        /// Name of the node
        /// </summary>
        protected string _Name;
        [System.ComponentModel.Description("Name of the node")]
        [System.ComponentModel.Category("Generic data")]
        public string Name { get { return _Name; } }

        /// <summary>
        /// Set name of the node
        /// </summary>
        public void Rename(string newname)
        {
            // A child renames through its parent so the child dictionary handles the change; only
            // a parentless node sets _Name directly.
            if (Parent != null)
            {
                _parent.RenameChild(this, newname);
            }
            else
                _Name = newname;

        }

        /// <summary>
        /// Sets the name field alone and leaves any dictionary key untouched.
        /// </summary>
        public void RenameForDictionary(string newname)
        {
            _Name = newname;
        }

        /// <summary>
        /// Returns full name containing path
        /// </summary>
        [System.ComponentModel.Category("Generic data")]
        [System.ComponentModel.Description("Fullname of the node (complete tree)")]
        public string FullName
        {
            // Built recursively from the root: root Scene, child Car and grandchild Wheel give
            // Scene/Car/Wheel.
            get
            {
                if (_parent != null) return String.Format("{0}/{1}", _parent.FullName, Name);
                return Name;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Will node be saved during XML saving?
        /// </summary>
        [System.ComponentModel.Description("If set to true, node won't save itself nor any of it's children")]
        [System.ComponentModel.Category("Settings")]
        public bool DontSave { get; set; }

        [System.ComponentModel.Description("Render flags for the node (node will be rendered only if flags are correct)")]
        [System.ComponentModel.Category("Settings")]
        public RenderFlags RenderFlags 
        { 
            get
            {
                return _RenderFlags;
            }
            set 
            {
                _RenderFlags = value;
            }
        }
        [System.ComponentModel.Description("Default render flags for the node (node will be rendered only if flags are correct)")]
        [System.ComponentModel.Category("Settings")]
        public virtual RenderFlags DefaultRenderFlags 
        { 
            // The constructor copies this into _RenderFlags through a virtual call, so a subclass
            // override sets that subclass's starting flags.
            get { return RenderFlags.HierarchyNode; }
        }

        #endregion

        #region transformation

        protected ITransformation _Trans = null;
        /// <summary>
        /// _MyTransChanged marks this node's own transform as changed, and _MyParentTransChanged
        /// marks a change somewhere above it. _WorldTrans is reused only while both are false.
        /// </summary>
        protected bool _MyTransChanged = false, _MyParentTransChanged = false;
        protected Matrix4 _WorldTrans;

        /// <summary>
        /// Spatial transformation of the node / Null if no transformation
        /// </summary>
        [System.ComponentModel.Category("Generic data")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [System.ComponentModel.Description("Spatial transformation of the node. If null, node has no transformation.")]
        public virtual ITransformation Trans
        {
            get
            {
                return _Trans;
            }
            set
            {
                // Unhooking the old transform stops its later changes from marking this node
                // dirty.
                if (_Trans != null)
                {
                    _Trans.ChangeCallback -= TransformationChanged;
                }
                _Trans = value;
                if (_Trans != null)
                {
                    _Trans.ChangeCallback += TransformationChanged;
                    // Only a non-null transform marks the cache stale; with null,
                    // GetWorldTransformation defers to the parent and never reads the cache.
                    _MyTransChanged = true;
                }
                // Descendants' cached world matrices were built on the old transform.
                foreach (KeyValuePair<string, Node> child in _children) child.Value.ParentTransChanged();
            }
        }

        /// <summary>
        /// Runs from the transform's ChangeCallback. It marks this node and every descendant, then
        /// raises NodeMoved for this node only.
        /// </summary>
        protected virtual void TransformationChanged(ITransformation caller)
        {
            _MyTransChanged = true;
            foreach ( KeyValuePair<string,Node> child in _children)
            {
                child.Value.ParentTransChanged();
            }
            OnNodeMoved();
        }

        /// <summary>
        /// Recurses through every descendant, including those without a transform, so a deeper node
        /// that has one still sees the change.
        /// </summary>
        protected void ParentTransChanged()
        {
            _MyParentTransChanged = true;
            foreach (KeyValuePair<string, Node> child in _children)
            {
                child.Value.ParentTransChanged();
            }
        }

        protected virtual void OnNodeMoved()
        {
            if (NodeMoved != null)
            {
                NodeMoved(this, null);
            }
        }

        /// <summary>
        /// Returns false and leaves trans untouched when neither this node nor any ancestor has a
        /// transform, and a node without Trans returns its parent's result as is. Otherwise
        /// _WorldTrans is reused while both dirty flags are clear. If a flag is set, the parent's
        /// world matrix is combined with TransMatrix through MultiplyBy, or TransMatrix stands
        /// alone when no ancestor has one, and the result is cached with both flags cleared. For
        /// example, a root without a transform and a child with matrix T give the child the world
        /// matrix T.
        /// </summary>
        public virtual bool GetWorldTransformation(ref Matrix4 trans)
        {
            if (Trans == null)
            {
                if (Parent != null) return Parent.GetWorldTransformation(ref trans);
                else return false;
            }
            else
            {
                if (!_MyTransChanged && !_MyParentTransChanged)
                { 
                    trans = _WorldTrans; 
                    return true;
                }
                if (Parent != null && Parent.GetWorldTransformation(ref trans))
                {
                    trans.MultiplyBy(Trans.TransMatrix);
                }
                else trans = Trans.TransMatrix;
                _WorldTrans = trans;
                _MyTransChanged = false;
                _MyParentTransChanged = false;
                return true;
            }
        }
        
        #endregion

        #region RC

        protected bool _visible;


        [System.ComponentModel.Description("Should be node and its children rendered on render call?")]
        [System.ComponentModel.Category("Settings")]
        public bool VisibleHierarchy { get; set; }
        [System.ComponentModel.Description("Is node visible and renderable? (in this case it must implement IRenderable interface)")]
        [System.ComponentModel.Category("Settings")]
        public bool Visible { 
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        #endregion

        #region physics

        [System.ComponentModel.Description("Is node and it's children static (no relevant changes for renderer / physics)")]
        [System.ComponentModel.Category("Settings")]
        public bool StaticHierarchy { get; set; }

        #endregion

        #region picking

        [System.ComponentModel.Description("Can node be picked by mouse click?")]
        [System.ComponentModel.Category("Settings")]
        public bool Pickable { get; set; }

        #endregion


        #region constructors, destructors, ..

        /// <summary>
        /// Chains to the parent constructor with null, so the node starts as a root.
        /// </summary>
        public Node() : this((Node)null) { }
        /// <summary>
        /// Defaults are set first by this(), and the XML values then overwrite them.
        /// </summary>
        public Node(XmlReader reader)
            : this()
        {
            this.ReadXml(reader);
        }

        protected bool _Disposing = false;
        /// <summary>
        /// Stores the parent but does not add this node to the parent's children. VisibleHierarchy
        /// and Pickable start true, Visible stays false, and RenderFlags takes DefaultRenderFlags.
        /// </summary>
        public Node(Node parent)
        {
            _parent = parent;
            _children = new NodeDictionary(this, parent);
            this.VisibleHierarchy = true;
            this.Pickable = true;
            this._RenderFlags = DefaultRenderFlags;
        }




        /// <summary>
        /// Deep copy: a fresh instance of the same runtime type receives CopyData, then each child
        /// is copied recursively and added under its copied name. A child whose copy is null is
        /// dropped, and the new root copy has no parent. A null result means this node's own type
        /// could not be created.
        /// </summary>
        public virtual Node CreateCopy()
        {

            Node newnode = this.GetNodeSameType();
            if (newnode == null) return null;
            this.CopyData(newnode);
            Node x;
            foreach (Node child in this)
            {
                x = child.CreateCopy();
                if (x != null) newnode.AddNode(x,x.Name);
            }

            return newnode;

        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor on the runtime type.
        /// Any failure is logged and returned as null.
        /// </summary>
        protected virtual Node GetNodeSameType()
        {
            Type t = this.GetType();
            try
            {
                return (Node)Activator.CreateInstance(t);
            }
            catch (Exception ex)
            {
                Console.DebugLine("Node copying " + this.FullName + " failed (no default constructor?)");
                Console.DebugLine(ex.Message);
                return null;
            }


        }

        #endregion

        #region time

        /// <summary>
        /// Ticks the children before this node and visits every child even after one returns true.
        /// The result is true if any node in the subtree reports true.
        /// </summary>
        public virtual bool TimeTickHierarchy(double time)
        {
            bool ret = false;
            foreach (KeyValuePair<string,Node> child in _children)
            {
                if (child.Value.TimeTickHierarchy(time)) ret = true;
            }
            if (TimeTick(time)) return true;
            else return ret;

        }

        public virtual bool TimeTick(double time)
        {
            return false;
        }

        /// <summary>
        /// Same children-first walk as TimeTickHierarchy, with no early exit, for setting an
        /// absolute time.
        /// </summary>
        public virtual bool SetTimeHierarchy(double time)
        {
            bool ret = false;
            foreach (KeyValuePair<string,Node> child in this._children)
            {
                if (child.Value.SetTimeHierarchy(time)) ret = true;
            }
            if (SetTime(time)) return true;
            else return ret;
        }

        public virtual bool SetTime(double time)
        {
            return false;
        }

        #endregion

        #region callbacks

        /// <summary>
        /// Starts a fresh intersection record from the ray and returns the node stored in it when
        /// any node in the subtree reports a hit, else null.
        /// </summary>
        public virtual Node PickNode(VisiMath.Geometry.Ray ray)
        {
            NodeIntersectionInfo info = NodeIntersectionInfo.CreateNew(ray);
            if (this.PickNode(ref info)) return info.NodeObject;
            else return null;
        }

        /// <summary>
        /// The same record is passed by reference to each child in turn, so later children see the
        /// distance and node left by earlier hits.
        /// </summary>
        protected virtual bool PickNode(ref NodeIntersectionInfo intersinfo)
        {
            bool b = false;
            foreach (KeyValuePair<string, Node> child in _children)
            {
                if (child.Value.PickNode(ref intersinfo)) b = true;
            }
            return b;
        }

        #endregion

        #region dispose

        /// <summary>
        /// Repeat calls return early once _Disposing is set.
        /// </summary>
        public virtual void Dispose()
        {
            if (this._Disposing) return;
            this._Disposing = true;
            this._children.Clear();
        }

        #endregion

        #region enumerator

        /// <summary>
        /// Yields the child nodes in the dictionary's enumeration order and drops the keys.
        /// </summary>
        private class NodeEnumerator : IEnumerator<Node>
        {
            protected Node Boss;

            public Node Current
            {
                get
                {
                    return this.ChildrenEnumerator.Current.Value;
                }
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return this.Current;
                }
            }

            #region IEnumerator Members

            public bool MoveNext()
            {
                return this.ChildrenEnumerator.MoveNext();
            }

            public void Reset()
            {
                this.ChildrenEnumerator.Reset();
            }

            #endregion

            #region IDisposable Members

            protected IEnumerator<KeyValuePair<string,Node>> ChildrenEnumerator = null;

            public NodeEnumerator(Node boss)
            {
                this.Boss = boss;
                this.ChildrenEnumerator = boss._children.GetEnumerator();
            }

            public void Dispose()
            {
                if (this.ChildrenEnumerator != null)
                {
                    this.ChildrenEnumerator.Dispose();
                    this.ChildrenEnumerator = null;
                }
            }

            #endregion
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return new Node.NodeEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Node.NodeEnumerator(this);
        }

        #endregion

        #region collection emulation

        /// <summary>
        /// Together with IEnumerable this lets collection-initializer syntax add children under
        /// their own names. Values that are not nodes are ignored.
        /// </summary>
        public void Add(object value)
        {
            Node obj = value as Node;
            if (obj != null)
                this.AddNode(obj, obj.Name);
        }

        #endregion

        #region xml

        /// <summary>
        /// The id attribute is written first because XmlWriter accepts attributes only before any
        /// child element. Booleans go out as True or False and RenderFlags as its enum text, which
        /// ReadInternalData parses back.
        /// </summary>
        public virtual void WriteInternalData(XmlWriter writer)
        {
            writer.WriteAttributeString("id", Name);
            writer.WriteElementString("Visible", _visible.ToString());
            writer.WriteElementString("VisibleHierarchy", VisibleHierarchy.ToString());
            writer.WriteElementString("StaticHierarchy", StaticHierarchy.ToString());
            writer.WriteElementString("Pickable", Pickable.ToString());
            writer.WriteElementString("RenderFlags", RenderFlags.ToString());
            if (Trans != null)
            {
                writer.WriteStartElement("Transformation");
                Trans.WriteXml(writer);
                writer.WriteEndElement();
            }

        }

        /// <summary>
        /// Handles the one element at the reader's position and returns false for names it does not
        /// know. An override can therefore try the base first and then its own names.
        /// </summary>
        public virtual bool ReadInternalData(XmlReader reader)
        {
            switch (reader.Name)
            {
                case "Visible":
                    this.Visible = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "VisibleHierarchy":
                    this.VisibleHierarchy = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "StaticHierarchy":
                    this.StaticHierarchy = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "Transformation":
                    this.Trans = TransformationFactory.ReadFromXML(reader);
                    break;
                case "Pickable":
                    this.Pickable = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "RenderFlags":
                    // When the parse fails, Enum.TryParse sets the field to zero, and the node
                    // then fails the flag test in RenderHierarchy.
                    Enum.TryParse<RenderFlags>(reader.ReadString(), out _RenderFlags);
                    break;

                default: return false; 
            }
            return true; 

        }


        /// <summary>
        /// Copies settings and a copy of the transform. The name is set directly, bypassing any
        /// dictionary, and RenderFlags is left at the target's default.
        /// </summary>
        protected virtual void CopyData(Node targetNode)
        {
            targetNode._Name = this._Name;
            if (_Trans != null)
            {
                // Going through the Trans setter subscribes the copy to its new transform and
                // marks its cache stale.
                targetNode.Trans = _Trans.GetCopy();
            }
            else targetNode._Trans = null;
            targetNode.Visible = this.Visible;
            targetNode.VisibleHierarchy = this.VisibleHierarchy;
            targetNode.StaticHierarchy = this.StaticHierarchy;
            targetNode.Pickable = this.Pickable;
            targetNode.DontSave = this.DontSave;
        }


        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Takes the id attribute of the current element as the name, then reads child elements
        /// until the first content that is not a start element, normally this node's end tag.
        /// Unknown elements are logged and skipped whole so reading goes on with the next sibling.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            _Name = reader["id"];
            

            while (reader.Read())
            {
                if (reader.IsStartElement())
                {

                    if (reader.Name == "Nodes")
                    {
                        this.ReadSubNodes(reader);
                    }
                    else
                    {
                        if (!this.ReadInternalData(reader))
                        {
                            VisimBox.Console.DebugLine("Node import failure on " + reader.Name);
                            reader.Skip();
                        }
                    }

                }
                else break;
            }

        }

        protected virtual void ReadSubNodes(XmlReader reader)
        {
            // An empty Nodes element has no end tag, so reading on would step into the parent's
            // content.
            if (reader.IsEmptyElement) return;
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    // NodeFactory builds each child element and the result is added under its own
                    // name. A null result is reported and nothing is added.
                    Node n = VisimBox.Scene.NodeFactory.ReadXml(reader);
                    if (n != null) this.AddNode(n, n.Name);
                    else
                    {
                        Console.WriteLine("SubNode loading failed!");
                    }
                }
                else break;
            }
        }

        /// <summary>
        /// Writes only this node's content: the caller has already opened this node's element, just
        /// as this method does for each child using XMLNodeName.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            WriteInternalData(writer);
            // The Nodes wrapper is written whenever children exist, even if DontSave skips every
            // one of them.
            if (_children.Count > 0)
            {
                writer.WriteStartElement("Nodes");
                string name;
                //now store all child nodes
                foreach (KeyValuePair<string, Node> child in _children)
                {
                    // DontSave drops the child together with its whole subtree.
                    if (child.Value.DontSave) continue;
                    name = child.Value.XMLNodeName;
                    writer.WriteStartElement(name);
                    child.Value.WriteXml(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }
        }

        #endregion

        [System.ComponentModel.Description("Name used for saving XML")]
        [System.ComponentModel.Category("Generic data")]
        public virtual string XMLNodeName { get { return this.GetType().Name; } }
                

        #endregion

        public override string ToString()
        {
            // A NodeLink named Wheel gives "Wheel (NodeLink)".
            return string.Format("{0} ({1})", this.Name, this.XMLNodeName);
        }
    }
}
