/*
 * Keeps the run's list of owned artifacts and the icon panel that shows them. Adding or removing
 * an artifact first updates the list. It then has ArtifactRuntimeManager recompute the flat tax
 * reduction from a new context, and finally rebuilds the icons and the "owned/cap" counter.
 * BuildContext runs every owned artifact's effect over a new ArtifactContext, and the runtime
 * manager reads that context whenever it needs current values. ArtifactsDatabase supplies the full
 * pool for random draws and additions by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Localization.Settings;
using TMPro;

public class ArtifactManager : MonoBehaviour
{
    [Header("UI")]
    [SerializeField] Transform panelArtifactList;
    [SerializeField] public GameObject prefabArtifactUIIconDisplay;
    [SerializeField] TextMeshProUGUI numberOfArtifact;
    [SerializeField] List<ArtifactData> ownedArtifacts = new List<ArtifactData>();
    [TextArea(2, 50)] public string ctxDebug;
    public static ArtifactManager Instance { get; private set; }
    private readonly Dictionary<ArtifactId, ArtifactUIIconDisplay> _iconsById = new();
    public IReadOnlyList<ArtifactData> OwnedArtifacts => ownedArtifacts;
    /// <summary>
    /// Falls back to a base of 12 when no GameManager exists; e.g. base 12 with a bonus of 2 gives
    /// 14, so 5 owned shows "5/14".
    /// </summary>
    public int CurrentArtifactCap => (GameManager.Instance != null ? GameManager.Instance.baseArtifactCap : 12) + ArtifactCapBonus;
    public int ArtifactCapBonus { get; private set; }
    void Awake()
        {
            // A second instance destroys its own GameObject, so Instance keeps the first one.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }
     public void AddArtifactCapBonus(int delta)
    {
        // delta is added without clamping, so a negative value lowers the cap; the counter updates
        // at once.
        ArtifactCapBonus += delta;
        RefreshUI();
    }
    public void ApplyAll(ArtifactContext ctx)
    {
        if (ctx == null)
            return;

        // Effects run in list order on the same context, so an effect that assigns a field
        // overwrites what an earlier one wrote. Null entries and artifacts without an effect are
        // skipped.
        foreach (var a in ownedArtifacts)
        {
            if (a == null) continue;
            if (a.Effect == null) continue;

            a.Effect.Apply(a, ctx);
        }
    }
    public ArtifactContext BuildContext()
    {
        // A new context on each call means values never build up between calls.
        var ctx = new ArtifactContext();
        ApplyAll(ctx);
        return ctx;
    }
    void Start()
    {
        RefreshUI();
    }
    public void AddArtifact(ArtifactData artifactData)
    {
        // Added before the recompute so that the new artifact is part of the context BuildContext
        // produces. There is no duplicate check here; TryAddArtifactById does that.
        ownedArtifacts.Add(artifactData);
        
        // recalcul immédiat des bonus passifs (taxes etc.)
        ArtifactRuntimeManager.Instance?.RecomputePersistentTaxReductionFromArtifacts();
        
        // OnAcquire runs as a coroutine on this manager; Unity executes it immediately up to its
        // first yield.
        if (ArtifactRuntimeManager.Instance != null)
            StartCoroutine(ArtifactRuntimeManager.Instance.OnAcquire(artifactData));

        RefreshUI();
    }
    public void RemoveArtifact(ArtifactData artifactData)
    {
        if (artifactData == null)
            return;

        bool removed = ownedArtifacts.Remove(artifactData);

        
        // The recompute and the UI refresh happen only when something was actually removed.
        if (removed)
        {
            ArtifactRuntimeManager.Instance.RecomputePersistentTaxReductionFromArtifacts();
            RefreshUI();
        }
    }
    
    /// <summary>
    /// Destroy is deferred to the end of the frame, so old and new icons coexist briefly; the
    /// dictionary is rebuilt from the new ones only.
    /// </summary>
    void RefreshUI()
    {
        // compteur
        numberOfArtifact.text = $"{ownedArtifacts.Count}/{CurrentArtifactCap}";

        // reset index (sinon on retrouvera des ids périmés)
        _iconsById.Clear();

        // clear UI
        for (int i = panelArtifactList.childCount - 1; i >= 0; i--)
            Destroy(panelArtifactList.GetChild(i).gameObject);

        // instancie icônes
        foreach (var artifact in ownedArtifacts)
        {
            // If the same artifact id is owned twice, the later icon replaces the earlier one in
            // _iconsById, so only that one can flash.
            var iconUI = Instantiate(prefabArtifactUIIconDisplay, panelArtifactList);
            var visual = iconUI.GetComponent<ArtifactUIIconDisplay>();
            visual.SetUp(artifact);

            // une seule entrée par artefact possédé
            _iconsById[artifact.id] = visual;
        }
    }
    /// <summary>
    /// Flash visuel des icônes utilisées pour un effet (ex: tri des cartes, bonus actions).
    /// Passe null ou une liste vide pour reset tout le monde.
    /// </summary>
    public void FlashArtifacts(ICollection<ArtifactId> usedIds)
    {
        var icons = _iconsById.Values;

        if (usedIds == null || usedIds.Count == 0)
        {
            foreach (var icon in icons)
                icon?.ResetVisual();
            return;
        }

        foreach (var icon in icons)
        {
            // Icons without Data are left as they are. Requested ids with no owned icon flash
            // nothing.
            if (icon == null || icon.Data == null) continue;

            if (usedIds.Contains(icon.Data.id))
                icon.HighlightForSeconds(2f);
            else
                icon.ResetVisual();
        }
    }
    public List<ArtifactData> GetUnownedArtifacts()
    {
        var db = ArtifactsDatabase.Instance.artifacts; // ScriptableObject
        if (db == null || db.Count == 0) return new List<ArtifactData>();

        // Builds a new list on each call, which DrawUnownedArtifacts can shuffle in place without
        // touching the database.
        return db.Where(a => a != null && !ownedArtifacts.Contains(a)).ToList();
    }

    public void GiveRandomArtifact()
    {
        var candidates = GetUnownedArtifacts();
        if (candidates.Count == 0) return;

        // GameRng.Next(candidates.Count) chooses the index of the single artifact to add.
        int i = GameRng.Next(candidates.Count);
        var picked = candidates[i];
        AddArtifact(picked);
    }

    public List<ArtifactData> DrawUnownedArtifacts(int count)
    {
        var candidates = GetUnownedArtifacts();

        if (candidates.Count == 0) return new List<ArtifactData>();
        // Asking for at least as many as exist returns all of them in database order, unshuffled.
        if (count >= candidates.Count) return new List<ArtifactData>(candidates);

        // Each slot i is swapped with a slot picked by GameRng.Next(i, candidates.Count), then the
        // first count are kept; e.g. 5 candidates and count 2 return the first two slots after the
        // swaps.
        for (int i = 0; i < candidates.Count; i++)
        {
            int j = GameRng.Next(i, candidates.Count);
            (candidates[i], candidates[j]) = (candidates[j], candidates[i]);
        }

        return candidates.Take(count).ToList();
    }

    public bool TryAddArtifactById(ArtifactId id)
    {
        var db = ArtifactsDatabase.Instance?.artifacts;
        if (db == null || db.Count == 0)
        {
            Debug.LogWarning("[ArtifactManager] ArtifactsDatabase empty/null.");
            return false;
        }

        // The first database entry with a matching id is used.
        var data = db.FirstOrDefault(a => a != null && a.id == id);
        if (data == null)
        {
            Debug.LogWarning($"[ArtifactManager] Artifact not found: {id}");
            return false;
        }

        // Ownership is checked by asset object, so a second asset with the same id would pass.
        if (ownedArtifacts.Contains(data))
        {
            Debug.LogWarning($"[ArtifactManager] Already owned: {id}");
            return false;
        }
        

        AddArtifact(data);
        Debug.Log($"[ArtifactManager] Added artifact: {id}");
        return true;
    }
    
    public bool HasArtifact(ArtifactId id)
    {
        // Matches by id, unlike GetUnownedArtifacts, which compares asset objects.
        return OwnedArtifacts != null &&
               OwnedArtifacts.Any(a => a != null && a.id == id);
    }
}
