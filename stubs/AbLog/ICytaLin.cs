// Stand-in for the maker's CytaLin logging interface, which can't be had here; members as its callers use them.
using System;

namespace CytaLin.Commons.Interfaces
{
    public interface ICytaLin
    {
        void Error(string message, Exception ex);
        void Error(Exception ex);
    }
}
