/*
 * A singleton that owns the runtime advisor list, built in Awake by cloning the template assets;
 * every other method reads that list. It rebuilds three UI lists by destroying children and
 * instantiating prefabs. The panel shows advisors available this turn, the quick bar shows every
 * advisor, and the cooldown list shows actions with a positive cooldown. Tokens are added up to
 * advisorTokensCap and spent one at a time. ProcessEndTurn decreases cooldowns, runs actions that
 * reached zero, and then rebuilds the cooldown list, in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class AdvisorsManager : MonoBehaviour
{
    public static AdvisorsManager Instance { get; private set; }
    [Header("UI References")]
    [SerializeField] private GameObject advisorsPanelContainer;
    [SerializeField] private GameObject advisorsUIContainer;
    [SerializeField] private TextMeshProUGUI advisorTextAfterAction;
    [SerializeField] private Image advisorTextAfterActionBG;
    [SerializeField] private GameObject advisorsUIQuickBarContainer;
    [SerializeField] private GameObject advisorsUICoolDownContainer;
    
    [Header("Prefab")]
    [SerializeField] private GameObject advisorUIPrefab;
    [SerializeField] private GameObject advisorUIQuickBarPrefab;
    [SerializeField] private GameObject advisorUICooldownPrefab;

    [Header("Data")]
    [SerializeField] private List<AdvisorData> advisorsDataTemplates;
    
    [SerializeField] private List<AdvisorData> advisors;
    
    [Header("Color for txt after action")]
    public Color colorForTextAfterActionSuccess;
    public Color colorForTextAfterActionFail;
    
    public static Action HideAdvisorText;
    
    private void Awake()
    {
        
        // A second instance destroys its own GameObject; the first one stays in Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
        
        // Cooldowns and availability are changed on these clones; advisorsDataTemplates is only
        // read here.
        advisors = advisorsDataTemplates.Select(a => ScriptableObjectCloner.Clone(a)).ToList();
       
    }
    
    public void GenerateAdvisorsCoolDown()
    {
        // Destroy takes effect at the end of the frame, so the old entries vanish as the new ones
        // are added.
        foreach (Transform child in advisorsUICoolDownContainer.transform)
            Destroy(child.gameObject);
        
        foreach (AdvisorData advisor in advisors)
        {
            foreach (AdvisorData.AdvisorAction action in advisor.actions)
            {
                // Only positive cooldowns get an entry; actions at 0 or -1 are not listed.
                if (action.currentCoolDown > 0)
                {
                    GameObject go = Instantiate(advisorUICooldownPrefab, advisorsUICoolDownContainer.transform);
                    AdvisorCoolDown ui = go.GetComponent<AdvisorCoolDown>();
                    ui.SetUp(advisor, action);
                }
            }
        }
    }
    [Header("Tokens")]
    public int advisorTokens;
    public TextMeshProUGUI advisorTokensText;
    
    public Button buttonAdvisor;

    /// <summary>
    /// Upper bound applied by AddAdvisorTokens.
    /// </summary>
    public int advisorTokensCap = 3;
    public void GenerateAdvisorsQuickPanel()
    {
        foreach (Transform child in advisorsUIQuickBarContainer.transform)
            Destroy(child.gameObject);
        
        foreach (AdvisorData advisor in advisors)
        {
                GameObject go = Instantiate(advisorUIQuickBarPrefab, advisorsUIQuickBarContainer.transform);
                AdvisorQuickPanel ui = go.GetComponent<AdvisorQuickPanel>();
                ui.SetUp(advisor);
        }
    }

    /// <summary>
    /// Opens only in Idle, during the player's turn, with at least one token; otherwise shows a
    /// message that fades after 4 seconds.
    /// </summary>
    public void ShowAdvisorPanel()
    {
        // Both a token and the Idle state are required. Opening the panel does not spend a token;
        // ExecuteAction spends it when an action runs.
        if (advisorTokens > 0 && GameManager.Instance.gameState == GameState.Idle)
        {
            advisorsPanelContainer.SetActive(true);
            foreach (Transform child in advisorsUIContainer.transform)
                Destroy(child.gameObject);
            
            foreach (AdvisorData advisor in advisors)
            {
                if (advisor.isAvailableThisTurn)
                {
                    GameObject go = Instantiate(advisorUIPrefab, advisorsUIContainer.transform);
                    AdvisorUI ui = go.GetComponent<AdvisorUI>();
                    ui.SetUp(advisor);
                }
            }
        }
        else
        {
            // The fade flag is true, so the message hides itself after 4 seconds through
            // AdvisorTextAfterActionHide.
            ClosePanel("Not enough advisor tokens. You gain one token at the start of each turn.", true, Color.black);
        }
    }
    
    /// <summary>
    /// Also the handler for AdvisorBehavior.ClosePanel. A null text leaves any shown message in
    /// place but still recolours it. The panel is hidden in every case.
    /// </summary>
    public void ClosePanel(string textToDisplay, bool textDisapearAfterTime, Color color)
    {
        advisorTextAfterAction.color = color;
        if (textToDisplay != null)
        {
            advisorTextAfterAction.gameObject.SetActive(true);
            advisorTextAfterActionBG.gameObject.SetActive(true);
            advisorTextAfterAction.text = textToDisplay;
            advisorTextAfterAction.color = color;
            if (textDisapearAfterTime)
            {
                DOVirtual.DelayedCall(4f, () => { AdvisorTextAfterActionHide(); });
            }
        }
        advisorsPanelContainer.SetActive(false);
    }

    public void ClosePanelOnClick()
    {
        ClosePanel(null, false, Color.black);
    }

    public void AdvisorTextAfterActionHide()
    {
        advisorTextAfterAction.gameObject.SetActive(false);
        advisorTextAfterActionBG.gameObject.SetActive(false);
    }
    
    private void OnEnable()
    {
        // Subscribed while enabled, so advisor actions and ActionButtonUi messages reach this
        // panel only when this component is active.
        AdvisorBehavior.ClosePanel += ClosePanel;
        HideAdvisorText += AdvisorTextAfterActionHide;
    }
    
    private void OnDisable()
    {
        AdvisorBehavior.ClosePanel -= ClosePanel;
        HideAdvisorText -= AdvisorTextAfterActionHide;
    }
    
    /// <summary>
    /// Decreasing runs before execution. Example: currentCoolDown 3 goes to 2, then 1, then on the
    /// third call to 0. In that same third call the action runs and the value becomes -1. The final
    /// 5-second wait holds the caller of the coroutine.
    /// </summary>
    public IEnumerator ProcessEndTurn()
    {
        DecreaseCoolDown();
        ExecuteActionAt0CoolDown();
        GenerateAdvisorsCoolDown();
        yield return new WaitForSeconds(5f);
    }
    
    private void DecreaseCoolDown()
    {
        foreach (AdvisorData advisor in advisors)
        {
            foreach (AdvisorData.AdvisorAction action in advisor.actions)
            {
                if (action.currentCoolDown > 0)
                {
                    Debug.Log("decrase cooldown from " + action.displayName);
                    action.currentCoolDown = action.currentCoolDown - 1;
                }
            }
        }
    }
    private void ExecuteActionAt0CoolDown()
    {
        // Looked up on every call. If no AdvisorBehaviorFactory exists, the first action that
        // comes due fails on the null reference.
        AdvisorBehaviorFactory behaviorFactory = FindFirstObjectByType<AdvisorBehaviorFactory>();

        foreach (AdvisorData advisor in advisors)
        {
            foreach (AdvisorData.AdvisorAction action in advisor.actions)
            {
                // Requiring a positive coolDownForExecutingAction keeps actions without a delay,
                // whose currentCoolDown may sit at 0, from running every turn.
                if (action.currentCoolDown == 0 && action.coolDownForExecutingAction > 0)
                {
                    
                    // Exécuter l'action ici
                    // The token was spent when the action was chosen, so the method runs directly.
                    var behavior = behaviorFactory.GetBehavior(advisor);
                    // GetMethod without binding flags finds only public methods; the method is
                    // called with no arguments.
                    behavior.GetType().GetMethod(action.actionCoolDownName).Invoke(behavior, null);
                    Debug.Log("executioon de l'action " + action + " (cooldown) ");
                    // -1 fails both the > 0 decrement check and the == 0 execution check, so the
                    // action neither counts down nor runs again.
                    action.currentCoolDown = -1; // Réinitialiser le cooldown
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the runtime clone with the matching technical name, or null if none matches.
    /// </summary>
    public AdvisorData GetAdvisorData(string technicalName)
    {
        return advisors.FirstOrDefault(a => a.advisorTechnicalName == technicalName);
    }
    
    /// <summary>
    /// Resets every advisor to Possible and available, so ShowAdvisorPanel lists them all.
    /// </summary>
    public void CalculateAdvisorsForTurn(int advisorsPerTurn = 3)
    {
        // RAZ
        foreach (var advisor in advisors)
        {
            advisor.prediction = AdvisorPrediction.Possible;
            advisor.isAvailableThisTurn = true;
        }

    }
    
    public void AddAdvisorTokens(int amount = 1)
    {
        // Example: with tokens 3 and cap 3, adding 1 leaves 3.
        advisorTokens = Mathf.Min(advisorTokens + amount, advisorTokensCap);
        
    }
    public bool SpendAdvisorToken()
    {

        // At zero the count is unchanged and false is returned; ExecuteAction ignores this result.
        if (advisorTokens <= 0) return false;
        advisorTokens -= 1;
        return true;
    }
    
    public void UpdateAdvisorTokenUI()
    {
        // Example: "2/3". The advisor button is interactable only while at least one token is
        // left.
        advisorTokensText.text = $"{advisorTokens}/{advisorTokensCap}" ;
        if (advisorTokens > 0)
            buttonAdvisor.interactable = true;
        else
            buttonAdvisor.interactable = false;
    }
}
