namespace SymeNia
{
	/// <summary>
	/// The parts of a gizmo that can be picked, as stored in Gizmo.SelectedPart. 0 means no part.
	/// </summary>
	public enum MoveGizmoSelected
	{
		XArrow = 1,
		YArrow = 2,
		ZArrow = 3
	}
}
