/*
 * Keeps one CalendarUI in the scene, destroying any later duplicate, and on Start rebuilds the
 * calendar. Each rebuild creates one icon per entry in TurnManager's turn list, passing each icon
 * its turn type, whether it is current and its position as a label.
 */
using UnityEngine;

public class CalendarUI : MonoBehaviour
{
    public static CalendarUI Instance { get; private set; }
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public GameObject CalendarIconPrefab;
    public GameObject iconContainer;

    void Start()
    {
        Generate();
    }

    public void Generate()
    {
        Debug.Log("Generate Calendar");

        // Correctly destroy children by iterating and destroying each child individually
        foreach (Transform child in iconContainer.transform)
        {
            Destroy(child.gameObject); // Directly destroy each child GameObject
        }

        int currentturn = TurnManager.Instance.currentNumberTurn;

        int i = 0;
        foreach (TurnType type in TurnManager.Instance.turns)
        {
            // The label counts from 1 but the comparison uses the zero-based index, so with
            // currentNumberTurn 0 the first icon, labelled "1", is current.
            bool isCurrent = currentturn == i;
            var newIcon = Instantiate(CalendarIconPrefab, iconContainer.transform);
            var script = newIcon.GetComponent<CalendarIcon>();
            script.Generate(type, isCurrent, (1 + i).ToString());
            i++;
        }

    }
}
