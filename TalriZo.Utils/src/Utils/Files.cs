/*
 * String extensions that compare two file paths after normalising both, and check whether a string
 * parses as an absolute URI, which a drive-rooted local path does.
 */
using System;
using System.IO;

namespace TalriZo.Utils
{
    public static class Files
    {
        public static bool ArePathEqual(this string fileName1, string fileName2)
        {
            if (string.IsNullOrWhiteSpace(fileName1))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(fileName1));
            }

            if (string.IsNullOrWhiteSpace(fileName2))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(fileName2));
            }

            // Both sides are already upper-cased, so ignoring case here adds no extra leniency.
            return string.Equals(NormalizePath(fileName1), NormalizePath(fileName2), StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsValidAbsolutePath(this string fileName) => Uri.TryCreate(fileName, UriKind.Absolute, out _);

        private static string NormalizePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(path));
            }
            
            // new Uri throws for relative input, so both paths must be absolute. LocalPath turns
            // file URIs into local form, GetFullPath resolves segments such as "..", trimming
            // makes C:\Dir\ match C:\Dir, and upper-casing folds case.
            return Path.GetFullPath(new Uri(path).LocalPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .ToUpperInvariant();
        }
    }
}
