/*
 * Loads and saves player progress through PlayerValues and PizzaPrefs, and holds a few static
 * gameplay settings with default values. Init does its setup only once, guarded by initialized,
 * and the load and save methods call their PlayerValues steps in a fixed order.
 */
using UnityEngine;
using System.Collections;

public class SaveGame
{
    public const int saveGameVersion = 5;
    public static bool initialized = false;

    public static bool enemiesPreVisible = true;
    public static GameManager.GameDifficulty enemyDiff = GameManager.GameDifficulty.Easy;
    public static float slowdownAmount = 1f;
    public static int outerViewCone = 40;
    public static int innerViewCone = 25;
    public static int maxPathLength = 10;

    public static void Init()
    {
        // Any later call returns here, so the patch step and the reload happen at most once per
        // run unless initialized is reset.
        if ( initialized )
        {
            return;
        }

        initialized = true;

        PatchSaveGame();

        // LocStrings is set up here, before loading; TeamInfo looks up specialization names in
        // LocStrings.strings.
        LocStrings.Init();

        ReloadFromPlayerPrefs();
    }

    public static void PatchSaveGame()
    {
    }

    public static void ReloadFromPlayerPrefs()
    {
        PlayerValues.loadPlayerInfo();

        PlayerValues.loadInventoryFromSaveGame();

        PlayerValues.loadTeamsFromSaveGame();

        PlayerValues.loadCharactersFromSaveGame();
    }

    public static void SaveToPlayerPrefs()
    {
        Hashtable ht = new Hashtable();

        Debug.Log("About to save player info");
        PlayerValues.savePlayerInfo();
        Debug.Log("Saved player info.");
        
        PlayerValues.saveInventoryToSaveGame();
        Debug.Log("Saved inventory.");

        PlayerValues.saveCharactersToSaveGame();
        Debug.Log("Saved characters.");

        PlayerValues.saveTeamsToSaveGame();
        Debug.Log("Saved teams.");

        // Called only after every PlayerValues section has been written, so all of them go to disk
        // in this one call.
        PizzaPrefs.SaveToDisk();
        Debug.Log("Save.");
    }
}
