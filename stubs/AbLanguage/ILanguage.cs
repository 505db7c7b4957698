// Stand-in for the maker's AbLanguage library, which can't be had here: the translation lookup.
namespace AbLanguage.Interface
{
    public interface ILanguage
    {
        string GetTranslation(string section, string key);
    }
}
