/*
 * Shared card and UI colors. The Color32 values use byte channels that convert to 0..1 floats, and
 * the back-card gray is 65/255 on every channel.
 */
using UnityEngine;

public static class Constants
{
    public static readonly Color COLOR_TAXES = new Color32(239, 74, 74, 255);
    public static readonly Color COLOR_HOUSE_BUILDING = new Color(0.992f, 0.847f, 0.553f);
    public static readonly Color COLOR_ACTION = new Color(0.643f, 0.933f, 0.62f);
    public static readonly Color COLOR_RESOURCE_BUILDING = new Color32(227, 227, 227, 255);
    public static readonly Color COLOR_BACK_CARD = new Color(65f / 255f, 65f / 255f, 65f / 255f);
}
