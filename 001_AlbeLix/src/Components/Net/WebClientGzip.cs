/*
 * A WebClient whose requests ask the framework to decompress gzip and deflate responses
 * automatically.
 */
using System.Net;

namespace AlbeLix.Components.Net {
  public class WebClientGzip : WebClient {
    protected override WebRequest GetWebRequest(System.Uri address) {
      var request = base.GetWebRequest(address) as HttpWebRequest;
      request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
      return request;
    }
  }
}
