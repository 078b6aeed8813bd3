/*
 * Finds the game's install directory and loads every .package file under it into the shared static
 * GameData list, but only when ClassSettings.IsGameLoad is set. It asks RegisterGame.InstallDir
 * first and falls back to the GetDirectoryGame event.
 */
using PribeTo.RegisterGame;
using PribeTo.SimsMods;
using ModConflictDetector.ModAnalyzer.Handlers;
using ModConflictDetector.Settings;
using System;
using System.IO;

namespace ModConflictDetector.ModAnalyzer.GameAnalyzer
{
    public class Game
    {
        public static event GetDirectoryGameHandler GetDirectoryGame;

        public static FilesList GameData= new FilesList();


        public static bool CheckingImageGame()
        {
            if( ClassSettings.IsGameLoad)
            {
                string GPath = string.Empty;
                try
                {
                    GPath = RegisterGame.InstallDir(RegisterGame.SOFTWARE + "\\Maxis\\The Sims 4",RegisterGame.TypeGame.Default);
                    // A null or missing directory is turned into an exception so the same catch
                    // handles it.
                    if (GPath == null || !Directory.Exists(GPath)) throw new Exception("No game");
                }
                catch
                {
                    // A subscriber must be attached before this runs, because the event is invoked
                    // without a null check.
                    GPath = GetDirectoryGame();
                }
                
                if (!string.IsNullOrWhiteSpace(
                    GPath))
                {
                    // GameData is replaced only here, so a false return leaves the previous list
                    // in place.
                    GameData = new FilesList(Directory.GetFiles(GPath, "*.package", SearchOption.AllDirectories), true, false);
                    return true;
                }
            }
            return false;
        }
    }
}
