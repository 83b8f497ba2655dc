/*
 * Cycles the bound consumer of this object's ResourceBuilding when it is clicked while the game is
 * idle.
 */
using UnityEngine;

/// <summary>
/// OnMouseUpAsButton fires only for objects with a collider, hence the required Collider2D.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class ResourceBuildingClickCycler : MonoBehaviour
{
    private ResourceBuilding rb;

    void Awake()
    {
        rb = GetComponent<ResourceBuilding>();
    }

    // Pour Sprites / Tilemap en 2D
    void OnMouseUpAsButton()
    {
        // It fires only when the release happens over the same collider that was pressed, and
        // clicks outside the Idle state are ignored.
        if (rb != null && GameManager.Instance.gameState == GameState.Idle)
            rb.CycleBoundConsumer();
    }
}
