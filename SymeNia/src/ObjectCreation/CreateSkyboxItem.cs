/*
 * Provides a Skybox creation item whose base creator is a new SkyboxCreator initialised with the
 * main form.
 */
namespace SymeNia.ObjectCreation
{
	public class CreateSkyboxItem : CreateNewItem
	{
		public CreateSkyboxItem(MainBuilderForm boss)
			: base(boss, "Skybox", "Skybox visual object")
		{
			RefreshBaseCreator();
		}
		protected override void RefreshBaseCreator()
		{
			// Each refresh replaces the creator with a new instance instead of reusing the
			// previous one.
			BaseCreator = new SkyboxCreator();
			BaseCreator.Init(Boss);
		}
	}
}
