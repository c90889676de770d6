/*
 * Holds run-wide state for the game scene: build and balance settings, gold and mana with change
 * events, the current game state with its history, and a debug clock. Awake applies a tutorial
 * flag passed through PlayerPrefs, reseeds GameRng and caps the frame rate. Start then shows the
 * help panel if enabled, waits for the map to be ready and starts TurnManager.BeginGame. The mana
 * methods raise OnManaChanged, and each state change refreshes the action buttons through
 * ActionManager. SaveNow copies turn, gold and mana into a SaveData for SaveManager.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    [Header("BUILD OPTION")]
    public bool BUILD_showHelp = true;
    public bool BUILD_showFirstBeginYear = true;
    public bool BUILD_showFirstArtifactChoice = true;
    public bool BUILD_isTutorial;

    public int baseIncome = 5;
    public int minDeckSize = 7;
    public int runDurationYears = 7;
    public int baseArtifactCap = 12;

    [Header("BALACING OPTION")]
    public int maximumNumbersOfCardsInHand;

    private float timer;
    [Header("DEBUG")]
    public TextMeshProUGUI DEBUG_GAMESTATE;
    public TextMeshProUGUI DEBUG_SEED;
    public TextMeshProUGUI DEBUG_CHRONOMETER;

    public GameState gameState;

    [Header("Gold")]
    public int gold = 0;

    public List<GameState> stateHistory = new List<GameState>();
    public GameObject prefabMainText;

    public static GameManager Instance { get; private set; }

    public event Action<int> OnGoldChanged;

    /// <summary>
    /// Setting an equal value does nothing, so OnGoldChanged fires only on a real change. Writing
    /// the gold field directly skips the event.
    /// </summary>
    public int Gold
    {
        get => gold;
        set
        {
            if (gold == value) return;
            gold = value;
            OnGoldChanged?.Invoke(gold);
        }
    }

    [Header("Mana")]
    [SerializeField] private int currentMana = 100;
    [SerializeField] private int maxMana = 100;
    public float actionManaMultiplier = 1f;

    /// <summary>
    /// This setter neither clamps nor raises OnManaChanged; the methods below do the notifying.
    /// </summary>
    public int CurrentMana
    {
        get => currentMana;
        set => currentMana = value;
    }
    public int MaxMana { get => maxMana; private set => maxMana = value; }

    public bool HasEnoughMana(int cost) => CurrentMana >= cost;

    public event Action<int, int> OnManaChanged;

    public bool TrySpendMana(int cost)
    {
        // A zero or negative cost succeeds without changing mana or raising the event. A cost
        // above current mana fails and spends nothing, so 30 mana cannot pay 40.
        if (cost <= 0) return true;
        if (CurrentMana < cost) return false;

        CurrentMana -= cost;
        OnManaChanged?.Invoke(CurrentMana, MaxMana);
        return true;
    }

    // Nouveau tour, mana remis au max
    public void ResetMana()
    {
        currentMana = maxMana;
        OnManaChanged?.Invoke(CurrentMana, MaxMana);
        // Also puts the multiplier back to 1, which refreshes the action buttons.
        ChangeActionManaMultiplier(1f);
    }

    public void SetMana(int mana, int newMaxMana = -1)
    {
        // Only a positive newMaxMana replaces the max, so the default -1 keeps it. The value is
        // clamped: with max 100, a mana of 130 gives 100, and AddMana(-30) from 20 gives 0.
        if (newMaxMana > 0) maxMana = newMaxMana;
        currentMana = Mathf.Clamp(mana, 0, maxMana);
        OnManaChanged?.Invoke(currentMana, maxMana);
    }
    public void AddMana(int delta)
    {
        SetMana(currentMana + delta);
    }

    public void ChangeActionManaMultiplier(float _actionManaMultiplier)
    {
        this.actionManaMultiplier = _actionManaMultiplier;
        ActionManager.Instance.RefreshButtons();
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }


        // The key is deleted after reading, so the flag applies to one scene load and later loads
        // keep the inspector value.
        if (PlayerPrefs.HasKey("StartWithTutorial"))
        {
            BUILD_isTutorial = PlayerPrefs.GetInt("StartWithTutorial") == 1;
            PlayerPrefs.DeleteKey("StartWithTutorial");
        }

        // A new time-based seed is drawn on every load and shown on the debug label when one is
        // assigned.
        int seed = GameRng.ReseedFromTime();
        if (DEBUG_SEED)
            DEBUG_SEED.text = $"Seed : {seed}";
        Application.targetFrameRate = 60;
    }

    void Update()
    {
        timer += Time.deltaTime;

        // TimeSpan.Hours leaves out whole days, so the clock wraps after 24 hours of play.
        TimeSpan t = TimeSpan.FromSeconds(timer);
        string formatted = $"{t.Hours:00}:{t.Minutes:00}:{t.Seconds:00}";
        if (DEBUG_CHRONOMETER)
            DEBUG_CHRONOMETER.text = formatted;
    }

    private void Start()
    {
        StartCoroutine(ShowHelpThenHide());
    }

    IEnumerator ShowHelpThenHide()
    {
        if (BUILD_showHelp)
        {
            HelpPanelManager.Instance.Display();
            // Waits until the help panel is closed, then half a second more.
            yield return new WaitUntil(() => !HelpPanelManager.Instance.panel.activeSelf);
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitUntil(() => MapManager.Instance != null && MapManager.Instance.IsReady);

        // BeginGame is started on this component, so its coroutine belongs to GameManager.
        StartCoroutine(TurnManager.Instance.BeginGame());

        yield return null;
    }

    public void ChangeState(GameState gameState)
    {
        if (this.gameState != gameState)
        {
            this.gameState = gameState;
            // History grows only on a real change. The debug label and button refresh below run
            // even when the state is unchanged.
            stateHistory.Add(gameState);
            switch (gameState)
            {
                case GameState.Idle:
                    break;
                case GameState.AddACardToDeck:
                    break;
                case GameState.DrawCardFromDeck:
                    break;
                case GameState.DiscardCardFromHands:
                    break;
                default:
                    break;

            }
        }

        if (DEBUG_GAMESTATE)
            DEBUG_GAMESTATE.text = $"{gameState}";
        ActionManager.Instance.RefreshButtons();
    }

    public IEnumerator DisplayMainText(string text, Color color, float duration)
    {
        GameObject mainTextObject = Instantiate(prefabMainText, CanvasManager.Instance.MainCanvas.transform);
        // The text object is created under the main canvas, and this coroutine ends when its
        // Display coroutine does.
        yield return StartCoroutine(mainTextObject.GetComponent<MainText>().Display(text, duration, color));
    }

    public void SaveNow()
    {
        var data = new SaveData
        {
            year = TurnManager.Instance.year,
            currentNumberTurn = TurnManager.Instance.currentNumberTurn,
            gold = Gold,
            currentMana = CurrentMana,
            maxMana = MaxMana
        };

        SaveManager.Save(data);
    }
}
