/*
 * Adds a "Camera" creation entry whose creator is a new CameraCreator, set up with the owning form
 * each time it is refreshed.
 */
using VisimBox;
using VisimBox.Scene;
using VisimBox.Renderer;
using VisiMath;
using VisimBoxControl;


namespace SymeNia.ObjectCreation
{
   public class CreateCameraItem:CreateNewItem
   {
       public CreateCameraItem(MainBuilderForm boss)
           : base(boss, "Camera", "Any of supported camera types")
       {
           RefreshBaseCreator();
       }

       protected override void RefreshBaseCreator()
       {
           BaseCreator = new CameraCreator();
           BaseCreator.Init(Boss);
       }
   }
}
