using System.Collections.Generic;

using VisiMath;

namespace VisimBox.Physics
{
    /// <summary>
    /// Contact resolver for collision resolving
    /// </summary>
    public class ContactResolver
    {
        /// <summary>
        /// Target velocity epsilon (acurracy)
        /// </summary>
        public float VelocityEpsilon;

        /// <summary>
        /// Target position epsilon (acurracy)
        /// </summary>
        public float PositionEpsilon;

        /// <summary>
        /// Actual velocity acurracy
        /// </summary>
        public int VelocityIterations;

        /// <summary>
        /// Actual position acurracy
        /// </summary>
        public int PositionInterations;

        /// <summary>
        /// Counters of the passes the last resolve actually ran; a value below the limit means
        /// every contact fell under the epsilon before the limit was reached.
        /// </summary>
        public int UsedVelIterations;
        public int UsedPosIterations;

        /// <summary>
        /// Sets velocity and position epsilon
        /// </summary>
        public float Epsilon
        {
            // Write-only shortcut: one value drives both the velocity and the position stopping
            // thresholds.
            set { VelocityEpsilon = PositionEpsilon = value; }
        }

        /// <summary>
        /// Sets the number of iterations
        /// </summary>
        public int Iterations
        {
            // Returns half of the velocity limit, so it does not round-trip with the setter:
            // setting 10 gives 5 and 5, and reading then gives 2.
            get { return VelocityIterations / 2; }
            // The total budget is split evenly between the two passes and integer division drops
            // the remainder, so 7 gives 3 velocity and 3 position iterations, and 1 gives none at
            // all.
            set { VelocityIterations = value / 2; PositionInterations = value / 2; }
        }

        /// <summary>
        /// Constructs ContactResolver
        /// </summary>
        /// <param name="iterations">Iterations to use</param>
        /// <param name="velEps">Velocity epsilon</param>
        /// <param name="posEps">Position epsilon</param>
        public ContactResolver(int iterations, float velEps = 0.001f, float posEps = 0.001f)
        {
            Iterations = iterations;
            VelocityEpsilon = velEps;
            PositionEpsilon = posEps;
        }

        /// <summary>
        /// Resolves all contacts
        /// </summary>
        /// <param name="contacts">Contacts to resolve</param>
        /// <param name="total">Total count of contacts</param>
        /// <param name="time">Delta time</param>
        public void ResolveContacts(List<PhysicalContact> contacts, int total, float time)
        {
            // Nothing to resolve; this also skips both resolve passes and leaves the Used counters
            // holding values from an earlier call.
            if (total == 0) return;

            // Per-contact derived data has to be computed before either pass reads Penetration or
            // DesiredDeltaV.
            for (int c = 0; c < total; c++)
            {
                contacts[c].CalcInternal(time);
            }

            // Positions are resolved before velocities. Only contacts [0, total) are touched, so
            // total must not exceed contacts.Count.
            ResolvePositions(contacts, total, time);
            ResolveVelocities(contacts, total, time);
        }

        /// <summary>
        /// Resolves contact's velocity
        /// </summary>
        /// <param name="contacts">Contacts to resolve</param>
        /// <param name="total">Total count of contacts</param>
        /// <param name="time">Delta time</param>
        public void ResolveVelocities(List<PhysicalContact> contacts, int total, float time)
        {
            Vector3 vel1 = default(Vector3), vel2 = default(Vector3), rot1 = default(Vector3), rot2 = default(Vector3);
            UsedVelIterations = 0;

            // Each iteration fixes only the single worst contact, then updates the others it
            // shares a body with.
            while (UsedVelIterations < VelocityIterations)
            {
                // Find contact with maximum closing velocity
                int maxContact = -1;
                // Starting at the epsilon means contacts at or below it are never picked; when
                // none exceed it the loop ends early.
                float max = VelocityEpsilon;

                for (int c = 0; c < total; c++)
                {
                    if (contacts[c].DesiredDeltaV > max)
                    {
                        max = contacts[c].DesiredDeltaV;
                        maxContact = c;
                    }
                }
                // Every contact is already within tolerance.
                if (maxContact == -1) return;

                // Match awake state to contact
                PhysicalContact con = contacts[maxContact];
                // Sleeping bodies must be woken so the velocity change takes effect.
                con.SetAwake();

                // Resolve contact
                con.ApplyVelocityChange(ref vel1, ref vel2, ref rot1, ref rot2);

                // Update closing speed
                for (int c = 0; c < total; c++)
                {
                    // Any contact that shares a body with the resolved one has its stored contact
                    // velocity refreshed from that body's new linear and angular change.
                    PhysicalContact mcon = contacts[c];

                    // Check inter body collision
                    for (int b = 0; b < 2; b++)
                        if (mcon.Bodies[b] != null)
                        {
                            for (int bb = 0; bb < 2; bb++)
                            {
                                // Reference comparison on bodies. A contact whose two bodies are
                                // both in the resolved contact gets both updates.
                                if (mcon.Bodies[b] == con.Bodies[bb])
                                {
                                    Vector3 dv;
                                    // The velocity change at this contact's point is the linear
                                    // change plus the angular change crossed with the point
                                    // offset.
                                    if (bb == 0) dv = vel1 + rot1.Cross(ref mcon.RelativeContactPos[b]);
                                    else dv = vel2 + rot2.Cross(ref mcon.RelativeContactPos[b]);

                                    // Converts the world-space change into this contact's local
                                    // frame, since ContactVelocity is kept in contact coordinates.
                                    mcon.ContactToWorld.TransformTranspose(ref dv);
                                    // The second body's velocity counts negatively in the relative
                                    // velocity.
                                    dv.Mul(b != 0 ? -1 : 1);
                                    mcon.ContactVelocity += dv;
                                    // The wanted change follows the new closing speed, so a
                                    // resolved contact is not picked again.
                                    mcon.CalculateDeltaV(time);
                                }
                            }                            
                        }
                        
                }

                // Counts a resolved contact toward the iteration limit.
                UsedVelIterations++;
            }
        }

        /// <summary>
        /// Resolves contacts penetration (interpenetration position
        /// </summary>
        /// <param name="contacts">Contacts to resolve</param>
        /// <param name="total">Total count of contacts</param>
        /// <param name="time">Delta time</param>
        public void ResolvePositions(List<PhysicalContact> contacts, int total, float time)
        {
            // Filled in by ApplyPositionChange with each body's linear and angular movement.
            Vector3 vel1 = default(Vector3), vel2 = default(Vector3), rot1 = default(Vector3), rot2 = default(Vector3);
            UsedPosIterations = 0;

            // Fixes the deepest penetration first, one contact per iteration.
            while (UsedPosIterations < PositionInterations)
            {
                // Find contact with maximum penetration
                int maxContact = -1;
                // Penetrations at or below the epsilon are tolerated and never selected.
                float max = PositionEpsilon;

                // Find maximum
                for (int c = 0; c < total; c++)
                {
                    // The deepest penetration found so far replaces the running maximum.
                    if (contacts[c].Penetration > max)
                    {
                        max = contacts[c].Penetration;
                        maxContact = c;
                    }
                }
                // Every penetration is already within tolerance.
                if (maxContact == -1) return;

                // Match awake state to contact
                PhysicalContact con = contacts[maxContact];
                // The bodies are woken before they are moved.
                con.SetAwake();

                // Resolve contact
                con.ApplyPositionChange(ref vel1, ref vel2, ref rot1, ref rot2);

                // Update penetration
                for (int c = 0; c < total; c++)
                {
                    // Penetrations of contacts that share a body are adjusted by how far that body
                    // moved along their normal.
                    PhysicalContact mcon = contacts[c];

                    // Check inter body collision
                    for (int b = 0; b < 2; b++)
                        if (mcon.Bodies[b] != null)
                        {
                            for (int bb = 0; bb < 2; bb++)
                            {
                                if (mcon.Bodies[b] == con.Bodies[bb])
                                {
                                    Vector3 dv, dr;
                                    // Picks the movement of whichever body of the resolved contact
                                    // matches this one.
                                    if (bb == 0) { dv = vel1; dr = rot1; }
                                    else { dv = vel2; dr = rot2; }

                                    // The rotation term here is indexed by b, this contact's
                                    // body slot, not by bb.
                                    dv += dr.Cross(ref mcon.RelativeContactPos[b]);
                                    // The first body moving along the normal reduces penetration
                                    // and the second body increases it, so the signs are opposite.
                                    mcon.Penetration += dv.Dot(ref mcon.ContactNormal) * (b == 1 ? 1 : -1);
                                }
                            }
                        }
                }

                // Counts a resolved contact toward the iteration limit.
                UsedPosIterations++;
            }
        }

    }
}
