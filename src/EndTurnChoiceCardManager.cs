/*
 * Runs the end-of-turn card choice. The panel offers three random new building cards to add, three
 * random cards from the deck to remove, or a skip. ShowAndWait resets the state, clears both
 * containers, refills them, fades the panel in and then waits on choiceMade. Ok sets choiceMade at
 * once for a skip; otherwise the add or delete coroutine sets it when it finishes. Picking a card
 * and pressing skip cancel each other, and UpdateOKButtonState enables OK only when one of them is
 * chosen. While a choice resolves, both buttons are disabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndTurnChoiceCardManager : MonoBehaviour
{
    [Header("Reference")]
    [SerializeField] private Transform NewCardContainer;
    [SerializeField] private Transform DestroyCardContainer;
    [SerializeField] private GameObject Panel;
    [SerializeField] private Transform DeleteTarget;
    
    [Header("Prefab")]
    [SerializeField] public GameObject cardUIPrefab;
    
    [Header("Selected Card")]
    [SerializeField] private CardUI cardSelected;
    
    [Header("Button")]
    [SerializeField] private Button SkipButton;
    [SerializeField] private Button OKButton;
    private Color skipNormalColor;
    private bool skipButtonSelected;
    
    
    [Header("Wait coroutine")]
    bool choiceMade = false;
    /// <summary>
    /// This canvas group fades the panel and blocks input while the panel is hidden or fading.
    /// Awake, both fades and ShowAndWait all depend on it.
    /// </summary>
    CanvasGroup panelCg;
    
    public static EndTurnChoiceCardManager Instance { get; private set; }
    
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
        
        // The panel starts invisible and unclickable, and it must carry a CanvasGroup.
        panelCg = Panel.GetComponent<CanvasGroup>();
        panelCg.alpha = 0;
        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;
    }
    
    void Start()
    {
        // The normal color is cached so the skip button can lose its pressed tint when a card is
        // picked afterwards.
        skipNormalColor = SkipButton.colors.normalColor;
    }
    
    
    public IEnumerator ShowAndWait()
    {
        ResetChoiceState();
        Panel.SetActive(true);
        
        // These loops clear the cards left over from the previous showing before the new ones are
        // dealt.
        foreach (Transform child in NewCardContainer.transform)
        {
            Destroy(child.gameObject);
        }
        
        foreach (Transform child in DestroyCardContainer.transform)
        {
            Destroy(child.gameObject);
        }

        var colors = SkipButton.colors;
        SkipButton.targetGraphic.color = colors.normalColor;
        UpdateOKButtonState();
        GenerateNewCardList();
        GenerateDestroyCardList();
        
        
        yield return FadeInPanel();

        yield return new WaitUntil(() => choiceMade);
    }
    
    /// <summary>
    /// Input stays off until the 0.5 s fade-in completes.
    /// </summary>
    IEnumerator FadeInPanel()
    {
        Panel.SetActive(true);
        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;
        panelCg.alpha = 0f;

        yield return panelCg.DOFade(1f, 0.5f).SetEase(Ease.OutSine).WaitForCompletion();

        panelCg.interactable = true;
        panelCg.blocksRaycasts = true;
    }

    /// <summary>
    /// Input is cut first, then a 0.2 s fade runs. The choice state is reset and the panel
    /// deactivated only after the fade ends.
    /// </summary>
    IEnumerator FadeOutPanel()
    {
        panelCg.interactable = false;
        panelCg.blocksRaycasts = false;

        yield return panelCg.DOFade(0f, 0.2f).SetEase(Ease.InSine).WaitForCompletion();
        ResetChoiceState();
        Panel.SetActive(false);
    }
    
    public void GenerateNewCardList()
    {
        var buildings = new List<BuildingData>(BuildingDatabase.Instance.buildings);
        GameRng.Shuffle(buildings);

        // At most three cards are dealt, fewer if the database holds fewer buildings. The middle
        // one (index 1) is dealt face down but can still be picked; the others are face up.
        int count = 3;
        for (int i = 0; i < count && i < buildings.Count; i++)
        {
            // Each offered card is a new runtime ScriptableObject wrapping one building.
            var card = ScriptableObject.CreateInstance<CardBuildingResource>();
            card.Init(buildings[i]);

            GameObject obj = Instantiate(cardUIPrefab, NewCardContainer);

            obj.GetComponent<CardUI>().Populate(card);
            if (i == 1)
            {
                obj.GetComponent<CardUI>().ShowFaceDownSelectable();
            }
            else
            {
                obj.GetComponent<CardUI>().ShowFaceUp();
            }
        }
    }
    
    [ContextMenu("GenerateDestroyCardList")]
    public void GenerateDestroyCardList()
    {
        // The pool comes from GetAllCards(false, true), the same call the start-of-year panel
        // uses, and is shuffled so that up to three random cards are offered for removal.
        var allCards =DeckManager.Instance.GetAllCards(false, true);
            
        GameRng.Shuffle(allCards);

        Debug.Log("GenerateDestroyCardList");
        Debug.Log(allCards.Count);
        int count = 3;
        for (int i = 0; i < count && i < allCards.Count; i++)
        {
            GameObject obj = Instantiate(cardUIPrefab, DestroyCardContainer);
            obj.GetComponent<CardUI>().Populate(allCards[i]);
            obj.GetComponent<CardUI> ().ShowFaceUp();
        }
    }

    /// <summary>
    /// Picking a card replaces any previous selection and cancels a pending skip.
    /// </summary>
    public void ClickCard(CardUI cardUI)
    {
        if (cardSelected)
            cardSelected.SetUnselectedEndTurnUI();
        
        cardSelected = cardUI;
        cardSelected.SetSelectedEndTurnUI();

        SkipButton.targetGraphic.color = skipNormalColor;
        skipButtonSelected = false;
        
        UpdateOKButtonState();
    }

    /// <summary>
    /// Pressing skip tints the button with its pressed color and drops any selected card, so only
    /// one kind of choice is ever pending.
    /// </summary>
    public void SkipButtonClick()
    {
        Debug.Log("SkipButtonClick");
        var pressedColor = SkipButton.colors.pressedColor;
        SkipButton.targetGraphic.color = pressedColor;
        skipButtonSelected = true;

        if (cardSelected)
        {
            Debug.Log("delete de la carte selected");
            cardSelected.SetUnselectedEndTurnUI();
            cardSelected = null;
        }
        
        UpdateOKButtonState();
    }
    
    public void UpdateOKButtonState()
    {
        // Skip is off only while a choice resolves, and a card clicked then must not turn OK back on.
        OKButton.interactable = SkipButton.interactable && (skipButtonSelected || cardSelected != null);
    }

    /// <summary>
    /// The card details view is closed first. A skip ends the choice and fades out at once.
    /// Otherwise, the container holding the selected card decides the flow: offered cards are added
    /// and deck cards are deleted. With nothing selected, nothing happens.
    /// </summary>
    public void Ok()
    {
        CardDetails.Instance.Close();
        
        if (skipButtonSelected)
        {
            choiceMade = true;
            StartCoroutine(FadeOutPanel()); 
            return; 
        }
        
        if (cardSelected == null)
            return;
        
        if (cardSelected.transform.IsChildOf(NewCardContainer))
        {
            OKButton.interactable = false;
            SkipButton.interactable = false;
            StartCoroutine(ResolveAddFlow(cardSelected));
        }
        else if (cardSelected.transform.IsChildOf(DestroyCardContainer))
        {
            OKButton.interactable = false;
            SkipButton.interactable = false;
            StartCoroutine(ResolveDeleteFlow(cardSelected));
        }
        
    }

    /// <summary>
    /// A face-down pick is flipped and left visible for 0.5 s before it joins the deck. Afterwards
    /// the panel is deactivated directly, without FadeOutPanel. The next ShowAndWait resets the
    /// state and the alpha again.
    /// </summary>
    IEnumerator ResolveAddFlow(CardUI ui)
    {
        if (ui.State == VisualState.FaceDownSelectable)
        {
            yield return ui.AnimationFlip();
            yield return new WaitForSeconds(0.5f);
        }
        
        DeckManager.Instance.AddToDeck(ui.Card);
        ui.SendCardToDeckAnimation();
        yield return new WaitForSeconds(0.5f);
        DeckManager.Instance.UpdateNumberOfRemainingCardsDisplay();
        
        choiceMade = true; 
        Panel.SetActive(false);
    }

    // card flies to the delete target and fades, then is removed from its original pile
    IEnumerator ResolveDeleteFlow(CardUI ui)
    {
        CardUI targetCardUI = null;
        bool isTempClone = false;

        // 1) In hand? animate the actual card
        var inHand = DeckManager.Instance.handCards
            .FirstOrDefault(h => h && h.Card == ui.Card);

        if (inHand != null)
        {
            targetCardUI = inHand;
        }
        // 2) Else, find in a deck or discard and animate a temp clone
        else
        {
            // A card in the draw pile or the discard has no widget on screen. A clone is spawned
            // at that pile's position under the panel, animated, and destroyed after removal.
            if (DeckManager.Instance.deckCards.Contains(ui.Card))
            {
                var clone = Instantiate(
                    cardUIPrefab,
                    DeckManager.Instance.deckArea.position,
                    Quaternion.identity,
                    Panel.transform
                ).GetComponent<CardUI>();
                clone.Populate(ui.Card);
                clone.ShowFaceUp();
                targetCardUI = clone; 
                isTempClone = true;
            }
            else if (DeckManager.Instance.discardedCards.Contains(ui.Card))
            {
                var clone = Instantiate(
                    cardUIPrefab,
                    DeckManager.Instance.discardArea.position,
                    Quaternion.identity,
                    Panel.transform
                ).GetComponent<CardUI>();
                clone.Populate(ui.Card);
                clone.ShowFaceUp();
                targetCardUI = clone;
                isTempClone = true;
            }
        }

        // If the card is in none of the three piles, no animation plays, but the removal steps
        // still run.
        if (targetCardUI != null)
        {
            yield return targetCardUI.AnimateFlyToAndFade(DeleteTarget, 1f, 1.5f, 0.7f);
        }

        // The hand card is taken out of handCards before its object is destroyed, and then the
        // rest of the hand is laid out again.
        if (inHand != null)
        {
            DeckManager.Instance.handCards.Remove(inHand);
            Destroy(inHand.gameObject);
            DeckManager.Instance.RefreshandCardsPosition();
        }
        
        if (DeckManager.Instance.deckCards.Contains(ui.Card))
            DeckManager.Instance.deckCards.Remove(ui.Card);
        if (DeckManager.Instance.discardedCards.Contains(ui.Card))
            DeckManager.Instance.discardedCards.Remove(ui.Card);
        
        DeckManager.Instance.UpdateNumberOfRemainingCardsDisplay();
        if (isTempClone && targetCardUI != null)
            Destroy(targetCardUI.gameObject);
        
        // choiceMade is set before the fade-out, so a caller waiting in ShowAndWait can resume
        // while the panel is still fading.
        choiceMade = true;
        yield return FadeOutPanel();
    }
    
    /// <summary>
    /// Restores the buttons and clears the selection. It runs at the start of each showing and at
    /// the end of each fade-out.
    /// </summary>
    private void ResetChoiceState()
    {
        SkipButton.interactable = true; 
        OKButton.interactable = false;
        choiceMade = false;
        skipButtonSelected = false;
        cardSelected = null;
        
        var colors = SkipButton.colors;
        SkipButton.targetGraphic.color = colors.normalColor;
        UpdateOKButtonState();
    }
}
