namespace AlbeLix.Models.Remote.Enums
{
    /// <summary>
    /// Enum for calls by HttpClient
    /// </summary>
    public enum RemoteRequestType
    {
        /// <summary>
        /// Post
        /// </summary>
        Post,

        /// <summary>
        /// Get
        /// </summary>
        Get
    }
}
