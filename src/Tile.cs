/*
 * Models one grid cell: a fixed row and column plus mutable content, which is a type and, for
 * character-bearing types, a character. Factories build each kind from level data, and the
 * mutators let game logic move or change content without moving the cell.
 */
using UnityEngine;

public class Tile
{
    public readonly int row;
    public readonly int col;
    private TileType type;
    /// <summary>
    /// The constructor that takes no character leaves this as '\0'.
    /// </summary>
    private char ch;

    public Tile(TileType type, int row, int col)
    {
        this.type = type;
        this.row = row;
        this.col = col;
    }

    public Tile(TileType type, char ch, int row, int col)
    {
        this.type = type;
        this.ch = ch;
        this.row = row;
        this.col = col;
    }

    /// <summary>
    /// Copies both position and content.
    /// </summary>
    public Tile(Tile t)
    {
        this.row = t.row;
        this.col = t.col;
        this.type = t.type;
        this.ch = t.ch;
    }

    public char getChar()
    {
        return ch;
    }

    public TileType getType()
    {
        return type;
    }

    // Factory methods
    public static Tile createNoneTile(int row, int col)
    {
        return new Tile(TileType.None, row, col);
    }

    public static Tile createEmptyTile(int row, int col)
    {
        return new Tile(TileType.Empty, row, col);
    }

    public static Tile createCharacterTile(char ch, int row, int col)
    {
        return new Tile(TileType.Character, ch, row, col);
    }

    public static Tile createExpectingTile(char ch, int row, int col)
    {
        return new Tile(TileType.Expecting, ch, row, col);
    }

    public static Tile createExpectingRemoveTile(char ch, int row, int col)
    {
        return new Tile(TileType.ExpectingRemove, ch, row, col);
    }

    // Operation
    public bool isType(TileType type)
    {
        return this.type == type;
    }

    /// <summary>
    /// Swaps only type and character while row and col stay, so moving a tile means exchanging
    /// content between two cells.
    /// </summary>
    public void exchangeContentWith(Tile t)
    {
        var tType = t.type;
        var tCh = t.ch;
        t.type = type;
        t.ch = ch;
        type = tType;
        ch = tCh;
    }

    public void setEmpty()
    {
        // Only the type changes; ch keeps its old value.
        type = TileType.Empty;
    }

    public void setFulfilled()
    {
        type = TileType.Fulfilled;
    }

    public void setDisappearing()
    {
        type = TileType.Disappearing;
    }
}
