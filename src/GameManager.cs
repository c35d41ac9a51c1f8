/*
 * Runs one level of the board. Awake builds or restores the tile grid, its rows and cols views,
 * the managers and the target score. Update advances animations, ends the level when every target
 * slot is filled, and otherwise turns one input into an undo or a move. Before a move, a snapshot
 * is staged in HistoryManager, and it is committed only if some tile changed, so undo returns to
 * the board before the last effective swipe. Leaving for the dictionary or level select stores the
 * grid so that Awake can resume it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GameManager : MonoBehaviour {
    // initiate management
    private int levelNo;
    
    // board states
    private Tile[,] grid;
    private Tile[][] rows;
    private Tile[][] cols;

    // runtime managers
    private VisualManager visualManager;
    private InputManager inputManager;
    private AudioManager audioManager;
    private BoardUIManager uiManager;
    private BackgroundManager bgManager;

    // score management
    private int targetScore;
    private int currentScore;

    // UI
    private Canvas moreMenuCanvas;
    public Camera mainCamera;

    void Awake() {
        // multi-touch on cell phone crashes the game
        Input.multiTouchEnabled = false;

        levelNo = ProgressManager.getCurrentLevelNo();

        // history and saving
        if (HistoryManager.hasSavedProgress() && levelNo == HistoryManager.getSavedLevelNo()) {
            // back from other scenes and not switched to another level
            // the state before that scene is restored
            grid = HistoryManager.getSavedProgress();
            // Clearing right away means the saved grid is used once. The undo history is kept, so
            // undo still works after returning.
            HistoryManager.clearSavedProgress();
        } else {
            // first time initialization
            grid = LevelLoadManager.loadLevel(levelNo);
            // A freshly loaded level must not inherit snapshots from another level or from an
            // earlier play.
            HistoryManager.clearHistory();
            HistoryManager.clearSavedProgress();
        }

        // arrange every row and column in compile-level arrays so that we can easily iterate over all of them
        var rowCount = grid.GetLength(0); 
        var colCount = grid.GetLength(1);
        // rows and cols hold the same Tile objects as grid, so changing a tile through a line
        // changes the grid too. This only holds until grid is replaced, which is why restoreGrid
        // rebuilds them.
        rows = new Tile[rowCount][];
        for (int i = 0; i < rowCount; i++) {
            rows[i] = new Tile[colCount];
            for (int j = 0; j < colCount; j++) {
                rows[i][j] = grid[i, j];
            }
        }
        cols = new Tile[colCount][];
        for (int i = 0; i < colCount; i++) {
            cols[i] = new Tile[rowCount];
            for (int j = 0; j < rowCount; j++) {
                cols[i][j] = grid[j, i];
            }
        }

        // Managers and UI
        inputManager = new InputManager();
        visualManager = new VisualManager();
        this.bgManager = this.gameObject.GetComponent<BackgroundManager>();
        audioManager = FindObjectOfType<AudioManager>();
        uiManager = FindObjectOfType<BoardUIManager>();
        uiManager.setLevelTitle(levelNo);

        // score initialization
        targetScore = 0;
        currentScore = 0;
        // Each Expecting or ExpectingRemove tile is one point to earn. A level with none has
        // targetScore 0 and finishes on the first Update.
        foreach (Tile tile in grid) {
            if (tile.isType(TileType.Expecting) || tile.isType(TileType.ExpectingRemove)) {
                targetScore++;
            }
        }
      
        // load rules
        MergeRuleManager.loadRulesIfNotLoaded();

        // render grid
        visualManager.renderGrid(grid, this.mainCamera);

        moreMenuCanvas = uiManager.moreMenuCanvas.GetComponent<Canvas>();
    }

    void Update() {
        // Animations advance before the fading check so they keep playing during a scene fade.
        bool inAnimation = visualManager.update(Time.deltaTime);

        if (Initiate.isFading()) {
            // this scene already exited by pressing back button in Android
            return;
        }

        // check for game result
        if (currentScore == targetScore) { // player won
            finishLevel();
            return;
        }

        // wait for animations to complete
        // and don't do anything else while in-menu
        if (inAnimation || moreMenuCanvas.enabled) {
            return;
        }

        // getInput is only polled once animations end and the menu is closed, so a queued undo
        // waits until then.
        UserInput input = inputManager.getInput();
        if (input == UserInput.None) {
            return;
        }

        if (input == UserInput.Undo) {
            undo();
            return;
        }

        tryMove(input);

    }

    private void finishLevel() {
        // On the last level the player goes to level select without a back button, and nothing is
        // saved.
        if (levelNo == ProgressManager.getMaxLevelNo()) {
            jumpToLevelSelectScene(false);
            return;
        }
        ProgressManager.incrementCurrentLevel();
        // Reloads the Board scene, whose Awake then loads the new current level.
        restart();
    }

    public void undoHandler() {
        // Queues the undo in InputManager instead of acting at once, so Update handles it under
        // the same animation and menu checks as moves.
        inputManager.undo();
    }

    private void undo() {
        // Nothing happens with an empty history, because removeAndRetrieveLastSnapshot needs at
        // least one entry.
        if (!HistoryManager.hasHistory()) {
            return;
        }
        var snapshot = HistoryManager.removeAndRetrieveLastSnapshot();
        restoreGrid(snapshot);
        // we won't add any more history after undo
        // to keep things in sync with their atomic counterparts
        audioManager.playUndoSoundEffect();
    }

    public void restart() {
        Initiate.Fade("Board", Color.black, 2.0f);
    }

    public void jumpToLevelSelectScene(bool backButtonEnabled) {
        LevelSelectUIManager.setBackButtonEnabled(backButtonEnabled);
        if (backButtonEnabled) {
            // The board is saved only when a back button is offered, since only then can the
            // player return to resume it.
            HistoryManager.saveProgress(levelNo, grid);
        }
        Initiate.Fade("LevelSelect", Color.black, 2.0f);
    }

    public void jumpToDictionaryScene() {
        HistoryManager.saveProgress(levelNo, grid);
        Initiate.Fade("Dictionary", Color.black, 2.0f);
    }

    private void tryMove(UserInput direction) {
        // move
        var stuckTiles = new LinkedList<Tile>();
        // stageSnapshot copies only when nothing is staged. After a stuck swipe the staged copy
        // stays and still matches the unchanged grid for the next try.
        HistoryManager.stageSnapshot(grid);
        if (move(direction, stuckTiles)) {
            audioManager.playMoveSoundEffect();
            HistoryManager.commitSnapshot();
        } else {
            audioManager.playWrongSoundEffect();
            // stuck, give feedback by playing an animation
            foreach (var tile in stuckTiles) {
                visualManager.startStuckAnimation(tile);
            }
        }
    }

    private bool move(UserInput direction, LinkedList<Tile> stuckTiles) {
        if (direction == UserInput.Left || direction == UserInput.Right) {
            return move(rows, direction, stuckTiles);
        }
        if (direction == UserInput.Up || direction == UserInput.Down) {
            return move(cols, direction, stuckTiles);
        }
        return false;
    }

    private bool move(Tile[][] lines, UserInput direction, LinkedList<Tile> stuckTiles) {
        var moved = false;
        foreach (var line in lines) {
            // Every line is processed without stopping at the first one that moves, so all lines
            // shift in the same swipe.
            if (move(line, direction, stuckTiles)) {
                moved = true;
            }
        }
        return moved;
    }

    private bool move(Tile[] line, UserInput direction, LinkedList<Tile> stuckTiles) {
        bool toFront = direction == UserInput.Left || direction == UserInput.Up;

        // Starts one cell in from the leading end. A left swipe on a 4-tile line visits i = 1, 2,
        // 3 with targets 0, 1, 2, and a right swipe visits 2, 1, 0 with targets 3, 2, 1. A 1-tile
        // line visits nothing.
        int p = toFront ? 1 : (line.Length - 2);
        Func<int, bool> cond = toFront ? ((int i) => i <= line.Length - 1) : ((int i) => i >= 0);
        Func<int, int> step = toFront ? ((int i) => i + 1) : ((int i) => i - 1);
        Func<int, int> end = toFront ? ((int i) => i - 1) : ((int i) => i + 1);

        bool moved = false;
        // Walking away from the leading end lets a tile move into a cell vacated earlier in the
        // same pass, so [Empty, A, B] swiped left becomes [A, B, Empty]. Because i never returns
        // to j, each tile advances at most one cell per swipe.
        for (int i = p; cond(i); i = step(i)) {
            int j = end(i);

            Tile fromTile = line[i];
            Tile toTile = line[j];
            // Only Character tiles move, and empty cells, target slots and other types are never
            // sources.
            if (!fromTile.isType(TileType.Character)) {
                continue;
            }
            if (toTile.isType(TileType.Empty)) {
                visualManager.startMoveAnimation(fromTile, toTile);
                fromTile.exchangeContentWith(toTile);
                moved = true;
                continue;
            }
            if (toTile.isType(TileType.Character)) {
                // The swipe direction is passed along with both tiles, and a null result means no
                // rule combines them.
                var mergeResult = MergeRuleManager.tryMerge(fromTile, toTile, direction);
                if (mergeResult != null) {
                    // The source is emptied and the target swaps its content with the merge
                    // result, so the Tile objects held in grid, rows and cols stay in place.
                    fromTile.setEmpty();
                    toTile.exchangeContentWith(mergeResult);
                    visualManager.startMergeAnimation(fromTile, toTile);
                    markAsDiscoveredIfNot(toTile.getChar());
                    moved = true;
                    audioManager.playCombineSoundEffect();
                } else {
                    // putting character on character is impossible, stuck!
                    stuckTiles.AddLast(fromTile);
                }
                continue;
            }
            if (toTile.isType(TileType.Expecting)) {
                // Only the matching character fills a slot, and each fill adds one point and a
                // background object.
                if (fromTile.getChar() == toTile.getChar()) {
                    fromTile.setEmpty();
                    toTile.setFulfilled();
                    visualManager.startMergeAnimation(fromTile, toTile);
                    moved = true;
                    currentScore++;
                    audioManager.playRightSoundEffect();
                    bgManager.Add();
                } else {
                    stuckTiles.AddLast(fromTile);
                }
                continue;
            }
            if(toTile.isType(TileType.ExpectingRemove)) {
                if (fromTile.getChar() == toTile.getChar()) {
                    fromTile.setEmpty();
                    // Works like filling a slot, but the slot is marked disappearing and is
                    // removed by the disappear animation.
                    toTile.setDisappearing();
                    visualManager.startDisappearAnimation(fromTile, toTile);
                    moved = true;
                    currentScore++;
                    audioManager.playRightSoundEffect();
                    bgManager.Add();
                } else {
                    stuckTiles.AddLast(fromTile);
                }
                continue;
            }
        }
        return moved;
    }

    private void markAsDiscoveredIfNot(char ch) {
        // Called for every merge result. Only when the call returns false does the dictionary
        // button shake and the character go to GuildManager.
        bool alreadyDiscovered = ProgressManager.setCharDiscovered(ch); // flag discovery even it is already done
        if (!alreadyDiscovered) {
            uiManager.shakeDictionaryButton();
            GuildManager.addDictionary(ch);
        }
    }

    private void restoreGrid(Tile[,] snapshot) {
        grid = snapshot;
        visualManager.restoreGrid(snapshot);

        // restore score (enough to redo the restoration of UI above)
        var rowCount = grid.GetLength(0);
        var colCount = grid.GetLength(1);
        // The score is what targetScore from Awake still lacks: the slots left in the snapshot.
        // Removed slots are empty, and slots filled before Awake are not in targetScore.
        currentScore = targetScore;
        foreach (var tile in grid) {
            if (tile.isType(TileType.Expecting) || tile.isType(TileType.ExpectingRemove)) {
                currentScore--;
            }
        }

        // re-arrange rows and columns, because they are broken by undo
        rows = new Tile[rowCount][];
        for (int i = 0; i < rowCount; i++) {
            rows[i] = new Tile[colCount];
            for (int j = 0; j < colCount; j++) {
                rows[i][j] = grid[i, j];
            }
        }
        cols = new Tile[colCount][];
        for (int i = 0; i < colCount; i++) {
            cols[i] = new Tile[rowCount];
            for (int j = 0; j < rowCount; j++) {
                cols[i][j] = grid[j, i];
            }
        }
    }
}
