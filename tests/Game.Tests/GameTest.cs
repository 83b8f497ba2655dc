using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the real scene, as the start does, and plays it through the player.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Player.Load(MainScene.Build);
        Player.Settle();
    }

    protected static DeckManager Deck => DeckManager.Instance;

    /// <summary>An active object by its path of names, as the console prints it.</summary>
    protected static GameObject At(string path)
    {
        var names = path.Split('/');
        var found = GameObject.Find(names[0]).transform;
        foreach (var name in names.Skip(1))
            found = found.Cast<Transform>().First(child => child.name == name && child.gameObject.activeSelf);
        return found.gameObject;
    }

    /// <summary>The active objects below it, depth first.</summary>
    protected static IEnumerable<GameObject> Below(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            if (!child.gameObject.activeSelf) continue;
            yield return child.gameObject;
            foreach (var below in Below(child.gameObject)) yield return below;
        }
    }

    protected static string TextAt(string path) => At(path).GetComponent<TMP_Text>().text;

    protected static void Click(GameObject target, int button = 0)
    {
        Player.Click(target, button);
        Player.Settle();
    }

    protected static void Click(string path, int button = 0) => Click(At(path), button);

    protected static void ClickTile(int x, int y, int button = 0)
    {
        Player.ClickCell(new Vector3Int(x, y, 0), button);
        Player.Settle();
    }

    protected static void StartFirstTurn() => Click("Canvas/BeginYear/BeginYearPanel/Continue");

    protected static void EndTurn() => Click("Canvas/EndTurn");

    protected static void SkipChoice()
    {
        Click("Canvas/EndTurnChoice/EndTurnChoicePanel/Skip");
        Click("Canvas/EndTurnChoice/EndTurnChoicePanel/OK");
    }

    protected static TileNode Node(int x, int y) => MapManager.Instance.graph[new Vector3Int(x, y, 0)];

    /// <summary>Paints a row of terrains from x = 0 on line y.</summary>
    protected static void PaintRow(int y, params TileType[] terrains)
    {
        for (int x = 0; x < terrains.Length; x++)
            MapManager.Instance.PaintTile(terrains[x], new Vector3Int(x, y, 0));
        MapManager.Instance.UpdateGraph();
    }

    /// <summary>Adds the card to the deck and draws it into the hand.</summary>
    protected static CardUI Draw(CardBase card)
    {
        Deck.AddToDeck(card);
        Deck.StartCoroutine(Deck.DrawMultipleCards(1, 0f, card));
        Player.Settle();
        return Deck.handCards.Last();
    }

    protected static CardUI DrawBuilding(string name)
    {
        var card = ScriptableObject.CreateInstance<CardBuildingResource>();
        card.Init(BuildingDatabase.Instance.buildings.First(b => b.buildingName == name));
        return Draw(card);
    }

    protected static CardUI HouseInHand() => Deck.handCards.First(c => c.Card is CardBuildingHouse);

    protected static void Place(CardUI card, int x, int y)
    {
        Click(card.gameObject);
        ClickTile(x, y);
    }

    protected static string Label(int x, int y) => Node(x, y).buildingGameObject.GetComponentInChildren<TMP_Text>().text;

    /// <summary>Opens the advisors' panel and clicks the action with that name, then gives back the token.</summary>
    protected static void Advise(string action)
    {
        Click("Canvas/AdvisorButton");
        Click(Below(At("Canvas/AdvisorPanel/Advisors"))
            .First(go => go.GetComponent<AdvisorUIButton>() != null && go.GetComponentInChildren<TMP_Text>().text == action));
        AdvisorsManager.Instance.AddAdvisorTokens();
        AdvisorsManager.Instance.UpdateAdvisorTokenUI();
    }
}
