/*
 * Declares encryption, decryption and disposal, with success reported as bool.
 */
namespace LanleTor.SecureHandling
{
    interface SecureObject
    {
        bool Encrypt();
        bool Decrypt();
        void Dispose();
    }
}
