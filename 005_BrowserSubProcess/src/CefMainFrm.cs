using System;
using System.Drawing;
using System.Windows.Forms;
using CefSharp.WinForms;

namespace BrowserSubProcess
{
    /// <summary>
    /// Borderless window laid over BankingBrowser's browser area; its panel holds the selected tab.
    /// </summary>
    public class CefMainFrm : Form
    {
        public static IntPtr thisHandle = IntPtr.Zero;
        public ChromiumWebBrowser actualBrowser = null;
        public bool isFullscreen = false;

        private readonly Panel panel = new Panel();
        private Rectangle boundsBeforeFullscreen;

        public CefMainFrm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Controls.Add(panel);
            setPanelSize();
            thisHandle = Handle;

            InterCommunication.bringToFront += (sender, e) =>
            {
                Visible = true;
                BringToFront();
            };
            InterCommunication.bringToBack += (sender, e) => SendToBack();
            InterCommunication.enableTopMost += (sender, e) => TopMost = true;
            InterCommunication.disableTopMost += (sender, e) => TopMost = false;
        }

        public void removePancelControl()
        {
            if (InvokeRequired)
            {
                try
                {
                    Invoke(new Action(removePancelControl));
                }
                catch (Exception)
                {
                    // the form is already gone when the program closes
                }
                return;
            }
            panel.Controls.Clear();
            actualBrowser = null;
        }

        public void setPanelControl(ChromiumWebBrowser browser)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => setPanelControl(browser)));
                return;
            }
            panel.Controls.Clear();
            browser.Dock = DockStyle.Fill;
            panel.Controls.Add(browser);
            actualBrowser = browser;
        }

        public void setPanelSize()
        {
            panel.Location = Point.Empty;
            panel.Size = ClientSize;
        }

        /// <summary>
        /// Covers the screen while a page is in fullscreen. When it is left by the keyboard (Esc),
        /// BankingBrowser is told as well.
        /// </summary>
        public void setOrUnsetFullscreen(bool fullscreen, bool fromKeyboard)
        {
            if (fullscreen == isFullscreen)
            {
                return;
            }
            isFullscreen = fullscreen;
            if (fullscreen)
            {
                boundsBeforeFullscreen = Bounds;
                Bounds = Screen.FromControl(this).Bounds;
            }
            else
            {
                Bounds = boundsBeforeFullscreen;
            }
            setPanelSize();
            if (fromKeyboard)
            {
                InterCommunication.getInstance().sendSetFullScreen(fullscreen);
            }
        }
    }
}
