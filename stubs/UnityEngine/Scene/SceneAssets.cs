// Stand-in for the engine's scene model: prefab assets, which the scene file and the asset database used to provide.
using System;

namespace UnityEngine
{
    /// <summary>For the host: builds prefabs that live outside the scene until Object.Instantiate copies them in.</summary>
    public static class SceneAssets
    {
        /// <summary>
        /// A prefab asset: its components get no callbacks, it is nobody's child and FindObjectsOfType skips it;
        /// its clones are ordinary scene objects.
        /// </summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var prefab = new GameObject(name, Array.IndexOf(components ?? Type.EmptyTypes, typeof(RectTransform)) >= 0, true);
            foreach (var type in components ?? Type.EmptyTypes) prefab.AddComponent(type);
            return prefab;
        }
    }
}
