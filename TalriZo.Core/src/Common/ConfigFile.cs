/*
 * Describes a remote configuration file by its link. The local copy takes the link's last path
 * segment as its name, inside the directory from Paths.CombineConfigPath; a link ending in
 * /devices.json, for example, maps to devices.json there.
 */
namespace TalriZo.Common
{
    using System;
    using System.IO;
    using Utils;

    public class ConfigFile
    {
        public ConfigFile(string linkUrl)
        {
            if (string.IsNullOrWhiteSpace(linkUrl))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(linkUrl));
            }

            LinkUrl = linkUrl;
        }

        public string LinkUrl { get; }

        public string GetName()
        {
            return Path.GetFileName(LinkUrl);
        }

        public string GetLocalPath()
        {
            return Paths.CombineConfigPath(GetName());
        }
    }
}
