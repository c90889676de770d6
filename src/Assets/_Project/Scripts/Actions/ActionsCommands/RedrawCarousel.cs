/*
 * Command that rerolls the non-frozen carousel cards in place, hosting the coroutine on
 * CarouselManager; Cancel does nothing.
 */
using System.Collections;
using UnityEngine;

public class RedrawCarousel : ICommand
{
    public void Execute()
    {
        CarouselManager.Instance.StartCoroutine(Co());
    }

    IEnumerator Co()
    {
        yield return CarouselManager.Instance.RerollNonFrozenCardsInPlace(false);
    }

    public void Cancel()
    {
    }
}
