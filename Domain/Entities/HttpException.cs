/*
 * Wraps a failed UnityWebRequest, taking its error text as the message and keeping its response
 * code and URI.
 */
using System;
using UnityEngine.Networking;

namespace Domain.Entities
{
    public class HttpException : Exception
    {
        public long responseCode;
        public Uri uri;

        public HttpException(UnityWebRequest uwr)
            : base(uwr.error)
        {
            this.responseCode = uwr.responseCode;
            this.uri = uwr.uri;
        }
    }
}
