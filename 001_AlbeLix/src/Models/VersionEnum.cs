/*
 * Internal enum naming four editions: full, promo, test and free.
 */
namespace AlbeLix.Models
{
    internal enum VersionEnum
    {
        fullversion,
        promoversion,
        testversion,
        freeversion
    }
}
