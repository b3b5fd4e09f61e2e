/*
 * Wraps a transport failure from either a UnityWebRequest or an HttpRequestException, keeping its
 * message text.
 */
using System;
using System.Net.Http;
using UnityEngine.Networking;

namespace Domain.Entities
{
    public class NetworkException : Exception
    {
        public Uri uri;
        public NetworkException(UnityWebRequest uwr)
            : base(uwr.error)
        {
            this.uri = uwr.uri;
        }

        /// <summary>
        /// This path leaves uri null, because only the exception's message is taken.
        /// </summary>
        public NetworkException(HttpRequestException ex)
            : base(ex.Message)
        {
        }
    }
}
