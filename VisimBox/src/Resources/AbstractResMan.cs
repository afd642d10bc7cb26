/*
 * Keeps named resources of one type in a dictionary and takes part in each resource's reference
 * counting: Add registers this manager as a holder, and Remove releases that hold before disposing
 * the resource. Dispose, ClearAll and PerformCleanup all remove entries through Remove, so release
 * and disposal happen in one place. PerformCleanup drops every entry that is not marked AlwaysStay
 * and has fewer than two references. Load only returns entries that are already registered.
 */
using System;
using System.Collections.Generic;

namespace VisimBox.Resources
{
    public class AbstractResMan<T>
        : IDisposable, IResourceConsumer where T : IResource
    {
        protected Dictionary<string, T> resources;
        protected bool disposing = false; // disposing flag
        private List<string> CleanList = new List<string>(); // use it when performing cleanup to
                                                             // evade unnecessary memory allocs
                                                             // on each cleanup call

        public AbstractResMan() : base()
        {
            resources = new Dictionary<string, T>();
        }

        public virtual void Dispose()
        {
            // The flag makes a second Dispose call do nothing, so resources are not released
            // twice.
            if (disposing) return;
            disposing = true;
            ClearAll();
        }

        public virtual void Add(string key, T value)
        {
            // The duplicate check runs before the null check, so a null value under a taken key
            // reports the duplicate key.
            if (resources.ContainsKey(key)) throw new ArgumentException(string.Format("Resource already contain key {0}", key));
            if (value == null) throw new SystemException("Attempt to add null value");
            resources.Add(key, value);
            // This reference is the one PerformCleanup counts as the manager's own.
            value.AddReference(this);
        }

        public virtual void Remove(string key)
        {
            T res;
            if (!resources.TryGetValue(key, out res)) return;

            // The reference is dropped before Dispose runs, and the key is removed from the
            // dictionary only after both steps.
            res.RemoveReference(this);
            if (res != null && res is IDisposable)
            {
                ((IDisposable)res).Dispose();
            }
            resources.Remove(key);
        }

        /// <summary>
        /// Renames resource to another name
        /// </summary>
        /// <param name="key">Key of resource which we want to rename</param>
        /// <param name="newkey">New name</param>
        /// <param name="uniquename">Get unique name for new resource</param>
        /// <returns>New resource name, or null if the resources is not contained by this manager</returns>
        public virtual string Rename(string key, string newkey, bool uniquename = true)
        {
            if (!resources.ContainsKey(key)) return null;

            T res = resources[key];
            // A name that is already taken is made unique first. Renaming "box" to "box" therefore
            // returns "box0" rather than failing.
            if (uniquename) newkey = GetUniqueName(newkey);
            
            if (resources.ContainsKey(newkey)) throw new ArgumentException(string.Format("Resource already contain key {0}", key));
            resources.Remove(key);
            resources.Add(newkey, res);

            return newkey;
        }

        public virtual void PerformCleanup()
        {
            // Keys are collected first and removed afterwards, because changing the dictionary
            // while enumerating it would throw.
            CleanList.Clear();
            // mark resources for cleanup
            foreach (KeyValuePair<string, T> pair in resources)
            {
                    T r = pair.Value;
                    if (!r.AlwaysStay &&  r.References < 2)
                    {
                        // eht managers holds only one reference
                        CleanList.Add(pair.Key);
                    }
            }
            // remove marked resources
            foreach (string key in CleanList)
            {
                Remove(key);
            }
        }

        public virtual string[] GetAllKeys()
        {
            List<string> l = new List<string>(resources.Keys);
            return l.ToArray();
        }

        public virtual IEnumerator<KeyValuePair<string, T>> GetEnumerator()
        {
            return resources.GetEnumerator();
        }

        public virtual void ClearAll()
        {
            // Iterating over a copy of the keys lets Remove change the dictionary safely during
            // the loop.
            string[] keys = GetAllKeys();
            if (keys == null) return;
            foreach (string key in keys)
            {
                Remove(key);
            }
        }

        public virtual T Load(string filename)
        {
            return Load(filename, filename);
        }

        public virtual T Load(string key, string filename)
        {
            // Nothing is read from disk here. A null key or an unknown key gives default(T).
            if (key == null) return default (T);
            else if (resources.ContainsKey(key)) return resources[key];
            else return default(T);
        }

        public virtual T this[string index]
        {
            get
            {
                return resources[index];
            }
            set
            {
                // Unlike Add, the setter skips the duplicate and null checks and does not call
                // AddReference.
                resources[index] = value;
            }
        }

        public bool Contains(string index)
        {
            return resources.ContainsKey(index);
        }

        /// <summary>
        /// Gets unique name for given base name.
        /// </summary>
        /// <param name="name">base name</param>
        public string GetUniqueName(string name)
        {
            if (!resources.ContainsKey(name)) return name;
            // Numbering starts at the suffix 0. If "Courier15" and "Courier150" are both taken,
            // the loop moves on to "Courier151".
            string res = string.Format("{0}0", name);
            int i = 0;
            while (resources.ContainsKey(res))
            {
                i++;
                res = string.Format("{0}{1}", name, i);
            }
            return res;
        }

        public virtual void ResourceDisposing(IResource resource)
        {
            // Always logs and then throws, so a resource must not dispose itself while a manager
            // still holds it.
            Console.WriteLine("Resource manager " + GetType().Name + "lost control over resource " + resource.GetType().Name);
            throw new ArgumentException("Resources disposing in WRONG way!");
        }

        public virtual bool ResourceReplaced(IResource original, IResource newresource)
        {
            // Always reports that the replacement was not accepted.
            return false;
        }
    }
}
