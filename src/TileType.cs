/*
 * The content kinds a board cell can hold: no cell, an empty cell, a movable character, a slot
 * that expects a character, a filled slot, a slot whose character removes it, and a slot being
 * removed.
 */
public enum TileType
{
    None,
    Empty,
    Character,
    Expecting,
    Fulfilled,
    ExpectingRemove,
    Disappearing
}
