using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the year's score against the taxes; waits for Continue when they are paid, and ends the
/// game when they are not.
/// </summary>
public class EndYearPanelManager : MonoBehaviour
{
    public static EndYearPanelManager Instance { get; private set; }

    [SerializeField] private GameObject panel;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private Button continueButton;

    private bool choiceMade = false;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Unpaid taxes end the game: the state becomes EndGame and this coroutine never returns.
    /// </summary>
    public IEnumerator ShowAndWait(YearScoreResult result, bool playerCanPayTaxes)
    {
        choiceMade = false;
        panel.SetActive(true);

        titleText.text = playerCanPayTaxes
            ? $"End of year {result.Year}: taxes paid"
            : $"Game over: the taxes of year {result.Year} are not paid";
        scoreText.text =
            $"Gold: {result.GoldPaid} / {TurnManager.Instance.Taxes} G\n" +
            $"Built: {result.TotalBuilt}, diversity: {result.DiversityCount}, active: {result.ActiveCount}\n" +
            $"Chain level: {result.MaxChainLevel}\n" +
            $"Diversity x{result.DiversityFactor:0.00}, efficiency x{result.EfficiencyFactor:0.00}, chain x{result.ChainFactor:0.00}\n" +
            $"Year score: {result.YearScore}\n" +
            $"Run score: {ScoreManager.Instance.runScore}";
        continueButton.gameObject.SetActive(playerCanPayTaxes);

        if (!playerCanPayTaxes)
        {
            GameManager.Instance.ChangeState(GameState.EndGame);
            yield return new WaitUntil(() => false);
        }

        yield return new WaitUntil(() => choiceMade);
    }

    public void Continue()
    {
        choiceMade = true;
        panel.SetActive(false);
    }
}
