/*
 * Stores level progress and discovered characters in PlayerPrefs, so they persist between
 * sessions.
 */
using UnityEngine;

public class ProgressManager
{
    private static int maxLevelNo = 36;
    public static int getMinLevelNo() { return 1; }
    public static int getMaxLevelNo() { return maxLevelNo; }

    public static int getMaxVisibleLevelNo() { return PlayerPrefs.GetInt("maxVisibleLevelNo", 1); }

    private static void setMaxVisibleLevelNo(int levelNo) { PlayerPrefs.SetInt("maxVisibleLevelNo", levelNo); }

    /// <summary>
    /// The value is clamped only when read: at level 36, incrementCurrentLevel stores 37 and raises
    /// maxVisibleLevelNo to 37, yet this still returns 36.
    /// </summary>
    public static int getCurrentLevelNo() { return Mathf.Min(PlayerPrefs.GetInt("currentLevelNo", 1), maxLevelNo); }

    public static void setCurrentLevelNo(int levelNo)
    {
        var maxVisibleLevelNo = getMaxVisibleLevelNo();
        PlayerPrefs.SetInt("currentLevelNo", levelNo);
        // The highest visible level only ever increases.
        if (levelNo > maxVisibleLevelNo)
        {
            setMaxVisibleLevelNo(levelNo);
        }
    }

    public static void incrementCurrentLevel() {  setCurrentLevelNo(getCurrentLevelNo() + 1); }

    /// <summary>
    /// The presence of the key is the flag and its value is unused; for 'A' the key is "d65".
    /// </summary>
    public static bool isCharDiscovered(char ch) { return PlayerPrefs.HasKey("d" + (int) ch); }
    /// <summary>
    /// Returns true if the character was already discovered, and false if this call recorded it.
    /// </summary>
    public static bool setCharDiscovered(char ch)
    {
        if (!isCharDiscovered(ch))
        {
            PlayerPrefs.SetInt("d" + (int) ch, 0);
            return false;
        }
        else
        {
            return true;
        }
    }
}
