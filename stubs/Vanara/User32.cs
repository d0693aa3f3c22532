// Stand-in for Vanara.PInvoke User32, Gdi32 and ShlwApi: the window, GDI and shell members the code calls, as
// no-ops returning neutral values (no active window, no cursor position, no thread windows, no file association).
using System;
using System.Text;

namespace Vanara.PInvoke
{
	public static class User32
	{
		public delegate bool EnumWindowsProc(HWND hwnd, IntPtr lParam);

		public enum WindowMessage : uint
		{
			WM_SIZE = 0x0005,
		}

		public static HWND GetActiveWindow() => HWND.NULL;

		public static bool GetCursorPos(out POINT lpPoint)
		{
			lpPoint = default(POINT);
			return false;
		}

		public static uint GetWindowThreadProcessId(HWND hWnd, out uint lpdwProcessId)
		{
			lpdwProcessId = 0;
			return 0;
		}

		public static bool EnumThreadWindows(uint dwThreadId, EnumWindowsProc lpfn, IntPtr lParam) => true;

		public static bool IsWindowEnabled(HWND hWnd) => false;

		public static bool EnableWindow(HWND hWnd, bool bEnable) => false;

		public static bool PostMessage(HWND hWnd, uint msg, IntPtr wParam, IntPtr lParam) => false;
	}

	public static class Gdi32
	{
		public static bool DeleteObject(IntPtr hObject) => true;
	}

	public static class ShlwApi
	{
		public enum ASSOCF
		{
			ASSOCF_NONE = 0,
		}

		public enum ASSOCSTR
		{
			ASSOCSTR_EXECUTABLE = 2,
		}

		/// <summary>No association is known here: HRESULT_FROM_WIN32(ERROR_NO_ASSOCIATION).</summary>
		public static HRESULT AssocQueryString(ASSOCF flags, ASSOCSTR str, string pszAssoc, string pszExtra, StringBuilder pszOut, ref uint pcchOut) => new HRESULT(unchecked((int)0x80070483));
	}
}
