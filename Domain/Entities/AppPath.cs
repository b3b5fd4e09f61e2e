/*
 * Builds the app's folder and file paths from the user's roaming and local app-data folders plus
 * the Unity company and product names. Cache is read from Configuration on each access, so it
 * follows the stored FilesDomain setting, which defaults to DefaultCache.
 */
using System;
using System.IO;
using UnityEngine;

namespace Domain.Entities
{
    public static class AppPath
    {
        public static readonly string Roaming = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            Application.companyName,
            Application.productName
        );
        
        public static readonly string Local = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Application.companyName,
            Application.productName
        );
        
        public static readonly string DefaultCache = Path.Combine(Local, "cache");

        public static string Cache => Configuration.Value<string>(Cfg.FilesDomain);

        public static readonly string ConfigPath = Path.Combine(Local, "config.json");
    }
}
