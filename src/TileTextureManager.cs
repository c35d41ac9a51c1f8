/*
 * Chooses the textures that draw a tile: a frame picked by tile type, and a character image that
 * is solid for Character tiles and hollow for the target-style types. All loads go through the
 * ResourceManager cache, so repeated calls return the same texture object.
 */
using UnityEngine;

public class TileTextureManager
{
    public static Texture2D getTileTexture(Tile tile)
    {
        Texture2D texture = null;
        // None and Empty match no case and return null; VisualManager only requests textures for
        // foreground tiles, which are neither.
        switch (tile.getType())
        {
            case TileType.Character:
                texture = ResourceManager.Load<Texture2D>("Textures/Tiles/Character");
                break;
            case TileType.Expecting:
                texture = ResourceManager.Load<Texture2D>("Textures/Tiles/Expecting");
                break;
            case TileType.Fulfilled:
                texture = ResourceManager.Load<Texture2D>("Textures/Tiles/Fulfilled");
                break;
            case TileType.ExpectingRemove:
                texture = ResourceManager.Load<Texture2D>("Textures/Tiles/ExpectingRemove");
                break;
            // Disappearing tiles reuse the ExpectingRemove frame.
            case TileType.Disappearing:
                texture = ResourceManager.Load<Texture2D>("Textures/Tiles/ExpectingRemove");
                break;
        }
        return texture;
    }

    public static Texture2D getTileTextTexture(Tile tile)
    {
        if (tile.isType(TileType.Character))
        {
            // For character X the path is "Textures/Characters/Solid/X".
            return ResourceManager.Load<Texture2D>(string.Format("Textures/Characters/Solid/{0}", tile.getChar()));
        }
        else if (tile.isType(TileType.Expecting)
                        || tile.isType(TileType.Fulfilled)
                        || tile.isType(TileType.ExpectingRemove)
                        || tile.isType(TileType.Disappearing))
        {
            return ResourceManager.Load<Texture2D>(string.Format("Textures/Characters/Hollow/{0}", tile.getChar()));
        }
        else
        {
            return null;
        }
    }

    public static Texture2D getBackgroundTileTexture()
    {
        return ResourceManager.Load<Texture2D>("Textures/Tiles/Empty");
    }

    public static Texture2D getBackgroundColorTileTexture()
    {
        return ResourceManager.Load<Texture2D>("Textures/Tiles/Color");
    }
}
