/*
 * Builds the dictionary screen when it wakes. It sizes the scroll content from the screen width,
 * clones a template cell for each listed character, and fills or disables each clone.
 */
using UnityEngine;

public class DictionaryUIManager : MonoBehaviour
{
    public GameObject contentContainer;
    public GameObject content;
    public GameObject sampleCell;

    private void Awake()
    {
        var screenWidth = Screen.width;
        // On a 1000-pixel-wide screen, padding is 50, elemSize is (1000-100)/3 = 300, and the
        // container height is 38*300 + 39*50 = 13350.
        int padding = (int) (screenWidth * 0.05);
        int elemSize = (screenWidth - 2 * padding) / 3;
        int containerHeight = 38 * elemSize + 39 * padding;

        loadCells();
        contentContainer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, containerHeight);
        var layoutGroup = content.GetComponent<AutoGridLayout>();
        layoutGroup.spacing = new Vector2(padding, padding);
        layoutGroup.padding = new RectOffset(padding, padding, padding, padding);
    }

    private void loadCells()
    {
        foreach (var ch in DictionaryManager.getCharacters())
        {
            // Clones are made children of content so its AutoGridLayout arranges them, and each
            // clone is activated explicitly.
            var newCell = Instantiate(sampleCell, content.transform);
            newCell.SetActive(true);
            var cellController = newCell.GetComponent<DictionaryCellController>();
            // Elementary characters are always shown; other characters are shown only after
            // ProgressManager has recorded them as discovered.
            if (!DictionaryManager.isElementaryChar(ch)
                    && !ProgressManager.isCharDiscovered(ch)) {
                cellController.disable();
            }
            else
            {
                cellController.loadThumbnail(ch);
                cellController.loadPronounciation(DictionaryManager.getPronounciation(ch));
                cellController.loadExplanation(DictionaryManager.getExplanation(ch));
            }
        }
    }

    public void returnToLevel()
    {
        Initiate.Fade("Board", Color.black, 2.0f);
    }
}
