/*
 * Sends each browser's loading state through InterCommunication and turns load failures into an
 * error page. When Global.useConnectionTimeout is on, each loading-state change starts a thread.
 * While loading, one watcher times the load with a shared stopwatch and raises a synthetic
 * ConnectionFailed error if the load runs past Global.connectionTimeoutInSeconds. When loading
 * stops, the same stopwatch is reset, which ends the watcher's wait.
 */
using System;
using CefSharp;
using CefSharp.WinForms;
using System.Threading;
using System.Diagnostics;

namespace BrowserSubProcess.EventHandler
{
    class BrowserLoadHandler : ILoadHandler
    {
        /// <summary>
        /// True while a watcher thread is timing a load; while it is set, later loading events
        /// start no second watcher.
        /// </summary>
        private bool IsBusy = false;
        /// <summary>
        /// Shared by the watcher and the stop branch; it is null until a watcher needs it, and
        /// again after a timeout fires.
        /// </summary>
        Stopwatch _exitStopWatch;
        private readonly object watchLock = new object();

        public BrowserLoadHandler()
        {

        }

        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            
        }

        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {
            
        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs e)
        {
            // Aborted and network-changed loads only report that loading stopped; no error page is
            // shown for them.
            if (e.ErrorCode == CefErrorCode.Aborted || e.ErrorCode == CefErrorCode.NetworkChanged)
            {
                InterCommunication.getInstance().sendLoadingState(false,BrowserWrapperHandling.getId(browserControl));

                return;
            }
            // Subframe failures are ignored; only the main frame gets the error page, built for
            // the browser's last URL.
            if (e.Frame.IsMain)
                Global.createErrorPage(browserControl, BrowserWrapperHandling.getLastUrl(browserControl), LanguageHelper.getText("noconnectionTitle"), LanguageHelper.getText("noconnectionDescription"));


        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {

            InterCommunication.getInstance().sendLoadingState(browserControl.IsLoading, BrowserWrapperHandling.getId(browserControl));

                
            if (Global.useConnectionTimeout)
            {
                Thread newThread = new Thread(() =>
                {
                    if (browserControl.IsLoading)
                    {
                        // One watcher at a time; it keeps its own reference to the stopwatch,
                        // since a stop event or another watcher may drop the shared one.
                        Stopwatch watch;
                        lock (watchLock)
                        {
                            if (IsBusy)
                            {
                                return;
                            }
                            IsBusy = true;

                            if (_exitStopWatch == null)
                            {
                                _exitStopWatch = new Stopwatch();
                            }
                            watch = _exitStopWatch;
                            if (!watch.IsRunning)
                            {
                                watch.Start();
                            }
                        }

                        // Polls every millisecond. Example: with connectionTimeoutInSeconds at 20,
                        // a load with no stop event for 20 seconds leaves the loop with the watch
                        // still running.
                        while (watch.IsRunning && watch.Elapsed < TimeSpan.FromSeconds(Global.connectionTimeoutInSeconds))
                        {
                            Thread.Sleep(1);
                        }


                        // A running watch means no stop event reset it, so the load counts as
                        // timed out. It goes through OnLoadError as ConnectionFailed, which shows
                        // the main-frame error page.
                        if (watch.IsRunning)
                        {
                            try
                            {
                                if ((browserControl != null) && browserControl.IsBrowserInitialized)
                                {
                                    LoadErrorEventArgs f = new LoadErrorEventArgs(browserControl.GetBrowser(), browserControl.GetBrowser().MainFrame, CefErrorCode.ConnectionFailed, "No connection could be established", browserControl.Address);
                                    OnLoadError(browserControl, f);
                                }
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                // Runs even if building the error fails, so the next load starts
                                // with a fresh stopwatch.
                                watch.Reset();
                                _exitStopWatch = null;
                            }
                        }
                        IsBusy = false;
                        return;
                    }
                    Stopwatch pending = _exitStopWatch;
                    if (pending != null)
                    {
                        // Reset stops the watch, which makes the watcher loop above exit without
                        // raising an error.
                        if (pending.IsRunning)
                        {
                            pending.Reset();
                        }
                        IsBusy = false;
                    }
                });
                newThread.Start();
            }
        }

    }
}
