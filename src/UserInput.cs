/*
 * One player input per frame: nothing, a move in one of four directions, or an undo.
 */
public enum UserInput
{
    None,
    Up,
    Down,
    Left,
    Right,
    Undo
}
