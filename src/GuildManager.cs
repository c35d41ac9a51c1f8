/*
 * Tells the player that a newly discovered character has been added to the dictionary.
 */
using UnityEngine;

public class GuildManager
{
    public static void addDictionary(char ch)
    {
        Debug.Log(string.Format("{0} was added to the dictionary", ch));
    }
}
