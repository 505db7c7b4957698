// Stand-in for the maker's AbLog logging interface, which can't be had here; members as its callers use them.
using System;
using CytaLin.Commons.Interfaces;

namespace AbLog.Commons.Interfaces
{
    public interface IAbLog : ICytaLin
    {
        void Fatal(string message, Exception ex);
        void Info(string message, Exception ex);
        void Info(string message);
        void Shutdown();
    }
}
