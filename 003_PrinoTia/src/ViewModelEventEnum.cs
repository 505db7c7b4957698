/*
 * Two change kinds, Added and Removed, with Added as the zero value.
 */
namespace PrinoTia
{
	public enum ViewModelEventEnum
	{
		Added,
		Removed,
	}
}
