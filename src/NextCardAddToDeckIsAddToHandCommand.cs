/// <summary>
/// Stays pending until the next DeckManager.AddToDeck, which sends that card to the hand and
/// confirms this command.
/// </summary>
public class NextCardAddToDeckIsAddToHandCommand : ICommand
{
    public void Execute()
    {
    }

    public void Cancel()
    {
    }
}
