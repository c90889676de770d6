/*
 * Holds the single command the player has picked and settles it. SetCommand stores the command
 * with its ActionId, the command runs, and ConfirmCommandExecuted charges the effective mana cost,
 * uses up one free use, records the last action and returns the game to Idle. Runtime lists of
 * blocks, free uses and cost deltas, keyed by ActionId, feed GetEffectiveCost and the buttons, and
 * TickTurn counts their turns down. Buttons come from an Inspector list indexed by ActionId, and
 * RefreshButtons is called after most state changes so they redraw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Order -200 runs Awake before scripts with the default order, so Instance and both maps are ready
/// before other scripts ask for them.
/// </summary>
[DefaultExecutionOrder(-200)]
public class ActionManager : MonoBehaviour
{
    /// <summary>
    /// Keeps its value after ClearAction, which is why CurrentActionId only reports it while
    /// CurrentCommand is non-null.
    /// </summary>
    private ActionId _currentActionId;

    public ICommand CurrentCommand { get; private set; }

    public event System.Action<ICommand> OnCommandSet;
    public event System.Action<ICommand> OnCommandExecuted;
    public event System.Action<ICommand> OnCommandCancelled;

    public static ActionManager Instance { get; private set; }

    public ActionId? CurrentActionId
    {
        get
        {
            if (CurrentCommand == null) return null;
            return _currentActionId;
        }
    }

    [Header("Buttons (manual links)")]
    [SerializeField] List<ActionButtonLink> buttons = new();

    
    [Header("Runtime: Blocks (ActionId)")]
    [SerializeField] List<ActionBlockState> blocked = new();

    [Header("Runtime: Free actions (ActionId)")]
    [SerializeField] List<ActionFreeState> free = new();

    [Header("Runtime: Cost modifiers (ActionId)")]
    [SerializeField] List<ActionCostOverride> costOverrides = new();

    [Header("Base mana cost (Inspector)")]
    [SerializeField] List<ActionBaseCost> baseCosts = new();

    public ActionId? LastExecutedActionId { get; private set; } = null;
    
    [Header("OLD Event (string) - optional legacy")]
    public Dictionary<string, int> blockedActions = new Dictionary<string, int>();

    private void Awake()
    {
        // The first instance stays as Instance; any later copy destroys its own GameObject.
        if (Instance != null && Instance != this) Destroy(gameObject);
        else Instance = this;

        RebuildMaps();
        RebuildCostMap();
    }
    
    public ActionId? yearlyRandomFreeActionId = null;
    public ActionId? yearlyRandomBlockedActionId = null;

    private void OnValidate()
    {
        if (!Application.isPlaying) RebuildMaps();
    }

    private Dictionary<ActionId, int> _baseCostById;

    private void RebuildMaps()
    {
        // Buttons
        _buttonById = new Dictionary<ActionId, ActionButtonUi>();
        foreach (var b in buttons)
        {
            if (b == null || b.button == null) continue;
            // If two links share an ActionId, the later one in the list wins.
            _buttonById[b.actionId] = b.button;
        }
    }

    private void RebuildCostMap()
    {
        _baseCostById = new Dictionary<ActionId, int>();
        foreach (var b in baseCosts)
        {
            if (b == null) continue;
            // Negative Inspector costs are clamped to 0, and for a duplicated id the later entry
            // wins.
            _baseCostById[b.actionId] = Mathf.Max(0, b.baseCost);
        }
    }

    public int GetBaseCost(ActionId id)
    {
        if (_baseCostById == null) RebuildCostMap();
        // An id with no base-cost entry costs 1.
        return _baseCostById.TryGetValue(id, out var cost) ? cost : 1;
    }

    /// <summary>
    /// Steps run in this order: the tutorial makes everything free, an active free entry returns 0
    /// before any modifier, and otherwise the base cost takes the delta, the artifact repeat bonus
    /// or change penalty, then the multiplier and a floor of 0. Example: base 2 with delta +1 gives
    /// 3, and a multiplier of 1.5 gives 4.5, rounded up to 5.
    /// </summary>
    public int GetEffectiveCost(ActionId id)
    {
        if (TutorialFlowManager.Instance != null && TutorialFlowManager.Instance.IsActive)
            return 0;
        
        int c = GetBaseCost(id);

        // Only the first matching entry counts; SetFree and the other setters keep at most one
        // entry per id.
        var f = free.FirstOrDefault(x => x.actionId == id);
        if (f != null && f.turnsLeft > 0 && f.usesLeft > 0)
            return 0;

        var o = costOverrides.FirstOrDefault(x => x.actionId == id);
        if (o != null) c += o.costDelta;

        // Artifacts modifications:
        var artCtx = ArtifactManager.Instance?.BuildContext();
        if (artCtx != null && artCtx.sameActionBonusEnabled)
        {
            // Before any action has been executed there is neither a discount nor a penalty.
            if (LastExecutedActionId.HasValue)
            {
                if (LastExecutedActionId.Value == id )
                {
                    c -= artCtx.sameActionRepeatDiscount;
                }
                else
                {
                    c += artCtx.sameActionChangePenalty;
                }
            }
        }

        float costMultiplier = GameManager.Instance != null ? GameManager.Instance.actionManaMultiplier : 1f;
        // A negative sum after the discount stays negative through the multiplier and is lifted to
        // 0 by the clamp below.
        c = Mathf.CeilToInt(c * costMultiplier);

        return Mathf.Max(0, c);
    }
    
    private void Update()
    {
        // A right click cancels the pending command, except while the tutorial is active.
        if (Input.GetMouseButtonDown(1))
        {
            if (TutorialFlowManager.Instance == null || !TutorialFlowManager.Instance.IsActive)
            {
                CancelCurrentAction();
            }
        }
    }
    

    // ---------------- Queries ----------------
    public bool IsBlocked(ActionId id)
    {
        var b = blocked.FirstOrDefault(x => x.actionId.Equals(id));
        // An entry whose turnsLeft has reached 0 counts as not blocked even before TickTurn
        // removes it.
        return b != null && b.turnsLeft > 0;
    }
    
    public void ConsumeFree(ActionId id)
    {
        var f = free.FirstOrDefault(x => x.actionId.Equals(id));
        if (f == null) return;

        // Decrements only while the entry is active; an entry at 0 uses is dropped on the next
        // TickTurn.
        if (f.turnsLeft > 0 && f.usesLeft > 0)
            f.usesLeft--;
    }

    /// <summary>
    /// Overwrites any existing count rather than adding to it, and does not redraw buttons, so
    /// callers call RefreshButtons themselves.
    /// </summary>
    public void SetBlocked(ActionId id, int turns)
    {
        var b = blocked.FirstOrDefault(x => x.actionId.Equals(id));
        if (b == null) blocked.Add(new ActionBlockState { actionId = id, turnsLeft = turns });
        else b.turnsLeft = turns;


    }

    public void SetFree(ActionId id, int turns, int uses)
    {
        var f = free.FirstOrDefault(x => x.actionId.Equals(id));
        // Both counts are replaced, not added, when the id is already free.
        if (f == null) free.Add(new ActionFreeState { actionId = id, turnsLeft = turns, usesLeft = uses });
        else { f.turnsLeft = turns; f.usesLeft = uses; }

        RefreshButtons();
    }

    public void SetCostDelta(ActionId id, int delta)
    {
        var o = costOverrides.FirstOrDefault(x => x.actionId.Equals(id));
        if (o == null) costOverrides.Add(new ActionCostOverride { actionId = id, costDelta = delta });
        else o.costDelta = delta;
    }

    public void ClearCostDelta(ActionId id)
    {
        costOverrides.RemoveAll(x => x.actionId.Equals(id));
    }

    public ActionId GetRandomAvailableAction()
    {
        var all = buttons
            .Where(x => x != null && x.button != null)
            .Select(x => x.actionId)
            .ToList();


        // Falls back to RedrawCarousel when no button is linked; an id linked twice is twice as
        // likely to be picked.
        if (all.Count == 0) return ActionId.RedrawCarousel;
        return all[GameRng.Next(all.Count)];
    }
    
    /// <summary>
    /// int.MaxValue marks an entry that never counts down and lasts until it is cleared explicitly.
    /// </summary>
    public void TickTurn()
    {
        foreach (var x in blocked)
            if (x.turnsLeft != int.MaxValue) x.turnsLeft = Mathf.Max(0, x.turnsLeft - 1);

        blocked.RemoveAll(x => x.turnsLeft <= 0);

        foreach (var x in free)
            if (x.turnsLeft != int.MaxValue) x.turnsLeft = Mathf.Max(0, x.turnsLeft - 1);

        // Free entries also go once their uses run out, even with turns left.
        free.RemoveAll(x => x.turnsLeft <= 0 || x.usesLeft <= 0);
    }

    // ---------------- Buttons ----------------
    private Dictionary<ActionId, ActionButtonUi> _buttonById;

    public ActionButtonUi GetButton(ActionId id)
    {
        if (_buttonById == null) RebuildMaps();
        return _buttonById.TryGetValue(id, out var b) ? b : null;
    }
    
    /// <summary>
    /// Set, execute, then confirm: confirm only charges if the command is still current, so Execute
    /// must leave it in place.
    /// </summary>
    public void RunInstantCommand(ICommand cmd, ActionId actionId)
    {
        SetCommand(cmd, actionId);
        cmd.Execute();
        ConfirmCommandExecuted(cmd);
    }

    // ---------------- Command pipeline ----------------
    public void SetCommand(ICommand command, ActionId actionId)
    {
        CurrentCommand = command;
        _currentActionId = actionId;
        OnCommandSet?.Invoke(command);
        RefreshButtons();
    }

    /// <summary>
    /// Charging and the return to Idle happen only in ConfirmCommandExecuted, which this method
    /// does not call.
    /// </summary>
    public void ExecuteCurrentCommand()
    {
        
        Debug.Log("Execute command " + CurrentCommand?.ToString());
        CurrentCommand?.Execute();

        
    }

    /// <summary>
    /// Only drops the command: no event, no state change and no button refresh.
    /// </summary>
    public void ClearAction()
    {
        CurrentCommand = null;
    }

    /// <summary>
    /// The cancel event fires while CurrentCommand still holds the command, and it is nulled only
    /// afterwards.
    /// </summary>
    public void CancelCurrentAction()
    {
        if (CurrentCommand == null) return;

        CurrentCommand.Cancel();
        OnCommandCancelled?.Invoke(CurrentCommand);
        CurrentCommand = null;

        GameManager.Instance.ChangeState(GameState.Idle);
        RefreshButtons();
    }

    /// <summary>
    /// Commands that are no longer current are ignored. The cost is read before ConsumeFree, so the
    /// last free use still costs 0, and LastExecutedActionId is set afterwards, so the repeat bonus
    /// compares against the previous action.
    /// </summary>
    public void ConfirmCommandExecuted(ICommand command)
    {
        if (command == null) return;
        if (!ReferenceEquals(command, CurrentCommand)) return;

        var gm = GameManager.Instance;
        if (gm == null) return;

        int paid = GetEffectiveCost(_currentActionId);
        ConsumeFree(_currentActionId);

        if (paid > 0)
            gm.TrySpendMana(paid);

        LastExecutedActionId = _currentActionId;

        ClearAction();
        gm.ChangeState(GameState.Idle);
        OnCommandExecuted?.Invoke(command);
        RefreshButtons();
    }
    
    /// <summary>
    /// Unknown command types log a warning and map to RedrawCarousel.
    /// </summary>
    private ActionId CommandToActionId(ICommand cmd)
    {
        if (cmd is RedrawCarousel) return ActionId.RedrawCarousel;
        if (cmd is MoveTile) return ActionId.MoveTile;
        if (cmd is RerollTile) return ActionId.RerollTile;
        if (cmd is EmpowerTileOnly) return ActionId.EmpowerTileOnly;
        if (cmd is EmpowerTileWithCurse) return ActionId.EmpowerTileWithCurse;

        Debug.LogWarning("No ActionId mapping for " + cmd.GetType().Name);
        return ActionId.RedrawCarousel;
    }

    // ---------------- Buttons ----------------
    public void RefreshButtons()
    {
        // Links whose button is null are skipped.
        foreach (var b in buttons)
            if (b.button != null)
                b.button.Refresh();
    }
    

    // ---------------- Yearly random actions ----------------
    public System.Collections.IEnumerator RollYearlyRandomActions()
    {
        
        
        // Last year's picks are cleared first so the lottery effects do not pile up from year to
        // year.
        if (yearlyRandomFreeActionId.HasValue)
            ClearFree(yearlyRandomFreeActionId.Value);

        if (yearlyRandomBlockedActionId.HasValue)
            ClearBlocked(yearlyRandomBlockedActionId.Value);

        // rollas nya
        var freeId = GetRandomAvailableAction();
        // If the only linked id is freeId, the same id comes back and ends up both free and
        // blocked.
        var blockedId = GetRandomAvailableActionExcept(freeId);

        yearlyRandomFreeActionId = freeId;
        yearlyRandomBlockedActionId = blockedId;
        

        // int.MaxValue turns keep both entries alive through TickTurn until the next roll clears
        // them.
        SetFree(freeId, int.MaxValue, uses: 1);
        SetBlocked(blockedId, int.MaxValue);

        RefreshButtons();
        
        // The dialog is shown only when both singletons exist, holding the DialogBox state until
        // it closes.
        if (GameManager.Instance != null && DialogBox.Instance != null)
        {
            GameManager.Instance.ChangeState(GameState.DialogBox);

            yield return DialogBox.Instance.ShowAndWait(
                "Artifact Triggered!",
                $"Administrative Lottery activated!\n\n" +
                $"- Free (1 use this year): {freeId}\n" +
                $"- Blocked (this year): {blockedId}"
            );

            GameManager.Instance.ChangeState(GameState.Idle);
        }
    }
    
    /// <summary>
    /// Candidates are distinct linked ids, minus except and, optionally, ids already blocked;
    /// returns null when none remain.
    /// </summary>
    public ActionId? BlockRandomAction(int turns, ActionId? except = null, bool avoidAlreadyBlocked = true)
    {
        var ids = buttons
            .Where(x => x != null && x.button != null)
            .Select(x => x.actionId)
            .Distinct()
            .ToList();

        if (except.HasValue)
            ids.RemoveAll(id => id == except.Value);

        if (avoidAlreadyBlocked)
            ids.RemoveAll(id => IsBlocked(id));

        if (ids.Count == 0) return null;

        var pick = ids[GameRng.Next(ids.Count)];
        SetBlocked(pick, turns);
        RefreshButtons();
        return pick;
    }
    
    /// <summary>
    /// Reads only the string-keyed dictionary, separately from the ActionId block list.
    /// </summary>
    public bool IsActionBlocked(string key)
    {
        return blockedActions.TryGetValue(key, out var turns) && turns > 0;
    }

    public void ClearBlocked(ActionId id)
    {
        blocked.RemoveAll(x => x.actionId == id);
    }

    public void ClearFree(ActionId id)
    {
        free.RemoveAll(x => x.actionId == id);
    }
    
    public ActionId GetRandomAvailableActionExcept(ActionId except)
    {
        var all = buttons
            .Where(x => x != null && x.button != null)
            .Select(x => x.actionId)
            .Where(id => id != except)
            .Distinct()
            .ToList();

        // When no other id is linked, except itself is returned.
        if (all.Count == 0) return except;
        return all[GameRng.Next(all.Count)];
    }
}
