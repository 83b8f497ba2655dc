/*
 * Drives the game flow across turns and years. BeginGame builds the starting deck, may show the
 * year panel, then starts the first turn. Each turn draws cards and sets up advisors, and EndTurn
 * discards marked cards, recomputes production, pays house gold and processes advisors. The entry
 * of turns at currentNumberTurn then either offers a card choice and starts the next turn, or
 * closes the year with scoring, doubled taxes, gold reset, a new house card and a reset hand and
 * deck. The coroutines wait for GameManager's state to be Idle before starting a turn.
 * RefreshAllTilesConsumption must run before house gold, because it rebuilds houseBuildingNodes.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The negative order runs this Awake before scripts with the default order, so Instance is set
/// before they use it.
/// </summary>
[DefaultExecutionOrder(-200)]
public class TurnManager : MonoBehaviour
{
    public static TurnManager Instance { get; private set; }

    private float lastEventTime = 0;

    /// <summary>
    /// The entry at currentNumberTurn decides how a turn ends; a ResourceBuilding entry advances
    /// the index, and a Taxes entry resets it to 0 for the new year.
    /// </summary>
    public List<TurnType> turns = new List<TurnType>();

    public int currentNumberTurn = 0;

    /// <summary>
    /// Rebuilt from scratch by RefreshAllTilesConsumption and read by HouseGoldGainAndAnimation.
    /// </summary>
    public List<TileNode> houseBuildingNodes = new List<TileNode>();

    /// <summary>
    /// One instance is shared by all house copies added at deck creation, and it is replaced by a
    /// new one each year. The first turn passes it to DrawMultipleCards.
    /// </summary>
    public CardBuildingHouse houseCard;

    [SerializeField] private int taxes = 100;
    /// <summary>
    /// The setter raises OnTaxesChanged only when the value changes; writing the taxes field
    /// directly raises no event.
    /// </summary>
    public int Taxes
    {
        get { return taxes; }
        set
        {
            if (taxes != value)
            {
                taxes = value;
                OnTaxesChanged?.Invoke(taxes);
            }
        }
    }

    [Header("Taxes")]
    [SerializeField] public float[] milestonePercentages = new float[] { 1f, 1.25f, 1.5f };

    [Header("Year")]
    public int year = 1;
    /// <summary>
    /// Maps a year to the buildings registered in it, with each building listed at most once.
    /// </summary>
    private Dictionary<int, List<BuildingBase>> builtByYear = new Dictionary<int, List<BuildingBase>>();

    public event Action<int> OnTaxesChanged;

    void Awake()
    {
        // A duplicate manager destroys its GameObject, so only the first instance drives turns.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }


    /// <summary>
    /// Builds the starting deck: nbHouse house cards sharing one instance, then up to 10 resource
    /// building cards, then one card for each action.
    /// </summary>
    void GenerateCardsWithRNGManipulation(int nbHouse = 1)
    {
        // A single house instance is added nbHouse times, which is one copy by default.
        houseCard = ScriptableObject.CreateInstance<CardBuildingHouse>();

        for (var i = 0; i < nbHouse; i++)
        {
            DeckManager.Instance.AddToDeck(houseCard);
        }

        var allBuildings = BuildingDatabase.Instance.buildings.ToList();

        // ===== DECK DRIVEN COMPOSITION =====

        bool IsOutputLevel1(BuildingData b)
            => b && b.outputResources != null && b.outputResources.Any(r => r && r.ResourceLevel == 1);

        // True when any output resource has level 2; a missing building, a null array or null
        // entries never count (the same holds for the level-1 check above).
        bool IsOutputLevel2(BuildingData b)
            => b && b.outputResources != null && b.outputResources.Any(r => r && r.ResourceLevel == 2);

        // Needs a non-null input array with exactly one entry, since the level-2 pick must chain
        // from a single level-1 output.
        bool RequiresExactlyOneInput(BuildingData b)
            => b && b.inputResources != null && b.inputResources.Length == 1;

        // Walks the map tiles and stops at the first tile where CanPlaceHere accepts the building.
        // It runs once for every candidate, so its cost grows with map size.
        bool CanBePlacedSomewhere(BuildingData b)
        {
            // "à poser quelque part sur la map": il existe au moins une tuile où CanPlaceHere est vrai
            foreach (var kv in MapManager.Instance.graph)
            {
                if (MapManager.Instance.CanPlaceHere(b, kv.Value))
                    return true;
            }
            return false;
        }

        // A Fisher–Yates shuffle driven by GameRng, so the deck follows GameRng's sequence. With 3
        // items, index 2 swaps with a k in 0..2, then index 1 with a k in 0..1.
        static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int k = GameRng.Next(i + 1);
                (list[i], list[k]) = (list[k], list[i]);
            }
        }

        // Level-1 producers that fit somewhere on the current map, in random order.
        var l1Buildables = allBuildings.Where(b => IsOutputLevel1(b) && CanBePlacedSomewhere(b)).ToList();
        Shuffle(l1Buildables);

        var pickedFixed = new List<BuildingData>();
        foreach (var b in l1Buildables)
        {
            // At most two are kept, and each is removed from allBuildings so the filler pass
            // cannot add it again.
            if (pickedFixed.Count >= 2) break;
            pickedFixed.Add(b);
            allBuildings.Remove(b);
        }

        // The deck is still built with fewer fixed picks; only a warning is logged.
        if (pickedFixed.Count < 2)
        {
            Debug.LogWarning(
                $"[GenerateCardsWithRNGManipulation] Seulement {pickedFixed.Count} L1 plaçable(s)."
            );
        }

        BuildingData level2Fixed = null;

        // A level-2 building is sought only when a level-1 building was picked, so that one of its
        // inputs is an output the deck already produces.
        if (pickedFixed.Count > 0)
        {
            // Ressources produites par ces L1
            var l1Outputs = new HashSet<ResourceData>(
                pickedFixed
                    .Where(b => b.outputResources != null)
                    .SelectMany(b => b.outputResources)
                    .Where(r => r != null)
            );

            // Inputs are matched against the picked outputs by the resource asset itself, not by
            // name.
            var level2Candidates = allBuildings
                .Where(b =>
                    IsOutputLevel2(b)
                    && RequiresExactlyOneInput(b)
                    && b.inputResources.Any(inp => inp != null && l1Outputs.Contains(inp))
                    && CanBePlacedSomewhere(b)
                )
                .ToList();

            Shuffle(level2Candidates);

            if (level2Candidates.Count > 0)
            {
                // After the shuffle the first candidate is a random choice, and it is removed so
                // the filler cannot add it twice.
                level2Fixed = level2Candidates[0];
                pickedFixed.Add(level2Fixed);
                allBuildings.Remove(level2Fixed);
            }
        }

        // The rest of the database, in random order, supplies the filler cards; these are not
        // checked for placeability.
        Shuffle(allBuildings);

        // finalPicks is the same list as pickedFixed, and the loop tops it up to 10 buildings.
        // With 2 level-1 picks and 1 level-2 pick, 7 come from the shuffled remainder, and a
        // smaller database gives fewer cards.
        var finalPicks = pickedFixed;

        foreach (var b in allBuildings)
        {
            if (finalPicks.Count >= 10) break;
            finalPicks.Add(b);
        }

        foreach (var b in finalPicks)
        {
            var card = ScriptableObject.CreateInstance<CardBuildingResource>();
            card.Init(b);
            DeckManager.Instance.AddToDeck(card);
        }

        // Every action in the database adds one action card, after the building cards.
        foreach (var action in ActionDatabase.Instance.actions)
        {
            var card = ScriptableObject.CreateInstance<CardAction>();
            card.Init(action);
            DeckManager.Instance.AddToDeck(card);
        }

        Debug.Log(
            $"[DeckInit] House + {finalPicks.Count} cards -> " +
            string.Join(", ", finalPicks.Select(b => b.buildingName))
        );
    }

    /// <summary>
    /// The deck must exist before any drawing, so it is built first, and the optional year panel is
    /// closed before the first turn.
    /// </summary>
    public IEnumerator BeginGame()
    {
        // Generes deck
        GenerateCardsWithRNGManipulation();

        // Show Beginning Of Year
        if (GameManager.Instance.BUILD_showFirstBeginYear)
        {
            GameManager.Instance.ChangeState(GameState.BeginYearUI);
            yield return BeginYearPanelManager.Instance.ShowAndWait();
            // Closes any card details opened while the panel was up.
            CardDetails.Instance.Close();
        }

        // StartTurnCoroutine stops at once unless the state is Idle, so the state is set before it
        // starts. It runs as its own coroutine, so BeginGame finishes without waiting for it.
        GameManager.Instance.ChangeState(GameState.Idle);

        StartCoroutine(StartTurnCoroutine(true));
    }


    public IEnumerator StartTurnCoroutine(bool firstTurn = false)
    {
        Debug.Log("StartTurnCoroutine");

        // Calls made while another phase is running are dropped.
        if (GameManager.Instance.gameState != GameState.Idle) yield break;

        // display UI
        CardDetails.Instance.Close();

        // Refreshes the calendar display for the current turn index and year.
        CalendarUI.Instance.Generate();

        // A short pause before the draw starts.
        yield return new WaitForSeconds(0.3f);

        GameManager.Instance.ChangeState(GameState.DrawCardFromDeck);

        if (firstTurn)
        {
            // The first turn draws four cards and hands the current house card to DeckManager.
            yield return DeckManager.Instance.DrawMultipleCards(4, 1f, houseCard);
        }
        else
        {
            // Later turns draw only the amount GetNumbersOfCardToDraw allows. LastDiscardedCount
            // is reset only when cards were drawn, so with a full hand it carries over to the next
            // turn.
            int drawAmount = GetNumbersOfCardToDraw();
            Debug.Log($"StartTurnCoroutine draw {drawAmount} cards");
            if (drawAmount > 0)
            {
                yield return DeckManager.Instance.DrawWithRefill(drawAmount, 1f);
                DeckManager.Instance.LastDiscardedCount = 0;
            }

        }

        // One advisor token at the start of each turn.
        AdvisorsManager.Instance.AddAdvisorTokens();
        // The token display updates after the tokens are added, and the per-turn advisor
        // calculation runs before the quick panel is built from it.
        AdvisorsManager.Instance.UpdateAdvisorTokenUI();
        AdvisorsManager.Instance.CalculateAdvisorsForTurn();
        AdvisorsManager.Instance.GenerateAdvisorsQuickPanel();

        // Returning to Idle hands control back to the player and lets the next StartTurnCoroutine
        // pass its guard.
        GameManager.Instance.ChangeState(GameState.Idle);
    }

    public void EndTurn()
    {
        // Lets a UI callback start the end-of-turn sequence, which needs a coroutine.
        StartCoroutine(EndTurnCouroutine());
    }

    public IEnumerator EndTurnCouroutine()
    {
        // Closes the details panel and leaves Idle so that turn input stops during the sequence.
        CardDetails.Instance.Close();

        GameManager.Instance.ChangeState(GameState.DiscardCardFromHands);

        // discard marked cards
        yield return DeckManager.Instance.DiscardMarkedCardsWithDelay(0.5f);

        // Update consumption
        RefreshAllTilesConsumption();

        // houses benefits
        yield return HouseGoldGainAndAnimation();

        // Advisor cooldowns count down and delayed actions fire.
        yield return AdvisorsManager.Instance.ProcessEndTurn();

        // The turn type is read after production, house gold and advisor processing are done.
        var turnType = turns[currentNumberTurn];
        switch (turnType)
        {
            // A normal turn waits for the card choice panel, then moves to the next index and
            // starts the next turn.
            case TurnType.ResourceBuilding:
                GameManager.Instance.ChangeState(GameState.EndTurnUI);
                yield return EndTurnChoiceCardManager.Instance.ShowAndWait();

                currentNumberTurn++;
                GameManager.Instance.ChangeState(GameState.Idle);
                // The state is set to Idle first because StartTurnCoroutine checks it.
                StartCoroutine(StartTurnCoroutine());
                break;

            case TurnType.Taxes:
                // Score
                GameManager.Instance.ChangeState(GameState.EndYearUI);
                // The score is computed from the current gold before gold is zeroed, and
                // CalculateScore also adds it to the run score.
                YearScoreResult scoreResult = CalculateScore();
                // are we able to paid taxes?
                bool playerCanPayTaxes = GameManager.Instance.Gold >= taxes;
                // Whether taxes can be paid is judged against the value before doubling, and the
                // panel's outcome does not change the steps that follow.
                yield return EndYearPanelManager.Instance.ShowAndWait(scoreResult, playerCanPayTaxes);

                // Doubling goes through the property so that OnTaxesChanged fires: 100 becomes
                // 200, then 400. Gold is set to 0 whether or not it covered the taxes.
                Taxes = Taxes * 2;
                GameManager.Instance.Gold = 0;

                // next year
                year++;
                // The year advances and the turn index returns to 0 before the calendar redraws.
                currentNumberTurn = 0;
                CalendarUI.Instance.Generate();

                // reset the deck: addition of a house card
                houseCard = ScriptableObject.CreateInstance<CardBuildingHouse>();
                // Each new year adds one more house card, and houseCard now refers to this new
                // instance.
                DeckManager.Instance.AddToDeck(houseCard);

                GameManager.Instance.ChangeState(GameState.BeginYearUI);
                yield return BeginYearPanelManager.Instance.ShowAndWait();
                CardDetails.Instance.Close();

                // Idle is set before the hand and deck are reset and the next turn starts. That
                // turn is not a first turn, so with an empty hand its draw is min(hand limit,
                // LastDiscardedCount + 1).
                GameManager.Instance.ChangeState(GameState.Idle);

                // remove hand
                yield return DeckManager.Instance.DiscardEntireHand();

                // on vide la deck en défausse
                yield return DeckManager.Instance.DumpDeckToDiscard();

                StartCoroutine(StartTurnCoroutine());
                break;

        }


    }

    /// <summary>
    /// Draws one more card than were discarded last turn, limited by free hand slots. With a limit
    /// of 7, 5 cards in hand and 3 discarded, the result is min(2, 4) = 2. A hand over the limit
    /// gives a negative value, and then no card is drawn.
    /// </summary>
    int GetNumbersOfCardToDraw()
    {
        int freeSlots = GameManager.Instance.maximumNumbersOfCardsInHand - DeckManager.Instance.handCards.Count;

        int expected = DeckManager.Instance.LastDiscardedCount + 1;

        // On respecte visuellement la main max (mais il restera des cartes en main)
        return Mathf.Min(freeSlots, expected);
    }

    /// <summary>
    /// First, when globalRebind is set, each resource building rebinds its consumers among its
    /// neighbor tiles. Then resource buildings are grouped by their highest input level and
    /// processed in ascending order, so buildings with lower-level inputs are computed before those
    /// with higher-level inputs. Buildings without inputs fall in level 0 and go first. Houses are
    /// computed last.
    /// </summary>
    public void RefreshAllTilesConsumption(bool globalRebind = true)
    {
        // The list is cleared on every call, so it holds only the houses on the map now.
        if (houseBuildingNodes == null) houseBuildingNodes = new List<TileNode>();
        houseBuildingNodes.Clear();

        Dictionary<int, List<TileNode>> buildingsByMaxInputLevel = new();

        // --- Première passe : globalRebind si demandé ---
        if (globalRebind)
        {
            foreach (var kv in MapManager.Instance.graph)
            {
                var tile = kv.Value;
                if (tile.buildingGameObject == null) continue;

                var resBuilding = tile.buildingGameObject.GetComponent<ResourceBuilding>();
                if (resBuilding != null)
                {
                    // Each building rebinds among the neighbors of its own tile node.
                    resBuilding.AutoBindLocalConsumers(resBuilding.tileNode.neighbors);
                }
            }
        }

        // --- Deuxième passe : groupage et appels ---
        foreach (var kv in MapManager.Instance.graph)
        {
            var tile = kv.Value;
            if (tile.buildingGameObject == null) continue;

            var building = tile.buildingGameObject.GetComponent<BuildingBase>();
            if (building is ResourceBuilding resBuilding)
            {
                // Calcul du niveau max des inputs
                int maxInputLevel = 0;
                if (resBuilding.buildingData.inputResources != null && resBuilding.buildingData.inputResources.Length > 0)
                {
                    // For example, inputs of levels 1 and 2 place the building in group 2.
                    maxInputLevel = resBuilding.buildingData.inputResources.Max(res => res.ResourceLevel);
                }

                if (!buildingsByMaxInputLevel.ContainsKey(maxInputLevel))
                {
                    buildingsByMaxInputLevel[maxInputLevel] = new List<TileNode>();
                }

                buildingsByMaxInputLevel[maxInputLevel].Add(tile);
            }
            else if (building is HouseBuilding houseBuilding)
            {
                // Accumuler les maisons pour leur calcul plus tard
                houseBuildingNodes.Add(tile);
            }
        }

        // --- Appels des ResourceBuildings groupés par niveau croissant ---
        foreach (int level in buildingsByMaxInputLevel.Keys.OrderBy(level => level).ToList())
        {
            // Inside one level, buildings follow the map graph's iteration order.
            foreach (var tileNode in buildingsByMaxInputLevel[level])
            {
                Debug.Log($"Processing ResourceBuilding at level {level}: {tileNode.cellPosition}");
                tileNode.ProductionCalculationAndDisplay();
            }
        }

        // --- Appels des HouseBuildings ---
        foreach (var tileNode in houseBuildingNodes)
        {
            // Houses come after every resource building, once all production has been computed.
            Debug.Log($"Processing HouseBuilding at {tileNode.position}");
            tileNode.ProductionCalculationAndDisplay();
        }
    }

    /// <summary>
    /// Awaits each house's gold coroutine in turn, so the animations play one after another. It
    /// uses the list from the last refresh and skips tiles whose building is gone.
    /// </summary>
    private IEnumerator HouseGoldGainAndAnimation()
    {
        Debug.Log("HouseGoldGainAndAnimation");
        foreach (TileNode tile in houseBuildingNodes)
        {
            if (tile.buildingGameObject == null) continue;

            var houseBuilding = tile.buildingGameObject.GetComponent<HouseBuilding>();
            if (houseBuilding != null)
            {
                yield return houseBuilding.CalculateAndShowGoldGainCoroutine();
            }
        }
    }

    public YearScoreResult CalculateScore()
    {
        // The score is built from the gold held now, before the year-end reset.
        int gold = GameManager.Instance.Gold;

        // --- Collecte des bâtiments construits cette année ---
        var built = GetBuiltInYear(year);
        // Only buildings registered for the current year count, and destroyed ones are pruned
        // first.
        int totalBuilt = built.Count;

        // --- 1) Diversité (1.00 -> 1.25) ---
        // nb de types distincts (par buildingData.buildingName si dispo, sinon nom GO)
        int diversity = built
            .Select(b => b.buildingData ? b.buildingData.buildingName : b.name)
            .Distinct()
            .Count();

        // simple et déterministe : +5% par type supplémentaire au-delà du premier, cappé à 1.25
        float diversityFactor = 1f + Mathf.Clamp01(Mathf.Max(0, diversity - 1) * 0.05f);
        // Distinct types are counted by building name, or by GameObject name without data. Each
        // type beyond the first adds 0.05, so 3 types give 1.10, and 6 or more hit the 1.25 cap.
        diversityFactor = Mathf.Min(diversityFactor, 1.25f);

        // --- 2) Efficacité (0.8 -> 1.2) selon nb bâtiments construits mais pas enchaînés ---
        int activeCount = built.Count(IsBuildingActiveThisTurn);
        // With nothing built the ratio is 0, which gives 0.8; 3 active out of 4 gives 0.75, so 0.8
        // + 0.4 × 0.75 = 1.1.
        float ratio = totalBuilt > 0 ? (float)activeCount / totalBuilt : 0f;
        float efficiencyFactor = Mathf.Lerp(0.8f, 1.2f, ratio);

        // --- 3) Enchaînements ---
        // maxLevelThisTurn = plus grand "input level" consommé par un bâtiment CE TOUR
        int maxLevelThisTurn = GetMaxConsumedLevelThisTurn();

        // normalise de 0..1 sur un nombre de paliers cible (configurable)
        float chainFactor01 = Mathf.Clamp01((float)maxLevelThisTurn / Mathf.Max(1, ScoreManager.Instance.targetChainLength));

        // 1.00 + bonus
        float chainFactor = 1f + chainFactor01 * ScoreManager.Instance.chainMaxBonus;

        // --- Score final ---
        int yearScore = Mathf.RoundToInt(gold * diversityFactor * efficiencyFactor * chainFactor);

        // The chain factor is 1 + min(1, maxLevel / targetChainLength) × chainMaxBonus, and the
        // score is gold × the three factors, rounded. For example, 200 gold × 1.10 × 1.1 × 1.0
        // gives 242. Each call adds to the run score, so calling it twice counts the year twice.
        ScoreManager.Instance.IncrementRunScore(yearScore);

        // The result carries both the raw counts and the factors for display.
        return new YearScoreResult
        {
            Year = year,
            GoldPaid = gold,
            TotalBuilt = totalBuilt,
            DiversityCount = diversity,
            ActiveCount = activeCount,
            Efficiency = ratio,
            DiversityFactor = diversityFactor,
            EfficiencyFactor = efficiencyFactor,
            ChainFactor = chainFactor,
            MaxChainLevel = maxLevelThisTurn,
            YearScore = yearScore,
        };
    }

    /// <summary>
    /// The highest input level among the resource buildings producing this turn; 0 when none.
    /// </summary>
    private int GetMaxConsumedLevelThisTurn()
    {
        // Only producing resource buildings count, and buildings with no inputs add nothing.
        // DefaultIfEmpty gives 0 when there are none.
        return MapManager.Instance.graph.Values
            .Where(tile => tile.buildingGameObject != null)
            .Select(tile => tile.buildingGameObject.GetComponent<ResourceBuilding>())
            .Where(resBuilding => resBuilding != null && resBuilding.isProducing)
            .SelectMany(resBuilding => resBuilding.buildingData.inputResources)
            .Select(res => res.ResourceLevel)
            .DefaultIfEmpty(0)
            .Max();
    }

    /// <summary>
    /// Null or destroyed buildings are ignored and duplicates are skipped. The key is the current
    /// year, so a registration after year++ counts toward the new year.
    /// </summary>
    public void RegisterBuiltThisYear(BuildingBase b)
    {
        if (!b) return;
        if (!builtByYear.ContainsKey(year)) builtByYear[year] = new List<BuildingBase>();
        if (!builtByYear[year].Contains(b)) builtByYear[year].Add(b);
    }

    /// <summary>
    /// An unknown year gives a fresh empty list. Otherwise the stored list itself is pruned in
    /// place of entries that are gone or whose tile no longer holds a building, and then returned.
    /// </summary>
    public List<BuildingBase> GetBuiltInYear(int y)
    {
        if (!builtByYear.TryGetValue(y, out var list))
            return new List<BuildingBase>();

        // Nettoyage : retire les null / détruits
        list.RemoveAll(x => x == null || !x.tileNode.buildingGameObject);
        return list;
    }



    /// <summary>
    /// A cursed tile is never active. Resource buildings count while producing, houses when they
    /// can earn gold this turn, and any other building type never counts.
    /// </summary>
    private bool IsBuildingActiveThisTurn(BuildingBase b)
    {
        if (b == null || b.tileNode == null) return false;
        if (b.tileNode.state == TileState.Cursed) return false;

        if (b is ResourceBuilding rb)
            return rb.isProducing;

        if (b is HouseBuilding hb)
            return hb.CanEarnGoldThisTurn();

        return false;
    }


}
