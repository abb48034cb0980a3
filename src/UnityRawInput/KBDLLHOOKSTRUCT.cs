/*
 * Managed copy of the Windows low-level keyboard hook data; CreateFromPtr copies it out of the
 * unmanaged pointer a hook supplies.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace UnityRawInput
{
	public struct KBDLLHOOKSTRUCT
	{
		public uint vkCode;
		public uint scanCode;
		public KBDLLHOOKSTRUCTFlags flags;
		public uint time;
		public UIntPtr dwExtraInfo;

		public static KBDLLHOOKSTRUCT CreateFromPtr(IntPtr ptr)
		{
			return (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(ptr, typeof(KBDLLHOOKSTRUCT));
		}
	}
}
