using System;
using System.Linq;
using VisiMath;

namespace VisimBox.Physics
{
    /// <summary>
    /// Generates gravity force. Object has to define its weight.
    /// NOTE: If defined gravity is 0,0,0 object will stay in place.
    /// </summary>
    public class GravityForceGenerator : IForceGenerator
    {
        /// <summary>
        /// Gravity vector defining gravity force.
        /// </summary>
        protected Vector3 Gravity;

        /// <summary>
        /// Calculates force on object and adds it (if he is dynamic objects) to its stacked forces.
        /// </summary>
        /// <param name="node">Targeted object</param>
        /// <param name="time">Duration of application</param>
        public virtual void Update(RigidBody node, float time)
        {
            // Force is gravity scaled by mass, so every body gets the same acceleration.
            if (node.IsStaticObject) return;
            node.AddForce(new Vector3(Gravity, node.Mass));
        }

        /// <summary>
        /// Creates simple force generator with defined yravity vector
        /// </summary>
        /// <param name="gravity">Gravity vector as acceleration</param>
        public GravityForceGenerator(Vector3 gravity)
        {
            Gravity = gravity;
        }
    }// class GravityForceGenerator

    /// <summary>
    /// Drag force opposes velocity with size K*v + Squaredk*v*v; for example K=1, Squaredk=0.5 and
    /// speed 2 give a force of 4.
    /// </summary>
    public class DragForceGenerator : IForceGenerator
    {
        /// <summary>
        /// Drag vector
        /// </summary>
        protected float K;

        /// <summary>
        /// Squared drag vector
        /// </summary>
        protected float Squaredk;

        /// <summary>
        /// Calculates force on object and adds it (if he is dynamic objects) to its stacked forces.
        /// </summary>
        /// <param name="node">Targeted object</param>
        /// <param name="time">Duration of application</param>
        public virtual void Update(RigidBody node, float time)
        {
            if (node.IsStaticObject) return;
            Vector3 force = node.Velocity;

            float magnitude = force.Length;
            // A body at rest has no direction to push against and would divide by zero.
            if (magnitude == 0) return;
            force.Divide(magnitude);
            magnitude = K * magnitude + Squaredk * magnitude * magnitude;

            force.Mul(-magnitude);
            node.AddForce(ref force);
        }

        public DragForceGenerator(float k, float sqk)
        {
            K = k;
            Squaredk = sqk;
        }
    }// class DragForceGenerator

    /// <summary>
    /// Calculates force impulse from spring deviation.
    /// </summary>
    public class Spring : IForceGenerator
    {
        private Vector3 ConnectionPoint1;
        private Vector3 ConnectionPoint2;
        private RigidBody TargetBody;
        private float SpringConstant;
        private float SpringLength;

        public Spring(Vector3 cp1, Vector3 cp2, RigidBody target, float sprConst, float sprLength)
        {
            ConnectionPoint1 = cp1;
            ConnectionPoint2 = cp2;
            TargetBody = target;
            SpringConstant = sprConst;
            SpringLength = sprLength;
        }

        /// <summary>
        /// Pulls the connection point on node toward the target body's point.
        /// </summary>
        public virtual void Update(RigidBody node, float time)
        {
            if (node.IsStaticObject) return;
            Vector3 point1 = node.GetPointInWorldSpace(ConnectionPoint1);
            Vector3 point2 = TargetBody.GetPointInWorldSpace(ConnectionPoint2);

            // The vector points from the target to node, so the negative sign pulls node toward
            // the target.
            Vector3 force = Vector3.Substract(ref point1, ref point2);
            float magnitude = force.Length;
            // Matching points have no direction to act along and would divide by zero.
            if (magnitude == 0) return;
            // A compressed spring gives a negative value, so it pushes away from the target
            // instead of pulling.
            float springForce = SpringConstant * (magnitude - SpringLength);
            // Dividing by the length makes the force size exactly springForce.
            force.Mul(-springForce / magnitude);
            node.AddForceWorld(ref point1, ref force);
        }
    }

    /// <summary>
    /// Only the detonation point and the time since detonation are kept per update; no force is
    /// applied to the body here.
    /// </summary>
    public class Explosion : IForceGenerator
    {
        /// <summary>
        /// Time elapsed since the explosion was detonated
        /// </summary>
        private float ElapsedTime = 0.0f;

        /// <summary>
        /// The explosion point
        /// </summary>
        public Vector3 ExplosionPoint;

        /// <summary>
        /// Minumum distance from explosion point for which
        /// the implosion will apply 
        /// </summary>
        public float ImplosionMinRadius;

        /// <summary>
        /// The radius at which the implosion is finnished
        /// </summary>
        public float ImplosionMaxRadius;

        /// <summary>
        /// Max implosion force
        /// </summary>
        public float ImplosionForce;

        /// <summary>
        /// The speed of the shock wave
        /// </summary>
        public float ShockWaveSpeed;

        /// <summary>
        /// The thickness of the shock wave
        /// </summary>
        public float ShockWaveThickness;

        /// <summary>
        /// Max concussion force
        /// </summary>
        public float PeakConcussionForce;

        /// <summary>
        /// Peak duration of the concussion
        /// </summary>
        public float ConcussionDuration;

        /// <summary>
        /// Peak force at which the convection works on the objects
        /// </summary>
        public float PeakConvectionForce;

        /// <summary>
        /// Duration of the convection
        /// </summary>
        public float ConvectionDuration;

        /// <summary>
        /// Radius of the generated explosion chimney
        /// </summary>
        public float ChimneyRadius;

        /// <summary>
        /// Height of the generated explosion chimney
        /// </summary>
        public float ChimneyHeight;

        public Explosion()
        {
            DefaultSettings(Vector3.Zero);
        }

        /// <summary>
        /// Initializes default setings for the explosion
        /// </summary>
        /// <param name="position">Position in which we want to discharge the explosoin</param>
        public void DefaultSettings(Vector3 position)
        {
            ExplosionPoint = position;
        }

        public virtual void Update(RigidBody node, float time)
        {
            if (node.IsStaticObject) return;

            // The time goes up once for every non-static body updated, not once per frame.
            ElapsedTime += time;
        }
    }
}
