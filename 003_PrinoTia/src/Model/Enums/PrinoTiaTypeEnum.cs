/*
 * Two named variants; Default comes first, so it is the zero value.
 */
namespace PrinoTia.Model.Enums
{
    public enum PrinoTiaTypeEnum
    {
        Default,
        MelvaLio,
    }
}
