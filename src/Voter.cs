using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One of the virtual voters: its approval of the president, its two concerns and the line of its
/// mood sentence. It approves, and votes for the president, at an approval of 0 or more.
/// </summary>
public class Voter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public float approval;
    public string[] concerns;
    public int line;

    public void OnPointerEnter(PointerEventData eventData) {
        GameState.rolledVoter = gameObject;
    }

    public void OnPointerExit(PointerEventData eventData) {
        GameState.rolledVoter = null;
    }
}
