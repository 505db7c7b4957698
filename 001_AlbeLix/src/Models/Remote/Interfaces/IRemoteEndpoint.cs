using AlbeLix.Models.Remote.Enums;
using AlbeLix.Models.Remote.Models;
using CytaLin.Commons.Interfaces;
using System.Threading.Tasks;

namespace AlbeLix.Models.Remote.Interfaces
{
    /// <summary>
    /// Interface for an APIEndpoint
    /// </summary>
    /// <typeparam name="T">Datatype of response</typeparam>
    public interface IRemoteEndpoint<T>
    {
        /// <summary>
        /// Makes a request to the Endpoint and returns the APIResponse
        /// </summary>
        /// <param name="log"></param>
        /// <param name="request"></param>
        /// <param name="remoteRequestType"></param>
        /// <returns>APIResponse</returns>
        Task<T> Request(ICytaLin log, RemoteEndpointRequest request, RemoteRequestType remoteRequestType);
    }
}
