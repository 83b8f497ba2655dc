/*
 * Assembles the game in code and runs it. Main gives Build to Player.Load, then passes the
 * console's input and output to Player.Run. Build creates prefabs and data first, then the
 * managers, the camera and tilemap, and last the canvas with its panels. It fills each component's
 * references either through public fields or through Inspector.Set, which names a private
 * serialized field by a string. The private helpers each make one kind of object under a parent,
 * and the Build helpers assemble one panel and its manager each.
 */
using System;
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds what the Unity scene and its assets held, wired as the scripts expect, and
/// plays it in the stand-in's player with its console.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Build is passed as a delegate, not called here, so Player.Load decides when the objects are
    /// built.
    /// </summary>
    static void Main()
    {
        Player.Load(Build);
        Player.Run(Console.In, Console.Out);
    }

    /// <summary>
    /// Order matters wherever one object is handed to another. Data and prefabs come before the
    /// databases and managers that take them, and the card prefab comes before DeckManager and the
    /// panels that use it.
    /// </summary>
    public static void Build()
    {
        // ===== Assets =====
        var resourceBuildingPrefab = CreateBuildingPrefab("ResourceBuilding", typeof(ResourceBuilding), typeof(ResourceBuildingClickCycler));
        // The house prefab gets a hidden GoldGain text as a child. HouseBuilding turns it on for
        // one second while it pays out gold and never shows it otherwise.
        var housePrefab = CreateBuildingPrefab("House", typeof(HouseBuilding));
        var goldGain = new GameObject("GoldGain", typeof(TextMeshPro));
        goldGain.transform.SetParent(housePrefab.transform, false);
        goldGain.SetActive(false);
        // The string must match HouseBuilding's private goldGainText field; renaming the field
        // means changing this string too.
        Inspector.Set(housePrefab.GetComponent<HouseBuilding>(), "goldGainText", goldGain.GetComponent<TextMeshPro>());

        // Resources come first because CreateBuildings resolves every input and output among them
        // by name. Both lists go to their databases further down.
        var resources = GameData.CreateResources();
        var buildings = GameData.CreateBuildings(resources, resourceBuildingPrefab);
        // tileSprites comes back through the out parameter and goes to TileDatabase, while tiles
        // goes to MapManager.
        var tiles = GameData.CreateTiles(out var tileSprites);

        // Card serves the hand, the deck view and the year and turn panels. ShopCard is the
        // merchant's version with a Buy button.
        var cardPrefab = CreateCardPrefab("Card");
        var shopCardPrefab = CreateCardPrefab("ShopCard");
        // The component is added while this call's arguments are evaluated, so the GetComponent on
        // the next line finds it.
        var buyButton = CreateButton("Buy", shopCardPrefab.transform, "Buy", shopCardPrefab.AddComponent<CardUIBuyButton>(), "Buy");
        shopCardPrefab.GetComponent<CardUIBuyButton>().buyButton = buyButton.gameObject;

        // ===== Managers =====
        var turnManager = CreateManager<TurnManager>("TurnManager");
        // A year is five resource-building turns and then a taxes turn; CalendarUI draws one cell
        // for each entry.
        turnManager.turns = new List<TurnType>
        {
            TurnType.ResourceBuilding, TurnType.ResourceBuilding, TurnType.ResourceBuilding,
            TurnType.ResourceBuilding, TurnType.ResourceBuilding, TurnType.Taxes
        };
        // GameManager must exist before the canvas code below sets its mainText.
        var gameManager = CreateManager<GameManager>("GameManager");
        CreateManager<ActionManager>("ActionManager");
        var deckManager = CreateManager<DeckManager>("DeckManager");
        CreateManager<MapClickHandler>("MapClickHandler");
        CreateManager<ScoreManager>("ScoreManager");
        var buildingDatabase = CreateManager<BuildingDatabase>("BuildingDatabase");
        buildingDatabase.buildings = buildings;
        // The house is stored apart from the buildings list. The All buildings panel further down
        // walks only that list, so it does not show the house.
        buildingDatabase.house = GameData.CreateHouse(housePrefab);
        CreateManager<ResourceDatabase>("ResourceDatabase").resources = resources;
        CreateManager<ActionDatabase>("ActionDatabase").actions = GameData.CreateActions();
        CreateManager<TileDatabase>("TileDatabase").tilesSprites = tileSprites;
        // These three managers are created with nothing set on them.
        CreateManager<ResourceBuildingDatabase>("ResourceBuildingDatabase");
        CreateManager<GameAnalyticsManager>("GameAnalyticsManager");
        CreateManager<EventSystem>("EventSystem");

        // All six advisor behaviours share one object. The factory's list is filled from
        // GetComponents, so a behaviour type added to this constructor reaches the factory without
        // further wiring.
        var advisorBehaviors = new GameObject("AdvisorBehaviors", typeof(AdvisorBehaviorFactory), typeof(CartographerBehavior),
            typeof(GeomancerBehavior), typeof(MerchantBehavior), typeof(PyrotechnicianBehavior), typeof(RoyalBankerBehavior), typeof(WitchBehavior));
        Inspector.Set(advisorBehaviors.GetComponent<AdvisorBehaviorFactory>(), "advisorBehaviors",
            new List<AdvisorBehavior>(advisorBehaviors.GetComponents<AdvisorBehavior>()));

        // ===== World =====
        var cameraObject = new GameObject("Main Camera", typeof(Camera), typeof(CameraController)) { tag = "MainCamera" };
        // At z -10 the camera looks at the tilemap, which stays at z 0. An orthographicSize of 10
        // is half the view's height, so 20 world units show vertically.
        cameraObject.transform.position = new Vector3(4f, 4f, -10f);
        var mainCamera = cameraObject.GetComponent<Camera>();
        mainCamera.orthographicSize = 10f;
        // The controller is given the camera directly rather than finding it.
        cameraObject.GetComponent<CameraController>().cam = mainCamera;

        var grid = new GameObject("Grid");
        // The Tilemap sits under a Grid object; MapManager gets the tilemap and, by field name,
        // the terrain tiles from GameData.
        var tilemap = new GameObject("Tilemap", typeof(Tilemap)).GetComponent<Tilemap>();
        tilemap.transform.SetParent(grid.transform, false);
        var mapManager = CreateManager<MapManager>("MapManager");
        mapManager.tilemap = tilemap;
        Inspector.Set(mapManager, "tiles", tiles);

        // The preview is a loose Image with MousePreviewBuilding. It stays hidden until
        // DeckManager.SelectBuildingToBuild gets a non-null building.
        var buildingPreview = new GameObject("BuildingPreview", typeof(Image), typeof(MousePreviewBuilding));
        buildingPreview.SetActive(false);

        // ===== Canvas =====
        var canvas = CreateUI("Canvas", null, typeof(Canvas), typeof(CanvasManager)).transform;
        // CanvasManager is handed the Canvas on its own object.
        canvas.GetComponent<CanvasManager>().MainCanvas = canvas.GetComponent<Canvas>();

        var mainText = CreateText("MainText", canvas, "");
        // The main text starts hidden; GameManager.DisplayMainText shows it, and a delayed call
        // hides it again.
        mainText.gameObject.SetActive(false);
        Inspector.Set(gameManager, "mainText", mainText);

        var tooltipManager = CreateUI("Tooltip", canvas, typeof(SimpleTooltipManager)).GetComponent<SimpleTooltipManager>();
        // The tooltip panel is created hidden, like every panel from CreatePanel, and its text is
        // a child of it.
        var tooltipPanel = CreatePanel("TooltipPanel", tooltipManager.transform);
        Inspector.Set(tooltipManager, "tooltipPanel", tooltipPanel);
        Inspector.Set(tooltipManager, "tooltipText", CreateText("Text", tooltipPanel.transform, ""));

        // The gold bar and the calendar are built by the helpers further down, directly under the
        // canvas.
        BuildGoldUI(canvas);
        BuildCalendar(canvas);

        // Hand, deck and discard
        var hand = CreateUI("Hand", canvas);
        // Cards are laid out to the right of the hand's position, 120 units apart with
        // DeckManager's default spacing, so a seventh card lands 720 units right of the first.
        hand.transform.localPosition = new Vector3(-400f, -450f, 0f);
        var deckButton = CreateButton("Deck", canvas, "Deck", null, null);
        deckButton.transform.localPosition = new Vector3(-850f, -450f, 0f);
        // The deck view opens only from Idle. DisplayCardCollection then switches to ViewDeck, so
        // a second click, or a click during an action, does nothing.
        deckButton.onClick.AddListener(() =>
        {
            if (GameManager.Instance.gameState == GameState.Idle)
                DeckManager.Instance.DisplayCardCollection(DeckManager.Instance.deckCards, "Deck");
        });
        // The deck and discard counts are a child of the deck button and show only while the
        // pointer is over it.
        var remainingCards = CreateText("RemainingCards", deckButton.transform, "");
        remainingCards.gameObject.SetActive(false);
        var hoverEffect = deckButton.gameObject.AddComponent<HoverEffect>();
        hoverEffect.elementToShow = remainingCards.gameObject;
        // PointerEnter and PointerExit entries route the button's hover events to HoverEffect,
        // which is given the counts text as elementToShow.
        var trigger = deckButton.gameObject.AddComponent<EventTrigger>();
        var enter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        enter.callback.AddListener(hoverEffect.OnPointerEnter);
        var exit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
        exit.callback.AddListener(hoverEffect.OnPointerExit);
        trigger.triggers.Add(enter);
        trigger.triggers.Add(exit);
        // The discard pile is only an image; DeckManager animates discarded cards toward it
        // through discardArea.
        var discard = CreateImage("Discard", canvas, "Discard");
        discard.transform.localPosition = new Vector3(850f, -450f, 0f);
        CreateUI("HandCounter", canvas, typeof(TextMeshProUGUI), typeof(HandCounter));

        // DeckManager spawns drawn cards at deckArea's position and lines them up from handArea's
        // position, so these transforms decide where cards appear and land.
        deckManager.handArea = hand.transform;
        deckManager.deckArea = deckButton.transform;
        deckManager.discardArea = discard.transform;
        Inspector.Set(deckManager, "cardUIPrefab", cardPrefab);
        // remainingCardsText is the hover text made above, so the counts it writes are seen only
        // when hovering over the deck.
        Inspector.Set(deckManager, "remainingCardsText", remainingCards);
        Inspector.Set(deckManager, "buildingPreview", buildingPreview.GetComponent<Image>());

        // End turn and the action buttons
        var endTurn = CreateButton("EndTurn", canvas, "End turn", turnManager, "EndTurn");
        // The button's On Click calls TurnManager.EndTurn; the tooltip and outline components are
        // only added to it here.
        endTurn.gameObject.AddComponent<EndTurnToolTip>();
        endTurn.gameObject.AddComponent<ButtonOutlineHighlight>();

        var actionButtons = CreateUI("ActionButtons", canvas).transform;
        // Each action button is configured by field name: the command's type name, the state it
        // needs (Idle for all four), the state it enters, and its starting charges. Reroll tile
        // starts with 2 charges and the others with 1.
        CreateActionButton(actionButtons, "Reroll tile", "RerollTile", GameState.ActionReroll, 2, "Give a tile without a building another terrain.");
        CreateActionButton(actionButtons, "Move tile", "MoveTile", GameState.ActionMoveTile, 1, "Swap two tiles, with what stands on them.");
        // Both empower buttons lead to ActionEmpower, and only the command name tells them apart.
        // EmpowerTileWithCurse derives from MakeWitchPact.
        CreateActionButton(actionButtons, "Empower with curse", "EmpowerTileWithCurse", GameState.ActionEmpower, 1, "Empower a tile; another tile is cursed.");
        CreateActionButton(actionButtons, "Empower tile", "EmpowerTileOnly", GameState.ActionEmpower, 1, "Empower a tile.");

        // Advisors and card details are built by helpers further down.
        BuildAdvisors(canvas);
        BuildCardDetails(canvas);

        // All buildings
        var allBuildings = CreateUI("AllBuildings", canvas, typeof(AllBuildingsPanelManager)).GetComponent<AllBuildingsPanelManager>();
        // The button calls Display on the manager, and Close calls Hide.
        CreateButton("AllBuildingsButton", allBuildings.transform, "All buildings", allBuildings, "Display");
        // The panel fills the screen and starts hidden.
        allBuildings.panel = CreatePanel("AllBuildingsPanel", allBuildings.transform, true);
        // One line per building, from the description GameData composed, such as "Mill: Built on
        // Prairie. Needs Wheat. Makes Flour."
        foreach (var building in buildings)
            CreateText(building.buildingName, allBuildings.panel.transform, $"{building.buildingName}: {building.description}");
        CreateButton("Close", allBuildings.panel.transform, "Close", allBuildings, "Hide");

        // The deck view, drawn over the hand, End turn and the action buttons
        var deckView = CreatePanel("DeckView", canvas, true);
        var deckViewCards = CreateUI("Cards", deckView.transform);
        // Close calls HideDeckUi, which cancels a pending DeleteCardFromDeck before hiding the
        // view and returning to Idle.
        CreateButton("Close", deckView.transform, "Close", deckManager, "HideDeckUi");
        Inspector.Set(deckManager, "deckViewPanel", deckView);
        Inspector.Set(deckManager, "deckViewTitle", CreateText("Title", deckView.transform, ""));
        // DisplayCardCollection empties this container and refills it with face-up cards each time
        // it opens.
        Inspector.Set(deckManager, "deckViewContainer", deckViewCards.transform);

        // These panels are made after the deck view, so as later siblings under the canvas they
        // are drawn over it.
        BuildEndTurnChoice(canvas, cardPrefab);
        BuildBeginYear(canvas, cardPrefab);
        BuildEndYear(canvas);

        // Merchant
        var merchant = CreateUI("Merchant", canvas, typeof(MerchantUI)).GetComponent<MerchantUI>();
        // The shop fills the screen and starts hidden, and the merchant fills ShopCards with the
        // Buy-button card prefab.
        var shop = CreatePanel("Shop", merchant.transform, true);
        merchant.cardUIPrefab = shopCardPrefab;
        merchant.cardToBuyPanel = CreateUI("ShopCards", shop.transform);
        // The Reroll and Exit buttons call the merchant's methods of the same names.
        CreateButton("Reroll", shop.transform, "Reroll (10 G)", merchant, "Reroll");
        CreateButton("Exit", shop.transform, "Exit", merchant, "Exit");
    }

    /// <summary>
    /// The component is added as the GameObject is constructed, so it can be configured at once.
    /// </summary>
    private static T CreateManager<T>(string name) where T : Component
    {
        return new GameObject(name, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// RectTransform goes first so the object is a UI element from the start. SetParent with
    /// worldPositionStays false keeps the local layout instead of the world position.
    /// </summary>
    private static GameObject CreateUI(string name, Transform parent, params Type[] components)
    {
        var types = new List<Type> { typeof(RectTransform) };
        types.AddRange(components);
        var go = new GameObject(name, types.ToArray());
        go.transform.SetParent(parent, false);
        return go;
    }

    private static TextMeshProUGUI CreateText(string name, Transform parent, string text)
    {
        var label = CreateUI(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Image CreateImage(string name, Transform parent, string sprite = null)
    {
        var image = CreateUI(name, parent, typeof(Image)).GetComponent<Image>();
        // With no sprite name the image keeps no sprite, as the card's Icon and node images do
        // until something fills them.
        if (sprite != null) image.sprite = Assets.Sprite(sprite);
        return image;
    }

    /// <summary>
    /// A panel, hidden until its manager shows it; one that fills the screen is stretched over
    /// the canvas and takes the pointer from all that is drawn before it.
    /// </summary>
    private static GameObject CreatePanel(string name, Transform parent, bool fillsScreen = false)
    {
        var panel = CreateUI(name, parent, typeof(Image));
        panel.SetActive(false);
        if (fillsScreen)
        {
            // Anchors from 0,0 to 1,1 tie the panel's corners to its parent's corners, so it
            // stretches when the parent resizes.
            var rect = (RectTransform)panel.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
        }
        return panel;
    }

    /// <summary>
    /// A button whose On Click calls method on target, as set in the inspector.
    /// </summary>
    private static Button CreateButton(string name, Transform parent, string label, Object target, string method)
    {
        var button = CreateUI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        // The button tints its own Image as its target graphic on hover and press.
        button.targetGraphic = button.GetComponent<Image>();
        CreateText("Text", button.transform, label);
        // A null target leaves On Click empty, for buttons that get listeners in code, like the
        // deck button, or are handed to a component, like ActionButtonUi.
        if (target != null) Inspector.OnClick(button, target, method);
        return button;
    }

    private static GameObject CreateBuildingPrefab(string name, params Type[] components)
    {
        // Each building prefab gets a BoxCollider2D along with the components passed in.
        var prefab = Assets.Prefab(name, typeof(BoxCollider2D));
        foreach (var component in components) prefab.AddComponent(component);
        var label = new GameObject("Label", typeof(TextMeshPro));
        label.transform.SetParent(prefab.transform, false);
        // GetComponent<BuildingBase> finds the ResourceBuilding or HouseBuilding added just above,
        // so components must include one BuildingBase subclass or this gets null.
        Inspector.Set(prefab.GetComponent<BuildingBase>(), "label", label.GetComponent<TextMeshPro>());
        return prefab;
    }

    private static GameObject CreateCardPrefab(string name)
    {
        var card = Assets.Prefab(name, typeof(RectTransform), typeof(Image), typeof(Outline), typeof(CanvasGroup), typeof(CardUI));
        var cardUI = card.GetComponent<CardUI>();
        // Each child image or text is handed to CardUI through its reference fields; QuestionMark
        // is the only one given a sprite here.
        cardUI.IconReference = CreateImage("Icon", card.transform).gameObject;
        cardUI.TextReference = CreateText("Text", card.transform, "").gameObject;
        cardUI.QuestionMarkReference = CreateImage("QuestionMark", card.transform, "QuestionMark").gameObject;
        cardUI.mainNode = CreateImage("MainNode", card.transform).gameObject;
        cardUI.neighborNode = CreateImage("NeighborNode", card.transform).gameObject;
        cardUI.OutlineReference = card.GetComponent<Outline>();
        // Three rarity colours in index order, starting with grey.
        cardUI.rarityColors = new List<Color> { Color.grey, new Color(0.2f, 0.5f, 1f), new Color(0.7f, 0.3f, 0.9f) };
        return card;
    }

    private static void CreateActionButton(Transform parent, string label, string command, GameState nextState, int charges, string hover)
    {
        // CreateButton gets no target, so On Click is not wired here; ActionButtonUi receives the
        // button itself by field name.
        var button = CreateButton(label, parent, label, null, null);
        var actionButton = button.gameObject.AddComponent<ActionButtonUi>();
        // commandTypeName holds a command class name as a string, such as RerollTile or
        // EmpowerTileOnly.
        Inspector.Set(actionButton, "commandTypeName", command);
        Inspector.Set(actionButton, "requiredState", GameState.Idle);
        Inspector.Set(actionButton, "nextState", nextState);
        Inspector.Set(actionButton, "charges", charges);
        Inspector.Set(actionButton, "textOnHover", hover);
        Inspector.Set(actionButton, "chargesLabel", CreateText("Charges", button.transform, ""));
        Inspector.Set(actionButton, "button", button);
    }

    private static void BuildGoldUI(Transform canvas)
    {
        var goldUI = CreateUI("GoldUI", canvas, typeof(GoldUI)).GetComponent<GoldUI>();
        var bar = CreateUI("GoldBar", goldUI.transform);
        // The fill image is 400 by 30 units and is passed to GoldUI both as the filled image and
        // as fillRect.
        var fill = CreateImage("GoldBarFill", bar.transform, "GoldBarFill");
        ((RectTransform)fill.transform).sizeDelta = new Vector2(400f, 30f);
        var goldText = CreateText("GoldText", bar.transform, "");

        // The milestone prefab's Reached mark starts hidden and is handed to MilestoneMarkerUI as
        // reachedMark.
        var milestone = Assets.Prefab("Milestone", typeof(RectTransform), typeof(Image), typeof(MilestoneMarkerUI));
        var milestoneUI = milestone.GetComponent<MilestoneMarkerUI>();
        Inspector.Set(milestoneUI, "label", CreateText("Label", milestone.transform, ""));
        var reached = CreateImage("Reached", milestone.transform, "Reached").gameObject;
        reached.SetActive(false);
        Inspector.Set(milestoneUI, "reachedMark", reached);

        goldUI.goldText = goldText;
        goldUI.goldBarFilled = fill;
        Inspector.Set(goldUI, "barContainer", bar.transform);
        Inspector.Set(goldUI, "fillRect", fill.transform);
        Inspector.Set(goldUI, "goldTextRect", goldText.transform);
        Inspector.Set(goldUI, "milestonePrefab", milestone);
    }

    private static void BuildCalendar(Transform canvas)
    {
        var calendar = CreateUI("Calendar", canvas, typeof(CalendarUI)).GetComponent<CalendarUI>();
        // The cell's Text child is what CalendarUI.Generate finds with GetComponentInChildren; its
        // Image takes the turn's colour.
        var cell = Assets.Prefab("CalendarCell", typeof(RectTransform), typeof(Image));
        CreateText("Text", cell.transform, "");
        Inspector.Set(calendar, "yearText", CreateText("Year", calendar.transform, ""));
        // Generate destroys every child of this container before adding new cells, so nothing else
        // may be placed here.
        Inspector.Set(calendar, "cellContainer", CreateUI("Turns", calendar.transform).transform);
        Inspector.Set(calendar, "cellPrefab", cell);
    }

    private static void BuildAdvisors(Transform canvas)
    {
        // The advisor manager is a plain object rather than a UI element; only its buttons, panels
        // and texts live on the canvas.
        var manager = CreateManager<AdvisorsManager>("AdvisorsManager");

        var button = CreateButton("AdvisorButton", canvas, "Advisors", manager, "ShowAdvisorPanel");
        manager.buttonAdvisor = button;
        manager.advisorTokensText = CreateText("Tokens", button.transform, "");
        // The advisor panel fills the screen and starts hidden; the per-advisor panels go in its
        // Advisors child.
        var panel = CreatePanel("AdvisorPanel", canvas, true);
        var panels = CreateUI("Advisors", panel.transform);
        CreateButton("Close", panel.transform, "Close", manager, "ClosePanelOnClick");
        var messageBackground = CreateImage("AdvisorMessageBackground", canvas);
        // The message and its background start hidden, and the manager shows them after an action,
        // with the success or failure colour set below.
        messageBackground.gameObject.SetActive(false);
        var message = CreateText("AdvisorMessage", canvas, "");
        message.gameObject.SetActive(false);

        // Prefabs: the advisor's panel and its action button, the quick-bar and cooldown icons
        var actionButton = Assets.Prefab("AdvisorActionButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(AdvisorUIButton));
        // The action-button prefab's text is what AdvisorUIButton writes to.
        actionButton.GetComponent<AdvisorUIButton>().textReference = CreateText("Text", actionButton.transform, "");

        var advisorPanel = Assets.Prefab("AdvisorPanel", typeof(RectTransform), typeof(Image), typeof(AdvisorUI));
        var advisorUI = advisorPanel.GetComponent<AdvisorUI>();
        Inspector.Set(advisorUI, "titleContainer", CreateText("Title", advisorPanel.transform, ""));
        Inspector.Set(advisorUI, "description", CreateText("Description", advisorPanel.transform, ""));
        Inspector.Set(advisorUI, "buttonContainer", CreateUI("Buttons", advisorPanel.transform));
        Inspector.Set(advisorUI, "buttonPrefab", actionButton);

        var quickIcon = Assets.Prefab("AdvisorQuickIcon", typeof(RectTransform), typeof(AdvisorQuickPanel));
        var quickPanel = quickIcon.GetComponent<AdvisorQuickPanel>();
        quickPanel.advisorIcon = CreateImage("Icon", quickIcon.transform);
        quickPanel.advisorCurrentTurnDisponibilityIcon = CreateImage("ThisTurn", quickIcon.transform);
        quickPanel.advisorNextTurnDisponibilityIcon = CreateImage("NextTurn", quickIcon.transform);
        // Three prediction sprites are fetched by name for the quick-bar icons' this-turn and
        // next-turn marks.
        quickPanel.certainPredictionSprite = Assets.Sprite("Certain");
        quickPanel.possiblePredictionSprite = Assets.Sprite("Possible");
        quickPanel.impossiblePredictionSprite = Assets.Sprite("Impossible");

        var cooldownIcon = Assets.Prefab("AdvisorCooldownIcon", typeof(RectTransform), typeof(AdvisorCoolDown));
        var coolDown = cooldownIcon.GetComponent<AdvisorCoolDown>();
        coolDown.advisorIcon = CreateImage("Icon", cooldownIcon.transform);
        coolDown.cooldown = CreateText("Cooldown", cooldownIcon.transform, "");

        Inspector.Set(manager, "advisorsPanelContainer", panel);
        Inspector.Set(manager, "advisorsUIContainer", panels);
        Inspector.Set(manager, "advisorTextAfterAction", message);
        Inspector.Set(manager, "advisorTextAfterActionBG", messageBackground);
        Inspector.Set(manager, "advisorsUIQuickBarContainer", CreateUI("AdvisorQuickBar", canvas));
        Inspector.Set(manager, "advisorsUICoolDownContainer", CreateUI("AdvisorCooldowns", canvas));
        Inspector.Set(manager, "advisorUIPrefab", advisorPanel);
        Inspector.Set(manager, "advisorUIQuickBarPrefab", quickIcon);
        Inspector.Set(manager, "advisorUICooldownPrefab", cooldownIcon);
        // The templates come fresh from GameData.CreateAdvisors, including the Cartographer's
        // cooldown set to -1.
        Inspector.Set(manager, "advisorsDataTemplates", GameData.CreateAdvisors());
        manager.colorForTextAfterActionSuccess = new Color(0.1f, 0.5f, 0.1f);
        manager.colorForTextAfterActionFail = Color.red;
    }

    private static void BuildCardDetails(Transform canvas)
    {
        var details = CreateUI("CardDetails", canvas, typeof(CardDetails)).GetComponent<CardDetails>();
        // CardInfo starts hidden, like every CreatePanel panel; CardDetails gets its parts through
        // public fields.
        var info = CreatePanel("CardInfo", details.transform);
        var titleBackground = CreateImage("TitleBackground", info.transform);
        var chainViewer = CreateUI("ChainViewer", info.transform, typeof(SimpleChainViewer));
        Inspector.Set(chainViewer.GetComponent<SimpleChainViewer>(), "chainText", CreateText("Chain", chainViewer.transform, ""));
        var mainNode = CreateUI("MainNode", info.transform);

        details.CardInfoContainer = info;
        details.CardTitleBgReference = titleBackground.gameObject;
        details.CardTitleReference = CreateText("Title", titleBackground.transform, "").gameObject;
        details.SimpleChainViewer = chainViewer;
        details.mainNodeBuildingOrAction = mainNode;
        details.mainNodeBuildingOrActionImage = CreateImage("Icon", mainNode.transform).gameObject;
        details.Description = CreateText("Description", info.transform, "").gameObject;
    }

    private static void BuildEndTurnChoice(Transform canvas, GameObject cardPrefab)
    {
        var manager = CreateUI("EndTurnChoice", canvas, typeof(EndTurnChoiceCardManager)).GetComponent<EndTurnChoiceCardManager>();
        var panel = CreatePanel("EndTurnChoicePanel", manager.transform, true);
        // The end-turn choice panel fills the screen and also carries a CanvasGroup.
        panel.AddComponent<CanvasGroup>();
        CreateText("Title", panel.transform, "Take a new card, or burn one of yours");
        Inspector.Set(manager, "Panel", panel);
        Inspector.Set(manager, "NewCardContainer", CreateUI("NewCards", panel.transform).transform);
        Inspector.Set(manager, "DestroyCardContainer", CreateUI("BurnCards", panel.transform).transform);
        Inspector.Set(manager, "DeleteTarget", CreateUI("BurnTarget", panel.transform).transform);
        // Skip calls SkipButtonClick and OK calls Ok on the manager, both passed to it by field
        // name.
        Inspector.Set(manager, "SkipButton", CreateButton("Skip", panel.transform, "Skip", manager, "SkipButtonClick"));
        Inspector.Set(manager, "OKButton", CreateButton("OK", panel.transform, "OK", manager, "Ok"));
        manager.cardUIPrefab = cardPrefab;
    }

    private static void BuildBeginYear(Transform canvas, GameObject cardPrefab)
    {
        var manager = CreateUI("BeginYear", canvas, typeof(BeginYearPanelManager)).GetComponent<BeginYearPanelManager>();
        var panel = CreatePanel("BeginYearPanel", manager.transform, true);
        // Most begin-year references are public fields; the carried-over cards' container and the
        // card prefab are private and set by name.
        manager.panel = panel;
        manager.yearText = CreateText("Year", panel.transform, "");
        manager.taxOfTheYearText = CreateText("TaxGoal", panel.transform, "");
        manager.gainANewHouse = CreateText("GainANewHouse", panel.transform, "A new house card joins your deck.").gameObject;
        Inspector.Set(manager, "cardCarriedOverContainer", CreateUI("Cards", panel.transform).transform);
        Inspector.Set(manager, "cardUIPrefab", cardPrefab);

        var charges = CreateUI("Charges", panel.transform).transform;
        // Makes one charges display, with its text child, under the Charges row.
        ActionChargesSimpleDisplay CreateChargesDisplay(string label)
        {
            var display = CreateUI(label, charges, typeof(ActionChargesSimpleDisplay)).GetComponent<ActionChargesSimpleDisplay>();
            display.text = CreateText("Charges", display.transform, "");
            return display;
        }
        // One display per action button, named with the same labels given to CreateActionButton
        // above.
        Inspector.Set(manager, "actionCarriedReroll", CreateChargesDisplay("Reroll tile"));
        Inspector.Set(manager, "actionCarriedMove", CreateChargesDisplay("Move tile"));
        Inspector.Set(manager, "actionCarriedEmpower", CreateChargesDisplay("Empower with curse"));
        Inspector.Set(manager, "actionCarriedEmpowerPlusPlus", CreateChargesDisplay("Empower tile"));
        // Continue calls the manager's Continue.
        manager.continueButton = CreateButton("Continue", panel.transform, "Continue", manager, "Continue");
    }

    private static void BuildEndYear(Transform canvas)
    {
        var manager = CreateUI("EndYear", canvas, typeof(EndYearPanelManager)).GetComponent<EndYearPanelManager>();
        var panel = CreatePanel("EndYearPanel", manager.transform, true);
        Inspector.Set(manager, "panel", panel);
        Inspector.Set(manager, "titleText", CreateText("Title", panel.transform, ""));
        Inspector.Set(manager, "scoreText", CreateText("Score", panel.transform, ""));
        // Continue calls EndYearPanelManager.Continue, which sets the flag ShowAndWait waits for
        // and hides the panel. ShowAndWait hides this button when the taxes are not paid.
        Inspector.Set(manager, "continueButton", CreateButton("Continue", panel.transform, "Continue", manager, "Continue"));
    }
}
