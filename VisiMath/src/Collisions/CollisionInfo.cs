namespace VisiMath.Collisions
{
	/// <summary>
	/// The conclusions a CollisionAlgorithm has made about a given collision pair.
	/// </summary>
    public class CollisionInfo
    {
        public Vector3 ContactPoint1;
        public Vector3 ContactPoint2;
        public Vector3 ContactNormal;
        public float Penetration;
        public int Index;
        public object UserData;
	}
}
