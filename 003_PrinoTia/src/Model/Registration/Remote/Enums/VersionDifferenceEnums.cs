/*
 * How two program versions differ: not at all, by major version or by minor version.
 */
namespace PrinoTia.Model.Registration.Remote.Enums
{
    public enum VersionDifferenceEnums
    {
        None,
        DifferentMajorVersion,
        DifferentMinorVersion
    }
}
