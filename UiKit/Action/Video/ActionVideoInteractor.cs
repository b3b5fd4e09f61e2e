/*
 * Turns executed tour actions into video requests for the view, and republishes the launched tour.
 * A video action is resolved to a URL by the first format key found in its urls. If the bytes are
 * in the binary cache, they are written once to a local file and that path is published. Otherwise
 * the remote URL is published. Any other action publishes a null video, which closes the player.
 * The URL-to-file map is filled by ActionClick and emptied by DeleteVideo when the tour reports
 * that nothing is happening, which also deletes those files.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.TourModules.ActionModule;
using Domain.Contracts.Cache;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using Newtonsoft.Json;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Action = Core.TourModules.ActionModule.Action;
using File = System.IO.File;
using FileStream = System.IO.FileStream;
using FileMode = System.IO.FileMode;
using Path = System.IO.Path;
using System.Linq;

namespace UiKit.Action.Video
{
    public class ActionVideoInteractor : IActionVideoInteractor
    {
        #region Fields

        /// <summary>
        /// Emits (video, position) pairs, where video is a local path, a remote URL, or null; a
        /// null video means the popup should close.
        /// </summary>
        private readonly Subject<(string video, Vector3 position)> actionSubject =
            new Subject<(string video, Vector3 position)>();
        private readonly Subject<ITourObject> tourObjectSubject = new Subject<ITourObject>();
        /// <summary>
        /// Local files already written for each URL, so repeated clicks reuse the file instead of
        /// reading the cache and writing again; kept until the tour stops.
        /// </summary>
        private Dictionary<Uri, string> videoFilesPath = new Dictionary<Uri, string>();
        /// <summary>
        /// The order is the priority: the first key present in the action's urls wins, so an action
        /// offering both "webm" and "mp4" plays the mp4 entry.
        /// </summary>
        private readonly string[] format = new[]
            {"mp4", "ogv", "vp8", "webm", "mov", "dv", "m4v", "mpg", "mpeg", "avi", "asf", "wmf"};
        private readonly ICache<Uri, byte[]> binaryCache;

        #endregion

        #region Protected

        #endregion

        #region Public

        public ActionVideoInteractor(
            ExecuteActionUseCase executeActionUseCase,
            GetLaunchedTour getLaunchedTour,
            ICache<Uri, byte[]> binaryCache
        )
        {
            this.binaryCache = binaryCache;

            //1. Subscribe to open Video
            executeActionUseCase
                .ExecuteAsObservable()
                .Where(action => action.Item1 is ActionVideo)
                .Select(action => (actionVideo: action.Item1 as ActionVideo, action.Item2))
                .Subscribe(ActionClick);

            //2. Subscribe to close Video
            executeActionUseCase
                .ExecuteAsObservable()
                .Where(action => !(action.Item1 is ActionVideo))
                .Subscribe(action => actionSubject.OnNext((null, Vector3.zero)));

            //3. Subscribe to launch tours
            getLaunchedTour
                .Observe()
                .Subscribe(HandleTourStatus);
        }

        public IObservable<(string, Vector3)> ActionVideoAsObservable()
        {
            return actionSubject;
        }

        public IObservable<ITourObject> TourObjectAsObservable()
        {
            return tourObjectSubject;
        }

        #endregion

        #region ProtectedMethods

        #endregion

        #region PublicMethods

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Tries four outcomes in order: unsupported (null video), already saved (local path),
        /// cached bytes (write a file, then use its path), and finally the remote URL. The method
        /// is async void, so callers continue before the cache read finishes.
        /// </summary>
        private async void ActionClick((ActionVideo actionVideo, Vector3) action)
        {
            var url = GetVideo(action.actionVideo);
            // Exit if video is not supported
            if (url == null)
            {
                // Publishing null closes any video that is already open.
                actionSubject.OnNext((null, action.Item2));
                return;
            }
            // Open if video was cached
            if (videoFilesPath.ContainsKey(url))
            {
                actionSubject.OnNext((videoFilesPath[url], action.Item2));
                return;
            }
            // Save cache files
            if (binaryCache.Has(url))
            {
                var vidData = await binaryCache.Get(url);
                // The last path segment, after a hash of the whole URL, becomes the file name, so two
                // URLs ending in the same segment write to different files in the cache folder.
                var fileName = $"{(uint) url.AbsoluteUri.GetHashCode():x8}_{url.Segments[url.Segments.Length - 1]}";
                var savePath = SaveVideoFile(fileName, vidData);
                if (!string.IsNullOrEmpty(savePath))
                {
                    // A second click on the same url that passed the check above while the first
                    // read was pending saved the same file, so it sets the same entry again.
                    videoFilesPath[url] = savePath;                  
                    actionSubject.OnNext((savePath, action.Item2));
                    return;
                }
            }
            // url is non-null here, so this streams the remote URL, either because the bytes were
            // not cached or because saving them failed.
            actionSubject.OnNext((url?.AbsoluteUri, action.Item2));
        }

        /// <summary>
        /// Statuses other than Playing and NothingIsHappening are ignored and leave the current
        /// tour object in place.
        /// </summary>
        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    tourObjectSubject.OnNext(playing.TourObject);
                    break;
                case TourLaunchStatus.NothingIsHappening _:
                    // Files are deleted before subscribers learn that the tour is gone.
                    DeleteVideo();
                    tourObjectSubject.OnNext(null);
                    break;
            }
        }

        private void DeleteVideo()
        {
            try
            {
                // If any delete throws, the loop stops; the map is cleared all the same.
                foreach (var path in videoFilesPath.Values)
                {
                    File.Delete(path);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                videoFilesPath.Clear();
            }
        }

        /// <summary>
        /// Returns the full path under AppPath.Cache, or null if any step throws; FileMode.Create
        /// overwrites an existing file with the same name.
        /// </summary>
        private string SaveVideoFile(string saveFileName, byte[] vidData)
        {
            var savedPath = Path.Combine(AppPath.Cache, saveFileName);

            try
            {
                using var fileStream = new FileStream(savedPath, FileMode.Create);
                fileStream.Write(vidData, 0, vidData.Length);
                fileStream.Close();
                return savedPath;
            }
            catch (Exception ex)
            {
                Debug.Log("Error while saving Video File: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns null for a null action or when none of the listed format keys is in urls.
        /// </summary>
        private Uri GetVideo(ActionVideo actionVideo)
        {
            if (actionVideo == null) return null;

            foreach (var codec in format)
            {
                if (actionVideo.urls.ContainsKey(codec))
                {
                    return actionVideo.urls[codec];
                }
            }

            return null;
        }
        #endregion
    }
}
