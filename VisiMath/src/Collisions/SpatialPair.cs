namespace VisiMath.Collisions
{
	/// <summary>
	/// A pair of colliding spatial hash items
	/// </summary>
	public struct SpatialPair<TObject> where TObject : ISpatialyIndexable
	{
		/// <summary>
		/// Both fields are public and are set only by the constructor; the struct does not order
		/// the pair.
		/// </summary>
		public TObject Item1;
		public TObject Item2;

		public SpatialPair(TObject i1, TObject i2)
		{
			Item1 = i1;
			Item2 = i2;
		}
	}
}
