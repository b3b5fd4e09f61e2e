/*
 * AppUpdateUseCase compares the server's update info against the running app version. It decides
 * whether to offer an update and remembers a version the user chose to skip.
 */
using Cysharp.Threading.Tasks;
using Domain.Entities;
using Domain.Contracts.Legacy;
using UnityEngine;

namespace Domain.UseCases {
    public class AppUpdateUseCase {
        const string SkipUpdateKey = "skip_version";

        UpdateInfo currentUpdateInfo;
        readonly IUpdateInfoRepository updateInfoRepository;

        public AppUpdateUseCase(IUpdateInfoRepository updateInfoRepository) {
            this.updateInfoRepository = updateInfoRepository;
        }

        /// <summary>
        /// The version is parsed again from Application.version on every read.
        /// </summary>
        private SemVersion Version => SemVersion.Parse(Application.version);

        /// <summary>
        /// Returns false when the server version is not newer, and true for critical updates even
        /// if they were skipped. For example, with app 1.2.0, a non-critical server 1.3.0 and a
        /// stored skip of "1.3.0", it returns false.
        /// </summary>
        public async UniTask<bool> CheckForUpdate() {
            var updateInfo = await updateInfoRepository.Get();
            if (updateInfo.Version <= Version) {
                return false;
            }

            if (updateInfo.IsCritical) {
                return true;
            }

            if (PlayerPrefs.GetString(SkipUpdateKey) == updateInfo.Version.ToString()) {
                return false;
            }

            return true;
        }

        public UniTask<UpdateInfo> GetUpdateInfo() {
            return updateInfoRepository.Get();
        }

        /// <summary>
        /// Fetches the update info again and stores its version string, so only that exact version
        /// is suppressed and any newer one is offered.
        /// </summary>
        public async void SkipCurrentUpdate() {
            var info = await GetUpdateInfo();

            PlayerPrefs.SetString(SkipUpdateKey, info.Version.ToString());
        }
    }
}
