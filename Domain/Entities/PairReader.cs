/*
 * Parses text made of "key:value" lines into a dictionary, read either from a URL through
 * UnityWebRequest or from a TextAsset in Resources. Both paths split on newlines, drop empty lines
 * and keep only lines that contain a colon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Domain.Entities
{
    internal static class PairReader
    {
        private static readonly char[] LanguageFileSplitSybmols = new[] {':'};
        private static readonly char[] NewLineSybmols = new[] {'\n'};

        /// <summary>
        /// Each line splits at its first colon only, so "title:Tour: one" yields key "title" and
        /// value "Tour: one"; a repeated key makes ToDictionary throw.
        /// </summary>
        public static async Task<IDictionary<string, string>> Read(string filePath) =>
            (await LoadRaw(filePath))
            .Where(line => !string.IsNullOrEmpty(line))
            .Select(line => line.Split(LanguageFileSplitSybmols, 2))
            .Where(array => array.Length == 2)
            .ToDictionary(array => array[0], array => array[1]);

        public static IDictionary<string, string> ReadFromResources(string filePath) => LoadRowFromResources(filePath)
            .Where(line => !string.IsNullOrEmpty(line))
            .Select(line => line.Split(LanguageFileSplitSybmols, 2))
            .Where(array => array.Length == 2)
            .ToDictionary(array => array[0], array => array[1]);

        private static async Task<IEnumerable<string>> LoadRaw(string langFile)
        {
            using var request = UnityWebRequest.Get(langFile);
            // ThrowIfError is applied to the completed request before its downloaded text is read.
            string content = (await request.SendWebRequest()).ThrowIfError().downloadHandler.text;
            return string.IsNullOrEmpty(content) ? null : content.Split(NewLineSybmols);
        }

        private static IEnumerable<string> LoadRowFromResources(string filePath)
        {
            // Resources.Load returns null when no TextAsset exists at the path, and content is
            // then null as well.
            var textAsset = Resources.Load<TextAsset>(filePath);
            var content = textAsset != null ? textAsset.text : null;
            return string.IsNullOrEmpty(content) ? null : content.Split(NewLineSybmols);
        }
    }

}
