/*
 * Animates gold coins flying from a map position to a UI target, one coin per gold up to ten. A
 * later copy destroys its own GameObject, so only the first instance is kept. Each call spawns the
 * coins under the main canvas, starts them one after another with a short stagger, and destroys
 * each coin when it arrives.
 */
using DG.Tweening;
using UnityEngine;

public class CoinFlyAnimator : MonoBehaviour
{
    private const int MaxCoins = 10;
    private const float FlyDuration = 0.6f;
    private const float DelayBetweenCoins = 0.05f;

    public static CoinFlyAnimator Instance { get; private set; }

    [Header("Coins")]
    [SerializeField] private GameObject coinPrefab;
    [SerializeField] private RectTransform target;

    private void Awake()
    {
        // A second copy destroys its own GameObject, so Instance keeps pointing at the first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    // Coins fly from a point of the map to the gold display: one a gold, at most MaxCoins
    public void FlyCoins(Vector3 worldPosition, int amount)
    {
        if (amount <= 0)
            return;

        Vector3 start = Camera.main.WorldToScreenPoint(worldPosition);
        // For example, an amount of 25 gives 10 coins; the last one starts after 9 × 0.05 = 0.45 s
        // and lands at 1.05 s.
        int count = Mathf.Min(amount, MaxCoins);

        for (int i = 0; i < count; i++)
        {
            GameObject coin = Instantiate(coinPrefab, CanvasManager.Instance.MainCanvas.transform);
            coin.transform.position = start;

            DOTween.Sequence()
                .AppendInterval(i * DelayBetweenCoins)
                .Append(coin.transform.DOMove(target.position, FlyDuration).SetEase(Ease.InQuad))
                .OnComplete(() => Destroy(coin));
        }
    }
}
