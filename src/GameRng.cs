using System.Collections.Generic;

/// <summary>
/// The run's one random generator, so that the deck, the map and every deal draw from it.
/// </summary>
public static class GameRng
{
    private static readonly System.Random random = new System.Random();

    public static int Next(int maxExclusive)
    {
        return random.Next(maxExclusive);
    }

    /// <summary>
    /// Fisher-Yates shuffle, as TurnManager's local Shuffle.
    /// </summary>
    public static void Shuffle<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int k = Next(i + 1);
            (list[i], list[k]) = (list[k], list[i]);
        }
    }
}
