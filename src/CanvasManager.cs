/*
 * Singleton exposing the main Canvas; in Awake, a later duplicate destroys its own GameObject.
 */
using UnityEngine;

public class CanvasManager : MonoBehaviour
{
    public Canvas MainCanvas;
    public static CanvasManager Instance { get; private set; }

    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }
}
