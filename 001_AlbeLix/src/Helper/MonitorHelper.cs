/*
 * Reads the bounds, work area, device name and primary flag of every display through Win32 monitor
 * enumeration, then answers placement questions against that list. GetAllMonitors hands a
 * MonitorEnumCallback to EnumDisplayMonitors, which calls it once per display. Each call fills a
 * MonitorInfoEx through GetMonitorInfo and turns it into a Monitor. Callers pass the resulting
 * list into GetMonitorFromPoint, IsRectangleCompletelyInMonitor or GetCenteredAppRectInMonitor,
 * which keep no state of their own.
 */
using AlbeLix.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using Monitor = AlbeLix.Models.Monitor;

namespace AlbeLix.Helper
{
	public class MonitorHelper
	{
		#region Variables

		private const int MonitorinfofPrimary = 0x00000001;

		#endregion

		#region Public Properties

		/// <summary>
		/// Null device context for EnumDisplayMonitors, so every display is reported instead of
		/// only those intersecting a DC.
		/// </summary>
		public static HandleRef NullHandleRef { get; set; } = new HandleRef(null, IntPtr.Zero);

		#endregion

		#region Private Methods

		/// <summary>
		/// Returns |d1 - d2| whatever the signs, and is used to turn edge pairs into a width and a
		/// height. Example: right 0 and left -1920 take the second branch, giving 1920 + 0 = 1920.
		/// </summary>
		private static double CalculatePointDistance(double d1, double d2)
		{
			if (d1 < 0 && d2 >= 0)
			{
				// Negative 1, 1
				return (-1 * d1) + d2;
			}
			if (d1 >= 0 && d2 < 0)
			{
				// 1, Negative 1
				return (-1 * d2) + d1;
			}
			if (d1 < 0 && d2 < 0)
			{
				// Negative 1, Negative 1
				if (d1 < d2)
					return -1 * (d1 - d2);

				return -1 * (d2 - d1);
			}

			// 1, 1
			if (d1 > d2)
				return d1 - d2;

			return d2 - d1;
		}

		[DllImport("user32.dll", ExactSpelling = true)]
		private static extern bool EnumDisplayMonitors(HandleRef hdc, IntPtr rcClip, MonitorEnumProc lpfnEnum, IntPtr dwData);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern bool GetMonitorInfo(HandleRef hmonitor, [In, Out] MonitorInfoEx info);

		#endregion

		#region Public Methods

		public static List<Monitor> GetAllMonitors()
		{
			var cb = new MonitorEnumCallback();
			var enumCallBack = new MonitorEnumProc(cb.Callback);

			// The call is synchronous, so every Callback call has finished on return and
			// cb.Monitors is complete, in enumeration order.
			EnumDisplayMonitors(NullHandleRef, IntPtr.Zero, enumCallBack, IntPtr.Zero);

			return new List<Monitor>(cb.Monitors.Cast<Monitor>());
		}

		/// <summary>
		/// The first monitor in list order whose edges contain the point wins. Edges are inclusive,
		/// so a point on a shared border goes to the earlier monitor. A null or empty list, or no
		/// match, gives null.
		/// </summary>
		public static Monitor GetMonitorFromPoint(List<Monitor> monitors, double x, double y)
		{
			if (monitors != null && monitors.Count > 0)
			{
				foreach (var monitor in monitors)
				{
					if (x >= monitor.Left && x <= monitor.Right)
					{
						if (y >= monitor.Top && y <= monitor.Bottom)
						{
							return monitor;
						}
					}
				}
			}

			return null;
		}

		public static bool IsRectangleCompletelyInMonitor(Monitor monitor, System.Windows.Rect rect)
		{
			if (monitor != null)
			{
				if (rect.Left >= monitor.Left && rect.Right <= monitor.Right)
				{
					if (rect.Top >= monitor.Top && rect.Bottom <= monitor.Bottom)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns null for a null monitor, for a non-positive size or for a size larger than the
		/// work area. Example: a work area with left 0 and width 1920 has its centre at 960, so an
		/// 800-wide window starts at 560.
		/// </summary>
		public static System.Windows.Rect? GetCenteredAppRectInMonitor(Monitor monitor, double width, double height)
		{
			if (monitor != null && width > 0 && height > 0)
			{
				if (monitor.WorkingArea.Height >= height && monitor.WorkingArea.Width >= width)
				{
					var monCenterX = monitor.WorkingArea.Left + monitor.WorkingArea.Width / 2;
					var monCenterY = monitor.WorkingArea.Top + monitor.WorkingArea.Height / 2;

					var windowLeft = monCenterX - width / 2;
					var windowTop = monCenterY - height / 2;

					return new System.Windows.Rect(windowLeft, windowTop, width, height);
				}
			}

			return null;
		}

		#endregion

		#region Nested Classes

		private class MonitorEnumCallback
		{
			public ArrayList Monitors { get; }

			public MonitorEnumCallback()
			{
				Monitors = new ArrayList();
			}

			/// <summary>
			/// Returning true tells EnumDisplayMonitors to continue with the next display.
			/// </summary>
			public bool Callback(IntPtr monitor, IntPtr hdc, IntPtr lprcMonitor, IntPtr lparam)
			{
				var mi = new MonitorInfoEx();
				GetMonitorInfo(new HandleRef(null, monitor), mi);

				var location = new System.Windows.Rect(mi.rcMonitor.left, mi.rcMonitor.top,
					CalculatePointDistance(mi.rcMonitor.right, mi.rcMonitor.left),
					CalculatePointDistance(mi.rcMonitor.bottom, mi.rcMonitor.top));

				var workArea = new System.Windows.Rect(mi.rcWork.left, mi.rcWork.top,
					CalculatePointDistance(mi.rcWork.right, mi.rcWork.left),
					CalculatePointDistance(mi.rcWork.bottom, mi.rcWork.top));

				var isPrimary = (mi.dwFlags & MonitorinfofPrimary) != 0;

				// szDevice is a fixed 32-char buffer padded with NULs, and trimming them gives the
				// name its real length.
				var name = new string(mi.szDevice).TrimEnd((char)0);

				Monitors.Add(new Monitor(location, workArea, name, isPrimary,
					mi.rcMonitor.left, mi.rcMonitor.right, mi.rcMonitor.top, mi.rcMonitor.bottom));

				return true;
			}
		}

		private delegate bool MonitorEnumProc(IntPtr monitor, IntPtr hdc, IntPtr lprcMonitor, IntPtr lParam);

		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
		private class MonitorInfoEx
		{
			/// <summary>
			/// GetMonitorInfo reads cbSize to know it must fill the extended layout, including
			/// szDevice.
			/// </summary>
			internal int cbSize = Marshal.SizeOf(typeof(MonitorInfoEx));
			internal Rect rcMonitor = new Rect();
			internal Rect rcWork = new Rect();
			internal int dwFlags = 0;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] internal char[] szDevice = new char[32];
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct Rect
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		#endregion
	}
}
