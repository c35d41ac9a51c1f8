/*
 * Holds two lookup tables, one for horizontal and one for vertical merges, read from text
 * resources and used to decide whether two characters combine into a third. loadRulesIfNotLoaded
 * must run before tryMerge, because tryMerge reads the static tables directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class MergeRuleManager
{
    private static Dictionary<char, Dictionary<char, char>> mergeCandidatesLeft;
    private static Dictionary<char, Dictionary<char, char>> mergeCandidatesUp;

    private static Dictionary<char, Dictionary<char, char>> readMergeRuleFromFile(string filePath)
    {
        var mergeCandidates = new Dictionary<char, Dictionary<char, char>>();
        // Each line is a key character followed by space-separated tokens whose first character is
        // the partner and whose third character is the result; the second character is not read. A
        // duplicate key or partner makes Dictionary.Add throw.
        string[] lines = ResourceManager.Load<TextAsset>(filePath).text.Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string line in lines)
        {
            Dictionary<char, char> secondHalf = new Dictionary<char, char>();
            string[] words = line.Split(' ');
            char firstHalfKey = words[0][0];
            for (int pos = 1; pos < words.Length; pos++)
            {
                string secondHalfPair = words[pos];
                secondHalf.Add(secondHalfPair[0], secondHalfPair[2]);
            }
            mergeCandidates.Add(firstHalfKey, secondHalf);
        }
        return mergeCandidates;
    }

    public static void loadRulesIfNotLoaded()
    {
        // Each table loads once per process, and later calls reuse it.
        if (mergeCandidatesLeft == null) 
        {
            mergeCandidatesLeft = readMergeRuleFromFile("Rules/MergeCandidatesLeft");
        }
        if (mergeCandidatesUp == null) 
        {
            mergeCandidatesUp = readMergeRuleFromFile("Rules/MergeCandidatesUp");
        }
    }

    public static Tile tryMerge(Tile currentTile, Tile targetTile, UserInput direction)
    {
        Dictionary<char, Dictionary<char, char>> table = null;
        char firstPart = ' ';
        char secondPart = ' ';
        // Operands are swapped for Right and Down so that both directions of one pair use the same
        // key: if a Left move takes the tile in cell Q onto its left neighbour P, and a Right move
        // takes P onto Q, both look up (Q's char, P's char).
        switch (direction)
        {
            case UserInput.Left:
                firstPart = currentTile.getChar();
                secondPart = targetTile.getChar();
                table = mergeCandidatesLeft;
                break;
            case UserInput.Right:
                firstPart = targetTile.getChar();
                secondPart = currentTile.getChar();
                table = mergeCandidatesLeft;
                break;
            case UserInput.Up:
                firstPart = currentTile.getChar();
                secondPart = targetTile.getChar();
                table = mergeCandidatesUp;
                break;
            case UserInput.Down:
                firstPart = targetTile.getChar();
                secondPart = currentTile.getChar();
                table = mergeCandidatesUp;
                break;
        }

        Dictionary<char, char> secondHalf = null;
        // A missing rule at either level returns null, meaning the tiles do not merge.
        if (!table.TryGetValue(firstPart, out secondHalf))
        {
            return null;
        }

        char result = ' ';
        if (!secondHalf.TryGetValue(secondPart, out result))
        {
            return null;
        }

        // The merged tile takes the target's cell.
        return Tile.createCharacterTile(result, targetTile.row, targetTile.col);
    }
}
