/*
 * Defines a three-level prediction enum and a command interface offering Execute and Cancel.
 */
using DG.Tweening;
using UnityEngine;

public enum AdvisorPrediction
{
    Certain,
    Possible,
    Impossible,
}

public interface ICommand
{
    void Execute();
    void Cancel();
}
