/*
 * Base for advisor components. ExecuteAction looks up a method by name on the concrete subclass
 * and runs it. After that it spends one advisor token and refreshes the token label and the
 * cooldown list through AdvisorsManager. The static ClosePanel event carries a message, a fade
 * flag and a colour to listeners such as AdvisorsManager.ClosePanel.
 */
using System;
using UnityEngine;

public abstract class AdvisorBehavior : MonoBehaviour
{
    public virtual string technicalName => "";
    
    public virtual void ExecuteAction(string actionName, params object[] parameters)
    {
        // Finds public and non-public instance methods of the runtime subclass. If the name is
        // overloaded, GetMethod throws AmbiguousMatchException.
        var method = GetType().GetMethod(actionName, 
            System.Reflection.BindingFlags.Public | 
            System.Reflection.BindingFlags.NonPublic | 
            System.Reflection.BindingFlags.Instance);

        if (method != null)
        {
            method.Invoke(this, parameters);
            AdvisorsManager.Instance.SpendAdvisorToken();
            AdvisorsManager.Instance.UpdateAdvisorTokenUI();
            AdvisorsManager.Instance.GenerateAdvisorsCoolDown();
        }
        else
        {
            Debug.LogWarning($"Unknown action: {actionName} in {GetType().Name}");
        }
    }
    
    public static event Action<string, bool, Color> ClosePanel;
    
    public static void TriggerClosePanelEvent(string? textToDisplayAfterClosePanel = null, bool textDisapearAfterTime = false, Color? color = null)
    {
        // A null colour is sent as black, since the event's Color parameter is not nullable.
        ClosePanel?.Invoke(textToDisplayAfterClosePanel,textDisapearAfterTime,color ?? Color.black);
    } 
    
   
}
