public enum GameState
{
    Idle,
    Play,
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
