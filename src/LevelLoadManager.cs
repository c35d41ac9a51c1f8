/*
 * Reads a level text asset by number and turns it into a grid of Tile objects, one token per cell,
 * loading the asset through the ResourceManager cache.
 */
using UnityEngine;

public class LevelLoadManager
{
    public static Tile[,] loadLevel(int levelNo)
    {
        // Level 3 reads the resource "Levels/lv3".
        string levelStr = ResourceManager.Load<TextAsset>(string.Format("Levels/lv{0}", levelNo)).text;
        return parseLevel(levelStr);
    }

    private static Tile[,] parseLevel(string levelStr)
    {
        // Expected layout: a first line "height width", then one line per row with width
        // space-separated tokens; lines beyond height are ignored.
        var lines = levelStr.Split('\n');
        var firstLineContents = lines[0].Split(' ');
        var levelHeight = int.Parse(firstLineContents[0]);
        var levelWidth = int.Parse(firstLineContents[1]);

        var level = new Tile[levelHeight, levelWidth];
        for (int i = 1; i <= levelHeight; i++)
        {
            int row = i - 1;
            var tilesStr = lines[i].Split(' ');
            for (var j = 0; j < levelWidth; j++)
            {
                var tileStr = tilesStr[j];
                level[row, j] = parseTile(tileStr, row, j);
            }
        }

        return level;
    }

    /// <summary>
    /// The first character picks the tile type, and for c, e and r the second character is the
    /// tile's character; an unrecognized first character returns null.
    /// </summary>
    private static Tile parseTile(string tileStr, int row, int col)
    {
        Tile tile = null;
        switch (tileStr[0])
        {
            case 'n':
                tile = Tile.createNoneTile(row, col);
                break;
            case 'w':
                tile = Tile.createEmptyTile(row, col);
                break;
            case 'c':
                tile = Tile.createCharacterTile(tileStr[1], row, col);
                break;
            case 'e':
                tile = Tile.createExpectingTile(tileStr[1], row, col);
                break;
            case 'r':
                tile = Tile.createExpectingRemoveTile(tileStr[1], row, col);
                break;
        }
        return tile;
    }
}
