/*
 * Builds the level select screen when it wakes: the back button shows only when the last caller
 * enabled it, and a template button is cloned for each level from the first up to the highest
 * visible one. A level button plays its level; the back button resumes the saved board.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectUIManager : MonoBehaviour
{
    public GameObject content;
    public GameObject levelButton;
    public GameObject backButton;

    private static bool backButtonEnabled;

    public static void setBackButtonEnabled(bool enabled)
    {
        backButtonEnabled = enabled;
    }

    private void Awake()
    {
        backButton.SetActive(backButtonEnabled);
        int lastLevelNo = Mathf.Min(ProgressManager.getMaxVisibleLevelNo(), ProgressManager.getMaxLevelNo());
        for (int levelNo = ProgressManager.getMinLevelNo(); levelNo <= lastLevelNo; levelNo++)
        {
            var newButton = Instantiate(levelButton, content.transform);
            newButton.SetActive(true);
            newButton.transform.GetChild(0).gameObject.GetComponent<Text>().text = LevelNumberConverter.intToString(levelNo);
            int selectedLevelNo = levelNo;
            newButton.GetComponent<Button>().onClick.AddListener(() => selectLevel(selectedLevelNo));
        }
    }

    private void selectLevel(int levelNo)
    {
        ProgressManager.setCurrentLevelNo(levelNo);
        Initiate.Fade("Board", Color.black, 2.0f);
    }

    public void returnToLevel()
    {
        Initiate.Fade("Board", Color.black, 2.0f);
    }
}
