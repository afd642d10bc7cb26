using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Xml;

namespace VisiMath
{

	/// <summary>
	/// VertexElement allows you to create custom vertex structure,
	/// annotating fields with VertexElement attributes you specify data member addressing
	/// </summary>
	public struct VertexElement
	{
		/// <summary>
		/// Byte offset of this element within the vertex struct, as given by Marshal.OffsetOf.
		/// </summary>
		public int Offset;
		public VertexElementFormat Format;
		public VertexElementUsage Usage;
		/// <summary>
		/// Counts the earlier elements with the same usage, starting at 0. Example: a second
		/// texture coordinate has UseIndex 1.
		/// </summary>
		public int UseIndex;

		public VertexElement(int of,VertexElementFormat form,VertexElementUsage use, int useidx)
		{
			Offset=of;
			Format=form;
			Usage=use;
			UseIndex=useidx;
		}
	}

	/// <summary>
	/// VertexDescriptor class contains list of vertex elements specified by user
	/// </summary>
	public struct VertexDescriptor
	{
		public VertexElement[] Elements;
		public int SizeInBytes;
		/// <summary>
		/// GetDescriptor always sets this to 0.
		/// </summary>
		public int PaddingSize;

		public VertexDescriptor(VertexElement[] elements,int bytesize,int padding)
		{
			Elements=elements;
			SizeInBytes=bytesize;
			PaddingSize=padding;
		}

		/// <summary>
		/// Checks if vertex needs given usage
		/// </summary>
		/// <param name="vu"></param>
		/// <returns></returns>
		public bool HasUsage(VertexElementUsage vu)
		{
			foreach(VertexElement ve in Elements)
			{
				if(ve.Usage==vu)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if vertex needs normal
		/// </summary>
		/// <returns></returns>
		public bool HasNormal()
		{
			return HasUsage(VertexElementUsage.Normal);
		}

		/// <summary>
		/// Checks if vertex needs color
		/// </summary>
		/// <returns></returns>
		public bool HasColor()
		{
			return HasUsage(VertexElementUsage.Color);
		}

		/// <summary>
		/// Checks if vertex needs texcoords
		/// </summary>
		/// <returns></returns>
		public bool HasTexCoord()
		{
			return HasUsage(VertexElementUsage.TexCoord);
		}
		public int GetOffset(VertexElementUsage type)
		{
			foreach(VertexElement ve in Elements)
			{
				if(ve.Usage==type)
				{
					return ve.Offset;
				}
			}
			// -1 means the vertex type has no element with this usage.
			return -1;
		}
		/// <summary>
		/// A useindex of -1 matches the first element with this usage. The UseIndex found is
		/// written back to useindex, so it can be passed in again.
		/// </summary>
		public int GetOffset(VertexElementUsage type,out VertexElementFormat format,ref int useindex)
		{
			foreach(VertexElement ve in Elements)
			{
				if(ve.Usage==type)
					if(useindex==-1||useindex==ve.UseIndex)
				{
					format=ve.Format;
					useindex=ve.UseIndex;
					return ve.Offset;
				}
			}
			// format is set on the not-found path too, because out parameters must be assigned
			// before returning.
			format=VertexElementFormat.Unused;
			return -1;
		}
		public int GetOffset(VertexElementUsage type,out VertexElementFormat format)
		{
			foreach(VertexElement ve in Elements)
			{
				if(ve.Usage==type)
				{
					format=ve.Format;
					return ve.Offset;
				}
			}
			format=VertexElementFormat.Unused;
			return -1;
		}
	}
	
	/// <summary>
	/// Specifies actual data format - this is the older way of doing things,
	/// this class is used only to internal determination of data format,
	/// when rendering architecture needs it
	/// </summary>
	[AttributeUsage(AttributeTargets.Field|AttributeTargets.Property)]
	public sealed class VertexElementAttribute: System.Attribute
	{
		int offset;
		VertexElementFormat format;
		VertexElementUsage vertexElementUsage;
		int useIndex;

		/// <summary>
		/// Internal so that only GetDescriptor fills it, from the field layout; user code cannot
		/// set an offset.
		/// </summary>
		internal int Offset{
			get{return offset;}
			set{offset=value;}
		}
		public VertexElementFormat Format{
			get{return format;}
			set{format=value;}
		}

		public VertexElementUsage Usage{
			get{return vertexElementUsage;}
			set{vertexElementUsage=value;}
		}
		public int UseIndex{
			get{return useIndex;}
			set{useIndex=value;}
		}
		public VertexElementAttribute(VertexElementUsage usage)
		{
			this.Usage=usage;
			// Unused means the format is taken from the field type when the descriptor is built.
			this.Format=VertexElementFormat.Unused;
		}
		public VertexElementAttribute(VertexElementUsage usage, VertexElementFormat format)
		{
			this.Usage=usage;
			this.Format=format;
		}
	}

	/// <summary>
	/// Vertex factory allows you to specify vertex structure for array - that way
	/// your data will be stored in format you choose. Vertex factory just provide simple helper methods
	/// for arrays, and description of bytes.
	/// </summary>
	public static class VertexFactory
	{
		/// <summary>
		/// Caches descriptors by type. Nothing guards it, so concurrent first calls for a new type
		/// can race on the Dictionary.
		/// </summary>
		static Dictionary<Type,VertexDescriptor> cachedData=new Dictionary<Type, VertexDescriptor>();

		/// <summary>
		/// Creates vertex from type.
		/// </summary>
		/// <param name="vertextype">An instance of System.Type precising type.</param> 
		/// <returns>An IVertex class instance.</returns>
 		public static IVertex CreateNewVertex( System.Type vertextype)
		{
			object o=Activator.CreateInstance(vertextype);
			// A type that is not an IVertex gives null here, not an exception.
			return o as IVertex;
		}

		public static Type GetTypeFromName(string vertextypename)
		{
			if(vertextypename==null)
				return null;
			
			// Tries the name exactly as given first, then as a name in the VisiMath namespace, so
			// XML can store bare type names.
			Type t=Type.GetType(vertextypename);
			if(t==null)
			{
				vertextypename="VisiMath."+vertextypename;
				t=Type.GetType(vertextypename);
			}
			// Building the descriptor is used as the test, so only struct types with vertex
			// attributes are accepted. Any failure, including a null type, gives null.
			try{
				GetDescriptor(t);
			}catch{
				return null;
			}
			return t;

		}
		public static IVertexArray ReadFromXml(System.Xml.XmlReader reader)
		{
			string vertextypename=reader["VertexFormat"];
			Type vertextype=GetTypeFromName(vertextypename);
			if (vertextype == null) {
				throw new ArgumentException ("VertexFactory:Read vertexarray failed (no vertextype specifier)");
			}
			// The count of 1 does not matter, because ReadXml replaces the array with the vertices
			// it reads.
			IVertexArray ret=CreateArray(vertextype,1);
			if(ret==null)
				return null;
			ret.ReadXml(reader);
			return ret;			
		}
		
		/// <summary>
		/// Copies the vertex između different types
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="target">Target.</param>
		public static void CopyVertex(ref IVertex source,ref IVertex target)
		{
			// Only position, normal, color and the second texture coordinate are copied. Other
			// data is dropped.
			target.Position=source.Position;
			target.Normal=source.Normal;
			target.Color=source.Color;
			target.TexCoord2=source.TexCoord2;
		}
		
		/// <summary>
		/// Copies the vertex között between different types
		/// </summary>
		/// <returns>The vertex.</returns>
		/// <param name="source">Source.</param>
		/// <typeparam name="T">Destination type.</typeparam>
		public static T CopyVertex<T>(IVertex source) where T:IVertex
		{
			// For class vertex types default(T) is null, so the assignment below throws. Struct
			// vertex types start from all-zero fields.
			T v=default(T);
			v.Position=source.Position;
			v.Normal=source.Normal;
			v.Color=source.Color;
			v.TexCoord2=source.TexCoord2;
			return v;
		}
		public static IVertex CopyVertex(IVertex source,Type VertexType)
		{
			// Needs a type that Activator can construct and that implements IVertex; otherwise v
			// is null and the next line throws.
			IVertex v=CreateNewVertex(VertexType);
			v.Position=source.Position;
			v.Normal=source.Normal;
			v.Color=source.Color;
			v.TexCoord2=source.TexCoord2;
			return v;
		}

		/// <summary>
		/// Copies the vertex array between different types
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="target">Target.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void CopyVertexArray<T>(IVertexArray source, out VertexArray<T> target) where T:IVertex
		{
			target = new VertexArray<T> (source.Count);
			for (int i = 0; i < source.Count; i++) {
				target [i] = CopyVertex<T>(source[i]);
			}
		}
		public static void CopyVertexArray(Type VertexType,IVertexArray source, out IVertexArray target)
		{
			target=CreateArray(VertexType,source.Count);
			for(int i=0;i<source.Count;i++)
			{
				target[i]=CopyVertex(source[i],VertexType);
			}
		}

		/// <summary>
		/// Creates the normal array.
		/// </summary>
		/// <returns>An instannce of type[count]</returns>
		/// <param name="vertextype">An instance of System.Type precising type.</param>
		/// <param name="count">Count.</param>
		public static IVertex[] CreateNormalArray(System.Type vertextype,int count)
		{
			if(vertextype.GetInterface("IVertex")==null)
			{
					throw new ArgumentException("Can't create vertex array of this type - it's not vertex!");			
			}
			System.Array ret=Array.CreateInstance(vertextype,count);
			IVertex[] res=new IVertex[count];
			Array.Copy(ret,res,count);
			return res;
		}

		/// <summary>
		/// Creates the array.
		/// </summary>
		/// <returns>The array.</returns>
		/// <param name="vertextype">Vertextype.</param>
 		/// <param name="count">Count.</param>
		public static IVertexArray CreateArray(System.Type vertextype, int count)
		{
			// Checks by interface name, so another interface that is also named IVertex would pass
			// this test.
			if(vertextype.GetInterface("IVertex")==null)
			{
				throw new ArgumentException("Can't create vertex array of this type - it's not vertex!");			
			}
			
			Type t=typeof(VertexArray<>);
			Type nt=t.MakeGenericType(new Type[]{vertextype});
			object o;
			try
			{
				// Calls the VertexArray(int capacity) constructor. Its failures are wrapped so
				// callers only need to handle ArgumentException.
				o=Activator.CreateInstance(nt,new object[]{count});
			}catch(Exception e){
				throw new ArgumentException("Can't create vertex array from specified type",e);
			}
			return (IVertexArray) o;
		}

		public static VertexList<IVertex> CreateList(Type vertextype,int count=1)
		{
			if (!(vertextype is IVertex)) {
				throw new ArgumentException ("Can't create vertex list of this type - it's not vertex!");			
			}
			Type t = typeof(VertexList<>);
			Type nt = t.MakeGenericType (new Type[]{ vertextype });
			object o;
			try {
				o = Activator.CreateInstance (nt, new object[]{count});
			} catch (Exception e) {
				throw new ArgumentException ("Can't create vertex list from specified type", e);
			}
			return (VertexList<IVertex>)o;
		}
		/// <summary>
		///  Gets the size in bytes of vertex structure
		/// </summary>
		/// <returns>The byte size.</returns>
		/// <param name="VertexType">Vertex type.</param>
		public static int GetByteSize(Type VertexType)
		{
			if(VertexType.GetInterface("IVertex")==null)
				throw new ArgumentException("GetByteSize: Vertex is not a type of Ivertex");
			// Marshal.SizeOf gives the unmanaged size, which matches the offsets used in the
			// descriptor and the stride used for native pointers.
			return Marshal.SizeOf(VertexType);
		}

		/// <summary>
		/// Returns vertex data descriptor
		/// </summary>
		/// <returns>The descriptor.</returns>
		/// <param name="vertexType">Vertex type.</param>
		public static VertexDescriptor GetDescriptor(Type vertexType)
		{

			if (cachedData.ContainsKey (vertexType))
				return cachedData [vertexType];

			if(!vertexType.IsValueType)
			{
				throw new ArgumentException("VertexType is not a struct!");
			}
			FieldInfo[] fi=vertexType.GetFields(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
			List<VertexElementAttribute> vel=new List<VertexElementAttribute>();
			foreach(FieldInfo vedfield in fi)
			{
					VertexElementAttribute[] velist=(VertexElementAttribute[]) vedfield.GetCustomAttributes(typeof(VertexElementAttribute),false);

				// Auto-property backing fields are named <Name>k__BackingField. Their attributes
				// are on the property, so the property name is taken from between the angle
				// brackets.
				if(vedfield.Name.Contains("<")&&vedfield.Name.Contains(">")) //we're handling serializable case (automatic properties)
				{
					int startidx = vedfield.Name.IndexOf ('<');
					int endidx= vedfield.Name.IndexOf ('>');
					string propname=vedfield.Name.Substring(startidx+1,endidx-startidx-1);
					PropertyInfo pi=vertexType.GetProperty(propname,vedfield.FieldType);
					if(pi!=null)
						velist=(VertexElementAttribute[]) pi.GetCustomAttributes(typeof(VertexElementAttribute),false);
				}
				// A field with no attribute is not vertex data and is skipped.
				if(velist.Length==1)
				{
					// Writes the inferred format into the attribute instance. Any other field type
					// keeps Unused.
					if (velist [0].Format == VertexElementFormat.Unused) {
						if (vedfield.FieldType == typeof(Vector2))
							velist [0].Format = VertexElementFormat.Vector2;
						else if (vedfield.FieldType == typeof(Vector3))
							velist [0].Format = VertexElementFormat.Vector3;
						else if (vedfield.FieldType == typeof(Vector4))
							velist [0].Format = VertexElementFormat.Vector4;
						else if (vedfield.FieldType == typeof(ColorByte))
							velist [0].Format = VertexElementFormat.Color;
					}
					// The offset is given for the field, not the property, because only fields
					// have a layout position.
					velist[0].Offset=(Marshal.OffsetOf(vertexType,vedfield.Name)).ToInt32();
					vel.Add(velist[0]);
				}
			}

			if(vel.Count<1)
				throw new ArgumentException("Structure doesn't contain any vertex data!");

			Dictionary<VertexElementUsage,int> useindices=new Dictionary<VertexElementUsage, int>();
			List<VertexElement> ve=new List<VertexElement>();
			foreach(VertexElementAttribute vea in vel)
			{
				// UseIndex counts in field declaration order, as returned by reflection, so
				// reordering fields changes which element is index 0.
				if(!useindices.ContainsKey(vea.Usage))
					useindices.Add(vea.Usage,0);
				int curindex=useindices[vea.Usage];
				useindices[vea.Usage]++;
				ve.Add(new VertexElement(vea.Offset,vea.Format,vea.Usage,curindex));
			}

			// The size comes from Marshal.SizeOf, so it includes the padding the layout adds
			// between and after fields.
			VertexDescriptor res= new VertexDescriptor(ve.ToArray(),Marshal.SizeOf(vertexType),0);
			// Only descriptors that were built successfully are cached. A type that fails is
			// inspected again on every call.
			cachedData.Add (vertexType, res);
			return res;
		}
		
		/// <summary>
		///  Checks if given vertex type contains normal data
		/// </summary>
		/// <returns><c>true</c>, if normal was hased, <c>false</c> otherwise.</returns>
		/// <param name="vertextype">Vertextype.</param>
		public static bool HasNormal(Type vertextype)
		{
			// Types that cannot be described report false instead of throwing.
			if (!cachedData.ContainsKey (vertextype)) {
				try {
					GetDescriptor (vertextype);
				} catch {
					return false;
				}
			}
			return cachedData[vertextype].HasNormal();
		}

		/// <summary>
		///  Checks if given vertex type contains color data
		/// </summary>
		/// <returns><c>true</c>, if normal was hased, <c>false</c> otherwise.</returns>
		/// <param name="vertextype">Vertextype.</param>
		public static bool HasColor(Type vertextype)
		{
			if (!cachedData.ContainsKey (vertextype)) {
				try {
					GetDescriptor (vertextype);
				} catch {
					return false;
				}
			}
			return cachedData[vertextype].HasColor();
		}
		
		/// <summary>
		///  Checks if given vertex type contains texture texture coordinate data
		/// </summary>
		/// <returns><c>true</c>, if normal was hased, <c>false</c> otherwise.</returns>
		/// <param name="vertextype">Vertextype.</param>
		public static bool HasTexCoord(Type vertextype)
		{
			if (!cachedData.ContainsKey (vertextype)) {
				try {
					GetDescriptor (vertextype);
				} catch {
					return false;
				}
			}
			return cachedData[vertextype].HasTexCoord();
		}


	}

}
