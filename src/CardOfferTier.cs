/// <summary>
/// The four tiers a card offer can be ranked in.
/// </summary>
public enum CardOfferTier
{
    Safe,
    Good,
    Playable,
    Rng
}
