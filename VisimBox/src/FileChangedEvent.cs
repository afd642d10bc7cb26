/*
 * Empty event argument type passed to the file change handler delegate; it carries no data.
 */
namespace VisimBox
{
    public class FileChangedEvent
    {

        public FileChangedEvent()
        {

        }
    }
}
