/*
 * Positions tile game objects in world space and sets up the camera so the whole grid fits. A grid
 * of anchor points maps each cell to a world position. createGameObjectGrid places one bare
 * GameObject at the anchor of each qualifying cell. Other code then applies the sprite helper and
 * the layer setters to those objects. The sorting-order constants decide which sprites draw over
 * which.
 */
using UnityEngine;

public class LayoutManager
{
    /// <summary>
    /// Anchors are 1 unit apart, so scaling each 1-unit-wide sprite by 1.032 makes neighbouring
    /// tiles overlap slightly.
    /// </summary>
    private static float tileSize = 1.032f;

    // Z-axis layer management
    public static readonly int backgroundColorLayer = -1;
    public static readonly int backgroundTileLayer = 0;
    /// <summary>
    /// These values are used as SpriteRenderer sortingOrder, where higher values draw on top; each
    /// text value is one above its tile so a character stays over its own tile.
    /// </summary>
    public static readonly int toBeKilledTileLayer = 1;
    public static readonly int toBeKilledTileTextLayer = 2;
    public static readonly int staticTileLayer = 3;
    public static readonly int staticTileTextLayer = 4;
    public static readonly int dynamicTileLayer = 5;
    public static readonly int dynamicTileTextLayer = 6;
    public static readonly int gameUILayer = 7;
    public static readonly int menuLayer = 8;
    public static readonly int sceneLoadMaskLayer = 1000;

    private int gridHeight;
    private int gridWidth;

    public LayoutManager(int gridHeight, int gridWidth)
    {
        this.gridHeight = gridHeight;
        this.gridWidth = gridWidth;
    }

    public Vector3[,] createAnchorGrid()
    {
        var anchorGrid = new Vector3[gridHeight, gridWidth];
        for (var row = 0; row < gridHeight; row++)
        {
            for (var col = 0; col < gridWidth; col++)
            {
                // Row 0 lands at the top: with gridHeight 3, row 0 gets y = 3 and row 2 gets y =
                // 1, while the column becomes x directly.
                anchorGrid[row, col] = new Vector3(col, gridHeight - row);
            }
        }
        return anchorGrid;
    }

    public GameObject[,] createGameObjectGrid(
        Tile[,] grid, 
        System.Predicate<Tile> condition, 
        Vector3[,] anchorGrid, 
        string name)
    {
        var gameObjectGrid = new GameObject[gridHeight, gridWidth];
        for (var row = 0; row < gridHeight; row++)
        {
            for (var col = 0; col < gridWidth; col++)
            {
                // Cells that fail the condition stay null, so callers must null-check every entry.
                if (condition(grid[row, col])) 
                {
                    var tile = new GameObject();
                    tile.name = name;
                    tile.transform.position = anchorGrid[row, col];
                    tile.transform.localScale = new Vector3(tileSize, tileSize, 1);
                    gameObjectGrid[row, col] = tile;
                } 
                else 
                {
                    gameObjectGrid[row, col] = null;
                }
            }
        }

        return gameObjectGrid;
    }

    public Sprite createSpriteWithTexture2D(Texture2D texture)
    {
        var pivot = new Vector2(0.5f, 0.5f);
        // Pixels-per-unit equals the texture width, so the sprite is exactly one world unit wide
        // whatever its resolution, matching the anchor spacing.
        return Sprite.Create(
            texture, 
            new Rect(0.0f, 0.0f, texture.width, texture.height), 
            pivot, 
            texture.width, 
            0, 
            SpriteMeshType.Tight);
    }

    public Vector3 getTileTextScale()
    {
        return new Vector3(0.7f, 0.7f, 1);
    }

    public void setCamera(Camera camera)
    {
        // The larger grid dimension, but at least 5, sets the width to fit. With a 1080x1920
        // screen and a 4x6 grid, camHeight is 6 and size = 1920*6*1.2/2160 = 6.4, so the visible
        // width 2*6.4*1080/1920 = 7.2 is 1.2 times the 6 columns.
        float camHeight = (gridHeight > gridWidth) ? gridHeight : gridWidth;
        camHeight = (camHeight > 5) ? camHeight : 5;
        float screenWidth = Screen.width;
        float targetOrthographicSize = Screen.height * camHeight * 1.2f / (screenWidth * 2.0f);
        
        // The result is applied to Camera.main.
        Camera.main.orthographicSize = targetOrthographicSize;

        // Column x values run from 0 to gridWidth-1, so gridWidth/2 - 0.5 is their midpoint; z =
        // -1 keeps the camera in front of sprites at z 0.
        float deltaX = gridWidth / 2f - 0.5f;
        float deltaY = gridHeight / 2f;
        Camera.main.transform.position = new Vector3(deltaX, deltaY, -1.0f);
    }

    /// <summary>
    /// Expects child 0 to carry the character SpriteRenderer, as built by
    /// VisualManager.addTileTexture.
    /// </summary>
    public static void setObjectToDynamicLayer(GameObject gameObject)
    {
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = dynamicTileLayer;
        gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = dynamicTileTextLayer;
    }

    public static void setObjectToStaticLayer(GameObject gameObject)
    {
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = staticTileLayer;
        gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = staticTileTextLayer;
    }

    public static void setObjectToToBeKilledLayer(GameObject gameObject)
    {
        gameObject.GetComponent<SpriteRenderer>().sortingOrder = toBeKilledTileLayer;
        gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = toBeKilledTileTextLayer;
    }
}
