/*
 * Simulates one rigid body. Forces and torques build up between ticks, and PhysicalTimeTick
 * integrates them into linear and angular velocity, applies damping, moves and rotates the
 * transform, then clears the sums. The angular step reads InvertedInertiaWorld, which only
 * UpdateValues rebuilds from the body-space inverse tensor and the current rotation, so
 * UpdateValues has to run after either of them changes for torque to act on the new values. A
 * smoothed motion measure puts the body to sleep when it stays below MotionEpsilon; a sleeping
 * body skips integration until a force, or the Sleeping or CanSleep setters, wakes it. World
 * gravity is folded into the stored acceleration, and the XML read, write and copy routines carry
 * all of this state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VisiMath;
using VisiMath.Geometry;
using System.Xml;
using VisimBox.Scene;

namespace VisimBox.Physics
{
    /// <summary>
    /// Class for all rigid bodies in physical world
    /// </summary>
    public class RigidBody : PhysNode, IContactGenerator
    {
        #region Fields
        /// <summary>
        /// There lives all bodies in the world
        /// </summary>
        protected Node WorldNode;
        /// <summary>
        /// Linear velocity, grown each tick by _accelLastFrame times the step length and then
        /// damped.
        /// </summary>
        protected Vector3 _velocity;
        /// <summary>
        /// Constant acceleration added every tick; when HasStandardGravity is on and a world was
        /// set at the time of the change, the world's gravity is already summed into this value.
        /// </summary>
        protected Vector3 _acceleration;
        /// <summary>
        /// Force and torque sums gathered by the AddForce and AddTorque calls between ticks;
        /// ClearAccumulator zeroes both after each integration, but they persist while the body
        /// sleeps because PhysicalTimeTick returns before clearing.
        /// </summary>
        protected Vector3 _force;
        protected Vector3 _torque;
        protected bool _sleeping;
        protected bool _isstatic;
        /// <summary>
        /// Total linear acceleration used in the latest integration: _acceleration plus _force
        /// scaled by the inverted mass.
        /// </summary>
        protected Vector3 _accelLastFrame;
        protected Vector3 _angularVelocity;
        protected Vector3 _angularAcceleration;
        /// <summary>
        /// Zero means infinite mass: force then adds no acceleration and IsStaticObject reports
        /// true.
        /// </summary>
        protected float _invertedMass;
        /// <summary>
        /// Body-space tensor. The integrator and the contacts use a world-space copy, rebuilt only
        /// in UpdateValues.
        /// </summary>
        protected Matrix3 _invertedInertia = Matrix3.Identitity;
        #endregion

        #region Properties
        [TypeConverter(typeof(VectorConvertor))]
        [Category("Position and motion data")]
        [Description("Physical position of the node")]
        public Vector3 Position
        {
            // Reads and writes the transform itself, so Trans.Move in the integrator changes this
            // value directly.
            get { return Trans.Position; }
            set { Trans.Position = value; }
        }

        /// <summary>
        /// Linear velocity (meters per second)
        /// </summary>
        [TypeConverter(typeof(VectorConvertor))]
        [Description("Linear velocity of the node")]
        [Category("Position and motion data")]
        public Vector3 Velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        public void AddVelocity(Vector3 vel)
        {
            AddVelocity(ref vel);
        }

        /// <summary>
        /// Adds to the stored velocity without waking the body; a sleeping body keeps the added
        /// velocity unused until something wakes it, and setting Sleeping to true later zeroes it.
        /// </summary>
        public void AddVelocity(ref Vector3 vel)
        {
            _velocity.Add(ref vel);
        }

        /// <summary>
        /// Linear acceleration (added to every frame, usefull for gravity)
        /// </summary>
        [Description("Linear acceleration of the node")]
        [TypeConverter(typeof(VectorConvertor))]
        [Category("Position and motion data")]
        public Vector3 Acceleration
        {
            get { return _acceleration; }
            set { _acceleration = value; }
        }

        /// <summary>
        /// Total acceleration in last frame
        /// </summary>
        [Description("Final acceleration in the last frame")]
        [TypeConverter(typeof(VectorConvertor))]
        [Category("Position and motion data")]
        public Vector3 AccelerationLastFrame
        {
            get { return _accelLastFrame; }
        }

        /// <summary>
        /// Orientation in space
        /// </summary>
        [Category("Position and motion data")]
        [Description("Physical rotation of the node")]
        public Quaternion Rotation
        {
            get { return Trans.Rotation; }
            set { Trans.Rotation = value; }
        }

        /// <summary>
        /// Angular velocity axis multipled by angle
        /// </summary>
        [Category("Position and motion data")]
        [Description("Angular velocity of the node")]
        [TypeConverter(typeof(VectorConvertor))]
        public Vector3 AngularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = value; }
        }

        public void AddAngularVelocity(Vector3 vec)
        {
            AddAngularVelocity(ref vec);
        }

        /// <summary>
        /// Same rule as AddVelocity: it accumulates and does not wake a sleeping body.
        /// </summary>
        public void AddAngularVelocity(ref Vector3 vec)
        {
            _angularVelocity.Add(ref vec);
        }

        [Description("Angular acceleration of the node")]
        [Category("Position and motion data")]
        [TypeConverter(typeof(VectorConvertor))]
        public Vector3 AngularAcceleration
        {
            get { return _angularAcceleration; }
            set { _angularAcceleration = value; }
        }


        [Category("Physical settings")]
        [Description("Linear damping (forced slowdown of linear velocity - 1 means no, 0 absolute slowdown)")]
        public float Damping { get; set; }

        [Description("Linear damping type")]
        [Category("Physical settings")]
        public DampingType DampingType { get; set; }


        [Description("Angular damping (forced slowdown of angular velocity - 1 means no, 0 absolute slowdown)")]
        [Category("Physical settings")]
        public float AngularDamping { get; set; }

        [Category("Physical settings")]
        [Description("Angular damping type")]
        public DampingType AngularDampingType { get; set; }

        [Description("Density (requires correct volumetric geometric object to work)")]
        [Category("Physical settings")]
        public float Density
        {
            // Computed as 1 / (Volume times inverted mass), while the setter stores 1 / (value * Volume).
            // For example, setting 2 with Volume 4 stores 0.125, which reads back as 1 / (4 * 0.125) = 2.
            get 
            {
                // Without a geometric body there is no volume, so density reads 0 and setting it
                // changes nothing.
                if (PhysicalBody == null) return 0.0f;
                return 1.0f / (PhysicalBody.Volume*_invertedMass);
            }
            set
            {
                if (PhysicalBody == null) return;
                _invertedMass = 1.0f / (value * PhysicalBody.Volume);
            }
        }

        [Category("Physical settings")]
        [Description("Total mass (weight) of the body")]
        public float Mass
        {
            get
            {
                // Mass is stored only as its inverse: setting 4 stores 0.25 and reads back 4, and
                // an inverted mass of 0 reads back as float infinity.
                return 1.0f/InvertedMass;
            }
            set
            {
                // Goes through InvertedMass so that a change also clears _validData.
                InvertedMass = 1.0f / value;
            }
        }

        [Description("Inverted mass of the body (0 for static/kinematic type onmovable by other forces)")]
        [Category("Physical settings")]
        public float InvertedMass
        {
            get { return _invertedMass;}
            set
            {
                // Only an actual change clears _validData; assigning the same value leaves the
                // flag as it was.
                if (_invertedMass!=value)
                {
                    _invertedMass = value;
                    _validData = false;
                }
            }
        }

        /// <summary>
        /// Object inertial tensor (3x3 matrix, describes object reaction to torque)
        /// </summary>
        [Description("Inertia tensor for the object")]
        [Category("Physical settings")]
        public Matrix3 InertiaTensor
        {
            get 
            {
                // The tensor is stored inverted, so reading it inverts again; if Matrix3.Invert
                // throws, identity is returned instead of the error.
                try
                {
                    return Matrix3.Invert(ref _invertedInertia);
                }
                catch
                {
                    return Matrix3.Identitity;
                }
            }
            set
            {
                // Stores the inverse of the given tensor, so InertiaTensor and InvertedInertia are
                // two views of the same field.
                _validData = false;
                _invertedInertia = Matrix3.Invert(ref value);
            }
        }

        [Category("Physical settings")]
        [Description("Inverted inertia tensor for the object")]
        public Matrix3 InvertedInertia
        { 
            get { return _invertedInertia; }
            set 
            { 
                _validData = false;
                _invertedInertia = value;
            }
        }

        [Description("Is object sleeping (inactive until woke up by collision or user callback")]
        [Category("Position and motion data")]
        public bool Sleeping
        {
            get { return _sleeping; }
            set 
            { 
                // Going to sleep zeroes both velocities but keeps any accumulated force and
                // torque. Waking leaves the velocities as they are and sets Motion to ten times
                // MotionEpsilon, the cap the integrator uses, so the body gets the longest decay
                // before it can sleep again; with the default epsilon of 0.2, Motion becomes 2.
                _sleeping = value;
                if (_sleeping)
                {
                    // Zeroize velocity if we are sleeping
                    _velocity.Assign(0);
                    _angularVelocity.Assign(0);
                }
                else Motion = 10.0f * MotionEpsilon;
            }
        }

        [Category("Position and motion data")]
        [Description("Motion epsilon, object will sleep when it's motion is below this value")]
        public float MotionEpsilon { get; set; }

        protected bool _cansleep = true;

        /// <summary>
        /// Running average of squared linear speed plus squared angular speed, kept by the
        /// integrator and capped at ten times MotionEpsilon.
        /// </summary>
        [Category("Position and motion data")]
        [Description("Total motion value, object will sleep when it falls below MotionEpsilon")]
        public float Motion;

        [Category("Position and motion data")]
        [Description("Can object sleep when his motion gets too low? (set false for always active objects)")]
        public bool CanSleep
        {
            get { return _cansleep; }
            set 
            { 
                // Turning sleep off also wakes a sleeping body through the Sleeping setter.
                _cansleep = value;
                if (!_cansleep && _sleeping) Sleeping = false;
            }
        }
        
        [Description("Is object static immovable object? will be always true for objects with inifinite mass.")]
        [Category("Physical settings")]
        public bool IsStaticObject
        {
            // A zero inverted mass makes the body static whatever the stored flag says; the setter
            // only stores the flag.
            get { return _isstatic || (InvertedMass == 0.0f); }
            set
            {
                _isstatic = value;


            }
        }
        
        protected bool _standardGravity = true;
        
        [Category("Physical settings")]
        [Description("Does global world gravity apply to this object?")]
        public bool HasStandardGravity
        {
            get { return _standardGravity; }
            set 
            {
                // Gravity lives inside _acceleration, so switching the flag adds or removes it
                // once. If no world is set, the flag still changes but the acceleration does not.
                if (_standardGravity != value)
                {
                    if (PhysWorld != null)
                    {
                        if (value)
                        {
                            _acceleration.Add(PhysWorld.Gravity);
                        }
                        else
                        {
                            _acceleration.Substract(PhysWorld.Gravity);
                        }
                    }
                    else
                    {
                        Console.DebugLine("Attempt to change gravity for unregistered physical body!");
                    }
                    _standardGravity = value;
                }
            }
        }

        /// <summary>
        /// Object's material
        /// </summary>
        public PhysMaterial Material { get; set; }

        /// <summary>
        /// Geometric object this rigidbody represents
        /// </summary>
        public IVolumetric PhysicalBody { get; set; }
        #endregion

        #region Methods

        protected bool _validData = false;
        protected internal Matrix3 InvertedInertiaWorld = new Matrix3();

        /// <summary>
        /// Builds the body from XML through the base constructor. The defaults set by the Node
        /// constructor, such as Damping, Motion and MotionEpsilon, are not applied here, so these
        /// numeric settings start at zero unless the XML supplies them.
        /// </summary>
        public RigidBody(XmlReader reader) : base (reader)
        {

        }

        /// <summary>
        /// The cast picks the Node overload, since a bare null would match both the XmlReader and
        /// the Node constructors.
        /// </summary>
        public RigidBody() : this((Node)null)
        {
            
        }

        /// <summary>
        /// Default damping of 0.995 with the Timed type keeps 99.5% of velocity per simulated
        /// second. Motion starts at 100, far above MotionEpsilon 0.2; the integrator clamps it to 2
        /// on the first tick in which it stays above that.
        /// </summary>
        public RigidBody(Node physworld)
        {
            this.WorldNode = physworld;
            Damping = 0.995f;
            AngularDamping = 0.995f;
            DampingType = DampingType.Timed;
            AngularDampingType = DampingType.Timed;
            Motion = 100.0f;
            MotionEpsilon = 0.2f;
            Trans = new QTransformation();
        }

        /// <summary>
        /// Advances the body by time seconds and returns false only when this step puts it to
        /// sleep. Linear velocity gets _acceleration plus force times inverted mass, and angular
        /// velocity gets InvertedInertiaWorld times torque. For example, inverted mass 0.5, force
        /// (10,0,0) and acceleration (0,-10,0) give (5,-10,0); with time 0.1 the velocity grows by
        /// (0.5,-1,0).
        /// </summary>
        public virtual bool Intergrator(float time)
        {
            _accelLastFrame = _acceleration;
            _accelLastFrame.AddScaled(_force, _invertedMass);
            // Compute angular acceleration based on torque
            Vector3 angularAccel = InvertedInertiaWorld.Multiply(ref _torque);

            // Update the velocity based on our angular acceleration
            _velocity.AddScaled(ref _accelLastFrame, time);
            _angularVelocity.AddScaled(ref angularAccel, time);

            // Compute damping
            switch (DampingType)
            {
                // Linear applies the factor once per call whatever the step length, so its effect
                // depends on the tick rate. Timed raises it to the power time: 0.995 with time 0.5
                // gives about 0.9975 per step and 0.995 per simulated second, however that second
                // is split. Any other type leaves the velocity undamped.
                case DampingType.Linear:
                    _velocity.Mul(Damping);
                    break;
                case DampingType.Timed:
                    _velocity.Mul(MathTools.Pow(Damping, time));
                    break;
            }
            switch (AngularDampingType)
            {
                // The same two damping rules apply to angular velocity, with its own factor and
                // type.
                case DampingType.Linear:
                    _angularVelocity.Mul(AngularDamping);
                    break;
                case DampingType.Timed:
                    _angularVelocity.Mul(MathTools.Pow(AngularDamping, time));
                    break;
            }

            // Calculate the distance displacement we have had 
            // would be (velocity*time+acceleration*time*time/2)
            Vector3 displacement = new Vector3(_velocity, time);
            // The displacement uses the velocity already updated and damped above, plus half the
            // acceleration times time squared, so reordering these steps changes the result.
            displacement.AddScaled(ref _accelLastFrame, 0.5f * time * time);

            // Update the position
            Trans.Move(ref displacement);

            // Calculate the angular displacement  (quaternion
            // based on time of angular velocity)
            Quaternion q = Trans.Rotation;
            // The orientation is advanced by the angular velocity over the step and then
            // renormalized so the stored rotation stays a unit quaternion.
            q.AddVector(ref _angularVelocity, time);
            q.Normalize();
            Trans.Rotation = q;

            if (_cansleep)
            {
                // Motion is an exponential average of squared speeds whose old part halves every
                // simulated second: with time 1, Motion 2 and velmag 0, it drops to 1. From the
                // cap of 2 with MotionEpsilon 0.2, a body with zero velocity needs about 3.3
                // simulated seconds to fall below the epsilon. Values above ten times the epsilon
                // are clamped, so a fast body can still settle in bounded time.
                float velmag = _velocity.LengthSquared +
                                 _angularVelocity.LengthSquared;
                float bias = MathTools.Pow(0.5f, time);
                Motion = bias * Motion + (1.0f - bias) * velmag;

                if (Motion < MotionEpsilon)
                {
                    // Falling asleep zeroes both velocities through the setter, and the false
                    // result tells the caller this tick ended in sleep.
                    Sleeping = true;
                    return false;
                }
                else
                    if (Motion > 10.0f * MotionEpsilon)
                    Motion = 10.0f * MotionEpsilon;

            }

            return true;
        }

        /// <summary>
        /// Called after every integration so each force and torque acts for exactly one tick.
        /// </summary>
        public void ClearAccumulator()
        {
            _force.Assign(0);
            _torque.Assign(0);
        }

        public virtual bool PhysicalTimeTick(double time)
        {
            // A sleeping body is not integrated and its accumulators are not cleared, so torques
            // added while it sleeps are kept for its first awake tick.
            if (_sleeping)
            {
                return false;
            }
            bool res = Intergrator((float)time);
            ClearAccumulator();
            return res;
        }

        public void AddForce(Vector3 force)
        {
            AddForce(ref force);
        }

        public virtual void AddForce(ref Vector3 force)
        {
            _force.Add(ref force);
            // Wakes a sleeping body through the Sleeping setter, which resets Motion; velocities
            // are kept as they are.
            if (_sleeping) Sleeping = false;
        }

        public void AddForce(Vector3 location, Vector3 force)
        {
            AddForce(ref location, ref force);
        }

        /// <summary>
        /// Add force to body AT POSITION. This adds both, overall force and torque (moment of force to the body).
        /// </summary>
        /// <param name="location">in local coordinates</param>
        /// <param name="force">value of force</param>
        public void AddForce(ref Vector3 location, ref Vector3 force)
        {
            // The local point is moved into world space and made relative to Position to form the
            // lever arm. The full force goes to the linear sum and the arm crossed with the force
            // goes to the torque, so an off-centre push both moves and spins the body.
            Vector3 pt = GetPointInWorldSpace(location);
            pt.Substract(Position);
            _force.Add(ref force);
            Vector3 torque = pt.Cross(ref force);
            _torque.Add(ref torque);
            if (_sleeping) Sleeping = false;
        }

        public void AddForceWorld(Vector3 location, Vector3 force)
        {
            AddForceWorld(ref location, ref force);
        }

        /// <summary>
        /// Converts the world point to local only for AddForce to convert it back, so the lever arm
        /// equals the world point minus Position, up to rounding.
        /// </summary>
        public void AddForceWorld(ref Vector3 location, ref Vector3 force)
        {
            // Convert coordinates from world to local!
            Vector3 pt = GetPointInLocalSpace(location);
            AddForce(ref pt, ref force);
        }

        public void AddTorque(Vector3 torq)
        {
            AddTorque(ref torq);
        }

        /// <summary>
        /// Adds only to the torque sum and, unlike AddForce, does not wake a sleeping body, so the
        /// torque waits until something else wakes it.
        /// </summary>
        public void AddTorque(ref Vector3 torq)
        {
            // Unlike AddForce, torque only applies force
            // to the angular acceleration (rotating object)
            _torque.Add(ref torq);
        }

        /// <summary>
        /// Normalizes the stored rotation, then builds InvertedInertiaWorld as R times the
        /// body-space inverse tensor times R transposed, where R is the upper-left 3x3 block of the
        /// transform matrix.
        /// </summary>
        public void UpdateValues() 
        {
            #region Recalculate matrix and stuff
            // Normalizing first keeps drift in the quaternion out of the rotation part of the
            // matrix used below.
            Quaternion q = Trans.Rotation;
            q.Normalize();
            Trans.Rotation = q;

            // Calculate transform matrix for body
            Matrix4 m = Trans.TransMatrix;
            // The nine entries are copied row by row, so index 3 times row plus column holds entry
            // m(row)(column).
            float[] inverted_inertia = {InvertedInertia.m00, InvertedInertia.m01,
				  	InvertedInertia.m02, InvertedInertia.m10, InvertedInertia.m11,
				  	InvertedInertia.m12, InvertedInertia.m20, InvertedInertia.m21,
				  	InvertedInertia.m22};

            // Convert our inverted local-space inertia tensor 
            // into world space

            float t4 = m.m00 * inverted_inertia[0] + m.m01
                    * inverted_inertia[3] + m.m02 * inverted_inertia[6];
            // The t values are the rows of R multiplied by the inverse tensor, for example t4, t9
            // and t14 are row 0.
            float t9 = m.m00 * inverted_inertia[1] + m.m01
                    * inverted_inertia[4] + m.m02 * inverted_inertia[7];
            float t14 = m.m00 * inverted_inertia[2] + m.m01
                    * inverted_inertia[5] + m.m02 * inverted_inertia[8];
            float t28 = m.m10 * inverted_inertia[0] + m.m11
                    * inverted_inertia[3] + m.m12 * inverted_inertia[6];
            float t33 = m.m10 * inverted_inertia[1] + m.m11
                    * inverted_inertia[4] + m.m12 * inverted_inertia[7];
            float t38 = m.m10 * inverted_inertia[2] + m.m11
                    * inverted_inertia[5] + m.m12 * inverted_inertia[8];
            float t52 = m.m20 * inverted_inertia[0] + m.m21
                    * inverted_inertia[3] + m.m22 * inverted_inertia[6];
            float t57 = m.m20 * inverted_inertia[1] + m.m21
                    * inverted_inertia[4] + m.m22 * inverted_inertia[7];
            float t62 = m.m20 * inverted_inertia[2] + m.m21
                    * inverted_inertia[5] + m.m22 * inverted_inertia[8];

            // Entry (i,j) is row i of R times the inverse tensor, held in the t values, dotted
            // with row j of R, which gives R times the inverse tensor times R transposed.
            InvertedInertiaWorld.m00 = t4 * m.m00 + t9 * m.m01 + t14
                    * m.m02;
            InvertedInertiaWorld.m01 = t4 * m.m10 + t9 * m.m11 + t14
                    * m.m12;
            InvertedInertiaWorld.m02 = t4 * m.m20 + t9 * m.m21 + t14
                    * m.m22;
            InvertedInertiaWorld.m10 = t28 * m.m00 + t33 * m.m01 + t38
                    * m.m02;
            InvertedInertiaWorld.m11 = t28 * m.m10 + t33 * m.m11 + t38
                    * m.m12;
            InvertedInertiaWorld.m12 = t28 * m.m20 + t33 * m.m21 + t38
                    * m.m22;
            InvertedInertiaWorld.m20 = t52 * m.m00 + t57 * m.m01 + t62
                    * m.m02;
            InvertedInertiaWorld.m21 = t52 * m.m10 + t57 * m.m11 + t62
                    * m.m12;
            InvertedInertiaWorld.m22 = t52 * m.m20 + t57 * m.m21 + t62
                    * m.m22;
            #endregion
        }

        /// <summary>
        /// Transform point from rigid body local coordinates to global(world) coordinates
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public Vector3 GetPointInWorldSpace(Vector3 point)
        {
            return Trans.GetPointInWorldSpace(point);
        }

        /// <summary>
        /// Transform point from global(world) coordinates to rigid body local coordinates
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public Vector3 GetPointInLocalSpace(Vector3 point)
        {
            // Applies the inverse of the transform matrix, the counterpart of
            // GetPointInWorldSpace.
            Trans.TransMatrix.TransformInverted(ref point);
            return point;
        }

        #endregion

        #region IContactGenerator Members

        /// <summary>
        /// The base body generates no contacts, ignores index and reports zero added.
        /// </summary>
        public virtual int AddContact(List<PhysicalContact> List, int index)
        {
            return 0;
        }

        #endregion


        #region ISerializableXML Members

        /// <summary>
        /// Returns true when the current element was consumed, first letting the base class try it,
        /// and false for names it does not know. Elements go through the public setters, so their
        /// side effects apply: Sleeping true zeroes velocities read before it and false overwrites
        /// Motion, UseWorldGravity adjusts acceleration only if PhysWorld is already set, and Mass
        /// is stored as its inverse.
        /// </summary>
        public override bool ReadInternalData(XmlReader reader)
        {
            if (base.ReadInternalData(reader)) return true;
            switch (reader.Name)
            {
                case "Sleeping":
                    Sleeping = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "Static":
                    IsStaticObject = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "CanSleep":
                    CanSleep = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "Material":
                    Material = new PhysMaterial(reader);
                    break;
                case "Body":
                    // A geometry that is not volumetric leaves PhysicalBody null and only logs a
                    // message.
                    IGeometry geo = GeoFactory.ReadXml(reader);
                    
                    PhysicalBody = (geo as IVolumetric);
                    if (PhysicalBody == null) Console.DebugLine("RigidBody XML loading - rigid body loading failed!");
                    break;
                case "UseWorldGravity":
                    HasStandardGravity = XMLHelper.ReadAsBool(reader, false);
                    break;
                case "Mass":
                    Mass = XMLHelper.ReadAsFloat(reader, false);
                    break;
                case "Velocity":
                    _velocity.ReadXml(reader);
                    break;
                case "Acceleration":
                    _acceleration.ReadXml(reader);
                    break;
                case "Force":
                    _force.ReadXml(reader);
                    break;
                case "Torque":
                    _torque.ReadXml(reader);
                    break;
                case "AccelLastFrame":
                    _accelLastFrame.ReadXml(reader);
                    break;
                case "AngularVelocity":
                    _angularVelocity.ReadXml(reader);
                    break;
                case "AngularAcceleration":
                    _angularAcceleration.ReadXml(reader);
                    break; ;
                case "Motion":
                    Motion = XMLHelper.ReadAsFloat(reader, false);
                    break;
                case "MotionEpsilon":
                    MotionEpsilon = XMLHelper.ReadAsFloat(reader, false);
                    break;
                case "Damping":
                    // Damping comes from the Value and Type attributes; a missing or unknown Type,
                    // including the None that WriteInternalData writes, selects DampingType.None.
                    Damping = XMLHelper.FloatFromString(reader["Value"]);
                    switch (reader["Type"])
                    {
                        case "Linear":
                            DampingType = DampingType.Linear;
                            break;
                        case "Timed":
                            DampingType = DampingType.Timed;
                            break;
                        default:
                            DampingType = DampingType.None;
                            break;
                    }
                    break;
                case "AngularDamping":
                    AngularDamping = XMLHelper.FloatFromString(reader["Value"]);
                    switch (reader["Type"])
                    {
                        case "Linear":
                            AngularDampingType = DampingType.Linear;
                            break;
                        case "Timed":
                            AngularDampingType = DampingType.Timed;
                            break;
                        default:
                            AngularDampingType = DampingType.None;
                            break;
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Copies physics state onto another RigidBody after the base copy; a target of another
        /// type gets only the base data and a debug message. Material is duplicated through its
        /// copy constructor, but PhysicalBody ends up as the same object in both bodies. The copy's
        /// _validData is false, and InvertedInertiaWorld is not copied, so the target keeps its own
        /// until UpdateValues runs.
        /// </summary>
        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            RigidBody body = targetNode as RigidBody;
            if (body == null)
            {
                Console.DebugLine(FullName + " asked to do copy to different node type!");
                return;
            }
            if (Material != null)
                body.Material = new PhysMaterial(Material);
            if (PhysicalBody!=null)
                body.PhysicalBody = PhysicalBody;
          
            body._invertedMass = this._invertedMass;
            body._invertedInertia = _invertedInertia;
            body._standardGravity = _standardGravity;
            body._acceleration = _acceleration;
            // The world's gravity is folded into the acceleration; the copy gets it again when it
            // is registered, so it is taken out here.
            if (_standardGravity && PhysWorld != null) body._acceleration.Substract(PhysWorld.Gravity);
            body._accelLastFrame = _accelLastFrame;
            body._angularAcceleration = _angularAcceleration;
            body._angularVelocity = _angularVelocity;
            body._cansleep = _cansleep;
            body._force = _force;
            body._isstatic = _isstatic;
            body._sleeping=_sleeping;
            body._validData=false;
            body._velocity=_velocity;
            body.Motion = Motion;
            body.MotionEpsilon = MotionEpsilon;
            body.Damping = Damping;
            body.DampingType = this.DampingType;
            body.AngularDamping = AngularDamping;
            body.AngularDampingType = AngularDampingType;
        }

        /// <summary>
        /// Writes element names that ReadInternalData recognizes, with numbers formatted by
        /// XMLHelper.CF. Mass is written as 1 divided by the inverted mass, and each damping
        /// setting goes out as Type and Value attributes.
        /// </summary>
        public override void WriteInternalData(XmlWriter writer)
        {
            base.WriteInternalData(writer);
            // The Body element is written only when PhysicalBody is set.
            if (PhysicalBody != null)
            {
                writer.WriteStartElement("Body");
                PhysicalBody.WriteXml(writer);
                writer.WriteEndElement();
            }
            if (Material != null)
            {
                Material.WriteXml(writer, "Material");
            }
            writer.WriteElementString("Mass", Mass.ToString(XMLHelper.CF));
            writer.WriteElementString("UseWorldGravity", HasStandardGravity.ToString());
            _velocity.WriteXml(writer, "Velocity");
            _acceleration.WriteXml(writer, "Acceleration");
            _force.WriteXml(writer, "Force");
            _torque.WriteXml(writer, "Torque");
            _accelLastFrame.WriteXml(writer,"AccelLastFrame");
            _angularVelocity.WriteXml(writer, "AngularVelocity");
            _angularAcceleration.WriteXml(writer, "AngularAcceleration");
            writer.WriteElementString("Motion", Motion.ToString(XMLHelper.CF));
            writer.WriteElementString("MotionEpsilon", MotionEpsilon.ToString(XMLHelper.CF));
            writer.WriteElementString("Sleeping", _sleeping.ToString(XMLHelper.CF));
            writer.WriteElementString("Static", _isstatic.ToString(XMLHelper.CF));
            writer.WriteElementString("CanSleep", _cansleep.ToString(XMLHelper.CF));
            writer.WriteStartElement("Damping");
            writer.WriteAttributeString("Type", DampingType.ToString());
            writer.WriteAttributeString("Value", Damping.ToString(XMLHelper.CF));
            writer.WriteEndElement();
            writer.WriteStartElement("AngularDamping");
            writer.WriteAttributeString("Type", AngularDampingType.ToString());
            writer.WriteAttributeString("Value", AngularDamping.ToString(XMLHelper.CF));
            writer.WriteEndElement();
        }
        #endregion
        #region Rendering

        /// <summary>
        /// Reports PhysicalObject as the default flags, and RenderGeometry below draws nothing for
        /// a plain rigid body.
        /// </summary>
        public override VisimBox.Scene.RenderFlags DefaultRenderFlags
        {
            get
            {
                return  RenderFlags.PhysicalObject;
            }
        }

        public override void RenderGeometry(Renderer.RendererEventArgs args)
        {
            
        }
        #endregion
    }
}
