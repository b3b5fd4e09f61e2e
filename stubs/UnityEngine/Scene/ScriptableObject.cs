// Stand-in for the engine's scene model: ScriptableObject, a data asset living outside the scene.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>A blank asset: serialized strings, lists and plain serializable classes get empty values; then Awake and OnEnable.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = "";
            SerializedFields.FillDefaults(asset);
            SceneLoop.Send(asset, "Awake");
            SceneLoop.Send(asset, "OnEnable");
            return asset;
        }
    }
}
