/*
 * Asks the server API for the latest app version and turns its JSON reply into an UpdateInfo. The
 * raw text first goes through VelvovexErrorDeserializer. It is then deserialized strictly into
 * UpdateInfoJson, and its fields are copied across. Any exception is logged and rethrown to the
 * caller.
 */
namespace SharedGateways
{
    using System;
    using TourMetaDataDeserializing = global::Core.Utils.TourMetaDataDeserializing;
    using Cysharp.Threading.Tasks;
    using Domain.Contracts;
    using Domain.Contracts.Legacy;
    using Domain.Entities;
    using Domain.Entities.Logger;
    using Domain.UseCases.Api;
    using Domain.UseCases.Api.Server;
    using Newtonsoft.Json;
    using Debug = UnityEngine.Debug;

    public class UpdateInfoRepository : IUpdateInfoRepository
    {
        private readonly IServerApi api;

        public UpdateInfoRepository(IServerApi api)
        {
            this.api = api;
        }

        public async UniTask<UpdateInfo> Get()
        {
            try
            {
                var response = await
                    api.GetLatestAppVersion();

                VelvovexErrorDeserializer.ThrowIfVelvovexError(response);

                // Uses the strict Settings below, so a reply whose shape differs fails here and
                // reaches the catch.
                var deserializeObject =
                    JsonConvert.DeserializeObject<UpdateInfoJson>
                        (response, Settings);
                return new UpdateInfo
                {
                    Message = deserializeObject.result.message,
                    Version = (SemVersion)deserializeObject.result.current_version,
                    DownloadLink = deserializeObject.result.download_url,
                    IsCritical = deserializeObject.result.critical
                };
            }
            catch (Exception)
            {
                Debug.Log(
                    $"Произошло что-то исключительное в {nameof(UpdateInfoRepository)}.{nameof(Get)}");
                throw;
            }
        }

        /// <summary>
        /// Error only rejects JSON members with no matching field; a field whose key is missing
        /// keeps its default value.
        /// </summary>
        private static readonly JsonSerializerSettings Settings =
            new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Error
            };

        /// <summary>
        /// Field names match the JSON keys exactly, since deserialization maps members by name;
        /// message becomes null when absent.
        /// </summary>
        private struct RawUpdateInfo
        {
            public string current_version;
            public string download_url;
            public TourMetaDataDeserializing.StringI18n? message;
            public bool critical;
        }

        private struct UpdateInfoJson
        {
            public RawUpdateInfo result;
        }
    }
}
