/*
 * Records gameplay telemetry through Unity Analytics and tags every event with a RunId made in
 * Awake. Awake also initializes Unity Services and starts data collection; because it is async
 * void, the session start time is taken only after initialization finishes. Every Track method
 * except TrackRunStart builds a payload and hands it to SendEvent, which adds run_id, records a
 * CustomEvent and flushes at once. Year, turn, gold and taxes come from TurnManager and
 * GameManager, with -1 when a manager is missing. TrackRunStart must run before TrackRunEnd for a
 * real run duration to be reported.
 */
using Unity.Services.Analytics;
using Unity.Services.Core;
using UnityEngine;

public class GameAnalyticsManager : MonoBehaviour
{
    public static GameAnalyticsManager Instance { get; private set; }

    /// <summary>
    /// Set once in Awake; each event this instance sends carries it.
    /// </summary>
    public string RunId { get; private set; }

    private float sessionStartTime;
    /// <summary>
    /// Unscaled real time, taken by TrackRunStart; runStarted tells TrackRunEnd whether this value
    /// is valid.
    /// </summary>
    private float runStartTime;
    private bool runStarted;

    private async void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        RunId = System.Guid.NewGuid().ToString();
        Debug.Log("[Analytics] New RunId = " + RunId);

        // Control returns to Unity here and the lines below run only after initialization, so
        // sessionStartTime leaves out the init delay.
        await UnityServices.InitializeAsync();
        AnalyticsService.Instance.StartDataCollection();

        sessionStartTime = Time.time;
    }

    public void TrackRunStart()
    {
        runStartTime = Time.realtimeSinceStartup;
        runStarted = true;
    }


    void OnApplicationQuit()
    {
        // Uses Time.time, which scales with Time.timeScale, unlike run_seconds, which uses real
        // time.
        float sessionDuration = Time.time - sessionStartTime;

        var sessionEvent = new CustomEvent("session_length")
        {
            { "run_id", RunId },
            { "duration", sessionDuration }
        };

        AnalyticsService.Instance.RecordEvent(sessionEvent);
        AnalyticsService.Instance.Flush();
    }

    /// <summary>
    /// A null payload becomes empty. The caller's dictionary is changed in place, and any run_id it
    /// already had is overwritten. Each event is flushed right after it is recorded instead of
    /// waiting to be batched.
    /// </summary>
    public void SendEvent(string eventName, System.Collections.Generic.Dictionary<string, object> payload)
    {
        if (payload == null)
        {
            payload = new System.Collections.Generic.Dictionary<string, object>();
        }

        // Garante que o RunId vai sempre
        payload["run_id"] = RunId;

        var ev = new CustomEvent(eventName);
        foreach (var kvp in payload)
        {
            ev.Add(kvp.Key, kvp.Value);
        }

        AnalyticsService.Instance.RecordEvent(ev);
        AnalyticsService.Instance.Flush();
    }

    // ===================== CARDS (MANA) =====================

    public void TrackCardOffered(string cardId, string source)
    {
        SendEvent("card_offered", new()
        {
            { "card_id", cardId },
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    public void TrackCardChosen(string cardId, string source)
    {
        SendEvent("card_chosen", new()
        {
            { "card_id", cardId },
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    public void TrackCardDeleted(string cardId, string source)
    {
        SendEvent("card_deleted", new()
        {
            { "card_id", cardId },
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    public void TrackCardSkipped(string source)
    {
        SendEvent("card_skipped", new()
        {
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    // ===================== ARTIFACTS (GOLD) =====================

    public void TrackArtifactOffered(string artifactId, string source)
    {
        SendEvent("artifact_offered", new()
        {
            { "artifact_id", artifactId },
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    public void TrackArtifactChosen(string artifactId, string source)
    {
        SendEvent("artifact_chosen", new()
        {
            { "artifact_id", artifactId },
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    public void TrackArtifactDeleted(string artifactId, string source)
    {
        SendEvent("artifact_deleted", new()
        {
            { "artifact_id", artifactId },
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    public void TrackArtifactSkipped(string source)
    {
        SendEvent("artifact_skipped", new()
        {
            { "source", source },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    public void TrackArtifactReroll()
    {
        // The payload starts empty, so the event carries only run_id.
        SendEvent("artifact_reroll", new()
    {
    });
    }


    // ===================== ACTIONS =====================

    public void TrackActionUsed(string actionId)
    {
        SendEvent("action_used", new()
        {
            { "action_id", actionId },
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "deck_sz", 0 }
        });
    }

    // ===================== TURN / RUN OUTCOME =====================

    public void TrackRunEnd(string deathReason)
    {
        // Each value falls back to -1 when its manager is gone, as the helpers below do.
        int finalGold = GameManager.Instance != null ? GameManager.Instance.Gold : -1;
        int taxGoal = TurnManager.Instance != null ? TurnManager.Instance.EffectiveTaxes : -1;
        int year = TurnManager.Instance != null ? TurnManager.Instance.year : -1;
        int turns = TurnManager.Instance != null ? TurnManager.Instance.currentNumberTurn : -1;

        int deckSize = 0;

        // -1 marks a run whose start was never tracked. Otherwise it is real seconds, rounded;
        // e.g. a start at 12.0 and an end at 95.6 give 84.
        int runSeconds = -1;
        if (runStarted)
        {
            runSeconds = Mathf.RoundToInt(Time.realtimeSinceStartup - runStartTime);
        }

        SendEvent("run_end", new()
    {
        { "years_played", year },
        { "turns_played", turns },
        { "death_reason", deathReason },
        { "final_gold", finalGold },
        { "tax_goal", taxGoal },
        { "deck_sz", deckSize },
        { "run_seconds", runSeconds }
    });
    }

    public void TrackTurnEnd(TurnType turnType, string result = "normal")
    {
        // turn_type is the enum member's name.
        SendEvent("turn_end", new()
        {
            { "year", SafeYear() },
            { "turn", SafeTurn() },
            { "turn_type", turnType.ToString() },
            { "gold", SafeGold() },
            { "taxes_eff", SafeEffectiveTaxes() },
            { "deck_sz", 0 },
            { "result", result }
        });
    }

    // ------------------------------------------------------------
    // BASIC CARD TRACKERS (Discard)
    // ------------------------------------------------------------
    public void TrackCardDiscarded(string cardId, string source)
    {
        var payload = new System.Collections.Generic.Dictionary<string, object>
    {
        { "card_id", cardId },
        { "source",  source },        // "mana" or "artifact"
        { "year",    SafeYear() },
        { "turn",    SafeTurn() },
        { "deck_sz", 0 }
    };

        Debug.Log(
            $"[Analytics] card_discarded → card_id={cardId}, source={source}, " +
            $"year={SafeYear()}, turn={SafeTurn()}, deck_sz={0}, run={RunId}"
        );

        SendEvent("card_discarded", payload);
    }

    // ------------------------------------------------------------
    // SAFE GETTERS
    // ------------------------------------------------------------

    // Helpers pra não quebrar se algum manager for null
    #region Helpers

    private int SafeYear() =>
        TurnManager.Instance != null ? TurnManager.Instance.year : -1;

    /// <summary>
    /// In payloads, -1 for year or turn means TurnManager was missing when the event was sent.
    /// </summary>
    private int SafeTurn() =>
        TurnManager.Instance != null ? TurnManager.Instance.currentNumberTurn : -1;

    private int SafeGold() =>
        GameManager.Instance != null ? GameManager.Instance.Gold : -1;

    private int SafeEffectiveTaxes() =>
        TurnManager.Instance != null ? TurnManager.Instance.EffectiveTaxes : -1;
        #endregion
}
