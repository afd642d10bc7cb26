namespace SymeNia.ObjectCreation
{
    /// <summary>
    /// Menu entry that gives the main builder form a quad creation panel.
    /// </summary>
    public class CreateQuadItem : CreateNewItem
    {
        public CreateQuadItem(MainBuilderForm boss)
            : base(boss, "Quad", "Mesh quad with settable center, width, height and facing")
        {
            RefreshBaseCreator();
        }

        /// <summary>
        /// Creates a new panel each time and hands it the builder form through Init.
        /// </summary>
        protected override void RefreshBaseCreator()
        {
            BaseCreator = new QuadCreation();
            BaseCreator.Init(Boss);
        }
    }
}
