namespace AlbeLix.Models.Remote.Interfaces
{
    /// <summary>
    /// Interface for an APIResponse
    /// </summary>
    public interface IResponse
    {
        /// <summary>
        /// Error message for the GUI
        /// </summary>
        string CustomerMessage { get; }

        /// <summary>
        /// Body de response
        /// </summary>
        string Message { get; }
    }
}
