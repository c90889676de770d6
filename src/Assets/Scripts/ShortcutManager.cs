using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ShortcutManager : MonoBehaviour
{

    /// <summary>
    /// Typing in a focused text field must never end the turn, so shortcuts are skipped for the
    /// whole frame.
    /// </summary>
    void Update()
    {
        // Vérifier si on est dans un champ de texte
        if (EventSystem.current != null)
        {
            GameObject selectedObject = EventSystem.current.currentSelectedGameObject;
            if (selectedObject != null && selectedObject.GetComponent<TMP_InputField>() != null)
            {
                return; // bloquer seulement quand on tape
            }
        }

        // Espace : valider le tour
        if (Input.GetKeyDown(KeyCode.Space))
        {
            TurnManager.Instance.EndTurn();
        }


    }

}
