/*
 * Keeps the on-screen tiles in step with the game's Tile grid. renderGrid must be called first: it
 * builds the layout, sets the camera, creates three layers of GameObjects (foreground tiles,
 * background frames, background colour) and creates the AnimationManager that every later method
 * uses. Each start*Animation method then finds the GameObject by a Tile's row and column in
 * tileGrid, hands it to the AnimationManager, and updates tileGrid so it keeps mirroring where
 * each object sits. restoreGrid replaces every foreground object at once from a new Tile grid, and
 * update and isInAnimation pass through to the AnimationManager.
 */
using UnityEngine;

public class VisualManager
{
    /// <summary>
    /// Holds the world position of each cell, shared by all three object layers and used as the
    /// destination of moves.
    /// </summary>
    private Vector3[,] anchorGrid;
    /// <summary>
    /// Holds the foreground object currently shown at each cell, or null; its indices must match
    /// the Tile grid whose tiles are passed to the animation calls.
    /// </summary>
    private GameObject[,] tileGrid;
    private GameObject[,] backgroundGrid;
    private GameObject[,] backgroundColorGrid;

    private AnimationManager animationManager;
    private LayoutManager layoutManager;

    public void renderGrid(Tile[,] grid, Camera camera)
    {
        int gridHeight = grid.GetLength(0);
        int gridWidth = grid.GetLength(1);

        layoutManager = new LayoutManager(gridHeight, gridWidth);
        layoutManager.setCamera(camera);

        anchorGrid = layoutManager.createAnchorGrid();
        // Foreground objects exist only for cells that are neither None nor Empty, while both
        // background layers cover every cell except None, so empty cells still show a frame.
        tileGrid = layoutManager.createGameObjectGrid(grid, t => !t.isType(TileType.None) && !t.isType(TileType.Empty), anchorGrid, "Foreground Tile");
        backgroundGrid = layoutManager.createGameObjectGrid(grid, t => !t.isType(TileType.None), anchorGrid, "Background Tile");
        backgroundColorGrid = layoutManager.createGameObjectGrid(grid, t => !t.isType(TileType.None), anchorGrid, "Background Color Tile");
        // Textures are added after all three grids exist, and each add method skips null entries.
        addTileTexture(tileGrid, grid, layoutManager);
        addBackgroundTexture(backgroundGrid, layoutManager);
        addBackgroundColorTexture(backgroundColorGrid, layoutManager);

        animationManager = new AnimationManager();
        // Only foreground tiles get an animator; the background layers stay static.
        foreach (var tile in tileGrid)
        {
            if (tile != null) 
            {
                animationManager.attachTileAnimator(tile);
            }
        }
    }

    public void restoreGrid(Tile[,] newGrid)
    {
        var gridHeight = newGrid.GetLength(0);
        var gridWidth = newGrid.GetLength(1);
        // Reuses the anchorGrid and layoutManager from renderGrid, so newGrid must have the same
        // dimensions as the rendered grid.
        var newTileGameObjectGrid = 
            layoutManager.createGameObjectGrid(newGrid, t => !t.isType(TileType.None) && !t.isType(TileType.Empty), anchorGrid, "Foreground Tile");
        addTileTexture(newTileGameObjectGrid, newGrid, layoutManager);
        foreach (var newTile in newTileGameObjectGrid)
        {
            if (newTile != null)
            {
                animationManager.attachTileAnimator(newTile);
            }
        }

        // Old objects are destroyed only after the new ones are built, and Object.Destroy takes
        // effect at the end of the frame; each new tile then plays the stuck animation.
        for (int row = 0; row < gridHeight; row++)
        {
            for (int col = 0; col < gridWidth; col++)
            {
                if (tileGrid[row, col] != null)
                {
                    Object.Destroy(tileGrid[row, col]);
                }
                if (newTileGameObjectGrid[row, col] != null)
                {
                    animationManager.startStuckAnimation(newTileGameObjectGrid[row, col]);
                }
            }
        }

        tileGrid = newTileGameObjectGrid;
    }

    public bool update(float deltaTime)
    {
        return animationManager.update(deltaTime);
    }

    public bool isInAnimation()
    {
        return animationManager.isInAnimation();
    }

    public void startAppearAnimation(Tile t)
    {
        int row = t.row;
        int col = t.col;
        // Assumes tileGrid already holds an object for this cell.
        var objectToAppear = tileGrid[row, col];
        animationManager.startAppearAnimation(objectToAppear);
    }

    public void startMoveAnimation(Tile from, Tile to)
    {
        int fromRow = from.row;
        int fromCol = from.col;
        int toRow = to.row;
        int toCol = to.col;
        // tileGrid is updated as soon as the move starts: the destination cell points at the
        // object and the source is cleared, so the next lookup by the destination Tile finds it.
        GameObject objectToMove = tileGrid[fromRow, fromCol];

        Vector3 targetpos = anchorGrid[toRow, toCol];
        float animationSpeed = 12f;

        animationManager.startMoveAnimation(objectToMove, targetpos, animationSpeed);
        tileGrid[toRow, toCol] = objectToMove;
        tileGrid[fromRow, fromCol] = null;
    }

    public void startMergeAnimation(Tile from, Tile to)
    {
        int fromRow = from.row;
        int fromCol = from.col;
        int toRow = to.row;
        int toCol = to.col;
        var movingTile = tileGrid[fromRow, fromCol];
        var stayingTile = tileGrid[toRow, toCol];
        
        // The staying object is redrawn from `to` before the animation starts, so `to` must
        // already hold the merged content.
        updateTileTexture(stayingTile, to, layoutManager);
        // Dropping the moving object to the to-be-killed sorting orders keeps it beneath the
        // staying tile while it slides in.
        LayoutManager.setObjectToToBeKilledLayer(movingTile);

        float animationSpeed = 12f;

        animationManager.startMergeAnimation(movingTile, stayingTile, animationSpeed);
        // Only the source cell is cleared; the destination keeps the staying object, which now
        // shows the merged character.
        tileGrid[fromRow, fromCol] = null;
    }

    public void startDisappearAnimation(Tile from, Tile to)
    {
        int fromRow = from.row;
        int fromCol = from.col;
        int toRow = to.row;
        int toCol = to.col;
        var movingTile = tileGrid[fromRow, fromCol];
        var stayingTile = tileGrid[toRow, toCol];
        
        // The setup is the same as for a merge, but afterwards neither object remains in tileGrid.
        updateTileTexture(stayingTile, to, layoutManager);
        LayoutManager.setObjectToToBeKilledLayer(movingTile);

        float animationSpeed = 12f;

        animationManager.startDisappearAnimation(movingTile, stayingTile, animationSpeed);
        tileGrid[fromRow, fromCol] = null;
        tileGrid[toRow, toCol] = null;

        // Also changes the model: the target Tile becomes Empty, so the caller's grid sees the
        // cell as free.
        to.setEmpty();
    }

    public void startStuckAnimation(Tile tile)
    {
        int row = tile.row;
        int col = tile.col;
        var objectToAnimate = tileGrid[row, col];
        animationManager.startStuckAnimation(objectToAnimate);
    }

    /// <summary>
    /// Clears and destroys the object at every cell whose Tile satisfies the condition;
    /// gameObjectGrid and grid must have the same dimensions.
    /// </summary>
    private void destroyGameObjectOnCondition(GameObject[,] gameObjectGrid, Tile[,] grid, System.Predicate<Tile> condition)
    {
        var gridHeight = grid.GetLength(0);
        var gridWidth = grid.GetLength(1);
        for (int row = 0; row < gridHeight; row++)
        {
            for (int col = 0; col < gridWidth; col++)
            {
                var tile = grid[row, col];
                if (condition(tile))
                {
                    GameObject tileObject = gameObjectGrid[row, col];
                    gameObjectGrid[row, col] = null;
                    Object.Destroy(tileObject);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the sprites on an existing object, which must have been built by addTileTexture so
    /// that child 0 holds the character sprite.
    /// </summary>
    private void updateTileTexture(GameObject tileGameObject, Tile tile, LayoutManager layoutManager)
    {
        var texture = TileTextureManager.getTileTexture(tile);
        var sprite = layoutManager.createSpriteWithTexture2D(texture);
        var spriteRenderer = tileGameObject.GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;

        var textTexture = TileTextureManager.getTileTextTexture(tile);
        var textSprite = layoutManager.createSpriteWithTexture2D(textTexture);
        var tileCharacter = tileGameObject.transform.GetChild(0).gameObject;
        var charSpriteRenderer = tileCharacter.GetComponent<SpriteRenderer>();
        charSpriteRenderer.sprite = textSprite;
    }

    private void addTileTexture(GameObject[,] tileGameObjectGrid, Tile[,] grid, LayoutManager layoutManager)
    {
        var gridHeight = tileGameObjectGrid.GetLength(0);
        var gridWidth = tileGameObjectGrid.GetLength(1);
        for (int row = 0; row < gridHeight; row++)
        {
            for (int col = 0; col < gridWidth; col++)
            {
                if (tileGameObjectGrid[row, col] == null) continue;
                var tile = grid[row, col];
                var texture = TileTextureManager.getTileTexture(tile);
                var sprite = layoutManager.createSpriteWithTexture2D(texture);
                var tileObject = tileGameObjectGrid[row, col];
                var spriteRenderer = tileObject.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = sprite;
                // The tile starts on the static orders, and LayoutManager's setters move it to
                // other orders during animations.
                spriteRenderer.sortingOrder = LayoutManager.staticTileLayer;

                var textTexture = TileTextureManager.getTileTextTexture(tile);
                var textSprite = layoutManager.createSpriteWithTexture2D(textTexture);
                // The character is a separate child object so it can use its own sorting order and
                // the smaller 0.7 text scale.
                var tileCharacter = new GameObject();
                tileCharacter.name = "Character";
                var charSpriteRenderer = tileCharacter.AddComponent<SpriteRenderer>();
                charSpriteRenderer.sprite = textSprite;
                charSpriteRenderer.sortingOrder = LayoutManager.staticTileTextLayer;
                tileCharacter.transform.position = tileObject.transform.position;
                tileCharacter.transform.localScale = layoutManager.getTileTextScale();
                // SetParent keeps world position and scale here, so the character stays 0.7 units
                // wide in the world and moves with the tile afterwards.
                tileCharacter.transform.SetParent(tileObject.transform);
            }
        }
    }

    private void addBackgroundTexture(GameObject[,] backgroundGameObjectGrid, LayoutManager layoutManager)
    {
        var gridHeight = backgroundGameObjectGrid.GetLength(0);
        var gridWidth = backgroundGameObjectGrid.GetLength(1);
        for (int row = 0; row < gridHeight; row++)
        {
            for (int col = 0; col < gridWidth; col++)
            {
                if (backgroundGameObjectGrid[row, col] == null) continue;
                // Every background cell gets the same cached texture, but each cell gets a new
                // Sprite.
                var texture = TileTextureManager.getBackgroundTileTexture();
                var sprite = layoutManager.createSpriteWithTexture2D(texture);
                var spriteRenderer = backgroundGameObjectGrid[row, col].AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = sprite;
                spriteRenderer.sortingOrder = LayoutManager.backgroundTileLayer;   
            }
        }
    }

    private void addBackgroundColorTexture(GameObject[,] backgroundColorGameObjectGrid, LayoutManager layoutManager)
    {
        var gridHeight = backgroundColorGameObjectGrid.GetLength(0);
        var gridWidth = backgroundColorGameObjectGrid.GetLength(1);
        for (int row = 0; row < gridHeight; row++)
        {
            for (int col = 0; col < gridWidth; col++)
            {
                if (backgroundColorGameObjectGrid[row, col] == null) continue;
                var texture = TileTextureManager.getBackgroundColorTileTexture();
                var sprite = layoutManager.createSpriteWithTexture2D(texture);
                var gameObject = backgroundColorGameObjectGrid[row, col];
                var spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = sprite;
                spriteRenderer.sortingOrder = LayoutManager.backgroundColorLayer;
                // This overrides the 1.032 scale set at creation, so the colour layer extends a
                // little beyond each frame.
                gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1);
            }
        }
    }
}
