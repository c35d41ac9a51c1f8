/*
 * On first use of the class, loads the character list and each character's pronunciation,
 * explanation and elementary flag from one comma-separated text resource, then serves lookups from
 * static collections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DictionaryManager
{
    /// <summary>
    /// The static initializer runs loadDictionary, which also assigns the three fields below; those
    /// fields have no initializers of their own, so nothing resets them afterwards.
    /// </summary>
    private static Dictionary<char, string> pronounciations = loadDictionary();
    private static List<char> characters;
    private static Dictionary<char, string> explanations;
    private static Dictionary<char, bool> isElementary;

    private static Dictionary<char, string> loadDictionary()
    {
        characters = new List<char>();
        pronounciations = new Dictionary<char, string>();
        explanations = new Dictionary<char, string>();
        isElementary = new Dictionary<char, bool>();
        string[] lines = ResourceManager.Load<TextAsset>("Explanations/WordExplanations").text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            // Column 0 is the elementary flag ('1' means true), 1 is the character, 2 the
            // pronunciation, and 3 and 4 are two explanation parts.
            string[] segments = line.Split(',');
            bool isElementaryBool = (segments[0][0] == '1');
            char character = segments[1][0];
            string pronounciation = segments[2];
            string explanation;

            // An empty part is dropped, and when both are present column 4 comes first: "a" in
            // column 3 and "b" in column 4 give "b\na".
            if (segments[4].Length == 0) {
                explanation = segments[3];
            } else if (segments[3].Length == 0) {
                explanation = segments[4];
            } else {
                explanation = segments[4] + "\n" + segments[3];
            }

            // A repeated character appears twice in the list, while the maps keep the values from
            // its last line.
            characters.Add(character);
            pronounciations[character] = pronounciation;
            explanations[character] = explanation;
            isElementary[character] = isElementaryBool;
        }
        return pronounciations;
    }

    public static List<char> getCharacters()
    {
        return characters;
    }

    /// <summary>
    /// These lookups throw KeyNotFoundException for a character not in the file.
    /// </summary>
    public static bool isElementaryChar(char ch)
    {
        return isElementary[ch];
    }

    public static string getPronounciation(char ch)
    {
        return pronounciations[ch];
    }

    public static string getExplanation(char ch)
    {
        return explanations[ch];
    }
}
