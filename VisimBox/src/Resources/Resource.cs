using System;
using System.Collections.Generic;
using System.Drawing;
using VisiMath;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer;
using System.IO;

namespace VisimBox.Resources
{
    /// <summary>
    /// Reference-counted wrapper around shared data. Each consumer is held in a list and told when
    /// the resource is disposed or replaced.
    /// </summary>
    public class Resource<T> : IResource
    {
        protected T _data;

        public virtual T Data
        {
            get { return _data; }
        }

        protected string _filename;

        bool _alwaysstay=false;

        /// <summary>
        /// True if resource hasn't to be deleted if there are no more references to it
        /// </summary>
        public virtual bool AlwaysStay
        {
            get { return _alwaysstay; }
            set { _alwaysstay = value; }
        }


        /// <summary>
        /// List of resource consumers
        /// </summary>
        protected List<IResourceConsumer> Consumers = new List<IResourceConsumer>();

        protected Resource()
        {
            
        }

        public Resource(T data)
            : this()
        {
            _data = data;
        }

        #region IResource Members

        

        /// <summary>
        /// Returns resource type
        /// </summary>
        public virtual ResourceType ResourceType
        {
            get { return ResourceType.Generic; }
        }

        /// <summary>
        /// Returns format type
        /// </summary>
        public virtual ResourceUsage Usage
        {
            get { return ResourceUsage.Dynamic; }
        }

        /// <summary>
        /// File which contains this resource. Can be null (if e.g. procedurall generated, or lost).
        /// </summary>
        public virtual string FileName
        {
            get
            {
                return _filename;
            }
            set
            {
                _filename = value;
            }
        }


        /// <summary>
        /// Returns number of references
        /// </summary>
        public int References { get { return Consumers.Count; } }

        /// <summary>
        /// Number of null consumer references
        /// </summary>
        public int NullReferences
        {
            get
            {
                int nr = 0;
                for (int i = 0; i < Consumers.Count; i++)
                {
                    if (Consumers[i] == null) nr++;
                }
                return nr;
            }
        }


        /// <summary>
        /// Adds consumer to reference
        /// </summary>
        /// <param name="consumer">consumer to add</param>
        public virtual void AddReference(IResourceConsumer consumer)
        {
            // Duplicates and null are allowed, and each AddReference needs a matching
            // RemoveReference.
            Consumers.Add(consumer);
        }

        /// <summary>
        /// Removes consumer from reference
        /// </summary>
        /// <param name="consumer">consumer to remove</param>
        public virtual void RemoveReference(IResourceConsumer consumer)
        {
            // Removes a single entry only.
            Consumers.Remove(consumer);
        }

        /// <summary>
        /// Replaces references to this class with another (also creating,destroying references)
        /// </summary>
        /// <param name="newresource">New resource which replaces this one</param>
        public virtual bool ReplaceReferences(IResource newresource)
        {
            bool retv = true;
            // RemoveReference shrinks the list while it is being walked, so the index is stepped
            // back after each removal.
            for (int i = 0; i < Consumers.Count; i++)
            {
                IResourceConsumer RC = Consumers[i];
                if (RC != null)
                {
                    if (RC.ResourceReplaced(this, newresource))
                    {
                        RemoveReference(RC);
                        i--;
                        if (newresource != null)
                        {
                            newresource.AddReference(RC);
                        }
                    }
                    else
                        retv = false;
                }
            }
            return retv;
        }

        /// <summary>
        /// Disposes the resource (without resource manager)
        /// </summary>
        public virtual void Dispose()
        {
            // Consumers are told before the list is cleared and before the data is disposed, so
            // they can drop their pointers while the data is still valid.
            for (int i = 0; i < Consumers.Count; i++)
            {
                if (Consumers[i] != null)
                {
                    Consumers[i].ResourceDisposing(this);
                }
            }
            Consumers.Clear();
            if (_data is System.IDisposable)
            {
                System.IDisposable disp = _data as System.IDisposable;
                disp.Dispose();
            }
        }
        #endregion
    }

    /// <summary>
    /// Simple resource which has 'object' data
    /// </summary>
    public class GenericResource : Resource<object>
    {
        public GenericResource(object data) : base(data) { }

        public override ResourceType ResourceType
        {
            get
            {
                return global::VisimBox.Resources.ResourceType.Generic;
            }
        }
    }

    /// <summary>
    /// Simple resource which contains an array of strings
    /// </summary>
    public class StringTableResource : Resource<string[]>
    {
        public StringTableResource(string[] data)
            : base(data)
        {

        }

        public override ResourceType ResourceType
        {
            get { return global::VisimBox.Resources.ResourceType.Strings; }
        }
    }

    /// <summary>
    /// Simple generic resource manager
    /// </summary>
    public class GenericResMan:AbstractResMan<GenericResource>
    {
    }

    /// <summary>
    /// Resource manager for strings
    /// </summary>
    public class StringResMan : AbstractResMan<StringTableResource>
    {

    }

    public class BitmapResource : Resource<Bitmap>
    {
        public BitmapResource(Bitmap data)
            : base(data)
        {
        }
    }


    public class SysFontResource : Resource<System.Drawing.Font>
    {
        public SysFontResource(System.Drawing.Font data)
            : base(data)
        {
        }
    }


    public class BitmapManager : AbstractResMan<BitmapResource>
    {
        /// <summary>
        /// Returns the cached resource when the key already exists. Returns null when the file is
        /// missing or the image format is unsupported.
        /// </summary>
        public override BitmapResource Load(string key, string filename)
        {
            if (resources.ContainsKey(key)) return resources[key];
            Stream str = FileSystem.Instance.GetFile(filename);
            if (str == null) return null;
            Bitmap bm;
            try
            {
                bm = new Bitmap(str);
            }
            catch (ArgumentException)
            {
                //Unsupported/unknown image format error!
                return null;
            }
            BitmapResource br = new BitmapResource(bm);
            Add(key, br);
            return br;
        }

        public Bitmap LoadAndGetBitmap(string filename)
        {
            // Loads by filename alone through the base manager.
            BitmapResource br = base.Load(filename);
            if (br != null)
            {
                return br.Data;
            }
            return null;
        }

        public bool LoadBitmap(string filename)
        {
            if (LoadAndGetBitmap(filename) != null) return true;
            return false;
        }
    }


    public class SystemFontManager : AbstractResMan<SysFontResource>
    {

    }
}
