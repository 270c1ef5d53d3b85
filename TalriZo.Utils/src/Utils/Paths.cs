/*
 * Builds locations under the user's local application-data folder, inside a fixed application
 * subfolder whose Config directory holds files such as the two named JSON files, and creates
 * directories that are missing.
 */
using System;
using System.IO;

namespace TalriZo.Utils
{
    public static class Paths
    {
        public const string LinksFileName = "links.json";
        public const string ErrorDescriptionsFileName = "error_descriptions.json";

        public static void EnsureDirectoryExists(string folder)
        {
            if (string.IsNullOrWhiteSpace(folder))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(folder));
            }

            // CreateDirectory also creates missing parent folders and does nothing for an existing
            // one, so the Exists check only avoids that call.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        public static string CombineConfigPath(string relativeFileName)
        {
            if (string.IsNullOrWhiteSpace(relativeFileName))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(relativeFileName));
            }

            // For example, CombineConfigPath(LinksFileName) gives <local app data>\<app
            // folder>\Config\links.json. This only builds the path; it neither checks nor creates
            // the folder.
            return Path.Combine(GetApplicationDataFolderPath(), "Config", relativeFileName);
        }

        public static string GetApplicationDataFolderPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AudioRelay");
        }
    }
}
