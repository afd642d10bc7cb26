/*
 * Wraps a sphere as a rigid body with standard gravity, sleeping and angular damping turned off,
 * sphere inertia from the given radius and mass, the given initial spin and position, and a child
 * mesh node for drawing.
 */
using VisiMath;
using VisiMath.Geometry;

using VisimBox;
using VisimBox.Scene;
using VisimBox.Physics;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer;

namespace EarthAttacks
{
    public class PhysSphere: RigidBody
    {
        public PhysSphere(Node owner, Sphere sph, Mesh sphmesh, IRenderMaterial mat, Vector3 pos, Vector3 rot, float mass): base(owner)
        {
            // With auto-registration off, the owner must register the body with a physical scene
            // itself.
            AutoRegister = false;
            _standardGravity = false;
            CanSleep = false; ;
            AngularDampingType = DampingType.None;

            PhysicalBody = (IVolumetric)sph;

            // The inverted mass is taken directly, so mass must be nonzero; the callers shown pass
            // 1 and 1000.
            InvertedMass = 1.0f / mass;
            InertiaTensor = Matrix3.CreateInertiaSphere(sph.Radius, mass);
            Material = new PhysMaterial();

            this._angularVelocity = rot;

            Trans.Move(ref pos);

            NodeMesh rendersphere = new NodeMesh(sphmesh, mat);
            rendersphere.BoundingObject = sph;

            AddNode(rendersphere, "renderobject");
        }
    }
}
