/*
 * Scrolls a UI element leftward, crossing one screen width every MoveTime seconds, and wraps it to
 * just past the right edge once it has fully left the left edge.
 */
using UnityEngine;

public class BgMove : MonoBehaviour
{
    public float MoveTime;
    /// <summary>
    /// Read once when the component is created, so later screen size changes are not picked up.
    /// </summary>
    private float screenWidth = Screen.width;
    private float objWidth;
    // Start is called before the first frame update
    void Start()
    {
        objWidth = gameObject.GetComponent<RectTransform>().rect.width;
    }

    // Update is called once per frame
    void Update()
    {
        float y = transform.localPosition.y;
        if (transform.localPosition.x < -screenWidth / 2 - objWidth / 2)
        {
            transform.localPosition = new Vector2(screenWidth / 2 + objWidth / 2, y);
        }
        float x = transform.localPosition.x;
        transform.localPosition = new Vector2(x - (screenWidth / MoveTime) * Time.deltaTime, y);
    }
}
