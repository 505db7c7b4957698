// Working replacement for the maker's AbLog logger, which can't be had here:
// writes each entry, with time and level, to a log file.
using System;
using System.IO;
using AbLog.Commons.Interfaces;

namespace AbLog.Commons
{
    public class FileLog : IAbLog
    {
        private readonly object _lock = new object();
        private bool _shutdown;

        public string FilePath { get; }

        public FileLog(string filePath)
        {
            FilePath = filePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
        }

        public void Error(string message, Exception ex) => Write("ERROR", message, ex);
        public void Error(Exception ex) => Write("ERROR", null, ex);
        public void Fatal(string message, Exception ex) => Write("FATAL", message, ex);
        public void Info(string message, Exception ex) => Write("INFO", message, ex);
        public void Info(string message) => Write("INFO", message, null);

        public void Shutdown()
        {
            lock (_lock) _shutdown = true;
        }

        private void Write(string level, string message, Exception ex)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{(ex == null ? "" : (message == null ? "" : " ") + ex)}{Environment.NewLine}";
            lock (_lock)
            {
                if (_shutdown) return;
                try { File.AppendAllText(FilePath, line); }
                catch (IOException) { }
            }
        }
    }
}
