using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.DefaultBehaviours
{
    /// <summary>
    /// Downloads an image as a texture; null when the request fails or the bytes are no image.
    /// </summary>
    public static class Texture2DAccessor
    {
        public static async UniTask<Texture2D> Get(Uri uri, CancellationToken cancellationToken)
        {
            var request = UnityWebRequestTexture.GetTexture(uri);
            await request.SendWebRequest();
            cancellationToken.ThrowIfCancellationRequested();
            if (request.isHttpError || request.isNetworkError)
                return null;
            return DownloadHandlerTexture.GetContent(request);
        }
    }
}
