/*
 * Implements IFileSystem by passing each call straight to System.IO.File, a new FileInfo or
 * Paths.EnsureDirectoryExists, with no checks or error handling of its own.
 */
using System.IO;
using TalriZo.Utils;

namespace TalriZo.IO
{
    public class FileSystem : IFileSystem
    {
        public void Delete(string path)
        {
            File.Delete(path);
        }

        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public FileInfo GetFileInfo(string path)
        {
            return new FileInfo(path);
        }

        public void EnsureDirectoryExists(string path)
        {
            Paths.EnsureDirectoryExists(path);
        }
    }
}
