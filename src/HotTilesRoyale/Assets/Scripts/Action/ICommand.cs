/// <summary>
/// A player action that can be carried out or cancelled.
/// </summary>
public interface ICommand
{
    void Execute();
    void Cancel();
}
