using System;
using VisiMath;
using VisiMath.Collisions;

namespace VisimBox.Physics
{
    /// <summary>
    /// Holds information for solving collisions
    /// </summary>
    public class PhysicalContact : CollisionInfo
    {
        /// <summary>
        /// Two bodies participating in collision
        /// </summary>
        public RigidBody[] Bodies = new RigidBody[2];

        /// <summary>
        /// Bodies[0] is always the body the contact normal points away from; SwapBodies keeps this
        /// by flipping the normal.
        /// </summary>
        public RigidBody First { get { return Bodies[0]; } set { Bodies[0] = value; } }
        public RigidBody Second { get { return Bodies[1]; } set { Bodies[1] = value; } }

        /// <summary>
        /// Surface friction amongst two objects
        /// </summary>
        public float Friction;

        /// <summary>
        /// Surface restitution amongst two objects
        /// </summary>
        public float Restitution;

        /// <summary>
        /// Relative contact positions of objects
        /// </summary>
        public Vector3[] RelativeContactPos = new Vector3[2];

        /// <summary>
        /// Basis matrix of contact coordinates related to normal
        /// </summary>
        public Matrix3 ContactToWorld;

        /// <summary>
        /// Linear velocity of contact point
        /// </summary>
        public Vector3 ContactVelocity;

        /// <summary>
        /// Change in contact velocity
        /// </summary>
        public float DesiredDeltaV;

        /// <summary>
        /// Limit for conmtact velocity at which there is noticable delta velocity
        /// </summary>
        protected float DeltaVSpeedLimit = 0.25f;

        /// <summary>
        /// Angular limit in position adjustment
        /// </summary>
        protected float AngularLimit = 0.2f;

        /// <summary>
        /// Only stores the pair and surface values; CalcInternal must run afterwards to build the
        /// basis, contact positions and desired velocity change.
        /// </summary>
        public void SetBodyData(RigidBody first, RigidBody second,
                            float fr, float res)
        {
            First = first;
            Second = second;
            Friction = fr;
            Restitution = res;
        }

        /// <summary>
        /// Puts first body second and vice versa
        /// </summary>
        protected void SwapBodies()
        {
            // Cant swap on static collision
            if (Second == null) return;

            // flip contact normal
            ContactNormal.Mul(-1);

            RigidBody tmp = First;
            First = Second;
            Second = tmp;
        }

        /// <summary>
        /// Wakes bodies involved in contact
        /// </summary>
        public void SetAwake()
        {
            // A contact against static geometry (no second body) never wakes anything.
            if (Second == null) return;

            bool w1 = First.Sleeping;
            bool w2 = Second.Sleeping;

            // Only a sleeping body touching an awake one is woken; a pair that is both asleep or
            // both awake is left alone.
            if (w1 != w2)
            {
                if (w1) First.Sleeping = false; else Second.Sleeping = false;
            }
        }

        /// <summary>
        /// Applies changes to velocity of contacting objects
        /// according to contact normal
        /// </summary>
        /// <param name="velocityChange1">Velocity change for first body</param>
        /// <param name="velocityChange2">Velocity change for second body</param>
        /// <param name="rotationChange1">Rotational change for first body</param>
        /// <param name="rotationChange2">Rotational change for second body</param>
        public void ApplyVelocityChange(ref Vector3 velocityChange1, ref Vector3 velocityChange2,
                                   ref Vector3 rotationChange1, ref Vector3 rotationChange2)
        {
            // A missing or immovable second body gets a zero matrix, so it adds no turning to the
            // impulse helpers; its impulse is never applied below.
            Matrix3 invInertia1 = First.InvertedInertiaWorld;
            Matrix3 invInertia2;
            if (Second != null && Second.InvertedMass != 0)
                invInertia2 = Second.InvertedInertiaWorld;
            else invInertia2 = new Matrix3();

            // With zero friction the impulse has only a normal component, so the cheaper scalar
            // solve is enough.
            Vector3 impulse;
            if (Friction == 0f)
                impulse = FrictionLessImpulse(ref invInertia1, ref invInertia2);
            else impulse = FrictionImpulse(ref invInertia1, ref invInertia2);

            // The impulse is solved in contact coordinates (X along the normal) and must be turned
            // into world space before use on the bodies.
            ContactToWorld.Transform(ref impulse);
            
            rotationChange1 = RelativeContactPos[0].Cross(ref impulse);
            invInertia1.Transform(ref rotationChange1);
            velocityChange1.Assign(ref impulse, First.InvertedMass);

            First.AddVelocity(ref velocityChange1);
            First.AddAngularVelocity(ref rotationChange1);

            // The second body gets the same impulse with opposite sign; with infinite mass
            // (inverse mass 0) it does not move.
            if (Second != null && Second.InvertedMass != 0f)
            {
                rotationChange2 = impulse.Cross(ref RelativeContactPos[1]);
                invInertia2.Transform(ref rotationChange2);
                velocityChange2.Assign(ref impulse, -Second.InvertedMass);

                Second.AddVelocity(ref velocityChange2);
                Second.AddAngularVelocity(ref rotationChange2);
            }
        }

        /// <summary>
        /// Applies position changes to two contacting objects based on their inverse mass
        /// and inertia. When two objects is interpenetrated they calculate linear
        /// and angular position change (with regards to damped scene).
        /// </summary>
        /// <param name="linear1">Change in translation for first body</param>
        /// <param name="linear2">Change in translation for second body</param>
        /// <param name="angular1">Change in rotation for first body</param>
        /// <param name="angular2">Change in rotation for second body</param>
        public void ApplyPositionChange(ref Vector3 linear1, ref Vector3 linear2,
                                   ref Vector3 angular1, ref Vector3 angular2)
        {
            // Each body resolves penetration in proportion to its share of the total linear plus
            // angular inverse inertia along the normal.
            float[] angularInertia = new float[2];
            float[] inverseMass = new float[2];
            float totalInertia = 0;

            Vector3 tmp;
            // Immovable bodies (no body, or inverse mass 0) add nothing to the total and are
            // skipped, so a single movable body takes the whole penetration.
            for (int i = 0; i < 2; i++)
            if (Bodies[i] != null && Bodies[i].InvertedMass != 0)
            {
                // Calculate Angular Inertia
                Matrix3 invInertia = Bodies[i].InvertedInertiaWorld;
                tmp = RelativeContactPos[i].Cross(ref ContactNormal);
                invInertia.Transform(ref tmp);
                tmp = tmp.Cross(ref RelativeContactPos[i]);
                angularInertia[i] = tmp.Dot(ref ContactNormal);
                inverseMass[i] = Bodies[i].InvertedMass;
                totalInertia += inverseMass[i] + angularInertia[i];
            }

            float[] translationalChange = new float[2];
            float[] rotationalChange = new float[2];

            for (int i = 0; i < 2; i++)
            if (Bodies[i] != null && Bodies[i].InvertedMass != 0)
            {
                // The second body is pushed the opposite way along the normal.
                float sign = (i == 0) ? 1 : -1;
                // Calculate individual changes
                translationalChange[i] = sign * Penetration * (angularInertia[i] / totalInertia);
                rotationalChange[i] = sign * Penetration * (inverseMass[i] / totalInertia);

                // If inertia or mass causer rotation is higher that is defined in AngularLimit
                // makes force point directionally.
                Vector3 projection = RelativeContactPos[i];
                // Projection is the lever arm perpendicular to the normal; the rotational share is
                // capped at AngularLimit times its length, so bodies touching near their axis are
                // not spun. For example a lever of 2 with limit 0.2 caps the move at 0.4 and the
                // rest becomes translation.
                projection.AddScaled(ref ContactNormal, -RelativeContactPos[i].Dot(ref ContactNormal));
                float limit = AngularLimit * projection.Length;

                if (translationalChange[i] < -limit)
                {
                    // Clamping keeps the sum of both shares, so the full penetration is still
                    // removed.
                    float tot = translationalChange[i] + rotationalChange[i];
                    translationalChange[i] = -limit;
                    rotationalChange[i] = tot - translationalChange[i];
                }
                else if (translationalChange[i] > limit)
                {
                    float tot = translationalChange[i] + rotationalChange[i];
                    translationalChange[i] = limit;
                    rotationalChange[i] = tot - translationalChange[i];
                }

                Vector3 impulsivePerMove;
                float velocityChange;
                // A zero angular share would give 0/0 below, so rotation is zeroed directly.
                if (translationalChange[i] == 0)
                {
                    // If there would be no angular change at all there wont be third impulse moving body perpendicularly to previous.
                    if (i == 0) angular1.Assign(0.0f); else angular2.Assign(0.0f);
                }
                else
                {
                    impulsivePerMove = RelativeContactPos[i].Cross(ref ContactNormal);
                    Matrix3 invInertia = Bodies[i].InvertedInertiaWorld;
                    invInertia.Transform(ref impulsivePerMove);
                    // Divides by the angular inertia per unit impulse, giving the rotation that
                    // produces the wanted angular move.
                    velocityChange = translationalChange[i] / angularInertia[i];
                    if (i == 0) angular1.Assign(ref impulsivePerMove, velocityChange); else angular2.Assign(ref impulsivePerMove, velocityChange);
                }

                if (i == 0) linear1.Assign(ref ContactNormal, rotationalChange[i]); else linear2.Assign(ref ContactNormal, rotationalChange[i]);
                
                // The position and rotation of the body change here directly, not through
                // velocity.
                Vector3 pos = Bodies[i].Position;
                pos.AddScaled(ref ContactNormal, rotationalChange[i]);
                Bodies[i].Position = pos;


                Quaternion rot = Bodies[i].Rotation;
                if (i == 0)
                {
                    rot.AddVector(ref angular1, 1.0f);
                }
                else
                {
                    rot.AddVector(ref angular2, 1.0f);
                }
                Bodies[i].Rotation = rot;
                // Derived data is refreshed for sleeping bodies too, as they were moved.
                Bodies[i].UpdateValues();
            }
        }

        /// <summary>
        /// Calculates impulse with respect to DeltaVelocity. When no friction is used
        /// we fully use deltaVelocity to change velocity in direction defined by contact normal.
        /// There is no velocity in other directions.
        /// </summary>
        protected Vector3 FrictionLessImpulse(ref Matrix3 invtens1, ref Matrix3 invtens2)
        {
            // Velocity change along the normal per unit impulse: linear part from inverse mass
            // plus angular part from the inverse inertia at the contact lever.
            Vector3 tmp1 = RelativeContactPos[0].Cross(ref ContactNormal);
            invtens1.Transform(ref tmp1);
            tmp1 = tmp1.Cross(ref RelativeContactPos[0]);
            float deltaVel = tmp1.Dot(ref ContactNormal);
            deltaVel += First.InvertedMass;

            if (Second != null)
            {
                tmp1 = RelativeContactPos[1].Cross(ref ContactNormal);
                invtens2.Transform(ref tmp1);
                tmp1 = tmp1.Cross(ref RelativeContactPos[1]);
                deltaVel += tmp1.Dot(ref ContactNormal);
                deltaVel += Second.InvertedMass;
            }
            // Only the normal (X) component is nonzero in contact space.
            return new Vector3(DesiredDeltaV / deltaVel, 0, 0);
        }
        /// <summary>
        /// Solves a full 3x3 impulse that stops sliding in the tangent plane and reaches
        /// DesiredDeltaV along the normal, then falls back to sliding friction when that impulse
        /// would leave the friction cone.
        /// </summary>
        protected Vector3 FrictionImpulse(ref Matrix3 invtens1, ref Matrix3 invtens2)
        {
            float totalInvMass = First.InvertedMass;

            // The skew-symmetric matrix of r does a cross product with r, so -S*I^-1*S maps
            // impulse to velocity at the contact from rotation.
            Matrix3 mat = Matrix3.CreateSkewSymetric(ref RelativeContactPos[0]);
            Matrix3 impulseToContact = mat;
            impulseToContact.MultiplyBy(ref invtens1);
            impulseToContact.MultiplyBy(ref mat);
            impulseToContact.Multiply(-1);
            Matrix3 deltaVecPerUnitImpulse = impulseToContact;

            if (Second != null)
            {
                mat = Matrix3.CreateSkewSymetric(ref RelativeContactPos[1]);

                impulseToContact = mat;
                impulseToContact.MultiplyBy(ref invtens2);
                impulseToContact.MultiplyBy(ref mat);
                impulseToContact.Multiply(-1);

                deltaVecPerUnitImpulse.Add(ref impulseToContact);
                totalInvMass += Second.InvertedMass;
            }

            // Converts impulse to contact coordinates and then adds linear impulse to it
            Matrix3 impulsePerVelocity = Matrix3.Transpose(ref ContactToWorld);
            impulsePerVelocity.MultiplyBy(ref deltaVecPerUnitImpulse);
            impulsePerVelocity.MultiplyBy(ref ContactToWorld);

            impulsePerVelocity.m00 += totalInvMass;
            impulsePerVelocity.m11 += totalInvMass;
            impulsePerVelocity.m22 += totalInvMass;

            Matrix3 velocityToImpulse = Matrix3.Invert(ref impulsePerVelocity);
            // The target cancels tangential velocity (Y, Z) and applies the desired normal change.
            Vector3 impulse = new Vector3(DesiredDeltaV, -ContactVelocity.Y, -ContactVelocity.Z);
            velocityToImpulse.Transform(ref impulse);

            float planarImpulse = MathTools.Sqrt(impulse.Y * impulse.Y + impulse.Z * impulse.Z);
            // Static friction needs the tangential impulse to stay at or below Friction times the
            // normal impulse; otherwise dynamic friction is used.
            if (planarImpulse > impulse.X * Friction)
            {
                // Unit tangent direction of the impulse; the normal impulse is then solved again
                // with the friction part tied to it.
                float yImp = impulse.Y / planarImpulse;
                float zImp = impulse.Z / planarImpulse;

                float deltaVel = impulsePerVelocity.m00 + impulsePerVelocity.m10 * Friction * yImp +
                                  impulsePerVelocity.m20 * Friction * zImp;
                // The sliding impulse is Friction times the normal impulse, along that direction.
                float normalImpulse = DesiredDeltaV / deltaVel;
                impulse.Assign(normalImpulse, yImp * Friction * normalImpulse, zImp * Friction * normalImpulse);
            }
            return impulse;   
        }

        /// <summary>
        /// Calculates change in velocity.
        /// </summary>
        public void CalculateDeltaV(float time)
        {
            float velocityFromAcc = 0;
            // Without restitution the goal is just to cancel the closing velocity along the
            // normal.
            DesiredDeltaV = -ContactVelocity.X;

            // If adding restitution on low velocity it bounces forever
            // thus eliminate small restitution values
            if (MathTools.Abs(ContactVelocity.X) < DeltaVSpeedLimit) return;

            // Velocity gained from last frame's acceleration is taken out before restitution, so
            // resting contacts do not bounce from gravity alone.
            Vector3 correction;
            if (!First.Sleeping) {
                correction = First.AccelerationLastFrame;
                correction.Mul(time);
                velocityFromAcc = correction.Dot(ref ContactNormal);
            }

            if (Second != null && !Second.Sleeping) {
                correction = Second.AccelerationLastFrame;
                correction.Mul(time);
                // The contact velocity is the first body's minus the second's, so is this.
                velocityFromAcc -= correction.Dot(ref ContactNormal);
            }

            // The bounce reverses the closing velocity, scaled by the restitution.
            DesiredDeltaV -= Restitution * (ContactVelocity.X - velocityFromAcc);
        }

        /// <summary>
        /// Calculates basis matrix of contact coordinates to world coordinates
        /// (based on normal of contact).
        /// </summary>
        protected void CalcContactToWorld()
        {
            float s;

            // The larger of the X or Y component of the normal is used to build the first tangent,
            // so the square root is never near zero; a zero-length normal still gives infinity.
            if (MathTools.Abs(ContactNormal.X) > MathTools.Abs(ContactNormal.Y))
            {
                s = 1.0f / MathTools.Sqrt(ContactNormal.Z * ContactNormal.Z +
                                  ContactNormal.X * ContactNormal.X);
                // tangents[0] is perpendicular to the normal, and tangents[1] is the normal
                // crossed with it, giving an orthonormal basis when the normal is unit length.
                tangents[0].X = ContactNormal.Z * s;
                tangents[0].Y = 0;
                tangents[0].Z = -ContactNormal.X * s;
                tangents[1].X = ContactNormal.Y * tangents[0].X;
                tangents[1].Y = ContactNormal.Z * tangents[0].X - ContactNormal.X * tangents[0].Z;
                tangents[1].Z = -ContactNormal.Y * tangents[0].X;
            }
            else
            {
                s = 1.0f / MathTools.Sqrt(ContactNormal.Z * ContactNormal.Z +
                            ContactNormal.Y * ContactNormal.Y);
                tangents[0].X = 0;
                tangents[0].Y = -ContactNormal.Z * s;
                tangents[0].Z = ContactNormal.Y * s;
                tangents[1].X = ContactNormal.Y * tangents[0].Z - ContactNormal.Z * tangents[0].Y;
                tangents[1].Y = -ContactNormal.X * tangents[0].Z;
                tangents[1].Z = ContactNormal.X * tangents[0].Y;
            }

            // Column 0 is the normal, so contact-space X is the normal direction used by the
            // impulse code.
            ContactToWorld.Column0 = ContactNormal;
            ContactToWorld.Column1 = tangents[0];
            ContactToWorld.Column2 = tangents[1];
        }

        /// <summary>
        /// Calculates velocity of concrete body based on its velocity, angular velocity
        /// and position in world and acceleration of body transformed in local
        /// space of contact based on given index (0 - 1).
        /// </summary>
        /// <param name="index">Index of body (0 or 1)</param>
        /// <param name="time">Duration of collision</param>
        protected Vector3 LocalVelocity(int index, float time)
        {
            RigidBody b = Bodies[index];
            Vector3 velocity = b.AngularVelocity.Cross(ref RelativeContactPos[index]);
            velocity.Add(b.Velocity);

            // Changed into contact space so X is the speed along the normal and Y, Z are the
            // sliding speeds.
            ContactToWorld.TransformTranspose(ref velocity);
            Vector3 acc = b.AccelerationLastFrame;
            acc.Mul(time);
            ContactToWorld.TransformTranspose(ref acc);
            // Only the tangential part of the acceleration is kept, so it does not change the
            // normal speed used for restitution.
            acc.X = 0;
            velocity.Add(ref acc);
            if (float.IsNaN(velocity.X) || float.IsNaN(velocity.Y) || float.IsNaN(velocity.Z))
            {
                Console.WriteLine("Failed local velocity calculation!");
            }
            return velocity;
        }

        /// <summary>
        /// Calculates inernal propreties of contact.
        /// 1. Recalculates relative contact points of objects.
        /// 2. Computes current contact velocity (based on angular and linear velocity of objects).
        /// 3. Calculates delta change of velocity.
        /// </summary>
        /// <param name="time">Duration of contact.</param>
        public void CalcInternal(float time)
        {
            // A contact given only a second body is moved into first place so later code can rely
            // on First not being null.
            if (First == null) SwapBodies();
            if (First == null) throw new ArgumentException("Can't solve contact for pair of null bodies!");

            CalcContactToWorld();

            RelativeContactPos[0] = ContactPoint1;
            RelativeContactPos[0].Substract(First.Position);

            ContactVelocity = LocalVelocity(0, time);

            if (Second != null)
            {
                // Both relative positions are taken from ContactPoint1.
                RelativeContactPos[1] = ContactPoint1;
                RelativeContactPos[1].Substract(Second.Position);
                // Contact velocity is the first body's velocity relative to the second.
                ContactVelocity -= LocalVelocity(1, time);
            }

            CalculateDeltaV(time);
        }

        protected Vector3[] tangents = new Vector3[2];

    }// class PhysicalContact
}
