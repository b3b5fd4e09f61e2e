/*
 * Implements the server API over HTTP. Pull and Login methods return nothing: each awaits a fetch
 * and pushes the wrapped outcome, an Either holding a problem or a value, into a Subject, and
 * subscribers read it through the matching Observe property. GetFilesOfTour, GetMetaOfTour and
 * GetLatestAppVersion instead return their UniTask to the caller. GET requests go through
 * GetStringAsync with UnityWebRequest, while the login and invoice POSTs use HttpClient. Both
 * append a query string built once in the constructor, and most failures end up on the Left side
 * of an Either rather than being thrown.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using App.Gateways.Server;
using Core;
using Cysharp.Threading.Tasks;
using Domain;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.Api.Server;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace SharedGateways
{
    /// <summary>
    /// Each Subject is hot and keeps no past values, so a subscriber sees only the results pushed
    /// after it subscribed; subscribe to an Observe property before calling the matching Pull or
    /// Login method.
    /// </summary>
    public class ServerApiImpl : IServerApi
    {
        /// <summary>
        /// Relative paths such as "v3/tours/..." and "portfolio.getTours?..." are joined to this by
        /// plain concatenation, so it has to supply any separator those paths need.
        /// </summary>
        private readonly string apiDomain;
        private readonly string clientType;
        /// <summary>
        /// Query for the dotted portfolio endpoints, and the only one that carries the v= API
        /// version.
        /// </summary>
        private readonly string defaultQuery;
        /// <summary>
        /// Query for every path under v3/; it has the same fields minus the API version.
        /// </summary>
        private readonly string defaultQueryV3;

        private readonly Subject<Either<ObserveUserEstatesProblem, Estate[]>> observeUserEstatesSubject =
            new Subject<Either<ObserveUserEstatesProblem, Estate[]>>();

        private readonly Subject<Either<ObservePortfolioEstatesProblem, Estate[]>> observePortfolioEstates =
            new Subject<Either<ObservePortfolioEstatesProblem, Estate[]>>();

        /// <summary>
        /// Tour results are tagged with the estate id through EstateToursChange, so one stream can
        /// serve every estate and subscribers filter by id.
        /// </summary>
        private readonly Subject<Either<Exception, EstateToursChange>> observeChangeOfToursOfAnyUserEstate =
            new Subject<Either<Exception, EstateToursChange>>();

        private readonly Subject<Either<Exception, EstateToursChange>> observeChangeOfToursOfAnyPortfolioEstate =
            new Subject<Either<Exception, EstateToursChange>>();

        private readonly Subject<Either<Exception, Credentials>> observeLogin =
            new Subject<Either<Exception, Credentials>>();

        /// <summary>
        /// The trailing slash lets the same value act as a path prefix in GetStringAsync and as a
        /// directory-style HttpClient base address, so relative POST paths resolve under v3 instead
        /// of replacing it.
        /// </summary>
        private const string v3 = "v3/";

        public ServerApiImpl(string apiDomain, string clientType, string clientVersion, string apiVersion, string lang)
        {
            this.apiDomain = apiDomain;
            this.clientType = clientType;
            // For example, clientType "ios", clientVersion "1.2", apiVersion "5" and lang "en"
            // give "client=ios&client_version=1.2&v=5&lang=en"; the values go in as given.
            defaultQuery = $"client={clientType}&client_version={clientVersion}&v={apiVersion}&lang={lang}";
            defaultQueryV3 = $"client={clientType}&client_version={clientVersion}&lang={lang}";
        }

        /// <summary>
        /// Sends the price request (e-mail and chosen options); nothing waits for the answer, a
        /// failure is only logged.
        /// </summary>
        public async void ShadowInvoice(ShadowInvoice invoice)
        {
            var content = new StringContent(JsonConvert.SerializeObject(invoice), Encoding.UTF8, "application/json");
            // The client is disposed when the method finishes, after the awaited POST has
            // completed.
            using var httpClient = new HttpClient {BaseAddress = new Uri(apiDomain + v3, UriKind.Absolute)};
            try
            {
                // With the base ending in "v3/", this relative path resolves to apiDomain +
                // "v3/shadows/invoice".
                var response = await httpClient.PostAsync("shadows/invoice?" + defaultQueryV3, content);
                // A refused request is only logged with its numeric status; the caller is never
                // told.
                if (!response.IsSuccessStatusCode)
                    Debug.Log($"Shadow invoice refused: {(int) response.StatusCode}");
            }
            catch (HttpRequestException e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// The Subjects are exposed as IObservable so outside code can subscribe but cannot push
        /// values.
        /// </summary>
        public IObservable<Either<ObserveUserEstatesProblem, Estate[]>> ObserveUserEstates =>
            observeUserEstatesSubject;

        public IObservable<Either<ObservePortfolioEstatesProblem, Estate[]>> ObservePortfolioEstates =>
            observePortfolioEstates;

        public IObservable<Either<Exception, EstateToursChange>> ObserveChangeOfToursOfAnyUserEstate =>
            observeChangeOfToursOfAnyUserEstate;

        public IObservable<Either<Exception, EstateToursChange>> ObserveChangeOfToursOfAnyPortfolioEstate =>
            observeChangeOfToursOfAnyPortfolioEstate;

        public IObservable<Either<Exception, Credentials>> ObserveLogin => observeLogin;

        /// <summary>
        /// The outcome, success or failure, reaches callers only through ObserveLogin.
        /// </summary>
        public async void Login(string login, string password, bool remember) =>
            observeLogin.OnNext(await LoginAsync(login, password, remember));

        public async void PullPortfolioEstates() =>
            observePortfolioEstates.OnNext(await FetchPortfolioEstates());

        /// <summary>
        /// The credentials are handed to FetchUserEstates, which answers NoAuthData without any
        /// request when the token is empty.
        /// </summary>
        public async void PullUserEstates(Credentials credentials) =>
            observeUserEstatesSubject.OnNext(await FetchUserEstates(credentials));

        public async void PullToursOfPortfolioEstate(int estateId) =>
            observeChangeOfToursOfAnyPortfolioEstate.OnNext(await FetchToursOfPortfolioEstate(estateId));

        /// <summary>
        /// Passing estateId 0 asks for the user's tours without a folder filter.
        /// </summary>
        public async void PullToursOfUserEstate(int estateId, Credentials credentials) =>
            observeChangeOfToursOfAnyUserEstate.OnNext(await FetchToursOfUserEstate(estateId, credentials));

        /// <summary>
        /// Gives an empty string for no credentials, otherwise a fragment with a leading ampersand
        /// so it can be appended to an existing query; a token "abc" yields "&amp;auth_token=abc".
        /// </summary>
        private static string AsString(Credentials? c)
        {
            return !c.HasValue ? string.Empty : $"&auth_token={c.Value.Token}";
        }

        /// <summary>
        /// Without credentials the assets are requested with no auth token, and any exception from
        /// the request or from parsing comes back as the Left value.
        /// </summary>
        public async UniTask<Either<Exception, TourFiles>> GetFilesOfTour(
            int tourId, int desiredTexturesResolution, Credentials? credentials = null)
        {
            try
            {
                // viewport_width passes the desired texture resolution so the server can choose
                // the asset size; the resolution it actually picked comes back inside TourFiles.
                string raw = await GetStringAsync($"{v3}tours/{tourId}/assets?{defaultQueryV3}&viewport_width={desiredTexturesResolution}{AsString(credentials)}");
                TourFiles tourFiles = DeserializeTourFiles(raw, tourId);
                return Either<Exception, TourFiles>.From(tourFiles);
            }
            catch (Exception e)
            {
                return Either<Exception, TourFiles>.From(e);
            }
        }

        public async UniTask<Either<UnableToGetMeta, TourMeta>> GetMetaOfTour(int tourId, Credentials? credentials)
        {
            // With no reachable network the method returns NoInternet at once and makes no
            // request.
            if (Application.internetReachability == NetworkReachability.NotReachable)
                return Either<UnableToGetMeta, TourMeta>.From(new UnableToGetMeta(UnableToGetMeta.Type.NoInternet));
            
            try
            {
                // The fields parameter limits the response to id, title, baseurls and meta_full,
                // and the raw body is handed to TourMeta unparsed.
                string raw = await GetStringAsync(
                    $"{v3}tours/{tourId}?fields=id,title,baseurls,meta_full&{defaultQueryV3}{AsString(credentials)}");
                TourMeta tourMeta = new TourMeta(raw);
                return Either<UnableToGetMeta, TourMeta>.From(tourMeta);
            }
            catch (Exception e)
            {
                // Every other failure, whether network, HTTP or parsing, is reported as Unknown.
                return Either<UnableToGetMeta, TourMeta>.From(new UnableToGetMeta(UnableToGetMeta.Type.Unknown));
            }
        }

        private async UniTask<Either<ObserveUserEstatesProblem, Estate[]>> FetchUserEstates(Credentials credentials)
        {
            // An empty or null token returns NoAuthData without contacting the server.
            if (String.IsNullOrEmpty(credentials.Token))
            {
                return Either<ObserveUserEstatesProblem, Estate[]>.From(new ObserveUserEstatesProblem.NoAuthData());
            }

            try
            {
                string raw = await GetStringAsync(
                    $"{v3}my/folders?{defaultQueryV3}{AsString(credentials)}");
                // The error check runs before deserializing, so an error payload is routed to the
                // catch clauses below instead of being parsed as estates.
                VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);
                EstateJson json = JsonConvert.DeserializeObject<EstateJson>(raw);
                return Either<ObserveUserEstatesProblem, Estate[]>.From(json.result);
            }
            catch (NetworkException e)
            {
                return Either<ObserveUserEstatesProblem, Estate[]>.From(
                    new ObserveUserEstatesProblem.BadConnection());
            }
            catch (HttpException e)
            {
                return Either<ObserveUserEstatesProblem, Estate[]>.From(
                    new ObserveUserEstatesProblem.BadConnection());
            }
            catch (VelvovexErrorException e)
            {
                // Only the first error in the list decides the problem type.
                var err = e.ErrorsList.First();
                const int invalidCredentialsCode = 100;
                const int bannedCode = 104;

                // Codes 100 to 103 become BadAuthData carrying the message, 104 becomes
                // UserBanned, and any other code falls through to Internal.
                if (err.Code >= invalidCredentialsCode && err.Code < bannedCode)
                {
                    return Either<ObserveUserEstatesProblem, Estate[]>.From(
                        new ObserveUserEstatesProblem.BadAuthData(e.Message));
                }
                
                if (err.Code == bannedCode)
                {
                    return Either<ObserveUserEstatesProblem, Estate[]>.From(
                        new ObserveUserEstatesProblem.UserBanned());
                }
                
                // The message goes through ServerErrors.Get so that embedded JSON error lists are
                // reduced to a comma-joined text.
                return Either<ObserveUserEstatesProblem, Estate[]>.From(
                    new ObserveUserEstatesProblem.Internal(ServerErrors.Get(e.Message).ToString()));
            }
            catch (Exception e)
            {
                // The converted text is logged and also carried in the Internal problem.
                string error = ServerErrors.Get(e.Message).ToString();
                Debug.Log(error);
                return Either<ObserveUserEstatesProblem, Estate[]>.From(
                    new ObserveUserEstatesProblem.Internal(error));
            }
        }

        private async UniTask<Either<ObservePortfolioEstatesProblem, Estate[]>> FetchPortfolioEstates()
        {
            try
            {
                // This older endpoint uses defaultQuery and returns a bare JSON array, unlike the
                // v3 endpoints whose payload sits under "result".
                string raw = await GetStringAsync("portfolio.getEstates?" + defaultQuery);
                Estate[] estates = JsonConvert.DeserializeObject<Estate[]>(raw);
                return Either<ObservePortfolioEstatesProblem, Estate[]>.From(estates);
            }
            catch (NetworkException e)
            {
                return Either<ObservePortfolioEstatesProblem, Estate[]>.From(
                    new ObservePortfolioEstatesProblem.BadConnection());
            }
            catch (HttpException e)
            {
                return Either<ObservePortfolioEstatesProblem, Estate[]>.From(
                    new ObservePortfolioEstatesProblem.BadConnection());
            }
            catch (VelvovexErrorException e)
            {
                // Server and unexpected errors both become Internal with the raw exception
                // message, without the ServerErrors conversion used for user estates.
                return Either<ObservePortfolioEstatesProblem, Estate[]>.From(
                    new ObservePortfolioEstatesProblem.Internal(e.Message));
            }
            catch (Exception e)
            {
                return Either<ObservePortfolioEstatesProblem, Estate[]>.From(
                    new ObservePortfolioEstatesProblem.Internal(e.Message));
            }
        }

        private async UniTask<Either<Exception, EstateToursChange>> FetchToursOfUserEstate(int estateId, Credentials credentials)
        {
            try
            {
                // estateId 0 leaves out folder_id, so the server returns all of the user's tours
                // instead of one folder's.
                var folderIdValue = "";
                if (estateId != 0)
                    folderIdValue = $"&folder_id={estateId}";

                // user_id and auth_token are taken directly from the credentials rather than
                // through AsString, so the token is sent even when empty; types, statuses and
                // fields are fixed.
                string raw = await GetStringAsync(
                    $"{v3}my/tours?{defaultQueryV3}&types=virtual,real&statuses=testing,published&fields=id,title,preview,updated&user_id={credentials.Id}{folderIdValue}&auth_token={credentials.Token}");

                TourBadgeJson json = JsonConvert.DeserializeObject<TourBadgeJson>(raw);

                // The change is tagged with the requested estateId, which is 0 for the unfiltered
                // list.
                return Either<Exception, EstateToursChange>.From(new EstateToursChange(estateId, json.result));
            }
            catch (Exception e)
            {
                return Either<Exception, EstateToursChange>.From(e);
            }
        }

        private async UniTask<Either<Exception, EstateToursChange>> FetchToursOfPortfolioEstate(
            int estateId)
        {
            try
            {
                string raw = await GetStringAsync(
                    $"portfolio.getTours?{defaultQuery}&estate_id={estateId}");
                
                // The portfolio endpoint returns a bare array of badges with no "result" wrapper.
                TourBadge[] tourBadges = JsonConvert.DeserializeObject<TourBadge[]>(raw);

                return Either<Exception, EstateToursChange>.From(new EstateToursChange(estateId, tourBadges));
            }
            catch (Exception e)
            {
                return Either<Exception, EstateToursChange>.From(e);
            }
        }

        /// <summary>
        /// Property names match the JSON keys, total_size included, so Json.NET can fill them by
        /// name.
        /// </summary>
        private struct MediatorTourFiles
        {
            public int resolution { get; set; }
            public TourFile[] files { get; set; }
            public long total_size { get; set; }
        }

        /// <summary>
        /// This and the next two structs only unwrap the {"result": ...} envelope of v3 responses.
        /// </summary>
        private struct EstateJson
        {
            public Estate[] result;
        }

        private struct TourBadgeJson
        {
            public TourBadge[] result;
        }

        private struct MediatorTourFilesJson
        {
            public MediatorTourFiles result;
        }

        /// <summary>
        /// Holds a list of server error messages, either parsed from a {"errors":[...]} body or
        /// wrapping a plain message as a single entry.
        /// </summary>
        public class ServerErrors
        {
            public string[] errors;

            /// <summary>
            /// Joins the non-empty entries with ", "; for ["a", "", "b"] it returns "a, b", and a
            /// null or empty array gives an empty string.
            /// </summary>
            public override string ToString()
            {
                if (errors == null || errors.Length == 0)
                    return string.Empty;
                
                string localization = string.Empty;
                for (var i = 0; i < errors.Length; i++)
                {
                    if (!string.IsNullOrEmpty(errors[i]))
                    {
                        localization = string.IsNullOrEmpty(localization) ? errors[i] : localization + ", " + errors[i];
                    }
                }

                return localization;
            }

            public ServerErrors(string[] errors)
            {
                this.errors = errors;
            }

            public ServerErrors(string error)
            {
                errors = new[] {error};
            }

            /// <summary>
            /// Json.NET uses this parameterless constructor when deserializing and then sets the
            /// public errors field.
            /// </summary>
            public ServerErrors()
            {
            }

            /// <summary>
            /// Right holds the parsed object; if parsing throws, Left holds the original message
            /// unchanged.
            /// </summary>
            public static Either<string, ServerErrors> Deserialize(string message)
            {
                try
                {
                    return Either<string, ServerErrors>.From(JsonConvert.DeserializeObject<ServerErrors>(message));
                }
                catch (Exception e)
                {
                    return Either<string, ServerErrors>.From(message);
                }
            }

            public static ServerErrors Get(string message)
            {
                // A message that is empty, shorter than 15 characters, or missing either the
                // opener or the closing "]}" cannot hold a usable error list and is wrapped whole.
                if (String.IsNullOrEmpty(message) || message.Length < 15 || !message.Contains("{\"errors\":[\"") ||
                    !message.Contains("]}"))
                    return new ServerErrors(message);

                // First tries the whole message as JSON; only if that fails does it cut an
                // embedded JSON part out of surrounding text.
                if (Deserialize(message).TryGetRight(out ServerErrors serverErrors))
                    return serverErrors;

                char[] chars = message.ToCharArray();
                var startIndex = 0;
                // The 13 spare characters keep every chars[i + 11] lookup inside the array; startIndex
                // stays 0 when no opener is found.
                for (int i = 0; i < chars.Length - 13; i++)
                {
                    // The loop keeps overwriting startIndex, so the last opener in the message
                    // wins.
                    if (chars[i] == '{')
                        if (chars[i + 1] == '\"')
                            if (chars[i + 2] == 'e')
                                if (chars[i + 3] == 'r')
                                    if (chars[i + 4] == 'r')
                                        if (chars[i + 5] == 'o')
                                            if (chars[i + 6] == 'r')
                                                if (chars[i + 7] == 's')
                                                    if (chars[i + 8] == '\"')
                                                        if (chars[i + 9] == ':')
                                                            if (chars[i + 10] == '[')
                                                                if (chars[i + 11] == '\"')
                                                                    startIndex = i;
                }

                // If no closing sequence is found the cut runs to the end of the message.
                var length = chars.Length - startIndex;
                // Scanning down from the end and overwriting length makes the leftmost "\"]}"
                // above the bound win; for Error: {"errors":["bad"]}, startIndex is 7, the closing
                // brace is at 24, so length is 24 - 7 + 1 = 18, exactly the JSON.
                for (int i = chars.Length - 1; i > Mathf.Max(13, startIndex); i--)
                {
                    if (chars[i] == '}')
                        if (chars[i - 1] == ']')
                            if (chars[i - 2] == '\"')
                            {
                                length = i - startIndex + 1;
                            }
                }

                // If even the cut text fails to parse, the whole message is wrapped as a single
                // error.
                if (Deserialize(message.Substring(startIndex, length)).TryGetRight(out serverErrors))
                    return serverErrors;


                return new ServerErrors(message);
            }
        }

        /// <summary>
        /// uri is relative to apiDomain; the request is disposed when the method returns.
        /// </summary>
        private async UniTask<string> GetStringAsync(string uri)
        {
            using UnityWebRequest request = UnityWebRequest.Get(apiDomain + uri);

            await request.SendWebRequest();
            // The status is checked before the body is read, so callers' catch clauses see failed
            // requests instead of an error body being parsed as data.
            request.ThrowIfError();
            // The text is read before the using declaration disposes the request at return.
            return request.downloadHandler.text;
        }
        
        private async UniTask<Either<Exception, Credentials>> LoginAsync(string login, string pass, bool remember)
        {
            // The anonymous object serializes to {"login": ..., "password": ...}.
            string body = JsonConvert.SerializeObject(new {login, password = pass});
            var content = new StringContent(body, Encoding.UTF8, "application/json");

            // Declared outside the using block so the response outlives the HttpClient; the
            // finally below disposes it on every path.
            HttpResponseMessage authResponse;
            using (var httpClient = new HttpClient())
            {
                try
                {
                    httpClient.BaseAddress = new Uri(apiDomain + v3, UriKind.Absolute);
                    authResponse = await httpClient.PostAsync("users/login?" + defaultQueryV3, content);
                }
                catch (HttpRequestException e)
                {
                    // Only a failure to send the request is reported as NetworkException;
                    // responses with error statuses are handled below.
                    return Either<Exception, Credentials>.From(new NetworkException(e));
                }
            }

            try
            {
                var jsonIn = await authResponse.Content.ReadAsStringAsync();
                // A success status alone is not enough: a response without a token is turned into
                // a bare Exception.
                if (authResponse.IsSuccessStatusCode)
                {
                    var response = JsonConvert.DeserializeObject<UsersDotAuthorizeResponse>(jsonIn);
                    if (!string.IsNullOrEmpty(response.Result.Token))
                    {
                        // When the server returns no e-mail, the login the user typed is stored in
                        // its place.
                        return Either<Exception, Credentials>.From(
                            new Credentials(
                                response.Result.User.Id,
                                string.IsNullOrEmpty(response.Result.User.Email) ? login : response.Result.User.Email,
                                response.Result.User.Name,
                                response.Result.Token,
                                response.Result.Expires,
                                remember));
                    }

                    return Either<Exception, Credentials>.From(new Exception());
                }
                else
                {
                    // A failed status is expected to carry a JSON error whose text is wrapped in
                    // MessageException.
                    UsersAuthorizeResponseError error = JsonConvert
                        .DeserializeObject<UsersAuthorizeResponseError>(jsonIn);
                    return Either<Exception, Credentials>.From(new MessageException(error.Error));
                }
            }
            catch (Exception e)
            {
                // Reading or parsing failures, including an unexpected body shape, are returned as
                // the Left value.
                return Either<Exception, Credentials>.From(e);
            }
            finally
            {
                authResponse.Dispose();
            }
        }

        /// <summary>
        /// Returns the raw response body, and unlike the other calls lets failures surface as
        /// exceptions to the awaiting caller.
        /// </summary>
        public UniTask<string> GetLatestAppVersion()
        {
            return GetStringAsync($"{v3}misc/software/{clientType}/version?{defaultQueryV3}");
        }

        /// <summary>
        /// The tour id comes from the caller, not from the JSON; resolution, file list and total
        /// size are copied from the unwrapped "result".
        /// </summary>
        private static TourFiles DeserializeTourFiles(string raw, int tourId)
        {
            MediatorTourFilesJson mediatorTourFilesJson = JsonConvert.DeserializeObject<MediatorTourFilesJson>(raw);
            
            return new TourFiles(
                tourId,
                mediatorTourFilesJson.result.resolution,
                mediatorTourFilesJson.result.files,
                mediatorTourFilesJson.result.total_size);
        }
    }
}
