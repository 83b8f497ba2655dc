/*
 * Data asset for a resource: its name, icon, raw-material flag, gold gain and level.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewResource", menuName = "Data/ResourceData")]
public class ResourceData : ScriptableObject
{
    public string resourceName;
    public Sprite resourceIcon;
    public bool rawMaterial;
    public int goldGain;

    /// <summary>
    /// The inspector keeps the level at 1 or above, and code reads it only through ResourceLevel.
    /// </summary>
    [SerializeField][Min(1f)]
    private int resourceLevel = 1;
    public int ResourceLevel => resourceLevel;
}
