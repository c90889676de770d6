/*
 * Pulses the attached UI Image's alpha between minAlpha and 1 along a sine wave, with one full
 * cycle every 2/speed seconds (about 1.33 s at 1.5).
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkArrow : MonoBehaviour
{
    [SerializeField] private float speed    = 1.5f;
    [SerializeField] private float minAlpha = 0.2f;

    private Image image;

    void Start()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        float alpha = Mathf.Lerp(minAlpha, 1f, (Mathf.Sin(Time.time * speed * Mathf.PI) + 1f) / 2f);
        Color c     = image.color;
        c.a         = alpha;
        image.color = c;
    }
}
