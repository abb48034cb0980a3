// Stand-in for UnityRawInput's missing parts (RawKey, RawKeyInput, KBDLLHOOKSTRUCTFlags): there is
// no keyboard hook here; the keys come from the host through Press and Release.
using System;
using System.Collections.Generic;

namespace UnityRawInput
{
    [Flags]
    public enum KBDLLHOOKSTRUCTFlags : uint
    {
        LLKHF_EXTENDED = 0x01,
        LLKHF_LOWER_IL_INJECTED = 0x02,
        LLKHF_INJECTED = 0x10,
        LLKHF_ALTDOWN = 0x20,
        LLKHF_UP = 0x80
    }

    /// <summary>Windows' virtual-key codes, the ones that the scripts name and their neighbours.</summary>
    public enum RawKey : ushort
    {
        Return = 0x0D,
        Escape = 0x1B,
        Space = 0x20,
        A = 0x41, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftWindows = 0x5B,
        RightWindows = 0x5C
    }

    public static class RawKeyInput
    {
        private static readonly HashSet<RawKey> pressed = new HashSet<RawKey>();

        public static event Action<RawKey> OnKeyDown;
        public static event Action<RawKey> OnKeyUp;

        public static bool IsRunning { get; private set; }
        public static bool WorkInBackground { get; private set; }

        public static bool Start(bool workInBackground)
        {
            WorkInBackground = workInBackground;
            IsRunning = true;
            return true;
        }

        public static void Stop()
        {
            IsRunning = false;
            pressed.Clear();
        }

        public static bool IsKeyDown(RawKey key) => pressed.Contains(key);

        /// <summary>The host's part: a key goes down.</summary>
        public static void Press(RawKey key)
        {
            if (IsRunning && pressed.Add(key))
            {
                OnKeyDown?.Invoke(key);
            }
        }

        /// <summary>The host's part: a key goes up.</summary>
        public static void Release(RawKey key)
        {
            if (IsRunning && pressed.Remove(key))
            {
                OnKeyUp?.Invoke(key);
            }
        }
    }
}
