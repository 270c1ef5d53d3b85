using System;
using TalriZo.Registry;

namespace TalriZo.Startup
{
    /// <summary>
    /// Starts the program when the user signs in, through a value under the user's Run key whose
    /// data is the quoted exe path followed by the arguments.
    /// </summary>
    public class WindowsStartup
    {
        private readonly string _name;
        private readonly string _exePath;

        public WindowsStartup(string name, string exePath)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));
            }

            if (string.IsNullOrWhiteSpace(exePath))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(exePath));
            }

            _name = name;
            _exePath = exePath;
        }

        /// <summary>
        /// True only when the value starts this exe, with or without arguments; a value left by a
        /// copy at another path does not count.
        /// </summary>
        public bool IsLaunchedOnStartup()
        {
            var command = ReadCommand();
            var exeOnly = CreateCommand(null);
            return command != null &&
                   (command.Equals(exeOnly, StringComparison.OrdinalIgnoreCase) ||
                    command.StartsWith(exeOnly + " ", StringComparison.OrdinalIgnoreCase));
        }

        public bool IsLaunchedOnStartupWithArguments(string arguments)
        {
            if (string.IsNullOrWhiteSpace(arguments))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(arguments));
            }

            return string.Equals(ReadCommand(), CreateCommand(arguments), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Replaces any earlier value.
        /// </summary>
        public void LaunchOnStartup(string argsOrNull)
        {
            var command = CreateCommand(argsOrNull);
            RegistryKeys.GetStartupKey().Write(key => key.SetValue(_name, command));
        }

        public void Disable()
        {
            RegistryKeys.GetStartupKey().Write(key => key?.DeleteValue(_name, false));
        }

        private string ReadCommand()
        {
            return RegistryKeys.GetStartupKey().Read(key => key?.GetValue(_name) as string);
        }

        private string CreateCommand(string argsOrNull)
        {
            var exe = $"\"{_exePath}\"";
            return string.IsNullOrWhiteSpace(argsOrNull) ? exe : $"{exe} {argsOrNull.Trim()}";
        }
    }
}
