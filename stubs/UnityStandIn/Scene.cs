// Stand-in for Unity's Camera (orthographic, on a 1920x1080 screen), Sprite, Canvas,
// CanvasGroup and the 2D colliders. Written from the game's calls; not Unity's code.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Player.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        float UnitsPerPixel => 2f * orthographicSize / 1080f;

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var c = transform.position;
            return new Vector3(c.x + (screen.x - 960f) * UnitsPerPixel, c.y + (screen.y - 540f) * UnitsPerPixel, c.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var c = transform.position;
            return new Vector3(960f + (world.x - c.x) / UnitsPerPixel, 540f + (world.y - c.y) / UnitsPerPixel, world.z - c.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract bool Contains(Vector3 point);
    }

    /// <summary>A box one cell wide around its transform.</summary>
    public class BoxCollider2D : Collider2D
    {
        internal override bool Contains(Vector3 point)
        {
            var p = transform.position;
            return Mathf.Abs(point.x - p.x) <= 0.5f && Mathf.Abs(point.y - p.y) <= 0.5f;
        }
    }
}
