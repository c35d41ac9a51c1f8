/*
 * Drives one cell of the dictionary list: it fills the cell's thumbnail image and two text fields
 * for a character, or greys the cell out. Its object references and colour are assigned in the
 * Unity editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class DictionaryCellController : MonoBehaviour
{
    public GameObject thumbnail;
    public GameObject pronounciation;
    public GameObject explanation;
    public Color disabledColor;

    public void loadThumbnail(char ch)
    {
        // Uses the same solid character texture as the board tiles, with pixels-per-unit equal to
        // the texture width.
        var texture = ResourceManager.Load<Texture2D>(string.Format("Textures/Characters/Solid/{0}", ch));
        var pivot = new Vector2(0.5f, 0.5f);
        var sprite = Sprite.Create(
            texture,
            new Rect(0.0f, 0.0f, texture.width, texture.height),
            pivot,
            texture.width);
        var img = thumbnail.GetComponent<Image>();
        img.sprite = sprite;
    }

    public void loadPronounciation(string pronounciation)
    {
        this.pronounciation.GetComponent<Text>().text = pronounciation;
    }

    public void loadExplanation(string explanation)
    {
        this.explanation.GetComponent<Text>().text = explanation;
    }

    /// <summary>
    /// Hides all three parts and tints the cell's own Image with disabledColor, so this object must
    /// have an Image.
    /// </summary>
    public void disable()
    {
        thumbnail.SetActive(false);
        pronounciation.SetActive(false);
        explanation.SetActive(false);

        GetComponent<Image>().color = disabledColor;
    }
}
