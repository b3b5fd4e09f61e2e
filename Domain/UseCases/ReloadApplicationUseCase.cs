/*
 * ReloadApplicationUseCase restarts the app by launching the executable next to the data folder
 * and then quitting; for example, "Game_Data" becomes "Game.exe".
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace Domain.UseCases {
    [Obsolete]
    public class ReloadApplicationUseCase {
        public static void Execute() {
            Process.Start(Application.dataPath.Replace("_Data", ".exe"));
            Application.Quit();
        }
    }
}
