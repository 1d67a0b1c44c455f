// Stand-in for the BestHTTP plug-in: an HTTPRequest is sent for real with its timeout, and its
// callback runs on the main loop in the next frame with the request's state and the response.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Only three methods here; BestHTTP's HTTPMethods also has Head, Delete, Patch and others.
    /// </summary>
    public enum HTTPMethods { Get, Post, Put }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public sealed class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public byte[] Data { get; internal set; }
        public string DataAsText => Encoding.UTF8.GetString(Data);
    }

    public sealed class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly List<(string, string)> headers = new List<(string, string)>();

        public TimeSpan Timeout = TimeSpan.FromSeconds(60);
        public byte[] RawData;
        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        public void AddHeader(string name, string value) => headers.Add((name, value));

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
            if (RawData != null) message.Content = new ByteArrayContent(RawData);
            foreach (var (name, value) in headers) {
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) {
                    if (message.Content != null) message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(value);
                } else {
                    message.Headers.TryAddWithoutValidation(name, value);
                }
            }
            var timeout = new CancellationTokenSource(Timeout);
            Task<HTTPResponse> task = Fetch(message, timeout.Token);
            // The callback runs at the start of the next Engine.Frame, which blocks there until
            // the response or the timeout arrives and so holds the whole loop. BestHTTP instead
            // calls back on a later main-thread update, once the request is done.
            Engine.Later(() => {
                HTTPResponse response = null;
                try {
                    response = task.GetAwaiter().GetResult();
                    State = HTTPRequestStates.Finished;
                } catch (OperationCanceledException) {
                    State = HTTPRequestStates.TimedOut;
                } catch (Exception e) {
                    State = HTTPRequestStates.Error;
                    Exception = e;
                }
                callback(this, response);
            });
            return this;
        }

        static async Task<HTTPResponse> Fetch(HttpRequestMessage message, CancellationToken token)
        {
            using var reply = await client.SendAsync(message, token).ConfigureAwait(false);
            return new HTTPResponse {
                StatusCode = (int)reply.StatusCode,
                Message = reply.ReasonPhrase,
                Data = await reply.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false)
            };
        }
    }
}
