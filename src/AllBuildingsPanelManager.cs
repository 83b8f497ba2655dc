/*
 * Singleton that shows or hides one panel GameObject by toggling its active state; in Awake, any
 * duplicate instance destroys its own GameObject.
 */
using UnityEngine;

public class AllBuildingsPanelManager : MonoBehaviour
{
    public static AllBuildingsPanelManager Instance { get; private set; }

    public GameObject panel;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void Display()
    {
        panel.SetActive(true);
    }

    public void Hide() 
    {
        panel.SetActive(false);
    }
}
