/*
 * Sends a UI element once across the screen from left to right, optionally rising, then
 * deactivates it. Each re-enable, such as one from BackgroundManager.Add, starts a fresh pass from
 * the left edge.
 */
using UnityEngine;

public class ShipMove : MonoBehaviour
{
    public float MoveTime;
    private float objWidth;
    public bool IsFly;
    private float screenWidth;
    // Start is called before the first frame update
    void OnEnable()
    {
        objWidth = gameObject.GetComponent<RectTransform>().rect.width;
        var y = transform.localPosition.y;
        screenWidth = Screen.width;
        // Places the element just outside the left edge while keeping its current y.
        transform.localPosition = new Vector2(-screenWidth / 2 - objWidth / 2, y);
    }

    // Update is called once per frame
    void Update()
    {
        float y = transform.localPosition.y;
        if (IsFly)
        {
            // Screen.height / 100 is integer division, so a 1920-pixel screen gives 19 units of
            // rise per second.
            y += Screen.height / 100 * Time.deltaTime;
        }
        if (transform.localPosition.x > screenWidth / 2 + objWidth / 2)
        {
            transform.localPosition = new Vector2(-screenWidth / 2 - objWidth / 2, y);
            // Deactivating here stops Update until the object is enabled again, and OnEnable then
            // resets the start position.
            gameObject.SetActive(false);
        }
        float x = transform.localPosition.x;
        transform.localPosition = new Vector2(x + (screenWidth / MoveTime) * Time.deltaTime, y);
    }
}
