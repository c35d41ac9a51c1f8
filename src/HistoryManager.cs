/*
 * Keeps undo snapshots and a single saved board in static fields, which persist across scene
 * loads, so the board scene can resume after another scene has been visited. Grids are stored as
 * deep copies so later changes to the live tiles do not alter them. A snapshot is staged before a
 * move and committed only when the move took effect.
 */
using System.Collections.Generic;

using UnityEngine;

public class HistoryManager {

    /// <summary>
    /// With -1 the capacity check in commitSnapshot never passes, so history is unbounded. A
    /// positive value keeps only the newest snapshots up to that count.
    /// </summary>
    private static readonly int capacity = -1;
    private static LinkedList<Tile[,]> history = new LinkedList<Tile[,]>();
    private static Tile[,] stagedSnapshot = null;

    public static void stageSnapshot(Tile[,] grid) {
        if (stagedSnapshot == null) {
            stagedSnapshot = createCopy(grid);
        }
    }

    public static Tile[,] createCopy(Tile[,] grid) {
        int rowCount = grid.GetLength(0);
        int colCount = grid.GetLength(1);
        Tile[,] copy = new Tile[rowCount, colCount];
        for (int i = 0; i < rowCount; i++) {
            for (int j = 0; j < colCount; j++) {
                // Null cells stay null in the copy.
                if (grid[i, j] == null) {
                    continue;
                }
                // create a deep copy of the tile
                copy[i, j] = new Tile(grid[i, j]);
            }
        }
        return copy;
    }

    public static void commitSnapshot() {
        if (stagedSnapshot != null) {
            history.AddLast(stagedSnapshot);
            stagedSnapshot = null;
            // Remove extra buffers
            if (capacity > 0 && history.Count > capacity) {
                history.RemoveFirst();
            }
        }
    }

    public static bool hasHistory() {
        return history.Count != 0;
    }

    public static void clearHistory() {
        history = new LinkedList<Tile[,]>();
        stagedSnapshot = null; // don't forget to clear it as well
    }

    /// <summary>
    /// Requires a nonempty history, which callers check through hasHistory. The snapshot is handed
    /// over rather than copied, and GameManager makes it the live grid.
    /// </summary>
    public static Tile[,] removeAndRetrieveLastSnapshot() {
        Tile[,] snapshot = history.Last.Value;
        history.RemoveLast();
        return snapshot;
    }

    // BACK BUTTON

    private static int savedLevelNo = 0;
    private static Tile[,] savedProgress = null;

    public static bool hasSavedProgress() {
        return savedProgress != null;
    }

    public static void clearSavedProgress() {
        savedProgress = null;
    }

    public static void saveProgress(int levelNo, Tile[,] grid) {
        savedLevelNo = levelNo;
        // A copy is stored so moves made before leaving the scene cannot alter the saved board.
        savedProgress = createCopy(grid);
    }

    public static int getSavedLevelNo() {
        return savedLevelNo;
    }

    public static Tile[,] getSavedProgress() {
        return savedProgress;
    }
}
