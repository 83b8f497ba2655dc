using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Holds the game state and the gold, shows the main text, and starts the game.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public GameState gameState = GameState.Idle;

    public int maximumNumbersOfCardsInHand = 7;

    public bool BUILD_showFirstBeginYear = true;

    /// <summary>
    /// Changes must go through the Gold property so OnGoldChanged fires.
    /// </summary>
    public int gold;
    public int Gold
    {
        get { return gold; }
        set
        {
            if (gold != value)
            {
                gold = value;
                OnGoldChanged?.Invoke(gold);
            }
        }
    }

    public event Action<int> OnGoldChanged;

    [Header("Main text")]
    [SerializeField] private TextMeshProUGUI mainText;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void Start()
    {
        StartCoroutine(TurnManager.Instance.BeginGame());
    }

    public void ChangeState(GameState newState)
    {
        gameState = newState;
        Debug.Log($"ChangeState {newState}");
    }

    /// <summary>
    /// The text is hidden by a delayed call rather than after the wait, so it goes away even when
    /// the coroutine waiting on it is stopped.
    /// </summary>
    public IEnumerator DisplayMainText(string text, Color color, float duration)
    {
        mainText.text = text;
        mainText.color = color;
        mainText.gameObject.SetActive(true);
        DOVirtual.DelayedCall(duration, () => mainText.gameObject.SetActive(false));
        yield return new WaitForSeconds(duration);
    }
}
