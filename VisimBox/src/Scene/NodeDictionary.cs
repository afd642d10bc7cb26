using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VisimBox.Scene
{
    /// <summary>
    /// Keeps named child nodes for an owner node. Keys are the names the children end up with, and
    /// a duplicate name gets a numeric suffix instead of throwing.
    /// </summary>
    public class NodeDictionary : IDictionary<string, Node>
    {
        /// <summary>
        /// Node containing this dictionary
        /// </summary>
        protected Node _owner;

        /// <summary>
        /// Owner parent. It may not have to be the same as _owner's parent this obtain! 
        /// This one is used for setting child parent!! Be careful!
        /// </summary>
        protected Node _parent;

        /// <summary>
        /// Internal dictionary
        /// </summary>
        protected Dictionary<string, Node> _dictionary = new Dictionary<string, Node>();

        protected NodeDictionary()
        {
        }

        /// <summary>
        /// Create and set owner. It doesn't change owner owning this dictionary!
        /// </summary>
        /// <param name="parent">New parent of children! Not the same as _owners parent!</param>
        public NodeDictionary(Node owner, Node parent)
        {
            _owner = owner;
            _parent = parent;
        }

        /// <summary>
        /// Adds new node to dictionary
        /// </summary>
        /// <param name="value">Node to add. Node must have new (unused) name.</param>
        public void Add(Node value)
        {
            Add(value.Name, value);
        }

        /// <summary>
        /// Counts keys that begin with the given text, so "Box" also counts "Box0", "Box1" and
        /// "Boxes". An empty key counts every child.
        /// </summary>
        public int ContainsKeys(string key)
        {
            var keys = _dictionary.Keys;
            int amount = 0;
            foreach (var item in keys)
            {
                if (item.StartsWith(key))
                    amount++;
            }
            return amount;
        }

        /// <summary>
        /// Returns null rather than an empty list when no key starts with the given text, so
        /// callers must check for null.
        /// </summary>
        public List<Node> GetNodes(string key)
        {
            List<Node> nodes = null;
            var keys = _dictionary.Keys;
            foreach (var item in keys)
            {
                if (item.StartsWith(key))
                {
                    if (nodes == null) nodes = new List<Node>();
                    nodes.Add(this[item]);
                }
            }
            return nodes;
        }

        /// <summary>
        /// The full name is the owner's name, then '/', then the rest of the path. A null owner
        /// name means the path starts with a bare '/' that is stripped.
        /// </summary>
        public Node GetChildByFullName(string fullname)
        {
            string A = _owner.Name;
            if (A == fullname) return _owner;
            string B;
            if (A == null)
                B = fullname.Substring(1);
            else
            {
                if (!fullname.StartsWith(A)) return null; //node name mismatch
                // If fullname equals A, the check above has already returned, so this index is in
                // range whenever fullname starts with A.
                if (fullname[A.Length] != '/') return null; //If on same position isn't / (node delimiter), then there is mismatch
                B = fullname.Substring(A.Length + 1);
            }
            Node n;
            foreach (var kvp in _dictionary)
            {
                // Prefix matching only narrows the candidates. Each child checks the full path
                // itself, so "Box1/..." is still tried against a child named "Box".
                if (B.StartsWith(kvp.Key))
                {
                    n = kvp.Value.GetChildByFullName(B);
                    if (n != null) return n;
                }
            }
            return null;
        }

        /// <summary>
        /// The name must not be empty, because the last character is read first. One trailing '/'
        /// is ignored.
        /// </summary>
        public Node SearchChild(string name)
        {
            if (name[name.Length - 1] == '/') name = name.Substring(0, name.Length - 1);
            string A = _owner.Name;
            if (A == name) return _owner;
            int d = name.IndexOf('/');
            // When the first path segment names the owner, the rest of the path is tried against
            // every child before the whole name is searched deeper.
            if (d != -1 && name.Substring(0, d) == A)
            {
                string rem = name.Substring(d + 1);
                //Search in any child
                foreach (var item in _dictionary)
                {
                    var n = item.Value.SearchChild(rem);
                    if (n != null) return n;
                }
            }
            // The whole name is also searched in every subtree, so a relative name can match a
            // node at any depth.
            foreach (var item in _dictionary)
            {
                var n = item.Value.SearchChild(name);
                if (n != null) return n;
            }
            return null;
        }

        #region IDictionary<string, Node> Members

        /// <param name="value">Node which we want to add</param>
        public void Add(string key, Node value)
        {
            // tmp is the name given to the node. Slashes become '-' because '/' separates path
            // segments, and the dictionary key below uses the same altered text.
            string tmp = key;
            
            if (tmp.IndexOf('/') >= 0) tmp = tmp.Replace('/', '-');
            key = tmp;
   
            if (_dictionary.ContainsKey(key))
            {
                //Change internal name
                var keys = _dictionary.Keys;
                int nextSuffix = 0;
                foreach (var item in keys)
                {
                    // Finds the highest numeric suffix already used after this key. With "Box",
                    // "Box0" and "Box3" present, nextSuffix becomes 4 and the new node is stored as
                    // "Box4".
                    if (item.StartsWith(key) && item.Length > key.Length)
                    {
                        var suffixText = item.Substring(key.Length);
                        int suffix;
                        if(int.TryParse(suffixText,out suffix))
                        {
                            if (suffix >= nextSuffix) nextSuffix = suffix + 1;
                        }
                    }
                }
                tmp = String.Format("{0}{1}",key, nextSuffix);
                _dictionary.Add(tmp, value);
            }
            else
                _dictionary.Add(key, value);
            // Renaming and reparenting happen after the insert, so a failure here leaves the node
            // stored under the new key.
            value.RenameForDictionary(tmp);
            value.ChangeParent(_owner, true, false);
            //Adds node normally to owner.
        }

        public bool ContainsKey(string key)
        {
            return _dictionary.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get
            {
                return _dictionary.Keys;
            }
        }

        public bool Remove(string key)
        {
            Node del;
            if (!TryGetValue(key, out del)) return false;
            // Guards against a second removal. The node's parent is cleared only after it has
            // actually left the dictionary.
            if(!_dictionary.Remove(key)) return false;
            //Node is removed, but it has still owner. Remove it!
            del.ChangeParent(null,false,false);
            return true;
        }

        public bool Remove(Node node)
        {
            // Looks up by the node's current Name, so the node must be stored under exactly that
            // key.
            if (!_dictionary.Remove(node.Name)) return false;
            else node.ChangeParent(null, false, false);
            return true;
        }

        public void RenameChild(Node child, string newname)
        {
            // The identity check stops a different node that shares the name from being moved.
            if (ContainsKey(child.Name) && this[child.Name] == child)
            {
                Remove(child.Name);
                // Add may append a numeric suffix, so the final name can differ from newname.
                Add(newname, child);
            }
            else
            {
                Console.DebugLine("Attempt to rename node "+child.FullName+", but node parent "+_owner.FullName+" doesn't have it!");
            }

        }

        public bool TryGetValue(string key, out Node value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        public ICollection<Node> Values
        {
            get { return _dictionary.Values; }
        }

        public Node this[string key]
        {
            get
            {
                return _dictionary[key];
            }
            set
            {
                // The setter writes straight to the dictionary, with no renaming or reparenting,
                // unlike Add.
                _dictionary[key] = value;
            }
        }

        #endregion

        #region ICollection<KeyValuePair<string,Node>> Members

        public void Add(KeyValuePair<string, Node> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Disposes every child, not just detaches it. Nodes that should survive must be removed
        /// first.
        /// </summary>
        public void Clear()
        {
            foreach (var item in _dictionary)
            {
                item.Value.Dispose();
            }
            _dictionary.Clear();
        }

        public bool Contains(KeyValuePair<string, Node> item)
        {
            return _dictionary.Contains(item);
        }

        public void CopyTo(KeyValuePair<string, Node>[] array, int arrayIndex)
        {
            // Cast needed because Dictionary implements CopyTo for pairs only explicitly.
            ICollection<KeyValuePair<string, Node>> l = _dictionary;
            l.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _dictionary.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<string, Node> item)
        {
            return Remove(item.Key);
        }

        #endregion

        #region IEnumerable<KeyValuePair<string,Node>> Members

        public IEnumerator<KeyValuePair<string, Node>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            IEnumerable l = _dictionary;
            return l.GetEnumerator();
        }

        #endregion
    }
}
