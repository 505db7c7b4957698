/*
 * Holds process-wide static state: proxy credentials, the last entered URL, the Forms and WPF
 * window positions, and a list of worker threads. Threads are added with RegisterThread, and
 * StartThreadWatcher launches a background thread that prunes finished entries about once a second
 * until AppWantsToQuit becomes true. CloseThreads sets that flag and waits for listed threads to
 * end, aborting any still alive after five seconds. GetDPI and GetErrorPage are independent
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Drawing;

namespace LanleTor.BaseObjects
{
    public class BaseGlobal
    {
        public static string proxyUsername = null;
        public static string proxyPassword = null;

        public static string lastEnteredUrl = null;
        public static int topAddition = 92;
        public static int topAdditionWPF = 92;

        public static Position windowFORMSPosition = new Position();
        public static Position windowWPFPosition = new Position();

        /// <summary>
        /// Returns the X and Y scale relative to 96 DPI, read from the graphics of a 1x1 bitmap.
        /// For example, a reported 120 DPI gives 1.25 for that axis.
        /// </summary>
        public static float[] GetDPI()
        {
            float dpiX, dpiY;
            Bitmap bitmap = new Bitmap(1, 1);
            Graphics graphics = Graphics.FromImage(bitmap);
            dpiX = graphics.DpiX / 96;
            dpiY = graphics.DpiY / 96;
            graphics.Dispose();
            bitmap.Dispose();
            return new float[] { dpiX, dpiY };
        }

        private static readonly object threadLock = new object();
        /// <summary>
        /// Read and changed only under threadLock by RegisterThread, CheckThreadStates and
        /// CloseThreads.
        /// </summary>
        private static List<System.Threading.Thread> threadList = new List<System.Threading.Thread>();

        // handle to the form's window
        public static IntPtr formsWindowHandle = IntPtr.Zero;

        public static void RegisterThread(Thread t)
        {
            lock (threadLock)
            {
                threadList.Add(t);
            }
        }

        /// <summary>
        /// Removes at most one null or finished thread per call and then returns. The watcher
        /// therefore trims one stale entry per one-second pass.
        /// </summary>
        public static void CheckThreadStates()
        {
            lock (threadLock)
            {
                for (int i = 0; i < threadList.Count; i++)
                {
                    if (threadList[i] == null || !threadList[i].IsAlive)
                    {
                        threadList.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Read and written under AppWantsToQuitLock. Once it is true, the watcher loop exits on
        /// its next check.
        /// </summary>
        private static volatile bool _AppWantsToQuit = false;
        private static readonly object AppWantsToQuitLock = new object();
        public static bool AppWantsToQuit
        {
            get
            {
                lock (AppWantsToQuitLock)
                {
                    return _AppWantsToQuit;
                }
            }
            set
            {
                lock (AppWantsToQuitLock)
                {
                    _AppWantsToQuit = value;
                }
            }
        }

        private static Thread threadWatcher = null;

        /// <summary>
        /// Calling this again does nothing once the watcher exists. The watcher registers itself,
        /// so CloseThreads also waits for it. As a background thread, it does not keep the process
        /// alive.
        /// </summary>
        public static void StartThreadWatcher()
        {
            if (threadWatcher != null) return;
            threadWatcher = new Thread(() =>
            {
                while (!AppWantsToQuit)
                {
                    CheckThreadStates();
                    Thread.Sleep(1000);
                }
            });
            threadWatcher.Name = "Thread Watcher";
            RegisterThread(threadWatcher);
            threadWatcher.IsBackground = true;
            threadWatcher.Start();
        }

        /// <summary>
        /// Blocks until the thread list is empty. Each pass removes at most one entry: either a
        /// finished thread, or, once more than five seconds have passed in total, the first live
        /// thread after aborting it. The for loop then breaks, and the do loop rescans from index
        /// 0. Before five seconds, a live thread only causes Thread.Yield, which is called while
        /// threadLock is held.
        /// </summary>
        public static void CloseThreads()
        {
            AppWantsToQuit = true;
            Stopwatch w = new Stopwatch();
            w.Start();
            bool allClosed;
            do
            {
                allClosed = true;
                lock (threadLock)
                {
                    for (int i = 0; i < threadList.Count; i++)
                    {
                        if (threadList[i].IsAlive)
                        {
                            if (w.Elapsed.TotalSeconds > 5)
                            {
                                Console.WriteLine("Aborting Thread: " + threadList[i].Name);
                                threadList[i].Abort();
                                threadList.RemoveAt(i);
                                break;
                            }
                            else Thread.Yield();
                        }
                        else
                        {
                            threadList.RemoveAt(i);
                            break;
                        }
                    }
                    // An empty list after this pass ends the wait. Otherwise the do loop scans
                    // again.
                    if (threadList.Count > 0)
                    {
                        allClosed = false;
                    }
                }
            } while (!allClosed);
            w.Stop();
        }

        /// <summary>
        /// Builds a minimal centered HTML page with title and message inserted as they are.
        /// </summary>
        public static string GetErrorPage(string title, string message)
        {
            return "<html><body><center>" + "<h2>" + title + "</h2><br/>" + message + "</center></body></html>";
        }
    }
}
