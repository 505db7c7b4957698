namespace AlbeLix.Models
{
    /// <summary>
    /// Zweck
    /// </summary>
    public enum Purpose
    {
        /// <summary>
        /// Webseite
        /// </summary>
        Website,

        /// <summary>
        /// Shop
        /// </summary>
        Shop,

        /// <summary>
        /// Präsentation
        /// </summary>
        Promotion,

        /// <summary>
        /// Frei
        /// </summary>
        Free
    }
}
