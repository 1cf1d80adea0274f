/*
 * Keeps some values only in static memory and stores a few integer settings in Unity's
 * PlayerPrefs. Each getter reads the key its setter writes and returns a default when the key has
 * never been set.
 */
using UnityEngine;

[System.Serializable]
public class TmpWordAnalysis
{
    public int id;
    public string region;
    public int hinshi;
    public string word;
}

public class LocalDataManager
{
    /// <summary>
    /// These static fields are never written to PlayerPrefs, so they hold their values only while
    /// the program is running.
    /// </summary>
    public static string TwitterName = string.Empty;
    public static string TwitterImageURL = string.Empty;
    public static string VillageName = string.Empty;
    public static string ReviewVersion = string.Empty;
    public static int TmpLearnWordCount = 0;

    public static bool TmpCanWatchAd = false;
    /// <summary>
    /// Stays null until some other code assigns it.
    /// </summary>
    public static TmpWordAnalysis[] tmpWordAnalysisList;

    public static void SetMasterDataVersion(int version)
    {
        PlayerPrefs.SetInt("master_data_version", version);
    }

    public static int GetMasterDataVersion()
    {
        // Returns 0 until a version has been stored.
        return PlayerPrefs.GetInt("master_data_version", 0);
    }

    public static void SetLastAdDate()
    {
        // Stores the integer that TimeManager.GetDateToday returns. GetLastAdDate returns 0 if
        // this has never been called.
        PlayerPrefs.SetInt("last_ad_date", TimeManager.GetDateToday());
    }

    public static int GetLastAdDate()
    {
        return PlayerPrefs.GetInt("last_ad_date", 0);
    }

    public static void SetMasterCharacterId(int master_character_id)
    {
        PlayerPrefs.SetInt("master_character_id", master_character_id);
    }

    public static int GetMasterCharacterId()
    {
        // Unlike the other getters, this one defaults to 1 rather than 0.
        return PlayerPrefs.GetInt("master_character_id", 1);
    }

    public static void SetUserCardSort(int sort_type)
    {
        PlayerPrefs.SetInt("user_card_sort", sort_type);
    }

    public static int GetUserCardSort()
    {
        return PlayerPrefs.GetInt("user_card_sort", 0);
    }

    public static void SetUserSkillSort(int sort_type)
    {
        PlayerPrefs.SetInt("user_skill_sort", sort_type);
    }

    public static int GetUserSkillSort()
    {
        return PlayerPrefs.GetInt("user_skill_sort", 0);
    }

    /// <summary>
    /// The default argument writes 0, which GetSearchVillageTutorial cannot tell apart from the key
    /// never having been set.
    /// </summary>
    public static void SetSearchVillageTutorial(int search_village = 0)
    {
        PlayerPrefs.SetInt("search_village", search_village);
    }

    public static int GetSearchVillageTutorial()
    {
        return PlayerPrefs.GetInt("search_village", 0);
    }
}
