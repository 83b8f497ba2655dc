/*
 * Shows the player's gold as text and as a filled bar whose full width equals the taxes times the
 * last milestone percentage, with a marker at each milestone. It subscribes to gold and tax change
 * events in Start. Each change restarts a coroutine that eases the fill toward the new ratio while
 * keeping the text inside the filled end. A tax change also rebuilds the markers, because their
 * positions depend on the taxes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoldUI : MonoBehaviour
{
    public TextMeshProUGUI goldText;

    public Image goldBarFilled;
    public float animationSpeed = 5f;
    [SerializeField] private RectTransform barContainer;
    [SerializeField] private RectTransform fillRect;
    [SerializeField] private RectTransform goldTextRect;
    [SerializeField] private float textOffset = 8f;
    [SerializeField] private float innerPad = 6f;

    [SerializeField] private GameObject milestonePrefab;
    [SerializeField] private bool clampMilestones;

    private readonly List<MilestoneMarkerUI> _spawnedMilestones = new();
    /// <summary>
    /// Bar capacity in gold, set from the taxes by UpdateTaxesUI; it starts at 1 so it stays
    /// positive until then.
    /// </summary>
    private float barMaxGold = 1;

    void Start()
    {
        GameManager.Instance.OnGoldChanged += UpdateGoldUI;
        TurnManager.Instance.OnTaxesChanged += UpdateTaxesUI;

        // Taxes are applied before gold, so barMaxGold is already set when the first fill ratio is
        // computed.
        UpdateTaxesUI(TurnManager.Instance.Taxes);
        RefreshMilestones();
        UpdateGoldUI(GameManager.Instance.Gold);
        Debug.Log(GameManager.Instance.Gold);
        Debug.Log(TurnManager.Instance.Taxes);
    }

    void UpdateGoldUI(int newGold)
    {
        float barMax = TurnManager.Instance.Taxes * TurnManager.Instance.milestonePercentages[TurnManager.Instance.milestonePercentages.Length - 1];
        // Falls back to the freshly computed capacity only when barMaxGold is zero or less. With
        // taxes 100 and a last percentage of 1.5, capacity is 150 and 75 gold gives a fill of 0.5.
        float denom = barMaxGold > 0 ? barMaxGold : barMax;

        goldText.text = $"{newGold} G";

        // Stops any running ease first so that only one coroutine drives the fill, starting from
        // the current amount.
        StopAllCoroutines();
        // StartCoroutine fails on an inactive object, so the bar animation alone is skipped there.
        if (isActiveAndEnabled) StartCoroutine(AnimateGoldBar(newGold / denom));


        for (int i = 0; i < _spawnedMilestones.Count; i++)
            _spawnedMilestones[i].Evaluate(newGold);
    }

    void UpdateTaxesUI(int newTaxes)
    {
        Debug.Log("UpdateTaxesUI");
        barMaxGold = newTaxes * TurnManager.Instance.milestonePercentages[TurnManager.Instance.milestonePercentages.Length - 1]; 
        goldText.text = $"{GameManager.Instance.Gold} G";

        RefreshMilestones();
        StopAllCoroutines();
        if (!isActiveAndEnabled) return;
        StartCoroutine(AnimateGoldBar(GameManager.Instance.gold / barMaxGold));
    }

    IEnumerator AnimateGoldBar(float targetFill)
    {
        float start = goldBarFilled.fillAmount;
        float t = 0f;

        while (t < 1f)
        {
            // With animationSpeed 5, t reaches 1 after about 0.2 seconds; after the loop the fill
            // is set exactly to the target.
            t += Time.deltaTime * animationSpeed;
            goldBarFilled.fillAmount = Mathf.Lerp(start, targetFill, t);

            PositionTextAtFillInside();
            yield return null;
        }
        goldBarFilled.fillAmount = targetFill;
        PositionTextAtFillInside();
    }

    void PositionTextAtFillInside()
    {
        float textW = goldText.preferredWidth;

        goldTextRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textW);

        float barW = fillRect.rect.width;
        // Edges are in the fill rect's local space, found from its pivot: a width of 200 with
        // pivot 0.5 spans -100 to 100.
        float barLeftX = -barW * fillRect.pivot.x;
        float barRightX = barLeftX + barW;

        float ratio = Mathf.Clamp01(goldBarFilled.fillAmount);
        float fillX = barLeftX + barW * ratio;

        // A right pivot makes anchoredPosition mark the text's right edge.
        goldTextRect.pivot = new Vector2(1f, 0.5f);

        float minX = barLeftX + innerPad + textW;
        float maxX = barRightX - innerPad;
        // The text ends innerPad before the fill end but never leaves the bar. For example, width
        // 200 centered, pad 6, text 40 and fill 0.1 give fillX -80 and a target of -86, which is
        // clamped up to minX -54.
        float endX = Mathf.Clamp(fillX - innerPad, minX, maxX);

        goldTextRect.anchoredPosition = new Vector2(endX, goldTextRect.anchoredPosition.y);
    }

    [ContextMenu("RefreshMilestones")]
    public void RefreshMilestones()
    {
        // Old markers are destroyed and the list is cleared so that repeated refreshes don't stack
        // markers; the check skips markers already destroyed.
        foreach (var m in _spawnedMilestones)
            if (m) Destroy(m.gameObject);
        _spawnedMilestones.Clear();

        if (!milestonePrefab || !fillRect) return;

        float barW = fillRect.rect.width;
        // Unlike the text placement, these edges add fillRect's anchoredPosition, because markers
        // share the fill rect's anchor rather than sitting inside it.
        float barLeftX = fillRect.anchoredPosition.x - fillRect.pivot.x * barW;
        float barRightX = barLeftX + barW;

        int taxes = TurnManager.Instance.Taxes;
        float[] pct = TurnManager.Instance.milestonePercentages;
        int n = pct.Length;

        // Empty percentages or nonpositive taxes leave no markers, which also keeps barMax from
        // being zero below.
        if (n == 0 || taxes <= 0) return;

        float barMax = taxes * pct[n - 1];

        for (int i = 0; i < n; i++)
        {
            float targetGold = taxes * pct[i];

            // The ratio is the milestone's share of the last one: with percentages 0.5, 1 and 1.5,
            // the first marker sits a third of the way along the bar.
            float ratio = Mathf.Clamp01(targetGold / barMax);
            float posX = Mathf.Lerp(barLeftX, barRightX, ratio);

            var go = Instantiate(milestonePrefab, barContainer);
            var rt = go.GetComponent<RectTransform>();
            rt.anchorMin = rt.anchorMax = fillRect.anchorMin;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.anchoredPosition = new Vector2(posX, fillRect.anchoredPosition.y);


            var ui = go.GetComponent<MilestoneMarkerUI>();
            // The label is the rounded percentage, so 1.5 becomes "150%".
            ui.Init(targetGold, $"{Mathf.RoundToInt(pct[i] * 100f)}%");

            _spawnedMilestones.Add(ui);
        }
    }
    /// <summary>
    /// Unsubscribes so that the managers stop calling into this destroyed UI.
    /// </summary>
    void OnDestroy()
    {
        GameManager.Instance.OnGoldChanged -= UpdateGoldUI;
        TurnManager.Instance.OnTaxesChanged -= UpdateTaxesUI;
    }
}
