namespace SymeNia.ObjectCreation
{
 /// <summary>
 /// Menu entry that gives the main builder form a pyramid creation panel.
 /// </summary>
 public class CreatePyramidItem : CreateNewItem
 {
  #region Constructor
  public CreatePyramidItem(MainBuilderForm boss)
   : base(boss,"Pyramid","Mesh pyramid with settable center, base size and height")
  {
   // Create new BaseCreator
   RefreshBaseCreator();
  }
  #endregion

  #region Overrides
  /// <summary>
  /// Creates a new panel each time and hands it the builder form through Init, so it has the owning
  /// form before use.
  /// </summary>
  protected override void RefreshBaseCreator()
  {
   // Create the control and connect the options to the object creation class
   BaseCreator = new PyramidCreation();
   // Init the control
   BaseCreator.Init(Boss);
  }
  #endregion
 }
}
