/*
 * Shared DOTween helper that shakes an object's position on the x and y axes only, for a given
 * duration, strength and vibrato.
 */
using DG.Tweening;
using UnityEngine;

public static class AnimationUtils
{
    public static Tween Shake(
        GameObject target,
        float duration = 0.5f,
        float strength = 0.5f,
        int vibrato = 10)
    {
        // A missing or destroyed target returns null instead of a tween, so callers must check the
        // result before using it.
        if (!target) return null;

        return target.transform.DOShakePosition(
            duration,
            new Vector3(strength, strength, 0f),
            vibrato
        );
    }
}
