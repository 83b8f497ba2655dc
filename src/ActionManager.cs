using System.Collections;
using UnityEngine;

/// <summary>
/// Runs early so Instance is set before other scripts use it in Awake or Update.
/// </summary>
[DefaultExecutionOrder(-200)]
public class ActionManager : MonoBehaviour
{
    public static ActionManager Instance { get; private set; }

    // Stocke la commande en cours (null si aucune action active)
    public ICommand CurrentCommand { get; private set; }

    public ICommand GetCurrentCommand()
    {
        return CurrentCommand;
    }

    // Events
    public event System.Action<ICommand> OnCommandSet;
    public event System.Action<ICommand> OnCommandExecuted;
    public event System.Action<ICommand> OnCommandCancelled;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    #region Update
    void Update()
    {
        // A right-click anywhere cancels the active command.
        if (Input.GetMouseButtonDown(1))
        {
            CancelCurrentAction();
        }
    }

    #endregion

    #region ConfirmCommand
    /// <summary>
    /// Sets and runs a command in one step. With autoConfirm false, the command has to call
    /// ConfirmCommandExecuted itself.
    /// </summary>
    public void RunInstantCommand(ICommand cmd, bool autoConfirm = true)
    {
        SetCommand(cmd);
        cmd.Execute();
        if (autoConfirm)
            ConfirmCommandExecuted(cmd);
    }

    /// <summary>
    /// Assigne une nouvelle commande comme l'action en cours.
    /// </summary>
    public void SetCommand(ICommand command)
    {
        CurrentCommand = command;
        OnCommandSet?.Invoke(command);
        Debug.Log("SetCommand " + command);
    }

    /// <summary>
    /// Exécute la commande actuellement assignée, si elle existe.
    /// </summary>
    public void ExecuteCurrentCommand()
    {
        Debug.Log("Execute command " + CurrentCommand);
        CurrentCommand?.Execute();
    }

    /// <summary>
    /// Retire la commande en cours sans l’annuler.
    /// À utiliser si la commande est complétée.
    /// </summary>
    public void ClearAction()
    {
        CurrentCommand = null;
    }

    /// <summary>
    /// Annule l’action en cours si elle existe.
    /// </summary>
    public void CancelCurrentAction()
    {
        Debug.Log("CancelCurrentAction");
        if (CurrentCommand == null) return;
        CurrentCommand.Cancel();
        OnCommandCancelled?.Invoke(CurrentCommand);
        // The cancel event is raised before the command is cleared, so listeners can still read
        // CurrentCommand.
        CurrentCommand = null;
        GameManager.Instance.ChangeState(GameState.Idle);
        AdvisorsManager.HideAdvisorText?.Invoke();
    }

    public void ConfirmCommandExecuted(ICommand command)
    {
        Debug.Log("ConfirmCommandExecuted " + command);
        if (command == null) return;

        // Confirmations for anything other than the current command are ignored; no event fires
        // and the state does not change.
        if (command == CurrentCommand)
        {
            OnCommandExecuted?.Invoke(command);
            ClearAction();
            GameManager.Instance.ChangeState(GameState.Idle);
            AdvisorsManager.HideAdvisorText?.Invoke();
        }
    }

    public IEnumerator RunInstantAndWait(ICommand cmd)
    {
        bool done = false;
        System.Action<ICommand> handler = null;
        // The handler removes itself once the matching command confirms or is cancelled, so a
        // handler is never left behind and the wait always ends.
        handler = executed =>
        {
            if (executed == cmd)
            {
                done = true;
                OnCommandExecuted -= handler;
                OnCommandCancelled -= handler;
            }
        };
        OnCommandExecuted += handler;
        OnCommandCancelled += handler;

        RunInstantCommand(cmd, autoConfirm: false);

        yield return new WaitUntil(() => done);
    }
    #endregion
}
