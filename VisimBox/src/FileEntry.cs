/*
 * Plain data record of a file's name, type, containing archive entry and a watch flag, with no
 * behavior of its own.
 */
namespace VisimBox
{
    public class FileEntry
    {
        public string FileName;
        public FileEntryType FileType;
        public FileEntry Archive;

        public delegate void FileChangedHandler(object sender, FileChangedEvent e);
        public bool WatchForChanges;

        public FileEntry()
        {
        }
    }
}
