using System.IO;

namespace TalriZo.IO
{
    /// <summary>
    /// Abstraction over disk access so file handling can be replaced in tests.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Deletes the specified file at path.
        /// </summary>
        /// <param name="path">The path of the file to be deleted</param> 
        void Delete(string path);
        
        /// <summary>
        /// Checks to see if a specified path exists on disk.
        /// </summary>
        /// <param name="path">Path to check exists</param>
        /// <returns>True, if the file exists</returns>
        bool Exists(string path);
        
        /// <summary>
        /// Gets the info for the specified file.
        /// </summary>
        /// <param name="path">The path of the file to check</param>
        /// <returns>The file info</returns>
        FileInfo GetFileInfo(string path);
        
        /// <summary>
        /// Ensures that the specified directory automatically is created.
        /// </summary>
        /// <param name="path">The path of the directory to ensure exists</param>
        void EnsureDirectoryExists(string path);
    }
}
