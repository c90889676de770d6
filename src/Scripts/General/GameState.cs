/// <summary>
/// States the game can be in; map clicks and action buttons require Idle.
/// </summary>
public enum GameState
{
    Idle,
    DrawCardFromDeck,
    AddACardToDeck,
    DiscardCardFromHands,
    ViewDeck,
    ChoiceCardUI,
    ChoiceFirstArtifact,
    MerchantUI,
    DialogBox,
    BeginYearUI,
    EndTurn,
    EndYearUI
}
