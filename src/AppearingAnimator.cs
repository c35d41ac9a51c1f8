/*
 * After waiting delay seconds, fades the attached Image in by raising its alpha 0.4 per second
 * while forcing its colour to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppearingAnimator: MonoBehaviour
{
    private Image m_img;
    public float delay = 0.75f;

    // Start is called before the first frame update
    void Start()
    {
        m_img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }
        float a = m_img.color.a;
        // From alpha 0, reaching full opacity takes 1 / 0.4 = 2.5 seconds.
        m_img.color = new Color(1, 1, 1, a + 0.4f * Time.deltaTime);
    }
}
