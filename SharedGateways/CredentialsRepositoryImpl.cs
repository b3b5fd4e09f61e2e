/*
 * Keeps the current login as an Either of error or credentials in a BehaviorSubject, so each
 * subscriber gets the latest value at once and then every later change. The constructor seeds that
 * subject from PlayerPrefs, and any incomplete, empty-token or expired record is deleted rather
 * than restored. Set pushes the new value to subscribers first, then writes or deletes the
 * PlayerPrefs keys to match. A Left value or non-persistent credentials clear the stored keys, and
 * only persistent credentials outlive the process.
 */
using System;
using System.Globalization;
using Domain.Contracts;
using Domain.Entities;
using UniRx;
using UnityEngine;

namespace SharedGateways
{
    public class CredentialsRepositoryImpl : ICredentialsRepository
    {
        private readonly IServerApi serverApi;

        /// <summary>
        /// These five keys are written together in Set and deleted together in
        /// WipeCredentialsFromPrefs. The expiry key is the only one a restore can do without.
        /// </summary>
        private const string userCredentialsIdKey = "creds_id";
        private const string userCredentialsNameKey = "creds_name";
        private const string userCredentialsEmailKey = "creds_email";
        private const string userCredentialsTokenKey = "creds_token";
        private const string userCredentialsTokenExpiresKey = "creds_expires";

        /// <summary>
        /// The subject starts at null, but the constructor replaces it at once with the restored
        /// value. Later subscribers and Get therefore never see null.
        /// </summary>
        private readonly BehaviorSubject<Either<Exception, Credentials>> credProperty =
            new BehaviorSubject<Either<Exception, Credentials>>(null);

        /// <summary>
        /// One shared Left instance stands for "no login" in every failed restore path.
        /// </summary>
        private readonly Either<Exception, Credentials> noCredentialsEither =
            new LeftEither<Exception, Credentials>(new NoCredentials());

        public CredentialsRepositoryImpl()
        {
            var restored = TryToRestore();

            // Restoring before OnNext means subscribers receive a login that has already been
            // checked for completeness and expiry.
            credProperty.OnNext(restored);
        }

        private Either<Exception, Credentials> TryToRestore()
        {
            // All four of id, name, email and token must be present. If even one is missing, the
            // whole record is deleted so no partial leftovers stay behind.
            if (!PlayerPrefs.HasKey(userCredentialsTokenKey) ||
                !PlayerPrefs.HasKey(userCredentialsNameKey) ||
                !PlayerPrefs.HasKey(userCredentialsIdKey) ||
                !PlayerPrefs.HasKey(userCredentialsEmailKey))
            {
                WipeCredentialsFromPrefs();
                return noCredentialsEither;
            }

            var token = PlayerPrefs.GetString(userCredentialsTokenKey);
            if (string.IsNullOrEmpty(token))
            {
                WipeCredentialsFromPrefs();
                return noCredentialsEither;
            }
            
            var userId = PlayerPrefs.GetInt(userCredentialsIdKey);
            var userName = PlayerPrefs.GetString(userCredentialsNameKey);
            var email = PlayerPrefs.GetString(userCredentialsEmailKey);
            // A missing or empty expiry string skips the expiry check below, so such a login is
            // restored with no time limit.
            var tokenExpiresString = PlayerPrefs.HasKey(userCredentialsTokenExpiresKey)
                ? PlayerPrefs.GetString(userCredentialsTokenExpiresKey)
                : string.Empty;
            if (!string.IsNullOrEmpty(tokenExpiresString))
            {
                // Set writes the round-trip form with its time, which parses in any culture; a
                // value that does not parse reads as long past, so the login is wiped below.
                DateTime.TryParse(tokenExpiresString, out var expireDate);
                // The login is dropped only when now is strictly later than the expiry. An expiry
                // equal to the current moment still restores.
                if (DateTime.Now.CompareTo(expireDate) > 0)
                {
                    WipeCredentialsFromPrefs();
                    return noCredentialsEither;
                }
            }

            Debug.Log($"Восстановлена авторизация для id={userId}, name={userName}, email={email}");
            // Restored credentials are marked persistent, so passing them back to Set writes them
            // again instead of wiping them.
            return new RightEither<Exception, Credentials>(new Credentials(
                userId,
                email,
                userName,
                token,
                tokenExpiresString,
                persistent: true));
        }

        public IObservable<Either<Exception, Credentials>> Observe()
        {
            return credProperty;
        }

        Either<Exception, Credentials> ICredentialsRepository.Get()
        {
            return credProperty.Value;
        }

        public void Set(Either<Exception, Credentials> eitherCredentials)
        {
            credProperty.OnNext(eitherCredentials);
            
            // A Left value has already reached subscribers at this point. The stored keys are then
            // removed and saved at once so the error state also holds after a restart.
            if (!eitherCredentials.TryGetRight(out var credentials))
            {
                Debug.Log("Записана ошибка в CredentialsRepositoryImpl");
                WipeCredentialsFromPrefs();
                PlayerPrefs.Save();
                return;
            }
            Debug.Log($"Записан токен для {credentials.Name} в CredentialsRepositoryImpl");

            if (credentials.Persistent)
            {
                PlayerPrefs.SetInt(userCredentialsIdKey, credentials.Id);
                PlayerPrefs.SetString(userCredentialsNameKey, credentials.Name);
                PlayerPrefs.SetString(userCredentialsEmailKey, credentials.Email);
                PlayerPrefs.SetString(userCredentialsTokenKey, credentials.Token);
                PlayerPrefs.SetString(userCredentialsTokenExpiresKey, credentials.Expires.ToString("o", CultureInfo.InvariantCulture));
            }
            else
            {
                // Non-persistent credentials live only in the subject. Any earlier persistent
                // record is deleted so it cannot reappear on the next launch.
                WipeCredentialsFromPrefs();
            }
            
            PlayerPrefs.Save();
        }

        private void WipeCredentialsFromPrefs()
        {
            PlayerPrefs.DeleteKey(userCredentialsIdKey);
            PlayerPrefs.DeleteKey(userCredentialsNameKey);
            PlayerPrefs.DeleteKey(userCredentialsEmailKey);
            PlayerPrefs.DeleteKey(userCredentialsTokenKey);
            PlayerPrefs.DeleteKey(userCredentialsTokenExpiresKey);
        }
    }
}
