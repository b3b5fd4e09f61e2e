/*
 * Drives a box shader that shows a six-face cubemap and blends between cubemap (Alpha 1, Black 0),
 * black (Alpha 1, Black 1) and clear (Alpha 0) looks. Awake builds the material and snaps to
 * black. It then loads branding faces and a rotation from the roaming folder, falling back to
 * bundled resources, and passes them to ApplyCubemap. To runs one cancellable fade coroutine at a
 * time; a new To or ImmediatelyTo first snaps the running fade to its target through SafeCancel.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Utils;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Domain.Entities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace App.Violation
{
    public class CamBox : MonoBehaviour
    {
        public enum BoxState
        {
            Cubemap,
            Black,
            Clear,
            None
        }

        /// <summary>
        /// posA is the same name DefaultStrategyShaderState("A") builds for its position, so Update
        /// and ApplyCubemap write one property.
        /// </summary>
        private readonly int prop_position = Shader.PropertyToID("posA");
        private readonly int prop_black = Shader.PropertyToID("_Black");
        private readonly int prop_alpha = Shader.PropertyToID("_Alpha");

        /// <summary>
        /// Starts as None; Awake's ImmediatelyTo(Black) sets the first real state, since GetFade
        /// has no transition out of None.
        /// </summary>
        public BoxState currentState = BoxState.None;
        /// <summary>
        /// Target of the fade in flight; SafeCancel snaps to it when that fade is cut short.
        /// </summary>
        public BoxState nextState = BoxState.None;

        private string brandingCubemapPath => Path.Combine(AppPath.Roaming, "Branding",
            "BackgroundCubemaps");

        private string brandingPropertiesFile => Path.Combine(AppPath.Roaming, "Branding", "BrandingProperties.json");

        /// <summary>
        /// For each face 0..5, tries {i}.png and then {i}.jpg under the extra subfolder. If both
        /// fail it throws FileNotFoundException, which Awake catches to use the fallback set. Faces
        /// are clamp-wrapped so edge sampling does not wrap across.
        /// </summary>
        private async UniTask<Texture2D[]> GetBrandingCubemap()
        {
            texs = new Texture2D[6];
            for (var i = 0; i < 6; i++)
            {
                UnityWebRequest request =
                    UnityWebRequestTexture.GetTexture(Path.Combine(brandingCubemapPath, extra, $"{i}.png"));
                await request.SendWebRequest();
                if (request.isHttpError || request.isNetworkError)
                {
                    Debug.Log($".png file not found {request.url}. Try .jpg");
                    request.Dispose();
                    request = UnityWebRequestTexture.GetTexture(Path.Combine(brandingCubemapPath, extra, $"{i}.jpg"));
                    await request.SendWebRequest();
                }

                if (request.isHttpError || request.isNetworkError)
                    throw new FileNotFoundException(request.url);

                var texture = DownloadHandlerTexture.GetContent(request);
                request.Dispose();
                texture.wrapMode = TextureWrapMode.Clamp;
                texs[i] = texture;
            }

            return texs;
        }

        /// <summary>
        /// Loads FallbackCubemaps/{extra}/0..5 from Resources; a missing face comes back null
        /// instead of throwing.
        /// </summary>
        private Texture2D[] GetFallbackCubemap()
        {
            texs = new Texture2D[6];
            for (int i = 0; i < 6; i++)
            {
                texs[i] = Resources.Load<Texture2D>($"FallbackCubemaps/{extra}/{i}");
            }

            return texs;
        }

        private Material material;
        [SerializeField] private string extra;

        private DefaultStrategyShaderState stA;

        private Texture2D[] texs;

        private float black;
        private float alpha;

        /// <summary>
        /// Shader property IDs for one named face set, with the values last applied; for "A" the
        /// IDs are txA0..txA5, mxA and posA.
        /// </summary>
        private struct DefaultStrategyShaderState
        {
            public readonly int[] prop_textureArray;
            public readonly int prop_matrix;
            public readonly int prop_position;

            public Texture2D[] textureArray;
            public Matrix4x4 matrix;
            public Vector3 position;

            public DefaultStrategyShaderState(string name)
            {
                prop_textureArray = Enumerable.Range(0, 6)
                    .Select(i => Shader.PropertyToID($"tx{name}{i}"))
                    .ToArray();
                prop_matrix = Shader.PropertyToID("mx" + name);
                prop_position = Shader.PropertyToID("pos" + name);

                textureArray = new Texture2D[6];
                matrix = Matrix4x4.identity;
                position = Vector3.zero;
            }
        }

        /// <summary>
        /// Setters push straight to the material, and getters return the cached copy, which Fade
        /// reads as its start value.
        /// </summary>
        public float Black
        {
            set
            {
                material.SetFloat(prop_black, value);
                black = value;
            }
            get => black;
        }

        public float Alpha
        {
            set
            {
                material.SetFloat(prop_alpha, value);
                alpha = value;
            }
            get => alpha;
        }

        public bool IsCubemapReady { get; private set; }

        /// <summary>
        /// Re-sends posA every frame so the shader follows the box, which overrides the position
        /// set in ApplyCubemap.
        /// </summary>
        private void Update()
        {
            material.SetVector(prop_position, transform.position);
        }

        /// <summary>
        /// Steps the value toward the target once per frame, then sets the target exactly to remove
        /// overshoot. Example: from 1 to 0 with step 0.016 takes 63 frames, the last landing at
        /// -0.008 before it snaps to 0.
        /// </summary>
        private IEnumerator Fade(Action<float> set, Func<float> get, float target, float step, Action finish = null)
        {
            float value = get();
            if (value > target)
            {
                while (value > target)
                {
                    value -= step;
                    set(value);
                    yield return null;
                }

                set(target);
            }
            else if (value < target)
            {
                while (value < target)
                {
                    value += step;
                    set(value);
                    yield return null;
                }

                set(target);
            }
            else
            {
                yield break;
            }

            finish?.Invoke();
        }

        /// <summary>
        /// Returns null when already in the state or for an uncovered pair such as to or from None.
        /// Cubemap and Black fade only Black; a move to or from Clear snaps Black to its end value,
        /// then fades Alpha. The step is the calling frame's deltaTime, so a fade lasts about a
        /// second at a steady frame rate.
        /// </summary>
        public IEnumerator GetFade(BoxState state)
        {
            if (currentState == state)
                return null;

            if (state == BoxState.Cubemap)
            {
                switch (currentState)
                {
                    case BoxState.Black:
                        return Fade(
                            val => Black = val,
                            () => Black,
                            0,
                            Time.deltaTime);
                    case BoxState.Clear:
                        Black = 0;
                        return Fade(
                            val => Alpha = val,
                            () => Alpha,
                            1,
                            Time.deltaTime);
                }
            }

            if (state == BoxState.Black)
            {
                switch (currentState)
                {
                    case BoxState.Cubemap:
                        return Fade(
                            val => Black = val,
                            () => Black,
                            1,
                            Time.deltaTime);
                    case BoxState.Clear:
                        Black = 1;
                        return Fade(
                            val => Alpha = val,
                            () => Alpha,
                            1,
                            Time.deltaTime);
                }
            }

            if (state == BoxState.Clear)
            {
                switch (currentState)
                {
                    case BoxState.Cubemap:
                        Black = 0;
                        return Fade(
                            val => Alpha = val,
                            () => Alpha,
                            0,
                            Time.deltaTime);
                    case BoxState.Black:
                        Black = 1;
                        return Fade(
                            val => Alpha = val,
                            () => Alpha,
                            0,
                            Time.deltaTime);
                }
            }

            return null;
        }

        /// <summary>
        /// Cancels any running fade first so its coroutine cannot overwrite the snapped values;
        /// None throws.
        /// </summary>
        public void ImmediatelyTo(BoxState state)
        {
            SafeCancel();
            switch (state)
            {
                case BoxState.Cubemap:
                    Alpha = 1;
                    Black = 0;
                    break;
                case BoxState.Black:
                    Alpha = 1;
                    Black = 1;
                    break;
                case BoxState.Clear:
                    Alpha = 0;
                    Black = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }

            currentState = state;
        }

        public CancellationTokenSource cts;

        private void SafeCancel()
        {
            if (cts == null || cts.IsCancellationRequested)
                return;
            // Cancelling before ImmediatelyTo matters: that call re-enters SafeCancel, which now
            // sees the cancellation and returns.
            cts.Cancel();
            ImmediatelyTo(nextState);
            cts = null;
        }

        /// <summary>
        /// Returns at once, without touching cts, when there is no fade. nextState is set before
        /// awaiting so a later SafeCancel knows where to snap; a cancelled fade's exception is
        /// swallowed. After completion cts stays set, so the next SafeCancel only re-snaps to the
        /// state already reached.
        /// </summary>
        public async UniTask To(BoxState state)
        {
            SafeCancel();
            var fade = GetFade(state);
            if (fade == null)
                return;
            try
            {
                cts = new CancellationTokenSource();
                nextState = state;
                await fade.ToUniTask(cancellationToken: cts.Token);
                currentState = nextState;
            }
            catch (OperationCanceledException)
            {

            }
        }

        /// <summary>
        /// The material and the Black state are set before the first await, so fades can start
        /// while the textures load; IsCubemapReady turns true once ApplyCubemap runs.
        /// </summary>
        private async void Awake()
        {
            material = new Material(Shader.Find("Velvovex/LobbyBoxShader"));
            GetComponent<Renderer>().material = material;

            stA = new DefaultStrategyShaderState("A");
            material.SetInt("_Cull", 1); 
            material.renderQueue = 2001;

            ImmediatelyTo(BoxState.Black);
			
			Texture2D[] textures;
			Quaternion quaterion;
			
			// If the branding faces fail, the fallback set is used with a fixed 90° yaw; faces
			// that load with an unreadable properties file keep a default rotation.
			try
			{
				textures = await GetBrandingCubemap();
				try
				{
					var brandingProperties = Newtonsoft.Json.JsonConvert.DeserializeObject<Gateways.BrandingProperties>(System.IO.File.ReadAllText(brandingPropertiesFile));
					quaterion = brandingProperties.LobbyCubemapQuaternion;
				}
				catch(Exception ex)
				{
					Debug.Log($"Unable to read brandingPropFile {brandingPropertiesFile} because of {ex}");
					quaterion = ToUnitySpaceConverter.Quaternion(0.0f, 0.0f, 0.7071f, 0.7071f);
				}
			}
			catch (Exception ex)
			{
                Debug.Log($"GetFallbackCubemap. Cause : {ex}");
				textures = GetFallbackCubemap();
				quaterion = Quaternion.Euler(Vector3.up * 90f);		
			}
			
			ApplyCubemap(textures, transform.position, quaterion);
            
        }

        /// <summary>
        /// Marks the cubemap ready, records the faces, rotation matrix and position in stA, and
        /// pushes them to the material; the loop needs at least six textures.
        /// </summary>
        public void ApplyCubemap(Texture2D[] texture, Vector3 position, Quaternion quaternion)
        {
            IsCubemapReady = true;
            stA.textureArray = texture;
            stA.matrix = TourCubemapRotationToMatrix.Execute(quaternion);
            stA.position = position;
            for (int i = 0; i < 6; i++)
            {
                material.SetTexture(stA.prop_textureArray[i], stA.textureArray[i]);
            }

            material.SetMatrix(stA.prop_matrix, stA.matrix);
            material.SetVector(stA.prop_position, stA.position);
        }

    }
}
