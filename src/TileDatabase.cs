/*
 * Singleton mapping each TileType to its sprite through a serialized dictionary that can be edited
 * in the Inspector; in Awake, a duplicate instance destroys its own GameObject.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileDatabase : MonoBehaviour
{
    public static TileDatabase Instance { get; private set; }

    public SerializedDictionary<TileType, Sprite> tilesSprites;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
}
