/*
 * Contract for objects that switch their data between encrypted and plain form.
 */
using System.Security.Cryptography;

namespace BrowserSubProcess.SecureHandling
{
    interface SecureObject
    {
        bool Encrypt();
        bool Decrypt();
        void Dispose();
    }
}
