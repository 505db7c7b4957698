namespace AlbeLix.Converter
{
    public enum MultiBoolToVisibilityOption
    {
        VisibleWhenOneTrue,
        VisibleWhenOneFalse,
        VisibleWhenAllFalse,
        VisibleWhenAllTrue
    }
}
