/*
 * A singleton that lists files under the current directory and gives stream access to them. On its
 * first Initialize it walks every subdirectory, storing each file path relative to the starting
 * directory with a leading ".\" prefix. It then attaches a FileSystemWatcher to "." and records
 * the start directory. The directory walk moves the process current directory, so Initialize
 * restores it before anything reads it again. GetRelativePath strips that start directory from
 * full paths. Close and Dispose release the watcher and allow Initialize to run again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace VisimBox
{
    public class FileSystem : Singleton<FileSystem>, IDisposable
    {
        private List<string> AllFiles = null;
        private bool initialized = false;
        private FileSystemWatcher fileWatcher = null;

        private string _StartPath;
        public string StartPath
        {
            get { return _StartPath; }
        }

        /// <summary>
        /// Only the first call does work; later calls return true at once. The current directory is
        /// saved and restored in finally because the recursive walk changes it, so StartPath ends
        /// up as the directory that was current when Initialize was called.
        /// </summary>
        public bool Initialize()
        {
            if (initialized) return true;

            string startDir = Directory.GetCurrentDirectory();
            AllFiles = new List<string>();
            try
            {
                RegisterAllFiles();
            }
            finally
            {
                Directory.SetCurrentDirectory(startDir);
            }

            fileWatcher = new FileSystemWatcher(".");

            fileWatcher.Changed += new FileSystemEventHandler(fw_Changed);
            _StartPath = Directory.GetCurrentDirectory();
            initialized = true;
            return true;
        }

        private void fw_Changed(object sender, FileSystemEventArgs e)
        {
            
        }

        /// <summary>
        /// Example: with StartPath "C:\app" and path "C:\app\data\x.png", the loop stops at i = 6,
        /// where StartPath ends. Substring(6) gives "\data\x.png", and ClipStart turns that into
        /// "data\x.png".
        /// </summary>
        public string GetRelativePath(string path)
        {
            // A path outside StartPath has no relative form, so it is returned as it is.
            if (!path.StartsWith(_StartPath)) return path;
            for (int i = 0; i < path.Length; i++)
            {
                // Simply compare the parts of StartPath which equals path
                // -> This results in the relative part of path (without the filename) 
                // since it starts behind the startpath

                if (_StartPath.Length == i || _StartPath[i] != path[i])
                {
                    // but we should delete leading \ and / since it also could break the chain
                    return ClipStart(path.Substring(i));
                }
            }
            // Reached only when path equals StartPath exactly, so the relative form is the empty
            // string.
            return "";
        }

        /// <summary>
        /// Removes at most one leading slash or backslash; an empty string comes back unchanged.
        /// </summary>
        protected string ClipStart(string path)
        {
            if (path.Length < 1) return path;
            if (path[0] == '\\' || path[0] == '/') return path.Substring(1);
            return path;
        }

        /// <summary>
        /// The watcher is disposed only if Initialize ran. Clearing the flag lets a later
        /// Initialize build a fresh list and watcher.
        /// </summary>
        public void Close()
        {
            if (initialized)
            {
                fileWatcher.Dispose();
            }
            initialized = false;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Needs the list that Initialize creates, and appends to it without clearing, so entries
        /// from earlier calls stay.
        /// </summary>
        public void RegisterAllFiles()
        {
            AllFiles.AddRange(EnumerateAllNormalFiles());
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the stored list through it.
        /// </summary>
        public string[] EnumerateFiles()
        {
            return this.AllFiles.ToArray();
        }

        private string[] EnumerateAllNormalFiles()
        {
            // The root is passed with ignorefiles set, so files lying directly in the start
            // directory are not listed; only files inside its subdirectories are.
            string[] result = EnumInDirectory(".", true);
            return result;
        }

        /// <summary>
        /// Moves the current directory into dir, recurses into each child, then steps back out.
        /// Returned paths are built by swapping the leading "." of each child result for dir.
        /// Example: inside ".\sub" the file ".\a.txt" becomes ".\sub\a.txt", and the root keeps it
        /// as ".\sub\a.txt".
        /// </summary>
        private string[] EnumInDirectory(string dir, bool ignorefiles = false)
        {
            var fls = new List<string>();
            string current = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(current + "\\" + dir);

            string[] dirs = Directory.GetDirectories(".");
            foreach (string d in dirs)
            {
                string[] subdirfls = EnumInDirectory(d, false);
                if (subdirfls != null)
                {
                    foreach (string s in subdirfls)
                    {
                        fls.Add(dir + s.Substring(1));
                    }
                }
            }
            if (!ignorefiles)
            {
                string[] files = Directory.GetFiles(".");
                if (files != null)
                {
                    foreach (string f in files)
                    {
                        fls.Add(dir + f.Substring(1));
                    }
                }
            }
            // The root "." never actually left its directory, so only deeper levels step back up.
            if (dir != ".") Directory.SetCurrentDirectory("..");
            return fls.ToArray();
        }

        public bool FileExists(string file)
        {
            return File.Exists(file);
        }

        /// <summary>
        /// The caller owns the returned read stream and must dispose it.
        /// </summary>
        public Stream GetFile(string file)
        {
            var result = File.OpenRead(file);
            return result;
        }

        /// <summary>
        /// File.OpenWrite opens or creates the file without truncating it, so bytes past the end of
        /// what is written keep their old values. The caller must dispose the stream.
        /// </summary>
        public Stream WriteFile(string file)
        {
            var stream = File.OpenWrite(file);
            return stream;
        }
    }
}
