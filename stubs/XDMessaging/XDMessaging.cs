// Working replacement for the XDMessaging package, which can't be had here: carries messages between
// processes on this machine. Each listener owns a folder under <temp>/XDMessaging/<channel>/; a sender
// writes every message as one file into the folder of each listener of that channel (written aside,
// then renamed), and the listener hands the files on in name order, which is the order sent.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using XDMessaging.Entities.Listeners;

namespace XDMessaging
{
    public enum XDTransportMode { HighPerformanceUI, Compatibility }

    public interface IXDBroadcaster
    {
        void SendToChannel(string channel, string message);
    }

    public interface IXDListener : IDisposable
    {
        event XDMessageHandler MessageReceived;
        void RegisterChannel(string channel);
        void UnRegisterChannel(string channel);
    }

    public class DataGram
    {
        public DataGram(string channel, string message) { Channel = channel; Message = message; }
        public string Channel { get; }
        public string Message { get; }
    }

    public class XDMessageEventArgs : EventArgs
    {
        public XDMessageEventArgs(DataGram dataGram) { DataGram = dataGram; }
        public DataGram DataGram { get; }
    }

    public class XDMessagingClient
    {
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "XDMessaging");
        public Broadcasters Broadcasters { get; } = new Broadcasters();
        public Listeners Listeners { get; } = new Listeners();
    }

    public class Broadcasters
    {
        public IXDBroadcaster GetBroadcasterForMode(XDTransportMode mode) => new FolderBroadcaster();
    }

    public class Listeners
    {
        public IXDListener GetListenerForMode(XDTransportMode mode) => new FolderListener();
    }

    class FolderBroadcaster : IXDBroadcaster
    {
        static long sequence;

        public void SendToChannel(string channel, string message)
        {
            string dir = Path.Combine(XDMessagingClient.Root, channel);
            if (!Directory.Exists(dir)) return;
            string name = DateTime.UtcNow.Ticks.ToString("D20") + "-" + Interlocked.Increment(ref sequence).ToString("D12") + "-" + Process.GetCurrentProcess().Id;
            byte[] data = Encoding.UTF8.GetBytes(message ?? "");
            foreach (string listenerDir in Directory.GetDirectories(dir))
            {
                if (!FolderListener.OwnerAlive(listenerDir))
                {
                    try { Directory.Delete(listenerDir, true); } catch (IOException) { }
                    continue;
                }
                try
                {
                    string tmp = Path.Combine(listenerDir, name + ".tmp");
                    File.WriteAllBytes(tmp, data);
                    File.Move(tmp, Path.Combine(listenerDir, name + ".msg"));
                }
                catch (IOException) { } // the listener went away meanwhile
                catch (UnauthorizedAccessException) { }
            }
        }
    }

    class FolderListener : IXDListener
    {
        readonly Dictionary<string, string> folders = new Dictionary<string, string>();
        readonly Thread poller;
        volatile bool disposed;

        public event XDMessageHandler MessageReceived;

        public FolderListener()
        {
            poller = new Thread(Poll) { IsBackground = true, Name = "XDMessaging listener" };
            poller.Start();
        }

        internal static bool OwnerAlive(string listenerDir)
        {
            int pid;
            if (!int.TryParse(Path.GetFileName(listenerDir).Split('-')[0], out pid)) return false;
            try { return !Process.GetProcessById(pid).HasExited; }
            catch (ArgumentException) { return false; }
        }

        public void RegisterChannel(string channel)
        {
            lock (folders)
            {
                if (folders.ContainsKey(channel)) return;
                string dir = Path.Combine(XDMessagingClient.Root, channel, Process.GetCurrentProcess().Id + "-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                folders[channel] = dir;
            }
        }

        public void UnRegisterChannel(string channel)
        {
            lock (folders)
            {
                string dir;
                if (!folders.TryGetValue(channel, out dir)) return;
                folders.Remove(channel);
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        void Poll()
        {
            while (!disposed)
            {
                KeyValuePair<string, string>[] current;
                lock (folders) current = folders.ToArray();
                foreach (var channel in current)
                {
                    string[] files;
                    try { files = Directory.GetFiles(channel.Value, "*.msg"); }
                    catch (IOException) { continue; }
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string file in files)
                    {
                        string message;
                        try { message = File.ReadAllText(file, Encoding.UTF8); File.Delete(file); }
                        catch (IOException) { break; } // picked up again on the next round, keeping the order
                        MessageReceived?.Invoke(this, new XDMessageEventArgs(new DataGram(channel.Key, message)));
                    }
                }
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            disposed = true;
            lock (folders)
                foreach (string channel in folders.Keys.ToArray()) UnRegisterChannel(channel);
        }
    }
}

namespace XDMessaging.Entities.Listeners
{
    public delegate void XDMessageHandler(object sender, XDMessageEventArgs e);
}
