using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Maps advisor technical names to the scene behaviours that run their actions.
/// </summary>
public class AdvisorBehaviorFactory : MonoBehaviour
{
    private Dictionary<string, AdvisorBehavior> behaviorMap;
    
    [SerializeField] private List<AdvisorBehavior> advisorBehaviors;

    private void Awake()
    {
        behaviorMap = new Dictionary<string, AdvisorBehavior>();
        foreach (var behavior in advisorBehaviors)
        {
            // Later behaviours with the same technicalName replace earlier ones.
            behaviorMap[behavior.technicalName] = behavior;
        }
    }
    
    /// <summary>
    /// Returns null for an unknown name, and ExecuteActionAt0CoolDown runs its delayed method on
    /// the result without a check.
    /// </summary>
    public AdvisorBehavior GetBehavior(AdvisorData data)
    {
        if (behaviorMap.TryGetValue(data.advisorTechnicalName, out var behavior))
        {
            return behavior;
        }
        Debug.LogWarning($"No behavior found for technical name: {data.advisorTechnicalName}");
        return null;
    }
}
