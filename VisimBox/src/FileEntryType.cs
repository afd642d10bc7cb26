/*
 * Lists three kinds of file entry: Normal, Archived and Archive.
 */
namespace VisimBox
{
    public enum FileEntryType
    {
        Normal, Archived, Archive
    }

}
