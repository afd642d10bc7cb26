/*
 * Wraps a hardware-side buffer of elements of type T and can keep an optional in-memory copy of it
 * (the cache). Subclasses supply the actual storage through ConstructBuffer, ReadElement,
 * WriteElement and WriteCache(start, count). The indexer reads from and writes to the cache while
 * caching is on, and goes straight to the element methods when it is off. WriteCache and ReadCache
 * copy the whole cache to or from the buffer. The class also keeps a list of resource consumers,
 * which it notifies when the buffer is replaced or disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisimBox.Resources;

namespace VisimBox.Renderer
{
public abstract class HWBuffer<T> : IHWBuffer<T>
{
    /// <summary>
    /// Being private, this constructor cannot be used, so every subclass must pick a constructor
    /// that sets the usage.
    /// </summary>
    private HWBuffer(){}

    //
    //Abstract methods which needs to be overriden by decdendants:
    //
    protected abstract void ConstructBuffer(int count, bool justPrepare = false);
    public abstract uint InternalID { get;}
    public abstract void WriteCache(int start, int count);
    public abstract T ReadElement(int position);
    public abstract void WriteElement(int position, ref T value);

    /////////////////
    //CONSTRUCTORS //
    /////////////////



    protected HWBuffer(ResourceUsage usage)
    {
        _usage = usage;
    }

    /// <summary>
    /// Builds an empty buffer of count elements. With cache set, the cache holds default values and
    /// is not read back from the buffer.
    /// </summary>
    protected HWBuffer(int count, bool cache=false, ResourceUsage usage = ResourceUsage.Static):
        this(usage)
    {
        if (count <= 0) throw new ArgumentException("HWBuffer - can't initialize with zero elements!", "count");

        ConstructBuffer(count);
        _count = count;

        //cache
        if (cache)
        {
            _cached = true;
            // CreateCache sizes the new array from _count.
            _count = count;
            CreateCache();
        }
        else
        {
            _cache = null;
            _cached = false;
        }
    }
    
    /// <summary>
    /// Uploads values right away through WriteCache, by pointing _cache at the caller's array for
    /// the upload. With useArrayAsCache the caller's array stays the cache, so later indexer writes
    /// change that array. With cache set, the array is replaced by a private copy. Otherwise no
    /// cache is kept.
    /// </summary>
    protected HWBuffer(T[] values, bool cache=false, bool useArrayAsCache = false, ResourceUsage usage = ResourceUsage.Static):
        this(usage)
    {
        if (values == null) throw new ArgumentException("HWBuffer - can't initialize with null array!", "values");
        if (values.Length <= 0) throw new ArgumentException("HWBuffer - can't initialize with array of zero elements!", "values");


        ConstructBuffer(values.Length, true);
        _cache = values;
        _count = values.Length;
        // WriteCache(0, _count) uploads every element placed in _cache.
        WriteCache();
        if (useArrayAsCache)
        {
            _cached = true;
        }
        else
        {
            //cache
            if (cache)
            {
                _cached = true;
                _count = values.Length;
                CreateCache();
                Array.Copy(values, _cache, values.Length);
            }
            else
            {
                _cached = false;
                _cache = null;
            }
        }
    } 

    /// <summary>
    /// The collection is always copied with ToArray before the upload, so unlike the array
    /// constructor, the caller's instance is never kept. Without cache, the copy is dropped after
    /// the upload.
    /// </summary>
    protected HWBuffer(ICollection<T> values, bool cache = false, ResourceUsage usage = ResourceUsage.Static):
        this(usage)

    {
        if (values == null) throw new ArgumentException("HWBuffer - can't initialize with null array!", "values");
        if (values.Count <= 0) throw new ArgumentException("HWBuffer - can't initialize with array of zero elements!", "values");

        ConstructBuffer(values.Count, true);
        _count = values.Count;
        _cache = values.ToArray(); 
        _cached = true;
        WriteCache();

        if (cache)
        {
            _cached = true;
        }
        else
        {
            DisposeCache();
        }
    }

    //
    //Caching
    //

    protected T[] _cache;
    protected int _count;
    protected bool _cached = false;

    /// <summary>
    /// Turning caching on fills a new cache from the buffer, and only when it was off. Turning it
    /// off drops the cache without writing it back, so any edits made through the indexer and not
    /// yet written with WriteCache are lost.
    /// </summary>
    protected virtual void SetCache(bool value)
        
    {
        if (value)
        {
            if (!_cached)
            {
                CreateCache();
                ReadCache();
            }
        }
        else
        {
            DisposeCache();
        }
        _cached = value;
    }

    protected virtual void CreateCache()
    {
        _cache = new T[_count];
    }

    /// <summary>
    /// Sets _cached to false as well, so the indexer falls back to direct element access.
    /// </summary>
    protected virtual void DisposeCache()
    {
        if (_cache == null) return;
        _cached = false;
        //if T implements idisposable, then dispose of it as well
        if (typeof(T) is IDisposable)
        {
            foreach (T cachenode in _cache)
            {
                IDisposable disposed_cachenode = cachenode as IDisposable;
                disposed_cachenode.Dispose();
            }
        }
        _cache = null;
    }

    //
    // Data access //
    //

    public virtual T this[int index]
    {
	// Only the upper bound is checked here. With caching on, the value comes from the cache and
	// may differ from the buffer until WriteCache or ReadCache is called.
	get 
	    {
            if (index >= _count)
            {
                throw new ArgumentException("Indexing out of the HW buffer!", "index");
            }
            if (_cached && _cache != null)
                return _cache[index];
            else
            {
                T value = ReadElement(index);
                return value;
            }
	    }
	// With caching on, the value goes only into the cache, and WriteCache must be called to upload
	// it.
	set 
	    {
            if (index >= _count)
            {
                throw new ArgumentException("Indexing out of the HW buffer!", "index");
            }
            if (_cached && _cache != null)
                _cache[index] = value;
            else
            {
                WriteElement(index, ref value);
            }
	    }
    }
    
    public virtual int Count
    {
        get { return _count; }
    }

    public virtual bool Cached
    {
        get
        {
            return _cached;

        }
        set
        {
            SetCache(value);
        }
    }

    public virtual void ReadCache()
    {
        ReadCache(0, _count);
    }

    // NOTE: Can be overriden if there's faster approach of doing it
    public virtual void ReadCache(int start, int count)
    {
        if (start + count > _count)
        {
            throw new ArgumentException("HWBuffer ReadCache - trying to read to many elements!", "count");
        }

        if (_cache == null) throw new NullReferenceException("HWBuffer: cache is not initialized!");

        for (int i = start; i < start+count; i++)
        {
            _cache[i] = ReadElement(i);
        }
    }

    public virtual void WriteCache()
    {
        WriteCache(0, _count);
    }

    public virtual T[] ReadElements(int position, int count)
    {
        T[] result = null;
        ReadElements(position, count, ref result, 0);
        return result;
    }

    /// <summary>
    /// When dest is null, an array of count+start elements is allocated, and the first start slots
    /// keep their defaults. When dest is not null, it must already have room up to start+count.
    /// </summary>
    public virtual void ReadElements(int position, int count, ref T[] dest, int start = 0)
    {
        if (position + count > _count)
            throw new ArgumentException("HWBuffer: Attempt to read too much data from buffer!", "count");

        if (dest == null)
        {
            dest = new T[count + start];
        }

        for (int i = 0; i < count; i++)
        {
            dest[start + i] = ReadElement(position + i);
        }
    }


    public virtual void WriteElements(int position, T[] values)
    {
        WriteElements(position, values, 0, values.Length);
    }
    /// <summary>
    /// Writes go straight to the buffer through WriteElement and leave any cache untouched, so a
    /// later WriteCache would overwrite them with the cached values.
    /// </summary>
    public virtual void WriteElements(int position, T[] values, int start, int count)
    {
        if (position + count > _count)
            throw new ArgumentException("HWBuffer: Attempt to read too much data from buffer!", "count");
        for (int i = 0; i < count; i++)
        {
            WriteElement(position+i, ref values[start+i]);
        }
    }

    //
    //Members resource interface
    //
    protected ResourceUsage _usage;
    public virtual ResourceUsage Usage
    {
        get { return _usage; }
    }
    
    bool _alwaysstay = false;
    public virtual bool AlwaysStay
    {
        get
        {
            return _alwaysstay;
        }
        set
        {
            _alwaysstay = value;
        }
    }
    public abstract ResourceType ResourceType { get; }
    
    public abstract string FileName { get; set; }

    //References interface
    protected List<IResourceConsumer> Consumers = new List<IResourceConsumer>();

    public int References
    {
        get { return Consumers.Count; }
    }

    /// <summary>
    /// Counts the null entries left in the consumer list. These still count toward References.
    /// </summary>
    public int NullReferences
    {
        get
        {
            int nullvalues = 0;
            for (int i = 0; i < Consumers.Count; i++)
            {
                if (Consumers[i] == null) nullvalues++;
            }
            return nullvalues;
        }
    }

    public virtual void AddReference(IResourceConsumer consumer)
    {
        Consumers.Add(consumer);
    }

    public virtual void RemoveReference(IResourceConsumer consumer)
    {
        Consumers.Remove(consumer);
    }

    /// <summary>
    /// Returns false if any consumer refuses the replacement. Consumers that refuse, and null
    /// entries, stay in this buffer's list. Consumers that accept are moved to newresource, or
    /// simply dropped when it is null.
    /// </summary>
    public virtual bool ReplaceReferences(IResource newresource)
    {
        bool result = true;
        for (int i = 0; i < Consumers.Count; i++)
        {
            IResourceConsumer cons = Consumers[i];
            if (cons != null)
            {
                bool rv = cons.ResourceReplaced(this, newresource);
                if (rv)
                {
                    // Removing from Consumers shifts the next consumer into slot i, so the index
                    // steps back to visit it.
                    RemoveReference(cons);
                    i--;
                    if (newresource != null)
                    {
                        newresource.AddReference(cons);
                    }
                }
                else result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Notifies every non-null consumer before the list is emptied.
    /// </summary>
    protected virtual void DisposeConsumers()
    {
        for (int i = 0; i < Consumers.Count; i++)
        {
            if (Consumers[i] != null)
            {
                Consumers[i].ResourceDisposing(this);
            }
        }
        Consumers.Clear();
    }

    //
    //Disposing
    //
    public virtual void Dispose()
    {
        DisposeConsumers();
        DisposeCache();
    }

    protected uint _internalID;

    
}
}
