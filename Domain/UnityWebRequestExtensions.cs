/*
 * ThrowIfError turns a finished web request's failure into an exception, checking HTTP errors
 * before network errors, and returns the request so calls can chain.
 */
using Domain.Entities;
using UnityEngine.Networking;

namespace Domain {
    public static class UnityWebRequestExtensions {
        public static UnityWebRequest ThrowIfError(this UnityWebRequest uwr) {
            if (uwr.isHttpError)
                throw new HttpException(uwr);
            if (uwr.isNetworkError)
                throw new NetworkException(uwr);
            return uwr;
        }
    }
}
