/*
 * Sends one media or volume key press to the desktop. SendKeyboardKey builds two native keyboard
 * records, the first with no flags and the second with the key-up flag, and hands both to a single
 * SendInput call. The private structs copy the native memory layout field for field so marshaling
 * matches it. A call that inserts fewer records than given becomes a Win32Exception carrying the
 * native error code.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace TalriZo.Utils
{
    /// <summary>
    /// Presses keys on the desktop through user32's SendInput.
    /// </summary>
    public static class SendInputAPI
    {
        /// <summary>
        /// Type value that marks an Input record as keyboard input, so the Keyboard member of the
        /// union is the one read.
        /// </summary>
        private const uint InputKeyboard = 1;
        /// <summary>
        /// The only flag used: it turns a record into a release, and zero flags (the first record)
        /// means press.
        /// </summary>
        private const uint KeyEventKeyUp = 0x0002;

        /// <summary>
        /// The ushort base type matches the native VirtualKey field, so the cast in CreateKeyInput
        /// loses nothing.
        /// </summary>
        public enum VirtualKeyShort : ushort
        {
            VolumeMute = 0xAD,
            VolumeDown = 0xAE,
            VolumeUp = 0xAF,
            MediaNextTrack = 0xB0,
            MediaPrevTrack = 0xB1,
            MediaStop = 0xB2,
            MediaPlayPause = 0xB3
        }

        /// <summary>
        /// Sends a key down followed by a key up.
        /// </summary>
        public static void SendKeyboardKey(VirtualKeyShort key)
        {
            // Both records go in one array, so one call sends the press and then the release.
            var inputs = new[] { CreateKeyInput(key, 0), CreateKeyInput(key, KeyEventKeyUp) };
            // SendInput returns how many records it inserted, so anything below two counts as
            // failure; the size argument is the marshaled size of one whole Input, union included.
            if (SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(Input))) != inputs.Length)
            {
                // SetLastError on the import is what keeps this error code available after the
                // call.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// ScanCode, Time and ExtraInfo stay zero, so only the virtual key identifies the key.
        /// </summary>
        private static Input CreateKeyInput(VirtualKeyShort key, uint flags)
        {
            return new Input
            {
                Type = InputKeyboard,
                Union = new InputUnion { Keyboard = new KeyboardInput { VirtualKey = (ushort)key, Flags = flags } }
            };
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint SendInput(uint inputCount, Input[] inputs, int inputSize);

        [StructLayout(LayoutKind.Sequential)]
        private struct Input
        {
            public uint Type;
            public InputUnion Union;
        }

        /// <summary>
        /// Sized like the largest member of the native union (the mouse input), so SendInput
        /// accepts the structure size.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct InputUnion
        {
            /// <summary>
            /// Both members start at offset zero, so they overlap as in the native union.
            /// </summary>
            [FieldOffset(0)] public MouseInput Mouse;
            [FieldOffset(0)] public KeyboardInput Keyboard;
        }

        /// <summary>
        /// Only present to set the union's size; it is never filled in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MouseInput
        {
            public int X;
            public int Y;
            public uint MouseData;
            public uint Flags;
            public uint Time;
            /// <summary>
            /// IntPtr makes the struct size follow the process bitness.
            /// </summary>
            public IntPtr ExtraInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct KeyboardInput
        {
            public ushort VirtualKey;
            public ushort ScanCode;
            public uint Flags;
            public uint Time;
            public IntPtr ExtraInfo;
        }
    }
}
