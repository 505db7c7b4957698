/*
 * Serves a response held in memory to CEF from the Stream, status and MIME type properties. Open
 * accepts each request at once, and the headers report Stream's length. Read then copies Stream
 * out in chunks the size of CEF's output buffer until it is used up.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using CefSharp;
using CefSharp.Callback;

namespace BrowserSubProcess.EventHandler
{
    /// <summary>
    /// Response from the Stream, StatusCode, StatusText and MimeType a caller sets; with Stream unset
    /// it reports zero length and no data.
    /// </summary>
    class ResourceHandler : IResourceHandler, IDisposable
    {
        static readonly IDictionary<string, string> ResourceDictionary;
        public Stream Stream { get; set; }
        public int StatusCode { get; set; }
        public string StatusText { get; set; }
        public string MimeType { get; set; }
        public NameValueCollection Headers { get; private set; }

        static ResourceHandler()
        {
            ResourceDictionary = new Dictionary<string, string>();
        }

        void IResourceHandler.Cancel()
        {

        }

        void IResourceHandler.GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl)
        {
            // Stream.Length requires a seekable stream; a null Stream reports zero.
            responseLength = Stream == null ? 0 : Stream.Length;
            redirectUrl = null;

            response.StatusCode = StatusCode;
            response.StatusText = StatusText;
            response.MimeType = MimeType;
        }

        public bool Open(IRequest request, out bool handleRequest, ICallback callback)
        {
            // Setting handleRequest to true and returning true means the request is handled right
            // away, without waiting on the callback.
            handleRequest = true;
            return true;
        }

        public bool ProcessRequest(IRequest request, ICallback callback)
        {
            var uri = new Uri(request.Url);
            var file = uri.AbsolutePath;
            return false;
        }

        public bool Read(Stream dataOut, out int bytesRead, IResourceReadCallback callback)
        {
            if (Stream == null)
            {
                bytesRead = 0;
                return false;
            }

            // The buffer matches dataOut's capacity; only the bytes read are written.
            var buffer = new byte[dataOut.Length];
            bytesRead = Stream.Read(buffer, 0, buffer.Length);
            dataOut.Write(buffer, 0, bytesRead);

            // Once Stream yields no more bytes, returning false tells CEF the response is
            // complete.
            return bytesRead > 0;
        }

        public bool ReadResponse(Stream dataOut, out int bytesRead, ICallback callback)
        {
            callback.Dispose();

            if (Stream == null)
            {
                bytesRead = 0;
                return false;
            }
           
            var buffer = new byte[dataOut.Length];
            bytesRead = Stream.Read(buffer, 0, buffer.Length);
            dataOut.Write(buffer, 0, bytesRead);

            return bytesRead > 0;
        }

        public bool Skip(long bytesToSkip, out long bytesSkipped, IResourceSkipCallback callback)
        {
            // Reports every requested byte as skipped without moving Stream.
            bytesSkipped = bytesToSkip;
            return true;
        }

        public Stream GetResponse(IResponse response, out long responseLength, out string redirectUrl)
        {
            redirectUrl = null;
            // A length of -1 marks the size as unknown; only a MemoryStream reports its real
            // length. Example: a 512-byte MemoryStream gives 512, while a file stream stays at -1.
            responseLength = -1;

            response.MimeType = MimeType;
            response.StatusCode = StatusCode;
            response.StatusText = StatusText;
            response.Headers = Headers;

            if (Stream is MemoryStream memStream)
                responseLength = memStream.Length;

            return Stream;
        }

        public void Dispose()
        {

        }
    }
}
