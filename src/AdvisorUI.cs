/*
 * Builds an advisor's full panel: title, description, an optional background sprite and one button
 * per action. SetUp resolves the advisor's behavior through the scene's AdvisorBehaviorFactory
 * before generating buttons, because each button's click handler calls that behavior. Each SetUp
 * call appends a new set of buttons to the container.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class AdvisorUI : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] private GameObject buttonContainer;
    [SerializeField] private TextMeshProUGUI titleContainer;
    [SerializeField] private TextMeshProUGUI description;

    [Header("Prefab")]
    [SerializeField] private GameObject buttonPrefab;

    [SerializeField]
    private AdvisorData advisorData;
    
    [SerializeField]
    private AdvisorBehavior specificBehavior;
    
    public void SetUp(AdvisorData _advisorData)
    {
        var factory = FindFirstObjectByType<AdvisorBehaviorFactory>();
        advisorData = _advisorData;
        specificBehavior = factory.GetBehavior(_advisorData);
        
        titleContainer.text = _advisorData.advisorName;
        GenerateButton(_advisorData.actions);
        
        // The color is set to white so the sprite shows untinted.
        if (_advisorData.sprite)
        {
            transform.GetComponent<Image>().sprite = _advisorData.sprite;
            transform.GetComponent<Image>().color = Color.white;
        }
        
        description.text = _advisorData.description;
    }
    
    public void GenerateButton(List<AdvisorData.AdvisorAction> advisorActions)
    {
        foreach (AdvisorData.AdvisorAction advisorAction in advisorActions)
        {
            var button = Instantiate(buttonPrefab, buttonContainer.transform);
            var buttonComponent = button.GetComponent<Button>();
            
            // An action that is still cooling down gets a disabled button. With currentCoolDown 2,
            // its label reads "<displayNameInCoolDown> (2 turns)".
            if (advisorAction.currentCoolDown > 0)
            {
                buttonComponent.interactable = false;
                button.GetComponent<AdvisorUIButton>().textReference.text = $"{advisorAction.displayNameInCoolDown} ({advisorAction.currentCoolDown} turns)";
            }
            else
            {
                button.GetComponent<AdvisorUIButton>().textReference.text = advisorAction.displayName;
            }
            
            button.GetComponent<AdvisorUIButton>().textTooltip = advisorAction.tooltipText;

            // The lambda captures this iteration's advisorAction, so each button acts on its own
            // action. On click it restarts that action's cooldown from coolDownForExecutingAction,
            // then has the behavior execute the action by its actionName.
            buttonComponent.onClick.AddListener(()=>
            {
                advisorAction.currentCoolDown = advisorAction.coolDownForExecutingAction;
                specificBehavior.ExecuteAction(advisorAction.actionName);
            });
         }
    }
}
