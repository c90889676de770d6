/*
 * Keeps a fixed set of named world events and fires them on request. Start builds the list, so
 * both trigger methods need Start to have run. Each event pairs a key in the "events" localization
 * table with an action on another manager. TriggerRandomEvent avoids repeating the previous event
 * when it can, and TriggerEventByName looks an event up by key. Both run the action as soon as
 * they are called and return the enumerator from GameManager.DisplayMainText, which shows the
 * milestone text followed by the event's own text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;


/// <summary>
/// The key serves as both the localization entry and the lookup name.
/// </summary>
public class GameEvent
{
    public string key;
    public Action action;

    public GameEvent(string key, Action action)
    {
        this.key = key;
        this.action = action;
    }
}

public class EventManager : MonoBehaviour
{
    public static EventManager Instance { get; private set; }

    [SerializeField] private List<GameEvent> events;
    private GameEvent lastEvent = null;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        // Replaces whatever the serialized field held from the inspector.
        events = new List<GameEvent>
        {
            // 1) Transformar tiles da fronteira em Montanha numa direção aleatória
            new GameEvent(
                "event_frontier_mountain",
                () => MapManager.Instance.PaintFrontierInRandomDirection(TileType.Mountain)
            ),

            // 2) Transformar tiles da fronteira em Água numa direção aleatória
            new GameEvent(
                "event_frontier_water",
                () => MapManager.Instance.PaintFrontierInRandomDirection(TileType.Water)
            ),

            // 3) Mana cards 20% mais caros (ex.: x1.2)
            new GameEvent(
                "event_mana_20",
                () => GameManager.Instance.ChangeActionManaMultiplier(1.2f)
            ),

            // 4) Amaldiçoar 2 tiles vazios aleatórios
            new GameEvent(
                "event_two_random_cursed_empty",
                () => MapManager.Instance.CurseRandomTiles(2, true)
            ),

            // 5) Esconder 3 tiles vazios até serem descobertos
            new GameEvent(
                "event_hide_3_empty_tiles",
                () => MapManager.Instance.HideRandomEmptyTiles(3)
            ),

            // 6) Bloquear uma action random por 2 turnos
            new GameEvent(
                "event_block_action",
                () =>
                {
                    // The block event does nothing if no ActionManager exists.
                    var am = ActionManager.Instance;
                        if (am == null) return;
                    am.BlockRandomAction(
                        turns: 2,
                        except: null,
                        avoidAlreadyBlocked: true
                    );
                }
            )
        };
    }

    /// <summary>
    /// Not an iterator, so the action runs at the call itself; only the text display waits for
    /// whoever iterates the returned enumerator.
    /// </summary>
    public IEnumerator TriggerRandomEvent()
    {
        GameEvent ev = null;
        // Reshuffles up to ten times until the first element differs from the previous event. If
        // every attempt lands on it, or the list has only one event, that event repeats.
        for (int attempt = 0; attempt < 10; attempt++)
        {
            GameRng.Shuffle(events);
            ev = events[0];
            if (ev != lastEvent)
                break;
        }
        lastEvent = ev;
        Debug.Log("[DEBUG] Triggering event: " + ev.key);
        ev.action?.Invoke();
        string rawText = LocalizationSettings.StringDatabase.GetLocalizedString("events", "milestone_reached") + " " + LocalizationSettings.StringDatabase.GetLocalizedString("events", ev.key);
        return GameManager.Instance.DisplayMainText(rawText, Color.white, 3f);
    }

    public IEnumerator TriggerEventByName(string key)
    {
        // Returns null when no event has this key, so callers must check before yielding it.
        var ev = events.Find(e => e.key == key);
        if (ev != null)
        {
            Debug.Log("[DEBUG] Triggering event: " + ev.key);
            ev.action?.Invoke();
        string rawText = LocalizationSettings.StringDatabase.GetLocalizedString("events", "milestone_reached") + " " + LocalizationSettings.StringDatabase.GetLocalizedString("events", ev.key);
        return GameManager.Instance.DisplayMainText(rawText, Color.white, 3f);

        }
        return null;
    }
}
