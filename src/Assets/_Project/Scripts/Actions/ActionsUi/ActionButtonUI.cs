/*
 * MonoBehaviour for an action button that builds an ICommand from a configured type name and hands
 * it to ActionManager. Refresh updates the mana cost label and decides interactability from, in
 * order: a command in flight, the required game states, the block status, available mana and
 * whether the type name resolves. OnClick is reached through the Button or through a keyboard
 * shortcut polled in Update. It repeats those checks and creates the command through reflection.
 * It then either runs the command at once or registers it with ActionManager and switches
 * GameManager to nextState.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ActionButtonUi : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Action")]
    public ActionId actionId;
    [Tooltip("Nom de la classe ICommand (ex: RedrawCarousel, MoveTile...)")]
    [SerializeField] string commandTypeName;

    [Header("Flow")]
    [SerializeField] bool instantCommand;
    /// <summary>
    /// A null or empty list lets the action run in any game state.
    /// </summary>
    [SerializeField] List<GameState> requiredStates = new() { GameState.Idle };
    [SerializeField] GameState nextState;

    [Header("UI text")]
    [SerializeField] string tooltipText;
    [SerializeField] TextMeshProUGUI manaCostLabel;
    [SerializeField] CanvasGroup canvasGroup;

    [Tooltip("Touche clavier pour déclencher l'action (ex: Alpha1, Q, R...)")]
    [SerializeField] KeyCode shortcutKey = KeyCode.None;

    /// <summary>
    /// Assigned in Awake, which Unity runs before Start and Update.
    /// </summary>
    Button _btn;

    /* ------------------------------------------------------------------*/
    void Start() => Refresh();

    /// <summary>
    /// Lit un raccourci configuré (si != None) et déclenche OnClick lorsque la touche
    /// est pressée. Le raccourci n'est traité que si le bouton est actif.
    /// </summary>
    void Update()
    {
        // économise des vérifications inutiles
        if (!Input.anyKeyDown) { return; }

        // Pas de raccourci défini
        if (shortcutKey == KeyCode.None) { return; }

        // Ignore les actions clavier si un champ de texte est sélectionné
        if (EventSystem.current != null)
        {
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            if (selected != null && selected.GetComponent<TMP_InputField>() != null)
            {
                return;
            }
        }

        // Le bouton doit exister et être cliquable
        if (_btn == null || !_btn.interactable) { return; }

        if (Input.GetKeyDown(shortcutKey))
        {
            OnClick();
        }
    }

    void Awake()
    {
        _btn = GetComponent<Button>();
        // Clicks and shortcuts both end in OnClick, which re-runs every check, so even an
        // out-of-date interactable flag still meets the same conditions.
        _btn.onClick.AddListener(OnClick);
    }

    /* ------------------------------------------------------------------*/
    public void Refresh()
    {
        // Within this class only Start calls Refresh, so the button reflects new state only when
        // something else calls it again.
        GameManager g = GameManager.Instance;
        ActionManager am = ActionManager.Instance;
        if (g == null || am == null)
        {
            SetInteractable(false);
            return;
        }

        // The label is set before any early return, so it shows the cost, or "--" when blocked,
        // even when a later check disables the button.
        if (am.IsBlocked(actionId))
        {
            if (manaCostLabel) manaCostLabel.text = "--";
        }
        else
        {
            int effectiveCost = am.GetEffectiveCost(actionId);
            if (manaCostLabel) manaCostLabel.text = effectiveCost.ToString();
        }

        // Mid-action: only the executing action stays active (to "lock" on the other buttons).
        if (am.CurrentCommand != null)
        {
            // SetInteractable sets alpha 0.5 for inactive buttons; the next line overrides it to
            // .35, so buttons locked by another action look dimmer than ordinary disabled ones.
            bool active = am.CurrentActionId == actionId;
            SetInteractable(active);
            if (canvasGroup) { canvasGroup.alpha = active ? 1f : .35f; }
            return;
        }

        // Requirements
        if (requiredStates != null && requiredStates.Count > 0 && !requiredStates.Contains(g.gameState))
        {
            SetInteractable(false);
            return;
        }

        if (am.IsBlocked(actionId))
        {
            SetInteractable(false);
            return;
        }

        int cost = am.GetEffectiveCost(actionId);
        if (!g.HasEnoughMana(cost))
        {
            SetInteractable(false);
            return;
        }

        // A type name that resolves to nothing disables the button, for example a misspelled name
        // set in the inspector.
        Type commandType = ResolveCommandType(commandTypeName);
        if (commandType == null)
        {
            SetInteractable(false);
            return;
        }

        SetInteractable(true);
        if (canvasGroup) canvasGroup.alpha = 1f;
    }

    void SetInteractable(bool value)
    {
        if (_btn)
            _btn.interactable = value;

        if (canvasGroup)
        {
            canvasGroup.alpha = value ? 1f : 0.5f;
            canvasGroup.interactable = value;
            // With blocksRaycasts false the group stops receiving pointer events, so hover
            // tooltips do not appear while disabled.
            canvasGroup.blocksRaycasts = value;
        }
    }

    /* ------------------------------------------------------------------*/
    void OnClick()
    {
        GameManager g = GameManager.Instance;
        ActionManager am = ActionManager.Instance;
        if (g == null || am == null)
        {
            return;
        }

        // Only one action can be in flight at a time (so the player commits to its cost).
        if (am.CurrentCommand != null)
        {
            return;
        }

        if (am.IsBlocked(actionId))
        {
            return;
        }

        if (requiredStates != null && requiredStates.Count > 0 && !requiredStates.Contains(g.gameState))
        {
            return;
        }

        int cost = am.GetEffectiveCost(actionId);
        if (!g.HasEnoughMana(cost))
        {
            return;
        }

        Type commandType = ResolveCommandType(commandTypeName);
        if (commandType == null)
        {
            return;
        }

        ICommand cmd;
        try
        {
            // A new instance is made on every click, so no selection state carries over between
            // uses; abstract types or types lacking a parameterless constructor throw and are
            // logged below.
            cmd = (ICommand)Activator.CreateInstance(commandType);
        }
        catch (Exception e)
        {
            Debug.LogError($"[ActionButtonUi] Cannot create '{commandTypeName}': {e}");
            return;
        }

        if (instantCommand)
        {
            am.RunInstantCommand(cmd, actionId);
            return;
        }

        am.SetCommand(cmd, actionId);
        g.ChangeState(nextState);
    }

    /* ------------------------------------------------------------------*/
    static Type ResolveCommandType(string typeName)
    {
        if (string.IsNullOrWhiteSpace(typeName)) return null;

        // Every loaded assembly is scanned on each call, from both Refresh and OnClick, and the
        // first match wins, so two ICommand types sharing a short Name resolve to whichever is
        // found first.
        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            try
            {
                // GetTypes can throw for assemblies with types that fail to load; the catch skips
                // that assembly and continues the search.
                Type t = Array.Find(
                    asm.GetTypes(),
                    x => x != null &&
                         typeof(ICommand).IsAssignableFrom(x) &&
                         (x.Name == typeName || x.FullName == typeName));

                if (t != null) return t;
            }
            catch
            {
                /* assemblée illisible : on l’ignore */
            }
        }
        return null;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // tooltipText is used as the entry key in the "actions" table; an empty value shows
        // nothing, but leaving the button still hides any tooltip.
        if (!string.IsNullOrEmpty(tooltipText))
            SimpleTooltipManager.Instance.ShowTooltipFromTable("actions", tooltipText);
    }
    public void OnPointerExit(PointerEventData eventData)
        => SimpleTooltipManager.Instance.HideTooltip();
}
