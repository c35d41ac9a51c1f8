/*
 * Forwards a menu button press to the assigned uiManager's hideMenuCanvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreMenuElementComponent : MonoBehaviour
{
    public BoardUIManager uiManager;

    public void hideMenuCanvas()
    {
        uiManager.hideMenuCanvas();
    }
}
