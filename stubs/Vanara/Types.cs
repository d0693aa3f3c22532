// Stand-in for Vanara.PInvoke: the handle and value types the called Windows API members use.
using System;

namespace Vanara.PInvoke
{
	/// <summary>A window handle.</summary>
	public struct HWND
	{
		private readonly IntPtr handle;

		public HWND(IntPtr preexistingHandle)
		{
			handle = preexistingHandle;
		}

		public static HWND NULL => new HWND(IntPtr.Zero);

		public IntPtr DangerousGetHandle() => handle;

		public static implicit operator HWND(IntPtr h) => new HWND(h);
	}

	/// <summary>A COM/Win32 result code.</summary>
	public struct HRESULT : IEquatable<HRESULT>
	{
		public static readonly HRESULT S_OK = new HRESULT(0);
		public static readonly HRESULT S_FALSE = new HRESULT(1);

		private readonly int value;

		public HRESULT(int rawValue)
		{
			value = rawValue;
		}

		public static bool operator ==(HRESULT a, HRESULT b) => a.value == b.value;

		public static bool operator !=(HRESULT a, HRESULT b) => a.value != b.value;

		public bool Equals(HRESULT other) => value == other.value;

		public override bool Equals(object obj) => obj is HRESULT other && Equals(other);

		public override int GetHashCode() => value;
	}

	/// <summary>An RGB colour value (0x00BBGGRR).</summary>
	public struct COLORREF
	{
		private readonly uint value;

		public COLORREF(byte r, byte g, byte b)
		{
			value = (uint)(r | (g << 8) | (b << 16));
		}
	}

	/// <summary>A point in screen coordinates.</summary>
	public struct POINT
	{
		public int X;
		public int Y;
	}
}
