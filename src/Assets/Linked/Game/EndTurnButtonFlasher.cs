/*
 * Makes a button pulse by fading its CanvasGroup between full and 0.3 alpha forever with DOTween,
 * adding the CanvasGroup in Awake if missing. StopFlash kills the tween and restores full opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EndTurnButtonFlasher : MonoBehaviour
{
    private CanvasGroup cg;
    private Tween flashTween;

    void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = gameObject.AddComponent<CanvasGroup>();
        }
    }

    public void StartFlash()
    {
        // Kills any running tween so repeated calls don't stack fades.
        StopFlash();

        flashTween = cg
            .DOFade(0.3f, 0.5f)
            .SetLoops(-1, LoopType.Yoyo)   // -1 = infinite loop
            .SetEase(Ease.InOutSine);      // smooth fade in/out
    }

    public void StopFlash()
    {
        flashTween?.Kill();
        cg.alpha = 1f;  // restore full opacity
    }
}
