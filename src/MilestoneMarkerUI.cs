using TMPro;
using UnityEngine;

/// <summary>
/// A marker on the gold bar; its reached mark shows once the gold meets its requirement.
/// </summary>
public class MilestoneMarkerUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI label;
    [SerializeField] private GameObject reachedMark;

    private float requirement;

    public void Init(float requirement, string label)
    {
        this.requirement = requirement;
        this.label.text = label;
    }

    public void Evaluate(int gold)
    {
        reachedMark.SetActive(gold >= requirement);
    }
}
