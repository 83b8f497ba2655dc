/*
 * Keeps one instance, reached through Instance, that writes a text into the tooltip panel and
 * shows it, or hides the panel; a later copy destroys its own GameObject in Awake.
 */
using TMPro;
using UnityEngine;

public class SimpleTooltipManager : MonoBehaviour
{
    public static SimpleTooltipManager Instance { get; private set; }

    [SerializeField] private GameObject tooltipPanel;
    [SerializeField] private TextMeshProUGUI tooltipText;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public void ShowTooltip(string text)
    {
        tooltipText.text = text;
        tooltipPanel.SetActive(true);
    }

    public void HideTooltip()
    {
        tooltipPanel.SetActive(false);
    }
}
