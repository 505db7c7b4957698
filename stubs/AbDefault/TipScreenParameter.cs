// Stand-in for the maker's AbDefault tip screen settings, which can't be had here; no member is called.
namespace AbDefault.Model.TipScreen
{
    public class TipScreenParameter
    {
    }
}
