/*
 * Fetches the same eighteen image URLs twice, one after the other, when the component starts. The
 * first pass decodes raw downloaded bytes into a texture by hand; after a one-second pause, the
 * second pass lets Unity's texture download handler build each texture, and every texture is
 * destroyed right after creation.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace PerformanceTests.InScene
{
    public class AssetAccessingInScene : MonoBehaviour
    {
        [SerializeField] private string mediaHost = "https://media.example";

        /// <summary>
        /// Lazily yields plain, left and right URLs for indices 0 to 5, giving 18 paths per pass.
        /// </summary>
        private IEnumerable<string> GetPaths()
        {
            for (var i = 0; i < 6; i++)
            {
                yield return $"{mediaHost}/footages/files/1536/49-{i}.jpg";
                yield return $"{mediaHost}/footages/files/1536/left/49-{i}.jpg";
                yield return $"{mediaHost}/footages/files/1536/right/49-{i}.jpg";
            }
        }
        
        private IEnumerable<string> paths => GetPaths();

        private async UniTask DecodeManuallyAsync()
        {
            foreach (var path in paths)
            {
                using var req = UnityWebRequest.Get(path);
                await req.SendWebRequest();
                // LoadImage resizes this 1x1 texture to the image; passing true discards its
                // CPU-side copy.
                var tex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                if (tex.LoadImage(req.downloadHandler.data, true))
                {
                    tex.anisoLevel = 1;
                    tex.wrapMode = TextureWrapMode.Clamp;
                    tex.filterMode = FilterMode.Bilinear;
                }
                // Runs whether or not decoding succeeded.
                Destroy(tex);
            }
        }
        
        private async UniTask DownloadTexturesAsync()
        {
            foreach (var path in paths)
            {
                using var req = UnityWebRequestTexture.GetTexture(path);
                await req.SendWebRequest();
                Destroy(DownloadHandlerTexture.GetContent(req));
            }
        }
        
        /// <summary>
        /// Starts the second pass only after the first pass and the delay finish.
        /// </summary>
        private async void Start()
        {
            await DecodeManuallyAsync();
            await UniTask.Delay(TimeSpan.FromSeconds(1));
            await DownloadTexturesAsync();
        }
    }
}
