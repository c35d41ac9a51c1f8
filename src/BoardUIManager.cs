/*
 * Drives the board screen's UI: it shows the level title, opens and closes the more-menu through
 * Animator triggers, and shakes the dictionary button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardUIManager : MonoBehaviour {
    public GameObject levelTitle;
    
    public GameObject moreMenuCanvas;
    public GameObject moreMenuPanel;
    public GameObject moreMenuBackground;
    public GameObject dictionaryButton;
 
    public void setLevelTitle(int levelNo) {
        levelTitle.GetComponent<Text>().text = LevelNumberConverter.intToString(levelNo);
    }

    public void showMenu() {
        moreMenuCanvas.GetComponent<Canvas>().enabled = true;
        moreMenuPanel.GetComponent<Animator>().SetTrigger("Enter");
        moreMenuBackground.GetComponent<Animator>().SetTrigger("FadeIn");
    }

    /// <summary>
    /// Only starts the exit animations. The canvas stays enabled, and GameManager keeps ignoring
    /// board input, until hideMenuCanvas runs.
    /// </summary>
    public void hideMenu() {
        moreMenuPanel.GetComponent<Animator>().SetTrigger("Exit");
        moreMenuBackground.GetComponent<Animator>().SetTrigger("FadeOut");
    }

    public void hideMenuCanvas() {
        moreMenuCanvas.GetComponent<Canvas>().enabled = false;
    }

    public void shakeDictionaryButton() {
        dictionaryButton.GetComponent<Animator>().SetTrigger("Shake");
    }
}
