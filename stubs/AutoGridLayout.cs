/*
 * Stand-in for the outside grid layout script AutoGridLayout: it holds the spacing and padding
 * that DictionaryUIManager sets; the cells are not placed, since nothing is drawn.
 */
using UnityEngine;

public class AutoGridLayout : MonoBehaviour
{
    public Vector2 spacing;
    public RectOffset padding;
}
