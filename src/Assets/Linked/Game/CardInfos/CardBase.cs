/*
 * An abstract card asset. Each subclass supplies the card's colour, name, icon and description,
 * and GetBuildingData returns null unless a subclass overrides it. Every card also carries a
 * serialized type and state.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class CardBase : ScriptableObject
{
    public enum CardState { toDiscard , idle , idle_ChooseAnewCard , selected_ChooseAnewCard , frozen }
    public enum CardType { BuildingResource , BuildingHouse}

    public CardType cardType;
    public CardState cardState = CardState.idle;

    public abstract Color GetBackgroundColor();
    public abstract string GetName();
    public abstract Sprite GetIcon();
    public abstract string GetDescription();

    public virtual BuildingData GetBuildingData()
    {
        return null;
    }
}
