/*
 * Drives the on-screen view of one card. Populate binds the card data and hides every child, and
 * ApplyState then picks which children and colors to show for the current face state. The pointer
 * handlers route clicks and hovers by the GameManager's current game state: in Idle, building
 * cards start placement and action cards issue commands; in deck views they show details or feed a
 * delete command; in EndTurnUI they report the selection to the choice manager. The DOTween
 * sequences move, flip, scale and sometimes destroy the card. Populate must run before any Show
 * call, because ApplyState reads Card; the draw and direct-to-hand animations store the hand
 * height that ResetYPosition later restores.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CardUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [Header("State")]
    [SerializeField] private VisualState state = VisualState.FaceDown;

    public float moveDuration = 0.5f;
    public float scaleUpDuration = 0.3f;
    public float scaleCardFactor = 2f;
    public CardBase Card;
    public VisualState State => state;
    /// <summary>
    /// Indexed by ResourceLevel minus one. Level 1 uses index 0, and a level of 0 or above Count
    /// leaves the outline as it is.
    /// </summary>
    public List<Color> rarityColors=new List<Color>();

    [Header("Reference")]
    public GameObject IconReference;
    public GameObject TextReference;
    public GameObject QuestionMarkReference;
    /// <summary>
    /// Awake fills this so the card always has a CanvasGroup. The flip and fade coroutines look
    /// their groups up again into locals.
    /// </summary>
    private CanvasGroup cg;

    [Header("Outline")]
    public Outline OutlineReference;

    [Header("Construction nodes")]
    public GameObject mainNode;
    public GameObject neighborNode;

    [Header("Internal Information")]
    private float originalY = 0;

    [Header("Selection")]
    [SerializeField] private bool selectedInEndTurn=false;

    private void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        if (cg == null) cg = gameObject.AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// Does not change state, so the card keeps its previous face until one of the Show methods is
    /// called. The question mark child is not hidden here.
    /// </summary>
    public void Populate(CardBase card)
    {
        Card=card;
        GetComponent<Image>().color=Constants.COLOR_BACK_CARD;
        TextReference.GetComponent<TextMeshProUGUI>().text = card.GetName();
        IconReference.GetComponent<Image>().sprite = card.GetIcon();
        TextReference.SetActive(false);
        IconReference.SetActive(false);
        mainNode.SetActive(false);
        neighborNode.SetActive(false);
        setBorderColor();
    }

    /// <summary>
    /// Only the first output resource sets the color. For example, level 2 with three colors gives
    /// rarityColors[1]. Cards without building data, and cards not face up, keep the current
    /// outline color.
    /// </summary>
    private void setBorderColor()
    {
        BuildingData bd = Card.GetBuildingData();
        if (bd != null && bd.outputResources != null && bd.outputResources.Length > 0&&state==VisualState.FaceUp)
        {
            int lvl = bd.outputResources[0].ResourceLevel;
            if (lvl > 0 && lvl <= rarityColors.Count)
                OutlineReference.effectColor = rarityColors[lvl - 1];
        }
    }

    [ContextMenu("Show FaceUp")]
    public void ShowFaceUp() => ApplyState(VisualState.FaceUp);

    [ContextMenu("Show FaceDown")]
    public void ShowFaceDown() => ApplyState(VisualState.FaceDown);

    [ContextMenu("Show FaceDownSelectable")]
    public void ShowFaceDownSelectable() => ApplyState(VisualState.FaceDownSelectable);

    /// <summary>
    /// Hides every optional child first, so each case below only has to turn on what it needs.
    /// state is assigned before setBorderColor runs so that the face-up check in that method sees
    /// the new state.
    /// </summary>
    private void ApplyState(VisualState newState)
    {
        state = newState;
        TextReference.SetActive(false);
        IconReference.SetActive(false);
        mainNode.SetActive(false);
        neighborNode.SetActive(false);
        QuestionMarkReference.SetActive(false);
        setBorderColor();
        switch (state)
        {
            case VisualState.FaceUp:
                // The rotation snaps back to identity here, so any animation that calls ShowFaceUp
                // partway through a turn has to set its own angle again afterwards.
                transform.rotation = Quaternion.Euler(Vector3.zero);
                GetComponent<Image>().color = Card.GetBackgroundColor();
                TextReference.SetActive(true);
                IconReference.SetActive(true);
                BuildingData bd = Card.GetBuildingData();
                if (bd != null)
                {
                    mainNode.SetActive(true);
                    // With exactly one allowed tile type, the allowedTileTypes value itself is the
                    // sprite key. With any other count, the generic TileType.All sprite is shown.
                    if (bd.CountAllowedTileTypes() == 1)
                        mainNode.GetComponent<Image>().sprite =
                            TileDatabase.Instance.tilesSprites[bd.allowedTileTypes];
                    else
                        mainNode.GetComponent<Image>().sprite = TileDatabase.Instance.tilesSprites[TileType.All];
                    // The neighbor icon appears only when exactly one neighbor type is required.
                    // In every other case it stays hidden from the reset above.
                    if (bd.CountRequiredNeighborTileType() == 1)
                    {
                        neighborNode.SetActive(true);
                        neighborNode.GetComponent<Image>().sprite =
                            TileDatabase.Instance.tilesSprites[bd.requiredNeighborTileType];
                    }
                }

                break;

            case VisualState.FaceDown:
                GetComponent<Image>().color=Constants.COLOR_BACK_CARD;
                break;
            // Differs from FaceDown only by the question mark, which marks the card as pickable.
            case VisualState.FaceDownSelectable:
                GetComponent<Image>().color=Constants.COLOR_BACK_CARD;
                QuestionMarkReference.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Moves the card back to the height of its hand slot, stored when it was sent to the hand.
    /// </summary>
    public void ResetYPosition()
    {
        transform.position = new Vector3(transform.position.x, originalY, transform.position.z);
    }

    /// <summary>
    /// Hand cards are blocked only during EndTurnUI; cards outside the hand area still pass through
    /// to the handlers. Buttons other than left and right are ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Prevent selecting cards in hand during EndTurnUI
        if (GameManager.Instance.gameState == GameState.EndTurnUI && transform.IsChildOf(DeckManager.Instance.handArea))
            return;

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            LeftClick();
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            RightClick();
        }
    }

    public void LeftClick()
    {
        Debug.Log("LeftClick");
        // Clicking any card other than a house while a tile move is pending cancels back to Idle.
        // The switch below reads gameState afresh after this call.
        if (Card.cardType != CardBase.CardType.BuildingHouse && GameManager.Instance.gameState == GameState.ActionMoveTile)
        {
            GameManager.Instance.ChangeState(GameState.Idle);
        }

        switch (GameManager.Instance.gameState)
        {
            case GameState.ViewDeck:
                LeftClick_HandleViewDeck();
                break;
            // Merchant clicks share the deck-view handling: a pending delete command, then the
            // details panel.
            case GameState.MerchantUI:
                LeftClick_HandleViewDeck();
                break;
            case GameState.Idle:
                // Run as a coroutine because the action branch waits for an on-screen message to
                // finish.
                StartCoroutine(LeftCLick_HandleIdle());
                break;
            case GameState.EndTurnUI:
                LeftClick_HandleEndTurn();
                break;
            
        }
        
        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The hover grows the card to 1.08 only in these three states, and only for face-up or
        // selectable cards; plain face-down cards do not react.
        if (!(GameManager.Instance.gameState == GameState.Idle ||
              GameManager.Instance.gameState == GameState.EndTurnUI ||
              GameManager.Instance.gameState == GameState.BeginYearUI))
        {
            return;
        }

        switch (state)
        {
            case VisualState.FaceUp:
                transform.DOScale(1.08f, 0.1f).SetEase(Ease.OutSine);
                Hover();
                break;
            case VisualState.FaceDownSelectable:
                transform.DOScale(1.08f, 0.1f).SetEase(Ease.OutSine);
                break;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (GameManager.Instance.gameState != GameState.Idle && GameManager.Instance.gameState != GameState.EndTurnUI &&
            GameManager.Instance.gameState != GameState.BeginYearUI)
        {
            return;
        }

        // A card selected in the end-turn choice keeps its enlarged scale until
        // SetUnselectedEndTurnUI clears the flag.
        if (state == VisualState.FaceUp || state == VisualState.FaceDownSelectable)
        {
            if (!selectedInEndTurn)
            {
                transform.DOScale(1f, 0.1f).SetEase(Ease.OutSine);
            }
        }
    }

    /// <summary>
    /// The details panel appears in any of these four states. When called from OnPointerEnter, the
    /// MerchantUI branch is not reached, because that handler returns early outside the other three
    /// states.
    /// </summary>
    public void Hover()
    {
        if (GameManager.Instance.gameState == GameState.Idle)
        {
            CardDetails.Instance.Generate(Card);
        }

        if (GameManager.Instance.gameState == GameState.MerchantUI)
        {
            CardDetails.Instance.Generate(Card);
        }

        if (GameManager.Instance.gameState == GameState.EndTurnUI)
        {
            CardDetails.Instance.Generate(Card);
        }

        if (GameManager.Instance.gameState == GameState.BeginYearUI)
        {
            CardDetails.Instance.Generate(Card);
        }
    }

    /// <summary>
    /// Both building types record this card as the selected one on MapClickHandler before passing
    /// their building data to DeckManager. Action cards are matched on their technical name, and an
    /// unmatched name does nothing.
    /// </summary>
    public IEnumerator LeftCLick_HandleIdle()
    {
        Debug.Log("LeftCLick_HandleIdle");
        switch (Card.cardType)
        {
            case CardBase.CardType.BuildingHouse:
                CardBuildingHouse cardBuilding = Card as CardBuildingHouse;
                MapClickHandler.Instance.cardSelected = this;
                DeckManager.Instance.SelectBuildingToBuild(cardBuilding.GetBuildingData());
                CardDetails.Instance.Generate(cardBuilding);
                break;
            case CardBase.CardType.BuildingResource:
                CardBuildingResource cardBuildingResource = Card as CardBuildingResource;
                MapClickHandler.Instance.cardSelected = this;
                DeckManager.Instance.SelectBuildingToBuild(cardBuildingResource.GetBuildingData());
                CardDetails.Instance.Generate(cardBuildingResource);
                break;
            case CardBase.CardType.Action:
                Debug.Log("HandleIdle Action");
                CardAction cardAction = Card as CardAction;
                switch (cardAction.actionData.actionTechnicalName)
                {
                    case "switchTiles":
                        ActionManager.Instance.SetCommand(new MoveTile());
                        GameManager.Instance.ChangeState(GameState.ActionMoveTile);
                        // The command and the new game state are set before the card is removed
                        // from the hand, and the card's own data was already handed over.
                        DeckManager.Instance.DestroyACardFromHand(this);

                        break;
                    case "NextCardAddToDeckIsAddToHand":
                        ActionManager.Instance.SetCommand(new NextCardAddToDeckIsAddToHandCommand());
                        DeckManager.Instance.DestroyACardFromHand(this);
                        // Waits for the three-second message, so the coroutine ends only after the
                        // text has been shown.
                        yield return
                            GameManager.Instance.DisplayMainText(
                                "The next card you add to your deck will be added directly to your hand.",
                                Color.black, 3f);
                        break;
                }
                break;
        }

    }

    /// <summary>
    /// When a DeleteCardFromDeck command is pending, this card becomes its target, runs at once,
    /// and the deck view closes. The details panel is still generated afterwards.
    /// </summary>
    public void LeftClick_HandleViewDeck()
    {
        if (ActionManager.Instance.GetCurrentCommand() is DeleteCardFromDeck c)
        {
            c.Init(Card,gameObject);
            c.Execute();
            DeckManager.Instance.HideDeckUi();
        }
        switch (Card.cardType)
        {
            case CardBase.CardType.BuildingHouse:
                CardBuildingHouse cardBuilding = Card as CardBuildingHouse;
                CardDetails.Instance.Generate(cardBuilding);
                break;
            case CardBase.CardType.BuildingResource:
                CardBuildingResource cardBuildingResource = Card as CardBuildingResource;
                CardDetails.Instance.Generate(cardBuildingResource);
                break;
            case CardBase.CardType.Action:
                CardAction cardAction = Card as CardAction;
                CardDetails.Instance.Generate(cardAction);
                break;
        }
    }

    /// <summary>
    /// Toggles the discard mark, except in EndTurnUI, ViewDeck and AddACardToDeck. An idle card
    /// rises 10 units, gets a red outline and becomes toDiscard; a second click lowers it by 10 and
    /// returns it to idle.
    /// </summary>
    public void RightClick()
    {
        if(GameManager.Instance.gameState == GameState.EndTurnUI)
            return;
        if (GameManager.Instance.gameState != GameState.ViewDeck &&
            GameManager.Instance.gameState != GameState.AddACardToDeck)
        {
            // States other than idle and toDiscard are left unchanged.
            if (Card.cardState == CardBase.CardState.toDiscard)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y - 10,
                    transform.position.z);
                // Swaps the red for the rarity color. It changes nothing when the card is not face
                // up or its level has no color.
                setBorderColor();
                Card.cardState = CardBase.CardState.idle;
            }
            else if (Card.cardState == CardBase.CardState.idle)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + 10,
                    transform.position.z);
                OutlineReference.effectColor = Color.red;
                Card.cardState = CardBase.CardState.toDiscard;
            }
        }
    }

    /// <summary>
    /// Stores the hand height first, for ResetYPosition. In the first stage the move, the scale-up
    /// and the turn to zero rotation run together. With the defaults, that stage lasts max(0.5,
    /// 0.3, 0.5) = 0.5 s; after the 0.3 s pause and the 0.5 s trip to the hand, the whole draw
    /// takes 1.3 s.
    /// </summary>
    public void DrawCardAnimation(Vector3 scaleUpPosition,Vector3 handArea)
    {
        originalY = handArea.y;
        Sequence sequence = DOTween.Sequence();

        sequence.Append(transform.DOMove(scaleUpPosition, moveDuration).SetEase(Ease.OutCubic));

        sequence.Join(transform.DOScale(scaleCardFactor, scaleUpDuration).SetEase(Ease.InOutSine));

        sequence.Join(transform.DORotate(new Vector3(0, 0, 0), 0.5f, RotateMode.Fast).SetEase(Ease.InOutSine).OnUpdate(
            () =>
            {
                // This check runs on every update once the Y angle is under 45 degrees, so
                // ShowFaceUp is applied repeatedly and not just once.
                if (transform.eulerAngles.y < 45)
                {
                    ShowFaceUp();
                }
            }));
        sequence.AppendInterval(0.3f);
        sequence.Append(transform.DOMove(handArea, 0.5f, false).SetEase(Ease.InOutQuad));
        sequence.Join(transform.DOScale(1f, scaleUpDuration).SetEase(Ease.InOutSine));
    }

    /// <summary>
    /// Turns the outline off so the discard red or the rarity color does not show in flight. All
    /// three tweens are joined from time 0 and run in parallel. The face switches to the back at
    /// half the duration, 0.25 s with the default, when the card is edge-on. The GameObject is
    /// destroyed on completion, so nothing may use this CardUI afterwards.
    /// </summary>
    public void SendCardToDeckAnimation(float flipDuration = 0.5f)
    {
        if (OutlineReference)
            OutlineReference.enabled = false;

        Sequence seq = DOTween.Sequence();

        seq.Join(transform.DOMove(DeckManager.Instance.deckArea.position, flipDuration, false).SetEase(Ease.InOutQuad));
        seq.Join(transform.DORotate(new Vector3(0, -180, 0), flipDuration, RotateMode.Fast)
            .SetEase(Ease.InOutSine));
        seq.InsertCallback(flipDuration / 2f, () => { ShowFaceDown(); });
        seq.Join(transform.DOScale(0.8f, flipDuration).SetEase(Ease.InOutSine));

        seq.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Same flight as SendCardToDeckAnimation, but it ends at the discard area, and the object is
    /// likewise destroyed at the end.
    /// </summary>
    public void SendCardToDiscardAnimation(float flipDuration = 0.5f)
    {
        if (OutlineReference)
            OutlineReference.enabled = false;

        Sequence seq = DOTween.Sequence();

        seq.Join(transform.DOMove(DeckManager.Instance.discardArea.position, flipDuration, false)
            .SetEase(Ease.InOutQuad));
        seq.Join(transform.DORotate(new Vector3(0, -180, 0), flipDuration, RotateMode.Fast)
            .SetEase(Ease.InOutSine));
        seq.InsertCallback(flipDuration / 2f, () => { ShowFaceDown(); });
        seq.Join(transform.DOScale(0.8f, flipDuration).SetEase(Ease.InOutSine));

        seq.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// With the default 0.5 s, each quarter turn lasts 0.25 s. A visible question mark first fades
    /// out over 0.08 s, making the total 0.58 s. The face is swapped only at 90 degrees, where the
    /// card is edge-on and the change cannot be seen.
    /// </summary>
    public IEnumerator AnimationFlip(float duration = 0.5f)
    {
        float half = duration * 0.5f;

        if (QuestionMarkReference != null && QuestionMarkReference.activeSelf)
        {
            CanvasGroup cg = QuestionMarkReference.GetComponent<CanvasGroup>();
            if (cg == null) cg = QuestionMarkReference.AddComponent<CanvasGroup>();
            cg.alpha = 1f;
            yield return cg.DOFade(0f, 0.08f).WaitForCompletion();
            QuestionMarkReference.SetActive(false);
        }

        // 0 Forward
        transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        yield return transform.DOLocalRotate(new Vector3(0f, 90f, 0f), half).SetEase(Ease.InOutSine).WaitForCompletion();

        ShowFaceUp();
        // ShowFaceUp resets the rotation, so the card is set edge-on again for the second turn.
        transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        yield return transform.DOLocalRotate(new Vector3(0f, 0f, 0f), half).SetEase(Ease.InOutSine).WaitForCompletion();
    }

    /// <summary>
    /// Records the hand height like DrawCardAnimation, but has no flip and no pause. The face state
    /// is left as it was.
    /// </summary>
    public void AddACardDirectToHandAnimation(Vector3 pointB)
    {
        originalY = pointB.y;
        Sequence sequence = DOTween.Sequence();

        sequence.Append(transform.DOMove(pointB, moveDuration).SetEase(Ease.OutCubic));

        sequence.Join(transform.DOScale(1f, scaleUpDuration).SetEase(Ease.InOutSine));
        
    }
    /// <summary>
    /// The move and the scale run together, and the fade is appended after them. With the defaults
    /// this takes 0.35 + 0.2 = 0.55 s. The object is not destroyed and its alpha is left at 0.
    /// </summary>
    public IEnumerator AnimateFlyToAndFade(Transform target, float moveDur = 0.35f, float scaleAtEnd = 1.2f, float fadeDur = 0.2f)
    {
        var cg = GetComponent<CanvasGroup>();
        if (cg == null) cg = gameObject.AddComponent<CanvasGroup>();
        cg.alpha = 1f;

        var seq = DOTween.Sequence();
        seq.Join(transform.DOMove(target.position, moveDur).SetEase(Ease.OutCubic));
        seq.Join(transform.DOScale(scaleAtEnd, moveDur).SetEase(Ease.OutSine));
        seq.Append(cg.DOFade(0f, fadeDur));

        yield return seq.WaitForCompletion();
    }

    /// <summary>
    /// Does not update originalY, so ResetYPosition still returns the card to its last stored hand
    /// height.
    /// </summary>
    public void Move(Vector3 pointB)
    {
        transform.DOMove(pointB, moveDuration).SetEase(Ease.OutCubic);
    }

    /// <summary>
    /// The card is marked as selected before the manager is told, so its enlarged scale survives
    /// the pointer leaving.
    /// </summary>
    public void LeftClick_HandleEndTurn()
    {
        SetSelectedEndTurnUI();
        EndTurnChoiceCardManager.Instance.ClickCard(this);
    }

    public void SetSelectedEndTurnUI()
    {
        selectedInEndTurn=true;
        transform.DOScale(1.08f, 0.1f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Clearing the flag lets OnPointerExit shrink the card again on later hovers.
    /// </summary>
    public void SetUnselectedEndTurnUI()
    {
        selectedInEndTurn=false;
        transform.DOScale(1f, 0.1f).SetEase(Ease.OutSine);
    }
}
