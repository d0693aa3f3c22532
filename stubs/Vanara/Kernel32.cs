// Stand-in for Vanara.PInvoke Kernel32: the console and global-memory members the code calls. The console
// palette is not reachable through System.Console, so the screen-buffer query reports failure (as for a
// redirected output) and callers leave the colours alone; the global-memory calls treat handles as fixed memory.
using System;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
	public static class Kernel32
	{
		public enum StdHandleType
		{
			STD_OUTPUT_HANDLE = -11,
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct CONSOLE_SCREEN_BUFFER_INFOEX
		{
			public uint cbSize;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
			public COLORREF[] ColorTable;
		}

		/// <summary>The standard device handle: the StdHandleType value itself.</summary>
		public static IntPtr GetStdHandle(StdHandleType nStdHandle) => new IntPtr((int)nStdHandle);

		public static bool GetConsoleScreenBufferInfoEx(IntPtr hConsoleOutput, ref CONSOLE_SCREEN_BUFFER_INFOEX lpConsoleScreenBufferInfoEx) => false;

		public static bool SetConsoleScreenBufferInfoEx(IntPtr hConsoleOutput, ref CONSOLE_SCREEN_BUFFER_INFOEX lpConsoleScreenBufferInfoEx) => false;

		/// <summary>Fixed memory: the handle is the pointer.</summary>
		public static IntPtr GlobalLock(IntPtr hMem) => hMem;

		/// <summary>Fixed memory is never locked: false.</summary>
		public static bool GlobalUnlock(IntPtr hMem) => false;

		/// <summary>No-op; returns IntPtr.Zero (success).</summary>
		public static IntPtr GlobalFree(IntPtr hMem) => IntPtr.Zero;
	}
}
