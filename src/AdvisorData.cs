/*
 * An asset describing one advisor and its actions. AdvisorsManager works on clones of these
 * assets, and it reads and writes the per-turn flags and cooldowns at runtime.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Action", menuName = "Data/Advisor Data")]
public class AdvisorData : ScriptableObject
{
    public string advisorName;
    public string advisorTechnicalName;
    public string description;
    public Sprite sprite;
    public List<AdvisorAction> actions;
    public bool isAvailableThisTurn;
    public AdvisorPrediction prediction;
    public int consecutiveAbsences;
    
    [System.Serializable]
    public class AdvisorAction
    {
        public string actionName;
        public string displayName;
        public string tooltipText;
        public string actionCoolDownName;
        public int coolDownForExecutingAction;
        /// <summary>
        /// Counted down at each end of turn while positive. At 0, with a positive
        /// coolDownForExecutingAction, the method named by actionCoolDownName runs, and the value
        /// is then set to -1.
        /// </summary>
        public int currentCoolDown;
        public string displayNameInCoolDown;
    }
}
