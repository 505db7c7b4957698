/*
 * Sizes and places WPF windows and adjusts their native extended style. ResizeToContent measures
 * the content and sizes the window from it. It then centres the window on the owner or the primary
 * screen, inside the monitor that MonitorHelper finds at that point. RemoveWindowFromALtTab reads
 * the extended style and writes it back with the tool-window bit through SetWindowLong, which
 * picks the 32-bit or 64-bit user32 entry point.
 */
using AlbeLix.Models;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;

namespace AlbeLix.Helper
{
	public class WindowHelper
	{
		#region Enumerations

		[Flags]
		private enum ExtendedWindowStyles
		{
			WS_EX_TOOLWINDOW = 0x00000080,
		}

		private enum GetWindowLongFields
		{
			GWL_EXSTYLE = (-20),
		}

		#endregion

		#region Public Methods

		/// <summary>Resizes the window to present content.</summary>
		/// <param name="window">The window.</param>
		/// <param name="content">The content.</param>
		/// <param name="windowHasTitlebar">bool - depending on the windowstyle</param>
		public static void ResizeToContent(Window window, FrameworkElement content, bool windowHasTitlebar)
		{
			if (content == null || window == null) return;

			var actPos = SystemParameters.PrimaryScreenWidth / 2;
			var actPosY = SystemParameters.PrimaryScreenHeight / 2;

			if (window.WindowStartupLocation == WindowStartupLocation.CenterOwner && window.Owner != null)
			{
				actPos = window.Owner.Left + (window.Owner.Width / 2);
				actPosY = window.Owner.Top + (window.Owner.Height / 2);
			}

			// Set the result size of the content control to infinity so that it's size wont be constraint
			// Then measure the result (which is the needed size as if it had infinite space)
			content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			// Width is the desired width plus 2, capped by MaxWidth when MaxWidth is set and
			// smaller. For example, a desired width of 500 with MaxWidth 400 gives 400.
			window.Width = content.MaxWidth > 0 && content.MaxWidth < content.DesiredSize.Width + 2 ?
				content.MaxWidth : content.DesiredSize.Width + 2;
			// The content is measured again at the now fixed width, so wrapping content reports
			// the height it needs at that width.
			content.Measure(new Size(window.Width, double.PositiveInfinity));
			if (windowHasTitlebar)
				window.Height = content.DesiredSize.Height + WindowChrome.GetWindowChrome(window).CaptionHeight;
			else
				window.Height = content.DesiredSize.Height;

			var monitors = MonitorHelper.GetAllMonitors();
			var monitor = MonitorHelper.GetMonitorFromPoint(monitors, actPos, actPosY);
			// Fallback
			if (monitor == null) monitor = MonitorHelper.GetMonitorFromPoint(monitors, 1, 1);

			// If no monitor is found at the centre point or at (1,1), the new size is kept but the
			// position is left as it was.
			if (monitor == null) return;

			var leftPosWindow = actPos - (window.Width / 2);
			var topPosWindow = actPosY - (window.Height / 2);
			// Only the left and top edges are pulled onto the monitor; the window is not moved
			// back from the right or bottom edge.
			window.Left = leftPosWindow > monitor.Left ? leftPosWindow : monitor.Left;
			window.Top = topPosWindow > monitor.Top ? topPosWindow : monitor.Top;
		}

		public static void RemoveWindowFromALtTab(Window window)
		{
			// The handle is only non-zero once the native window has been created.
			var wndHelper = new WindowInteropHelper(window);

			var exStyle = (int)GetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE);

			exStyle |= (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW;
			SetWindowLong(wndHelper.Handle, (int)GetWindowLongFields.GWL_EXSTYLE, (IntPtr)exStyle);
		}

		#endregion

		#region Imports

		[DllImport("user32.dll")]
		private static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
		private static extern IntPtr IntSetWindowLongPtr(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
		private static extern Int32 IntSetWindowLong(IntPtr hWnd, int nIndex, Int32 dwNewLong);

		[DllImport("kernel32.dll")]
		private static extern void SetLastError(int dwErrorCode);

		#endregion

		#region Private Methods

		private static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			int error = 0;
			IntPtr result = IntPtr.Zero;
			// Win32 SetWindowLong doesn't clear error on success
			SetLastError(0);

			// A 32-bit process calls SetWindowLong and a 64-bit process calls SetWindowLongPtr,
			// because user32 exports the Ptr form only in 64-bit builds.
			if (IntPtr.Size == 4)
			{
				// use SetWindowLong
				Int32 tempResult = IntSetWindowLong(hWnd, nIndex, IntPtrToInt32(dwNewLong));
				error = Marshal.GetLastWin32Error();
				result = new IntPtr(tempResult);
			}
			else
			{
				// use SetWindowLongPtr
				result = IntSetWindowLongPtr(hWnd, nIndex, dwNewLong);
				error = Marshal.GetLastWin32Error();
			}

			// A zero result can simply be a previous value of zero, so failure is reported only
			// when the last error, cleared beforehand, is non-zero.
			if ((result == IntPtr.Zero) && (error != 0))
			{
				throw new Win32Exception(error);
			}

			return result;
		}

		private static int IntPtrToInt32(IntPtr intPtr)
		{
			return unchecked((int)intPtr.ToInt64());
		}

		#endregion
	}
}
