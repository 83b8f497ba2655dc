/*
 * A button that turns a click into an ICommand and hands it to ActionManager. It needs the
 * GameState to equal requiredState, at least one charge, and a factory resolved by reflection from
 * a class name. Each click builds a new command instance and keeps it in pendingFromThisButton.
 * The button then hears ActionManager's executed and cancelled events and matches them to that
 * instance by reference. Only the execution of that same instance spends a charge, and only when
 * consumeOnClick is set. Factories are cached per type name, and failed lookups are cached too.
 * Update re-applies usability every frame, and hovering shows textOnHover as a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ActionButtonUi : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Keyed by the lowercased commandTypeName, so "MoveTile" and "movetile" share one entry. A
    /// later button with the same name replaces the earlier one in its Awake.
    /// </summary>
    public static readonly Dictionary<string, ActionButtonUi> Registry =
        new Dictionary<string, ActionButtonUi>();

    // Cache des constructeurs/fabriques
    private static readonly Dictionary<string, Func<ICommand>> FactoryCache =
        new Dictionary<string, Func<ICommand>>();

    [Header("Binding")]
    [Tooltip("Nom de la classe qui implémente ICommand (ex: MakeWitchPact, DeleteBuildingOnMap)")]
    [SerializeField] private string commandTypeName = null;

    /// <summary>
    /// Holds the command this button created until ActionManager reports it executed or cancelled.
    /// The reference lets this button tell its own command from those of other buttons.
    /// </summary>
    private ICommand pendingFromThisButton;
    
    [Header("Flow")] 
    [SerializeField] private GameState requiredState;
    /// <summary>
    /// Used only for non-instant commands: after SetCommand, the game moves to this state so the
    /// player can finish the action.
    /// </summary>
    [SerializeField] private GameState nextState;
    [SerializeField] private bool instantCommand;

    [Header("Optional text")]
    [TextArea]
    [SerializeField] private string messageOnClick;

    [Header("Charges")]
    [Min(0)]
    [SerializeField] private int charges = 1;
    /// <summary>
    /// The charge is taken when HandleExecuted sees this button's command, not at click time. A
    /// cancelled command therefore costs nothing.
    /// </summary>
    [SerializeField] private bool consumeOnClick = true;

    [TextArea]
    [SerializeField] private string textOnHover;
    [SerializeField] private TextMeshProUGUI chargesLabel;

    [Header("UI")]
    [SerializeField] private Button button;
    [SerializeField] private CanvasGroup canvasGroup;

    private Func<ICommand> factory;
    public int GetCharges() => charges;
    
    private void Awake()
    {
        
        // Falls back to the required Button on the same object when none is assigned in the
        // inspector.
        if (!button)
            button = GetComponent<Button>();

        if (button)
            button.onClick.AddListener(OnClick);

        // Résout le type depuis le nom (assembly standard + scan des assemblies chargées)
        factory = GetOrCreateFactory(commandTypeName);
        
        // Registration depends only on the name being non-empty, so a button whose type failed to
        // resolve is still registered.
        if (!string.IsNullOrEmpty(commandTypeName))
        {
            var key = commandTypeName.ToLower();
            Registry[key] = this;
        }
        RefreshUI();
    }

    private void Start()
    {
        RefreshUI();
    }
    
    private void OnEnable()
    {
        RefreshUI();
        // Every enabled button subscribes, so every button receives every execution and
        // cancellation. The ReferenceEquals checks below keep the reactions separate.
        ActionManager.Instance.OnCommandExecuted  += HandleExecuted;
        ActionManager.Instance.OnCommandCancelled += HandleCancelled;
    }

    private void OnDisable()
    {
        ActionManager.Instance.OnCommandExecuted  -= HandleExecuted;
        ActionManager.Instance.OnCommandCancelled -= HandleCancelled;
    }

    private void HandleExecuted(ICommand executed)
    {
        Debug.Log("HandleExecuted");
        Debug.Log(executed);
        Debug.Log(pendingFromThisButton);
        // Identity rather than type comparison: two buttons making the same command class each
        // react only to their own instance.
        if (ReferenceEquals(executed, pendingFromThisButton))
        {
            // Example: with charges = 1, the count becomes 0 and Update disables the button on the
            // next frame. Mathf.Max keeps the value from dropping below 0.
            if (consumeOnClick) charges = Mathf.Max(0, charges - 1);
            pendingFromThisButton = null;
            RefreshUI();
        }
    }

    private void HandleCancelled(ICommand cancelled)
    {
        // Clears the pending command without spending a charge, so the button can be used again.
        if (ReferenceEquals(cancelled, pendingFromThisButton))
        {
            pendingFromThisButton = null;
        }
    }
    
    /// <summary>
    /// Recomputed every frame, so AddCharges, state changes and the end of a pending command are
    /// reflected without explicit calls. Unlike OnClick, this check does not look at ActionManager.
    /// </summary>
    private void Update()
    {
        // Activable seulement si état requis et charges > 0 et factory valide
        bool usable = GameManager.Instance && GameManager.Instance.gameState == requiredState
                      && charges > 0
                      && factory != null;

        if (button) button.interactable = usable;

        if (canvasGroup)
        {
            // Unusable buttons are drawn at half opacity, and the group stops taking clicks and
            // raycasts.
            canvasGroup.alpha = usable ? 1f : 0.5f;
            canvasGroup.blocksRaycasts = usable;
            canvasGroup.interactable = usable;
        }
    }
  
    
    /// <summary>
    /// No clamp is applied; the label updates at once and interactability updates on the next
    /// Update.
    /// </summary>
    public void AddCharges(int amount)
    {
        charges += amount;
        RefreshUI();
    }
    
    /// <summary>
    /// Re-checks the Update conditions, plus ActionManager's presence, and returns silently on any
    /// failure without spending a charge.
    /// </summary>
    private void OnClick()
    {
        if (factory == null)
            return;

        if (!GameManager.Instance || !ActionManager.Instance)
            return;

        if (GameManager.Instance.gameState != requiredState)
            return;

        if (charges <= 0)
            return;

        var cmd = factory();
        if (cmd == null)
            return;
        
        if (instantCommand)
        {
            // Stored before RunInstantCommand so that an OnCommandExecuted raised during that call
            // already matches this instance.
            pendingFromThisButton = cmd;
            ActionManager.Instance.RunInstantCommand(cmd, true);
        }
        else
        {
            ActionManager.Instance.SetCommand(cmd);
            GameManager.Instance.ChangeState(nextState);
            pendingFromThisButton = cmd;
        }

        // Shown through AdvisorBehavior's ClosePanel event with default arguments: black text that
        // does not fade on its own.
        if (!string.IsNullOrEmpty(messageOnClick))
            AdvisorBehavior.TriggerClosePanelEvent(messageOnClick);
    }
        
    
    private void RefreshUI()
    {
        if (chargesLabel)
        {
            // Par défaut, affiche juste le nombre
            chargesLabel.text = charges > 0 ? $"{charges}" : "0";
        }
    }

    // ---------- Reflection helpers ----------

    private static Func<ICommand> GetOrCreateFactory(string typeName)
    {
        // Null or whitespace names return null without being cached.
        if (string.IsNullOrWhiteSpace(typeName))
            return null;

        // Also returns a cached null, so a name that failed once fails silently afterwards.
        if (FactoryCache.TryGetValue(typeName, out var cached))
            return cached;

        // 1) Trouver le type: d'abord Type.GetType (si FQN complet/GUID), sinon scanner les assemblies
        Type targetType = ResolveTypeByName(typeName);
        if (targetType == null)
        {
            Debug.LogError($"[CommandButton] Type '{typeName}' introuvable. Vérifie le nom de classe et qu'elle implémente ICommand.");
            // Stores null so this error is not logged again for the same name.
            FactoryCache[typeName] = null;
            return null;
        }

        // 2) Vérifier qu'il implémente ICommand
        if (!typeof(ICommand).IsAssignableFrom(targetType))
        {
            Debug.LogError($"[CommandButton] Type '{typeName}' n'implémente pas ICommand.");
            FactoryCache[typeName] = null;
            return null;
        }

        // 3) Vérifier un constructeur par défaut
        ConstructorInfo ctor = targetType.GetConstructor(Type.EmptyTypes);
        if (ctor == null)
        {
            Debug.LogError($"[CommandButton] Type '{typeName}' n'a pas de constructeur sans paramètre.");
            FactoryCache[typeName] = null;
            return null;
        }

        // 4) Créer un délégué qui instancie le type via son constructeur
        Func<ICommand> func = () => (ICommand)ctor.Invoke(null);
        FactoryCache[typeName] = func;
        return func;
    }

    /// <summary>
    /// Tries Type.GetType first, which finds unqualified names only in the calling assembly or the
    /// core library. It then scans every loaded assembly in order and returns the first type whose
    /// FullName or Name matches. If two namespaces share a simple name, whichever type is met first
    /// wins.
    /// </summary>
    private static Type ResolveTypeByName(string typeName)
    {
        // a) Essai direct
        var t = Type.GetType(typeName);
        if (t != null) return t;

        // b) Recherche dans toutes les assemblies chargées
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            // GetTypes throws ReflectionTypeLoadException when some types in an assembly cannot
            // load.
            try
            {
                // correspondance sur FullName ou sur simple Name
                var found = asm.GetTypes().FirstOrDefault(x =>
                    string.Equals(x.FullName, typeName, StringComparison.Ordinal) ||
                    string.Equals(x.Name, typeName, StringComparison.Ordinal));
                if (found != null) return found;
            }
            catch (ReflectionTypeLoadException rtl)
            {
                // Certaines assemblies peuvent partiellement échouer à charger; on tente avec ce qui est dispo
                var types = rtl.Types;
                // rtl.Types contains the loadable types, with null entries for those that failed,
                // hence the null check.
                var typesresult = types?.FirstOrDefault(x =>
                    x != null && (string.Equals(x.FullName, typeName, StringComparison.Ordinal) ||
                                  string.Equals(x.Name, typeName, StringComparison.Ordinal)));
                
                if (typesresult != null) return typesresult;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Nothing is shown when textOnHover is empty.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!string.IsNullOrEmpty(textOnHover))
            SimpleTooltipManager.Instance.ShowTooltip(textOnHover);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Hides unconditionally, even if enter showed nothing.
        SimpleTooltipManager.Instance.HideTooltip();
    }
    
}
