/*
 * Gives the base item a label, a description and a new SphereCreation initialised with the form as
 * its creator; RefreshBaseCreator can be called again to replace it.
 */
using VisimBox.Scene;
using VisimBox;


namespace SymeNia.ObjectCreation
{
    public class CreateSphereItem : CreateNewItem
    {
        public CreateSphereItem(MainBuilderForm boss)
            : base(boss, "Sphere", "Spherical mesh with settable center, radius and quality")
        {
            RefreshBaseCreator();
        }
        protected override void  RefreshBaseCreator()
        {
            BaseCreator = new SphereCreation();
 	        BaseCreator.Init(Boss);
        }
    }
}
