/*
 * Shows a message in a chosen color at full opacity, holds it for the given seconds, fades the
 * canvas group out over fadeDuration, then destroys its own object. Display must run as a
 * coroutine, and the object does not outlive it.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textMeshProUGUI;
    public float fadeDuration = 1.5f;
    public CanvasGroup canvasGroup;
    public IEnumerator Display(string text, float duration, Color color) {
        textMeshProUGUI.text = text;
        textMeshProUGUI.color = color;
        canvasGroup.alpha = 1f;
        yield return new WaitForSeconds(duration);
        yield return FadeOut();
        Destroy(gameObject);

    }
    private IEnumerator FadeOut()
    {

        float time = 0f;

        // Fade the whole group out
        while (time < fadeDuration)
        {

            time += Time.deltaTime;
            
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, time / fadeDuration);


            yield return null;
        }

        // Needed when fadeDuration is zero or less, since the loop then never runs.
        canvasGroup.alpha = 0f;


    }

}
