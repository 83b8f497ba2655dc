/*
 * Runs the merchant screen. Show activates every child of this object and deals five random
 * building cards with buy buttons. Reroll re-deals for gold, and Exit hides the children and
 * returns the game to Idle. Each deal draws from a shuffled copy of the building database, so the
 * database's own order is left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class MerchantUI : MonoBehaviour
{
    public GameObject cardUIPrefab;
    public GameObject cardToBuyPanel;
    
    public static MerchantUI Instance { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void Show()
    {
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(true);
        }
        GenerateCardList();
    }
    
    private void GenerateCardList()
    {
        // The previous offers are removed before new ones are dealt, so a reroll replaces the
        // offers rather than adding to them.
        for (int i = cardToBuyPanel.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(cardToBuyPanel.transform.GetChild(i).gameObject);
        }

        var buildings = new List<BuildingData>(BuildingDatabase.Instance.buildings);
        GameRng.Shuffle(buildings);

        int count = 5;
        // Five cards are dealt, or fewer if the database has fewer buildings. Each gets a fresh
        // runtime card, is shown face up, and has its buy button set up.
        for (int i = 0; i < count && i < buildings.Count; i++)
        {
            var card = ScriptableObject.CreateInstance<CardBuildingResource>();
            card.Init(buildings[i]);

            GameObject obj = Instantiate(cardUIPrefab, cardToBuyPanel.transform);

            obj.GetComponent<CardUI>().Populate(card);
            obj.GetComponent<CardUI>().ShowFaceUp();
            obj.GetComponent<CardUIBuyButton>().Setup();
        }
    }

    public void Reroll()
    {
        // A reroll costs 10 gold. With 25 gold the offers are re-dealt and 15 remain. With 9 gold
        // nothing happens and the details view stays open.
        if (GameManager.Instance.Gold >= 10)
        {
            GenerateCardList();
            GameManager.Instance.Gold -= 10;
            CardDetails.Instance.Close();
        } 
    }
    
    public void Exit()
    {
        GameManager.Instance.ChangeState(GameState.Idle);
        CardDetails.Instance.Close();
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }
}
