/*
 * Internal enum naming four Windows releases in lowercase, newest first.
 */
namespace AlbeLix.Models
{
    internal enum OsEnum
    {
        windows10,
        windows8,
        windows7,
        windowsvista
    }
}
