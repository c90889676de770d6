/*
 * Floating "+N G" gain label: ShowText fills the text and an optional resource icon, then
 * MoveUpInSeconds drifts it up while fading it and destroys the object when done.
 * PlayScaleAndFadeOut is a separate grow-and-fade exit that also destroys the object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HouseGainGold : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Image resourceIcon;
    public float duration = 1.5f;

    private float GetAnimationSpeed()
    {
        return PlayerPrefs.GetFloat("GoldGainAnimationSpeed", 1.0f);
    }

    public void ShowText(int goldGain, ResourceData resourceData, float _duration)
    {
        resourceIcon.transform.gameObject.SetActive(false);
        // The player speed setting divides the time: 1.5 s at speed 2 gives 0.75 s, and the
        // default of 1 leaves it unchanged.
        duration = _duration / GetAnimationSpeed();
        Debug.Log("Duration " + duration.ToString());
        Debug.Log(GetAnimationSpeed());
        text.text = "+" + goldGain.ToString() + " G";

        if (resourceData)
        {
            resourceIcon.transform.gameObject.SetActive(true);
            resourceIcon.sprite = resourceData.resourceIcon;
        }
        MoveUpInSeconds(duration);
    }

    public void PlayScaleAndFadeOut()
    {
        Debug.Log("PlayScaleAndFadeOut");
        transform.localScale = Vector3.one;
        transform.DOScale(1.5f, duration).OnComplete(() => {});

        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 1f;
        // Expects a CanvasGroup already present; the fade lasts twice as long as the scale tween,
        // and destruction follows the fade.
        cg.DOFade(0f, duration * 2f).OnComplete(() => { Destroy(gameObject); });
    }

    public void MoveUpInSeconds(float moveDuration)
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if (cg == null)
            cg = gameObject.AddComponent<CanvasGroup>();

        RectTransform rect = GetComponent<RectTransform>();
        // Without a RectTransform nothing animates and the object is not destroyed.
        if (rect == null) return;

        cg.alpha = 1f;

        Sequence seq = DOTween.Sequence();

        // Move and fade are joined so both run over the same moveDuration.
        seq.Append(rect.DOMoveY(rect.position.y + 50f, moveDuration)
                       .SetEase(Ease.OutCubic));

        seq.Join(cg.DOFade(0f, moveDuration)
                   .SetEase(Ease.InQuad));

        seq.OnComplete(() =>
        {
            if (this != null && this.gameObject != null)
            {
                DOTween.Kill(rect);
                Destroy(this.gameObject);
            }
        });
    }

}
