/*
 * Runs the start-of-year screen as a coroutine that callers yield on. It shows the year and the
 * tax goal, flips the cards carried over from the last deck one after another, and displays the
 * carried action charges. It then waits until Continue sets choiceMade. Continue hides the panel
 * and destroys the card widgets, so the next showing starts with an empty container. A single
 * instance is kept through the static Instance, and duplicates destroy themselves.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A negative execution order makes this Awake run before the Awake of scripts at the default
/// order, so Instance is already assigned for them.
/// </summary>
[DefaultExecutionOrder(-300)]
public class BeginYearPanelManager : MonoBehaviour
{
    
    [SerializeField] private Transform cardCarriedOverContainer;
    [SerializeField] private GameObject cardUIPrefab;

    [Header("Reference")] 
    public GameObject panel;
    public GameObject gainANewHouse;
    public TextMeshProUGUI yearText;
    public TextMeshProUGUI taxOfTheYearText;
    
    [Header("Charges carried")]
    [SerializeField] private ActionChargesSimpleDisplay actionCarriedReroll;
    [SerializeField] private ActionChargesSimpleDisplay actionCarriedMove;
    [SerializeField] private ActionChargesSimpleDisplay actionCarriedEmpower;
    [SerializeField] private ActionChargesSimpleDisplay actionCarriedEmpowerPlusPlus;
    
    public Button continueButton;
    private bool choiceMade = false;

    public static BeginYearPanelManager Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public IEnumerator ShowAndWait()
    {
        // Continue stays disabled until the flips have been started and the charges written.
        continueButton.interactable = false;
        panel.SetActive(true);
        choiceMade = false;
        gainANewHouse.SetActive(false);

        int year = TurnManager.Instance.year;
        yearText.text = $"Year {year}";
        taxOfTheYearText.text = $"Yearly Tax Goal: {TurnManager.Instance.Taxes}G. The King awaits his due before the year ends";
        // The house-gain notice appears only from year 2 on.
        if (year > 1)
        {
            gainANewHouse.SetActive(true);
        }
        
        List<GameObject> spawnedCards = new List<GameObject>();
        var cardsInLastDeck = DeckManager.Instance.GetAllCards(false, true);
        
        for (int i = 0; i < cardsInLastDeck.Count; i++)
        {
            var card = Instantiate(cardUIPrefab, cardCarriedOverContainer);
            card.GetComponent<CardUI>().Populate(cardsInLastDeck[i]);
            card.GetComponent<CardUI>().ShowFaceDown();
            spawnedCards.Add(card);
        }

        // Each flip is started without waiting for it to finish, so the flips overlap. With 5
        // cards, the last flip starts 0.8 s after the first and the charges are filled 1.0 s in.
        for (int i = 0; i < spawnedCards.Count; i++)
        {
            StartCoroutine(spawnedCards[i].GetComponent<CardUI>().AnimationFlip());
            yield return new WaitForSeconds(0.2f);
        }
        
        // A key missing from the registry leaves that display's text unchanged.
        if (ActionButtonUi.Registry.TryGetValue("rerolltile", out var reroll))
            actionCarriedReroll.text.text = $"{reroll.GetCharges()}";
        
        if (ActionButtonUi.Registry.TryGetValue("movetile", out var move))
            actionCarriedMove.text.text = $"{move.GetCharges()}";

        if (ActionButtonUi.Registry.TryGetValue("empowertilewithcurse", out var empower))
            actionCarriedEmpower.text.text = $"{empower.GetCharges()}";

        if (ActionButtonUi.Registry.TryGetValue("empowertileonly", out var empowerplus))
            actionCarriedEmpowerPlusPlus.text.text = $"{empowerplus.GetCharges()}";
        
       
        
        continueButton.interactable = true;

        yield return new WaitUntil(() => choiceMade);
    }

    public void Continue()
    {
        choiceMade = true;
        panel.SetActive(false);

        foreach (Transform carriedOverCardsInPanel in cardCarriedOverContainer)
        {
            Destroy(carriedOverCardsInPanel.gameObject);
        }
    }
}
