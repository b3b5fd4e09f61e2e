using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Core.DefaultBehaviours
{
    /// <summary>
    /// The files of a tour by address; throws when one cannot be had.
    /// </summary>
    public interface IAssetAccessor
    {
        UniTask<Texture2D> GetTexture(Uri uri, CancellationToken cancellationToken);
        UniTask<byte[]> GetBytes(Uri uri, CancellationToken cancellationToken);
    }
}
