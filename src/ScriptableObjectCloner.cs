using UnityEngine;

public static class ScriptableObjectCloner
{
    /// <summary>
    /// Instantiate copies lists and their entries, so changes on the clone never reach the
    /// template; the clone keeps the template's name.
    /// </summary>
    public static T Clone<T>(T original) where T : ScriptableObject
    {
        T clone = Object.Instantiate(original);
        clone.name = original.name;
        return clone;
    }
}
