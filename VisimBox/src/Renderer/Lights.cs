/*
 * Lights are resources that carry color, position, direction, spot and attenuation settings. Each
 * light can decide whether it reaches a given region or point, keeps a list of consumers
 * referencing it, and writes type-specific XML. LightManager stores lights by unique name and
 * builds them through abstract factory methods that a rendering backend implements. Before each
 * activation pass it deactivates every hardware slot. It then hands slots 0 to MaxLights-1, in
 * enumeration order, to lights whose IsActive check passes.
 */
namespace VisimBox.Renderer
{
    using System.Collections.Generic;
    using VisimBox.Resources;

    using System.Xml.Serialization;
    using System.Xml;
    using System.Xml.Schema;
    using VisiMath;
    using VisiMath.Geometry;

    /// <summary>
    /// Subclasses supply Activate, GetCopy and ReadXml. This base class keeps the settings, the
    /// consumer references and the XML output.
    /// </summary>
    public abstract class Light : ILight
    {
        protected string _Name;
        protected LightTypes _lType;
        private ColorByte _ambient;

        public ColorByte Ambient
        {
            get { return _ambient; }
            set { _ambient = value; }
        }
        private ColorByte _diffuse;

        public ColorByte Diffuse
        {
            get { return _diffuse; }
            set { _diffuse = value; }
        }
        private ColorByte _specular;

        public ColorByte Specular
        {
            get { return _specular; }
            set { _specular = value; }
        }
        private Vector3 _position;

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }
        private Vector3 _direction;

        public Vector3 Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        private float _spotAngle;

        public float SpotAngle
        {
            get { return _spotAngle; }
            set { _spotAngle = value; }
        }
        private float _spotIntensity;

        public float SpotIntensity
        {
            get { return _spotIntensity; }
            set { _spotIntensity = value; }
        }
        private Vector3 _attenuation;

        public Vector3 Attenuation
        {
            get { return _attenuation; }
            set { _attenuation = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Set only by the LightType setter, and only when the new value differs from the old one;
        /// nothing in this class clears it again.
        /// </summary>
        protected bool _typeChanged = false;

        public LightTypes LightType
        {
            get { return _lType; }
            set
            {
                if (_lType != value)
                {
                    _lType = value;
                    _typeChanged = true;
                }
            }
        }
        private float _radius;

        public float Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }
        private IGeometry _activeArea;

        public IGeometry ActiveArea
        {
            get { return _activeArea; }
            set { _activeArea = value; }
        }

        /// <summary>
        /// AddReference performs no checks, so this list can hold duplicates and null entries.
        /// </summary>
        protected List<IResourceConsumer> Consumers = new List<IResourceConsumer>();

        /// <summary>
        /// A Radius of 0 (the default) means IsActive applies no distance limit when ActiveArea is
        /// unset.
        /// </summary>
        public Light()
        {
            Attenuation = new Vector3(1.0f, 0.0f, 0.0f);
            SpotAngle = 45.0f;
        }

        /// <summary>
        /// ActiveArea, when set, decides alone. Otherwise a nonzero Radius is compared against the
        /// squared distance, so it works as a squared range. Example: Radius 25 accepts a distance
        /// of 4 (16 &lt; 25) and rejects 5 (25 is not &lt; 25). With neither set, the light reaches
        /// everything.
        /// </summary>
        public virtual bool IsActive(IGeometry area)
        {
            if (ActiveArea != null)
            {
                return ActiveArea.Intersects(area);
            }
            if (Radius != 0)
            {
                float dist = area.Distance(Position);
                if ((dist * dist) < Radius) return true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows the same order as the area overload. ContainsPosition is used when ActiveArea is
        /// set; otherwise the squared distance from Position is compared against Radius.
        /// </summary>
        public virtual bool IsActive(VisiMath.Vector3 pos)
        {
            if (ActiveArea != null)
            {
                return ActiveArea.ContainsPosition(pos);
            }
            if (Radius != 0)
            {
                if (Position.DistanceSquared(ref pos) < Radius) return true;
                return false;
            }
            return true;
        }

        public ResourceType ResourceType
        {
            get
            {
                return ResourceType.Light;
            }
        }

        public ResourceUsage Usage
        {
            get
            {
                return ResourceUsage.Dynamic;
            }
        }

        /// <summary>
        /// Lights have no backing file: the getter always returns null and the setter discards the
        /// value.
        /// </summary>
        public string FileName
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        private bool _alwaysStay = false;

        public virtual bool AlwaysStay
        {
            get { return _alwaysStay; }
            set { _alwaysStay = value; }
        }

        /// <summary>
        /// Counts every entry, including nulls and duplicates; NullReferences reports how many of
        /// them are null.
        /// </summary>
        public int References
        {
            get
            {
                return Consumers.Count;
            }
        }

        public int NullReferences
        {
            get
            {
                var num = 0;
                for (var i = 0; i < Consumers.Count; i++)
                {
                    if (Consumers[i] == null) num++;
                }
                return num;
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
        /// Each non-null consumer is asked to switch to newresource. One that accepts is moved
        /// there, or simply dropped when newresource is null. One that declines stays registered
        /// and makes the result false. Null entries are skipped and left in place.
        /// </summary>
        public virtual bool ReplaceReferences(IResource newresource)
        {
            var result = true;
            for (var i = 0; i < Consumers.Count; i++)
            {
                var consumer = Consumers[i];
                if (consumer != null)
                {
                    var change = consumer.ResourceReplaced(this, newresource);
                    if (change)
                    {
                        // Removing from Consumers while looping forward shifts later items down,
                        // so the index is stepped back to visit the one that moved into place.
                        RemoveReference(consumer);
                        i--;
                        if (newresource != null)
                        {
                            newresource.AddReference(consumer);
                        }
                    }
                    else result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Every non-null consumer is told this light is going away, and then the list is emptied,
        /// so References is 0 afterwards.
        /// </summary>
        protected virtual void DisposeConsumers()
        {
            for (var i = 0; i < Consumers.Count; i++)
            {
                if (Consumers[i] != null)
                {
                    Consumers[i].ResourceDisposing(this);
                }
            }
            Consumers.Clear();
        }

        public virtual void Dispose()
        {
            DisposeConsumers();
        }


        /// <summary>
        /// Returns null, as IXmlSerializable permits.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Writes type and name as attributes on the element the caller has already opened, then
        /// child elements chosen by LightType. An Ambient light writes only its ambient color,
        /// position and radius. A type not covered by the switch writes only the attributes and any
        /// ActiveArea.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", LightType.ToString());
            writer.WriteAttributeString("name", _Name);
            switch (LightType)
            {
                case LightTypes.Ambient:
                    Ambient.WriteXml(writer, "Ambient", true);
                    Position.WriteXml(writer, "Position");
                    XMLHelper.WriteFloat(writer, "Radius", Radius);
                    break;

                case LightTypes.Directional:
                    Ambient.WriteXml(writer, "Ambient", true);
                    Diffuse.WriteXml(writer, "Diffuse", true);
                    Specular.WriteXml(writer, "Specular", true);
                    Position.WriteXml(writer, "Position");
                    Direction.WriteXml(writer, "Direction");
                    XMLHelper.WriteFloat(writer, "Radius", Radius);
                    break;

                case LightTypes.Position:
                    Ambient.WriteXml(writer, "Ambient", true);
                    Diffuse.WriteXml(writer, "Diffuse", true);
                    Specular.WriteXml(writer, "Specular", true);
                    Position.WriteXml(writer, "Position");
                    Attenuation.WriteXml(writer, "Attenuation");
                    XMLHelper.WriteFloat(writer, "Radius", Radius);
                    break;

                case LightTypes.Spot:
                    Ambient.WriteXml(writer, "Ambient", true);
                    Diffuse.WriteXml(writer, "Diffuse", true);
                    Specular.WriteXml(writer, "Specular", true);
                    Position.WriteXml(writer, "Position");
                    Direction.WriteXml(writer, "Direction");
                    Attenuation.WriteXml(writer, "Attenuation");
                    XMLHelper.WriteFloat(writer, "SpotAngle", SpotAngle);
                    XMLHelper.WriteFloat(writer, "SpotIntensity", SpotIntensity);
                    XMLHelper.WriteFloat(writer, "Radius", Radius);
                    break;
            }
            if (ActiveArea != null)
            {
                // The geometry must implement IXmlSerializable, because it is cast to that
                // interface before being written.
                writer.WriteStartElement("ActiveArea");
                (ActiveArea as IXmlSerializable).WriteXml(writer);
                writer.WriteEndElement();
            }

        }

        /// <summary>
        /// light is the hardware slot index, from 0 to MaxLights-1, that ActivateLights assigns.
        /// </summary>
        public abstract void Activate(int light);

        public abstract ILight GetCopy();

        public abstract void ReadXml(System.Xml.XmlReader reader);
    }

    /// <summary>
    /// Name-keyed store of lights. Subclasses provide the slot count, the slot control and the
    /// construction of each light type.
    /// </summary>
    public abstract class LightManager : AbstractResMan<ILight>
    {
        public abstract int MaxLights { get; }

        public abstract void DeactiveLight(int index);
        public abstract void EnableLighting(bool value = true);
        public abstract ILight ReadFromXml(XmlReader reader);
        public abstract ILight CreateCopy(ILight source);

        protected abstract ILight CreateAmbient(ColorByte color);

        protected abstract ILight CreateDirectional();

        protected abstract ILight CreateDirectional(
            Vector3 direction, ColorByte ambient, ColorByte diffuse, ColorByte specular);

        protected abstract ILight CreatePositional();

        protected abstract ILight CreatePositional(
            Vector3 position, ColorByte ambient, ColorByte diffuse, ColorByte specular);

        protected abstract ILight CreateSpot();

        protected abstract ILight CreateSpot(
            Vector3 position, Vector3 direction, float angle, ColorByte ambient, ColorByte diffuse,
            ColorByte specular);

        /// <summary>
        /// Overwrites the light's Name with the key, so lights stored through this method report
        /// the name they are stored under.
        /// </summary>
        public override void Add(string key, ILight value)
        {
            value.Name = key;
            base.Add(key, value);
        }

        protected LightManager() { }

        /// <summary>
        /// MaxLights is read once and every slot below it is deactivated, including slots no light
        /// used.
        /// </summary>
        public virtual void DeactiveLights()
        {
            var maxlights = MaxLights;
            for (var i = 0; i < maxlights; i++) DeactiveLight(i);
        }

        /// <summary>
        /// Slots are numbered in the order resources enumerates. Example: with MaxLights 8 and ten
        /// lights reaching the area, the first eight found get slots 0 to 7 and the rest are
        /// skipped. Any slots left unfilled stay deactivated from the first step.
        /// </summary>
        public virtual void ActivateLights(IGeometry area)
        {
            DeactiveLights();

            var ct = 0;
            foreach (var c in resources)
            {
                if (c.Value.IsActive(area))
                {
                    c.Value.Activate(ct);
                    ct++;
                    if (ct >= MaxLights)
                    {
                        break;
                    }
                }
            }
        }

        public virtual void ActivateLights(Vector3 position)
        {
            DeactiveLights();

            int ct = 0;
            foreach (var c in resources)
            {
                if (c.Value.IsActive(position))
                {
                    c.Value.Activate(ct);
                    ct++;
                    if (ct >= MaxLights)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The light is created first, and its name is made unique only afterwards; Add then stamps
        /// that final name onto it.
        /// </summary>
        public ILight AddAmbient(string name, ColorByte color)
        {
            var light = CreateAmbient(color);
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }

        public ILight AddDirectional(string name)
        {
            var light = CreateDirectional();
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }

        /// <summary>
        /// The single color becomes the diffuse color; ambient and specular are black.
        /// </summary>
        public ILight AddDirectional(string name, Vector3 direction, ColorByte color)
        {
            return AddDirectional(name, direction, ColorByte.Black, color, ColorByte.Black);
        }

        public ILight AddDirectional(string name, Vector3 direction, ColorByte ambient, ColorByte diffuse)
        {
            return AddDirectional(name, direction, ambient, diffuse, ColorByte.Black);
        }

        public ILight AddDirectional(
            string name, Vector3 direction, ColorByte ambient, ColorByte diffuse, ColorByte specular)
        {
            var light = CreateDirectional(direction, ambient, diffuse, specular);
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }

        public ILight AddSpot(string name)
        {
            var light = CreateSpot();
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }

        /// <summary>
        /// Ambient is black and the one color is used for both diffuse and specular.
        /// </summary>
        public ILight AddSpot(string name, Vector3 position, Vector3 direction, float angle, ColorByte color)
        {
            var light = CreateSpot(position, direction, angle, ColorByte.Black, color, color);
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }

        public ILight AddSpot(string name, Vector3 position, Vector3 direction, float angle, ColorByte ambient, ColorByte diffuse, ColorByte specular)
        {
            var light = CreateSpot(position, direction, angle, ambient, diffuse, specular);
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }


        public ILight AddPositional(string name)
        {
            var light = CreatePositional();
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }

        /// <summary>
        /// As with the spot overload, ambient is black and the color serves as both diffuse and
        /// specular.
        /// </summary>
        public ILight AddPositional(string name, Vector3 position, ColorByte color)
        {
            var light = CreatePositional(position, ColorByte.Black, color, color);
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }

        public ILight AddPositional(string name, Vector3 position, ColorByte ambient, ColorByte diffuse, ColorByte specular)
        {
            var light = CreatePositional(position, ambient, diffuse, specular);
            name = GetUniqueName(name);
            Add(name, light);
            return light;
        }
    }
}
